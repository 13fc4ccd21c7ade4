using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// The half of the snake that GameManagerScript drives: the head's pose for navigation and
    /// the follower, the user an online snake plays for, and the achievements of its end.
    /// </summary>
    public partial class SnakeControllerScript
    {
        [SyncVar]
        private Vector3 aiPosition;
        [SyncVar]
        private Quaternion aiRotation = Quaternion.identity;
        [SyncVar]
        private string syncedGlobalUUID;

        /// <summary>
        /// The global UUID of the user playing this snake online, null offline.
        /// </summary>
        public string GlobalUUID
        {
            get { return syncedGlobalUUID; }
        }

        /// <summary>
        /// On a client of a dedicated server the own snake tells the server whose session it is.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            if (!isServer)
            {
                CmdJoinMatch(CubedSnakeMasterServer.CreateSession().SessionUUID);
            }
        }

        [Command]
        public void CmdJoinMatch(string sessionUUID)
        {
            syncedGlobalUUID = CubedSnakeMasterServer.OnUserJoinedMatchEvent(sessionUUID).GlobalUUID;
        }

        /// <summary>
        /// Dying on the tick the head crossed an edge, or before any pellet was eaten, achieves.
        /// </summary>
        [ClientRpc]
        public void RpcOnDieAchievements(bool teleported)
        {
            if (isLocalPlayer)
            {
                if (teleported)
                {
                    AchievementsManager.Achieve(teleportationIsNotYourFriendAchievement);
                }

                if (eatTimes.Count == 0)
                {
                    AchievementsManager.Achieve(timeToDieEarlyAchievement);
                }
            }
        }

        [ClientRpc]
        public void RpcOnPerfectPlay()
        {
            if (isLocalPlayer)
            {
                AchievementsManager.Achieve(perfectPlayAchievement);
            }
        }
    }
}
