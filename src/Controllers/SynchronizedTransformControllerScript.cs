using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Networked position and rotation of a body part or pellet: the server sets them, and clients
    /// apply the synchronized values to their transform every frame.
    /// </summary>
    public class SynchronizedTransformControllerScript : NetworkBehaviour
    {
        [SyncVar]
        private Vector3 syncedPosition;

        [SyncVar]
        private Quaternion syncedRotation = Quaternion.identity;

        public Vector3 Position
        {
            get { return syncedPosition; }
            set
            {
                syncedPosition = value;
                transform.position = value;
            }
        }

        public Quaternion Rotation
        {
            get { return syncedRotation; }
            set
            {
                syncedRotation = value;
                transform.rotation = value;
            }
        }

        private void Update()
        {
            if (isClient && !isServer)
            {
                transform.position = syncedPosition;
                transform.rotation = syncedRotation;
            }
        }
    }
}
