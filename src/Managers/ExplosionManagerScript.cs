using UnityEngine;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Plays the explosion of a meteorite hitting the cube.
    /// </summary>
    public class ExplosionManagerScript : MonoBehaviour
    {
        public static ExplosionManagerScript Instance { get; private set; }

        [SerializeField]
        private GameObject explosionAsset = null;

        /// <summary>
        /// Seconds until a played explosion is removed.
        /// </summary>
        [SerializeField]
        private float explosionLifetime = 2.0f;

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void PlayEffect(Vector3 position)
        {
            if (explosionAsset != null)
            {
                Destroy(Instantiate(explosionAsset, position, Quaternion.identity), explosionLifetime);
            }
        }
    }
}
