using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Networked position of a body part or pellet: the server sets it, and clients apply the
    /// synchronized value to their transform every frame.
    /// </summary>
    public class SynchronizedTransformControllerScript : NetworkBehaviour
    {
        [SyncVar]
        private Vector3 syncedPosition;

        public Vector3 Position
        {
            get { return syncedPosition; }
            set
            {
                syncedPosition = value;
                transform.position = value;
            }
        }

        private void Update()
        {
            if (isClient && !isServer)
            {
                transform.position = syncedPosition;
            }
        }
    }
}
