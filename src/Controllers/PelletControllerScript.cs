using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Represents a pellet controller script.
    /// </summary>
    [RequireComponent(typeof(SynchronizedTransformControllerScript))]
    public class PelletControllerScript : NetworkBehaviour
    {
        /// <summary>
        /// The type of the pellet.
        /// </summary>
        [SerializeField]
        private EPellet pellet;
        /// <summary>
        /// The type of the power-up to apply or remove, if any, to a snake eating a pellet.
        /// </summary>
        [SerializeField]
        private EPowerUp powerUp;
        /// <summary>
        /// The type of the effects applied to a snake eating a pellet.
        /// </summary>
        [SerializeField]
        private EEffect effect;
        /// <summary>
        /// The amount of the effect in seconds.
        /// </summary>
        [Range(0, 100.0f)]
        [SerializeField]
        private float effectTime;
        /// <summary>
        /// The amount of cubes given away at a pellet.
        /// </summary>
        [SerializeField]
        private uint cubes;
        /// <summary>
        /// The amount of score given away at a pellet.
        /// </summary>
        [SerializeField]
        private long score;
        /// <summary>
        /// A value indicating whether the pellet will be rendered red or green if the snake has multicolor power-up.
        /// </summary>
        [SerializeField]
        private bool multiColorIsGreen;
        /// <summary>
        /// The synchronized transform controller <see cref="Component"/>. See <see cref="SyncedTransform"/>.
        /// </summary>
        private SynchronizedTransformControllerScript syncedTransform;
        /// <summary>
        /// Gets the type of the pellet.
        /// </summary>
        public EPellet Pellet
        {
            get
            {
                // All values come from the inspector and have no setters, so every pellet from one
                // prefab shares them at runtime.
                return pellet;
            }
        }
        /// <summary>
        /// Gets the type of the power-up to apply or remove, if any, to a snake eating a pellet.
        /// </summary>
        public EPowerUp PowerUp
        {
            get
            {
                return powerUp;
            }
        }
        /// <summary>
        /// Gets the type of the effects applied to a snake eating a pellet.
        /// </summary>
        public EEffect Effect
        {
            get
            {
                return effect;
            }
        }
        /// <summary>
        /// Gets the amount of the effect in seconds.
        /// </summary>
        public float EffectTime
        {
            get
            {
                // Limited to 0..100 seconds by the Range attribute, which applies only in the
                // inspector.
                return effectTime;
            }
        }
        /// <summary>
        /// Gets the amount of cubes given away at a pellet.
        /// </summary>
        public uint Cubes
        {
            get
            {
                // Unsigned, so a pellet can never take cubes away.
                return cubes;
            }
        }
        /// <summary>
        /// Gets the amount of the score given away at a pellet.
        /// </summary>
        public long Score
        {
            get
            {
                // Signed, so a pellet may be configured to lower the score.
                return score;
            }
        }
        /// <summary>
        /// Gets whether the pellet will be rendered red or green if the snake has multicolor power-up.
        /// </summary>
        public bool MultiColorIsGreen
        {
            get
            {
                return multiColorIsGreen;
            }
        }
        /// <summary>
        /// Gets the synchronized transform controller <see cref="Component"/>.
        /// </summary>
        public SynchronizedTransformControllerScript SyncedTransform
        {
            get
            {
                // Looked up once and cached; RequireComponent keeps the component on the same
                // object. A destroyed component compares equal to null, which triggers a new
                // lookup.
                if (syncedTransform == null)
                {
                    syncedTransform = GetComponent<SynchronizedTransformControllerScript>();
                }
                return syncedTransform;
            }
        }
    }
}
