using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Controllers
{
    public partial class MeteoriteControllerScript
    {
        /// <summary>
        /// Where the flight starts, set on the server and replicated.
        /// </summary>
        [SyncVar]
        private Vector3 syncedFromPosition;
        /// <summary>
        /// The cube cell the flight ends on, set on the server and replicated.
        /// </summary>
        [SyncVar]
        private Vector3 syncedToPosition;
    }
}
