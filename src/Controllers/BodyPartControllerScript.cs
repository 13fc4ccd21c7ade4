/*
 * Drives how one networked snake body part looks on clients. The IsEating flag is a SyncVar, and
 * the ClientRpc methods recolour the material for the game mode and current effect, play the
 * eating animation or start the death sequence. On death an inventory item may add a particle
 * object. Update then counts time, starting the animation and the particles after delays that grow
 * with the part's index. Once the particles play, their object is destroyed after the item's
 * lifetime.
 */
using UnityEngine;
using UnityEngine.Networking;
using CubedSnake.Objects;

namespace CubedSnake.Controllers
{
    [RequireComponent(typeof(SynchronizedTransformControllerScript))]
    public class BodyPartControllerScript : NetworkBehaviour
    {
        [SerializeField]
        private float ghostColorMultiplier = 0.5f;

        [SyncVar]
        private bool syncedIsEating;

        /// <summary>
        /// Death animation still waiting to play; null once it has played.
        /// </summary>
        private string playAnimation;
        private InventoryItemObjectScript deathAnimationItem;
        private ParticleSystem deathAnimationParticleSystem;
        /// <summary>
        /// Seconds since the death particle object was made; only Update adds to it.
        /// </summary>
        private float elapsedParticleTime;
        /// <summary>
        /// Delay before the particles play: the item's own delay plus the chain delay.
        /// </summary>
        private float particleSystemDelay;
        /// <summary>
        /// Index times the item's chain delay, which the death animation waits for; a chain delay
        /// of 0.1 at index 3 gives 0.3 s.
        /// </summary>
        private float particleSystemChainDelay;

        private Animator animator;
        private Renderer renderer;
        private SynchronizedTransformControllerScript syncedTransform;

        /// <summary>
        /// Fetched on first use; the colour methods test this property and then use the field it
        /// has filled.
        /// </summary>
        public Renderer Renderer
        {
            get
            {
                if (renderer == null)
                {
                    renderer = GetComponent<Renderer>();
                }

                return renderer;
            }
        }

        public SynchronizedTransformControllerScript SyncedTransform
        {
            get
            {
                if (syncedTransform == null)
                {
                    syncedTransform = GetComponent<SynchronizedTransformControllerScript>();
                }

                return syncedTransform;
            }
        }

        public bool IsEating
        {
            get
            {
                return syncedIsEating;
            }
            set
            {
                syncedIsEating = value;
            }
        }

        private void SetDefault()
        {
            if (Renderer != null)
            {
                // In MultiColor mode the base colour is green or red per
                // GameManager.MultiColorIsGreen; otherwise the material's own colour is kept and
                // only made opaque.
                var color = GameManager.Gamemode.Gamemode != EGamemode.MultiColor ? renderer.material.color : GameManager.MultiColorIsGreen ? Color.green : Color.red;
                color.a = 1f;
                renderer.material.color = color;
                renderer.material.SetColor("_EmissionColor", color);
                renderer.UpdateGIMaterials();
            }
        }

        private void SetGhost()
        {
            // Starting from the default restores full alpha, so ghosting twice does not dim the
            // part further.
            SetDefault();

            if (Renderer != null)
            {
                var color = renderer.material.color;
                // With the default 0.5, red becomes alpha 0.5 and emits (0.5, 0, 0, 0.25), since
                // the multiply scales alpha too.
                color.a = ghostColorMultiplier;
                renderer.material.color = color;
                renderer.material.SetColor("_EmissionColor", color * ghostColorMultiplier);
                renderer.UpdateGIMaterials();
            }
        }

        private void SetInverse()
        {
            SetDefault();

            if (Renderer != null)
            {
                var color = renderer.material.color;
                // Only the emission is inverted, and the main colour stays as SetDefault left it;
                // (0.2, 0.6, 1) emits (0.8, 0.4, 0).
                color = new Color(1f - color.r, 1f - color.g, 1f - color.b, 1f);
                renderer.material.SetColor("_EmissionColor", color);
                renderer.UpdateGIMaterials();
            }
        }

        [ClientRpc]
        public void RpcPlayEatingAnimation()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            if (animator != null)
            {
                animator.Play("Eating");
            }
        }

        [ClientRpc]
        public void RpcOnMultiColorChange(bool isGreen)
        {
            // The reset reads the game manager's colour, and the emission then follows the isGreen
            // argument.
            SetDefault();

            if (Renderer != null)
            {
                var color = isGreen ? Color.green : Color.red;
                renderer.material.SetColor("_EmissionColor", color);
                renderer.UpdateGIMaterials();
            }
        }

        [ClientRpc]
        public void RpcOnDie(int index, string inventoryItemAssetName)
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            if (animator != null)
            {
                // Default animation, replaced when the item names its own.
                playAnimation = "Dying";

                var item = ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + inventoryItemAssetName);
                if (item != null)
                {
                    if (item.AnimationName.Length > 0)
                    {
                        playAnimation = item.AnimationName;
                    }

                    if (item.ParticleSystemAsset != null)
                    {
                        deathAnimationItem = item;

                        var go = Instantiate(item.ParticleSystemAsset);
                        if (go != null)
                        {
                            // The particle object follows this part and starts at its position.
                            go.transform.parent = transform;
                            go.transform.position = transform.position;

                            deathAnimationParticleSystem = go.GetComponent<ParticleSystem>();
                            // Delays are set only when the object has a ParticleSystem; without
                            // one the field stays null and the animation plays now.
                            if (deathAnimationParticleSystem)
                            {
                                particleSystemChainDelay = item.ParticleSystemChainDelay * index;
                                particleSystemDelay = item.ParticleSystemDelay + particleSystemChainDelay;
                            }
                        }
                    }
                }

                // With no item found, or no particle system for Update to wait for, the animation
                // (the item's, else the default Dying) plays at once.
                if (deathAnimationParticleSystem == null)
                {
                    animator.Play(playAnimation);
                    playAnimation = null;
                }
            }
        }

        [ClientRpc]
        public void RpcEnableEmissionKeyword()
        {
            // Uses its own lookup rather than the cached renderer field.
            var renderer = GetComponent<Renderer>();
            if (renderer != null)
            {
                // Turns on the material's emission keyword so the _EmissionColor set by the other
                // methods takes effect.
                renderer.material.EnableKeyword("_EMISSION");
            }
        }

        [ClientRpc]
        public void RpcOnChangeEffect(EEffect effect)
        {
            // Inverse and Ghost each reset to the default colour first, and any other effect only
            // resets.
            switch (effect)
            {
                case EEffect.Inverse:
                    SetInverse();
                    break;
                case EEffect.Ghost:
                    SetGhost();
                    break;
                default:
                    SetDefault();
                    break;
            }
        }

        private void Update()
        {
            // Runs only while a death item and its particle system are both held.
            if (deathAnimationItem != null && deathAnimationParticleSystem != null)
            {
                elapsedParticleTime += Time.deltaTime;

                // The animation waits for the chain delay, the particles for that plus the item's
                // delay; with item delay 0.5, chain 0.1 and index 3, the animation plays at 0.3 s
                // and the particles at 0.8 s.
                if (playAnimation != null && elapsedParticleTime >= particleSystemChainDelay)
                {
                    animator.Play(playAnimation);
                    playAnimation = null;
                }

                if (elapsedParticleTime >= particleSystemDelay)
                {
                    deathAnimationParticleSystem.Play();
                    Destroy(deathAnimationParticleSystem.gameObject, deathAnimationItem.ParticleSystemLifetime);

                    // Clearing both fields ends the death sequence, so this block does not run
                    // again.
                    deathAnimationParticleSystem = null;
                    deathAnimationItem = null;
                }
            }
        }
    }
}
