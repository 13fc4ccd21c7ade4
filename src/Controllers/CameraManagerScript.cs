/*
 * Turns a camera rig towards a target rotation. Callers set NewRotation so LateUpdate can ease the
 * rig there, or set ForceRotation to snap the target and the transform together. A single static
 * Instance is registered on enable and cleared on disable.
 */
using UnityEngine;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Turns the camera rig towards NewRotation a little every frame; ForceRotation turns it at
    /// once.
    /// </summary>
    public class CameraManagerScript : MonoBehaviour
    {
        /// <summary>
        /// Degrees per second.
        /// </summary>
        [SerializeField]
        private float rotationSpeed = 360.0f;

        private Quaternion newRotation = Quaternion.identity;

        public static CameraManagerScript Instance { get; private set; }

        public Quaternion NewRotation
        {
            get { return newRotation; }
            set { newRotation = value; }
        }

        public Quaternion ForceRotation
        {
            get { return transform.rotation; }
            set
            {
                newRotation = value;
                transform.rotation = value;
            }
        }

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

        private void Start()
        {
            // Start copies the placed rotation, so the rig does not swing to identity on its first
            // frame.
            newRotation = transform.rotation;
        }

        private void LateUpdate()
        {
            // Turns at most rotationSpeed * deltaTime degrees per frame: at 360 and 60 fps that is
            // 6 degrees, so a 90-degree turn takes 15 frames.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, rotationSpeed * Time.deltaTime);
        }
    }
}
