using UnityEngine;
using UnityEngine.Networking;


namespace CubedSnake.Controllers
{
    /// <summary>
    /// Represents the meteorite animation controller script.
    /// </summary>
    public partial class MeteoriteControllerScript : NetworkBehaviour
    {
        /// <summary>
        /// The animation curve used while moving the the meteorite.
        /// </summary>
        [SerializeField]
        private AnimationCurve animationCurve;
        /// <summary>
        /// The amount of animation time in seconds.
        /// </summary>
        [Range(0, 100.0f)]
        [SerializeField]
        private float animationTime;

        /// <summary>
        /// Set only on the server and replicated; each peer counts its own elapsed time from the
        /// moment it sees the flag.
        /// </summary>
        [SyncVar]
        private bool syncedIsAnimationRunning;
        private float elapsedAnimationTime;

        /// <summary>
        /// Gets and sets the from position.
        /// </summary>
        public Vector3 FromPosition
        {
            get
            {
                return syncedFromPosition;
            }
            set
            {
                syncedFromPosition = value;
            }
        }
        /// <summary>
        /// Gets and sets the to position.
        /// </summary>
        public Vector3 ToPosition
        {
            get
            {
                return syncedToPosition;
            }
            set
            {
                syncedToPosition = value;
            }
        }
        /// <summary>
        /// Starts the animation.
        /// </summary>
        public void StartAnimation()
        {
            if (isServer)
            {
                syncedIsAnimationRunning = true;
                // The elapsed time is reset only here on the server; on clients it starts from the
                // field's default of 0.
                elapsedAnimationTime = 0;
            }
        }
        /// <summary>
        /// Called at every frame.
        /// </summary>
        private void Update()
        {
            if (syncedIsAnimationRunning)
            {
                elapsedAnimationTime += Time.deltaTime;

                // Progress is clamped to 0..1 before the curve; a zero animation time gives 0 to
                // avoid dividing by zero. E.g. animationTime 2 and 0.5 s elapsed evaluates the
                // curve at 0.25.
                transform.position = Vector3.Lerp(syncedFromPosition, syncedToPosition, animationCurve.Evaluate(Mathf.Abs(animationTime) <= float.Epsilon ? 0 : Mathf.Clamp(elapsedAnimationTime, 0, animationTime) / animationTime));

                // Only the server ends the flight and applies its outcome; clients stay clamped at
                // the target until the object is destroyed.
                if (isServer && elapsedAnimationTime >= animationTime)
                {
                    // Stop the animation.
                    syncedIsAnimationRunning = false;

                    // Kill any player on the destination position.
                    if (!GameManager.KillAtPoint(syncedToPosition))
                    {
                        // Or create a point.
                        GameManager.SpawnPelletAtPosition(syncedToPosition);
                    }

                    // The explosion plays on both outcomes, kill or pellet.
                    ExplosionManager.PlayEffect(syncedToPosition);

                    // Destroy this object.
                    NetworkServer.Destroy(gameObject);
                }
            }
        }
    }
}
