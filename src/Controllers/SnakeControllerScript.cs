/*
 * Drives one snake in a UNet match. The server keeps the snake's turn, score, size, effect timers
 * and rotation in SyncVars, moves its timers forward with AddElapsedTime and DoTick, and accepts
 * direction changes only through ServerSetTurn. A human player's Update sends input to the server
 * with CmdSetTurn, while an AI snake on the server picks a turn each frame from AITurn, which
 * steers toward a pellet on its current plane found by CalculateNextNavigationData. ClientRpc
 * methods then update the camera, audio, hints, achievements, wallet, analytics and game-over
 * state, mostly on the local player's client only. Cosmetic item names selected in the inventory
 * are gathered in Start and exposed both as names and as loaded assets.
 */
using CubedSnake.Data;
using CubedSnake.Objects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Controllers
{
    public partial class SnakeControllerScript : NetworkBehaviour
    {
        [SerializeField]
        private bool isPlayer;

        /// <summary>
        /// Chance per frame, from 0 to 1, that AITurn steers by navigation instead of turning at
        /// random; with 0.9375 a roll of 0.95 gives a random turn.
        /// </summary>
        [SerializeField]
        private float skillScale = 0.9375f;

        [SerializeField]
        private GameObject bodyPartAsset;

        [SerializeField]
        private AudioClip playerEatAudioClip;

        [SerializeField]
        private AudioClip enemyEatAudioClip;

        [SerializeField]
        private AudioClip playerPowerUpAudioClip;

        [SerializeField]
        private AudioClip enemyPowerUpAudioClip;

        [SerializeField]
        private AudioClip playerDieAudioClip;

        [SerializeField]
        private AudioClip enemyDieAudioClip;

        [SerializeField]
        private AchievementObjectScript perfectPlayAchievement;

        [SerializeField]
        private AchievementObjectScript rngGodAchievement;

        [SerializeField]
        private AchievementObjectScript teleportationIsNotYourFriendAchievement;

        [SerializeField]
        private AchievementObjectScript feedingFrenzyAchievement;

        [SerializeField]
        private AchievementObjectScript thisIsSnakeAchievement;

        [SerializeField]
        private AchievementObjectScript timeToDieEarlyAchievement;

        [SerializeField]
        private AchievementObjectScript watchOutForYourTailAchievement;

        /// <summary>
        /// With UNet, these SyncVars are written on the server and pushed to clients, so the
        /// property setters below only replicate when they run on the server.
        /// </summary>
        [SyncVar]
        private string snakeSkinInventoryItemName;
        [SyncVar]
        private string stageSkinInventoryItemName;
        [SyncVar]
        private string snakeColorModifierInventoryItemName;
        [SyncVar]
        private string stageColorModifierInventoryItemName;
        [SyncVar]
        private string deathAnimationInventoryItemName;

        [SyncVar]
        private ETurn syncedLastTurn;
        [SyncVar]
        private ETurn syncedCurrentTurn;
        [SyncVar]
        private long syncedScore;
        [SyncVar]
        private uint syncedSize;
        [SyncVar]
        private bool syncedIsAlive = true;
        [SyncVar]
        private EEffect syncedEffect;
        [SyncVar]
        private float syncedElapsedTickTime;
        [SyncVar]
        private float syncedEffectTime;
        [SyncVar]
        private float syncedElapsedEffectTime;
        [SyncVar]
        private bool syncedEnlarge;
        [SyncVar]
        private Quaternion syncedCurrentRotation = Quaternion.identity;
        [SyncVar]
        private uint syncedPelletsCombo;
        [SyncVar]
        private float syncedElapsedEatTime;

        /// <summary>
        /// Starts true so the first CalculateNextNavigationData call computes a target; reading
        /// AIPosition or AIRotation through their properties clears it and setting them raises it
        /// again.
        /// </summary>
        private bool aiIsModified = true;
        /// <summary>
        /// Tells AITurn whether nextNavigationData holds a usable target; it stays at its last
        /// value when no recalculation happens.
        /// </summary>
        private bool hasNextNavigationData;
        private NavigationData nextNavigationData;
        /// <summary>
        /// Holds at most the last five eat intervals reported by RpcOnEat on the local player's
        /// client, used for the feeding-frenzy check.
        /// </summary>
        private Queue<float> eatTimes = new Queue<float>();

        public bool IsPlayer
        {
            get { return isPlayer; }
        }

        public GameObject BodyPartAsset
        {
            get { return bodyPartAsset; }
        }

        public string SnakeSkinInventoryItemName
        {
            // Null reads back as an empty string, and the setter ignores null, so a stored name
            // can be replaced but never cleared to null through this property.
            get { return snakeSkinInventoryItemName != null ? snakeSkinInventoryItemName : string.Empty; }
            set
            {
                if (value != null)
                {
                    snakeSkinInventoryItemName = value;
                }
            }
        }

        public string StageSkinInventoryItemName
        {
            get { return stageSkinInventoryItemName != null ? stageSkinInventoryItemName : string.Empty; }
            set
            {
                if (value != null)
                {
                    stageSkinInventoryItemName = value;
                }
            }
        }

        public string SnakeColorModifierInventoryItemName
        {
            get { return snakeColorModifierInventoryItemName != null ? snakeColorModifierInventoryItemName : string.Empty; }
            set
            {
                if (value != null)
                {
                    snakeColorModifierInventoryItemName = value;
                }
            }
        }

        public string StageColorModifierInventoryItemName
        {
            get { return stageColorModifierInventoryItemName != null ? stageColorModifierInventoryItemName : string.Empty; }
            set
            {
                if (value != null)
                {
                    stageColorModifierInventoryItemName = value;
                }
            }
        }

        public string DeathAnimationInventoryItemName
        {
            get { return deathAnimationInventoryItemName != null ? deathAnimationInventoryItemName : string.Empty; }
            set
            {
                if (value != null)
                {
                    deathAnimationInventoryItemName = value;
                }
            }
        }

        public InventoryItemObjectScript SnakeSkinInventoryItem
        {
            // Resolves the stored name to an asset under "InventoryItems/" via ResourcesCache;
            // returns null without loading when no name is stored.
            get { return snakeSkinInventoryItemName != null ? ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + snakeSkinInventoryItemName) : null; }
        }

        public InventoryItemObjectScript StageSkinInventoryItem
        {
            get { return stageSkinInventoryItemName != null ? ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + stageSkinInventoryItemName) : null; }
        }

        public InventoryItemObjectScript SnakeColorModifierInventoryItem
        {
            get { return snakeColorModifierInventoryItemName != null ? ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + snakeColorModifierInventoryItemName) : null; }
        }

        public InventoryItemObjectScript StageColorModifierInventoryItem
        {
            get { return stageColorModifierInventoryItemName != null ? ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + stageColorModifierInventoryItemName) : null; }
        }

        public InventoryItemObjectScript DeathAnimationInventoryItem
        {
            get { return deathAnimationInventoryItemName != null ? ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + deathAnimationInventoryItemName) : null; }
        }

        public ETurn LastTurn
        {
            get { return syncedLastTurn; }
            set { syncedLastTurn = value; }
        }

        public ETurn CurrentTurn
        {
            get { return syncedCurrentTurn; }
            set { syncedCurrentTurn = value; }
        }

        public long Score
        {
            get { return syncedScore; }
            set { syncedScore = value; }
        }

        public uint Size
        {
            get { return syncedSize; }
            set { syncedSize = value; }
        }

        public bool IsAlive
        {
            get { return syncedIsAlive; }
            set { syncedIsAlive = value; }
        }

        public EEffect Effect
        {
            get { return syncedEffect; }
            set { syncedEffect = value; }
        }

        public float ElapsedTickTime
        {
            get { return syncedElapsedTickTime; }
        }

        /// <summary>
        /// Setting a new duration also resets the elapsed effect time, so assigning 5 restarts a
        /// full five-second countdown even in the middle of an effect.
        /// </summary>
        public float EffectTime
        {
            get { return syncedEffectTime; }
            set
            {
                syncedElapsedEffectTime = 0;
                syncedEffectTime = value;
            }
        }

        public float ElapsedEffectTime
        {
            get { return syncedElapsedEffectTime; }
        }

        public bool Enlarge
        {
            get { return syncedEnlarge; }
            set { syncedEnlarge = value; }
        }

        public float RemainingEffectTime
        {
            // Goes negative only if elapsed passes total without AddElapsedTime clearing the
            // effect; AddElapsedTime resets both to zero once it expires.
            get { return syncedEffectTime - syncedElapsedEffectTime; }
        }

        public Quaternion CurrentRotation
        {
            get { return syncedCurrentRotation; }
            set { syncedCurrentRotation = value; }
        }

        public uint PelletsCombo
        {
            get { return syncedPelletsCombo; }
            set { syncedPelletsCombo = value; }
        }

        public float ElapsedEatTime
        {
            get { return syncedElapsedEatTime; }
            set { syncedElapsedEatTime = value; }
        }

        /// <summary>
        /// Reading these properties marks the AI data as consumed; CalculateNextNavigationData
        /// reads the backing fields directly, so it leaves the flag as it is.
        /// </summary>
        public Vector3 AIPosition
        {
            get
            {
                aiIsModified = false;
                return aiPosition;
            }
            set
            {
                aiIsModified = true;
                aiPosition = value;
            }
        }

        public Quaternion AIRotation
        {
            get
            {
                aiIsModified = false;
                return aiRotation;
            }
            set
            {
                aiIsModified = true;
                aiRotation = value;
            }
        }

        private ETurn RandomTurn
        {
            // The int overload of Random.Range excludes its upper bound, so with N names this
            // yields 1 to N-1 and never the value 0.
            get { return (ETurn)Random.Range(1, System.Enum.GetNames(typeof(ETurn)).Length); }
        }

        /// <summary>
        /// Each read rolls against skillScale; on success it turns toward the chosen pellet along
        /// its larger offset, otherwise, or with no target, it returns a random turn.
        /// </summary>
        public ETurn AITurn
        {
            get
            {
                var turn = ETurn.None;

                if (Random.Range(0.0f, 1.0f) <= skillScale)
                {
                    CalculateNextNavigationData();
                    if (hasNextNavigationData)
                    {
                        // The larger offset wins: x=3, y=-5 gives Down; a tie such as x=4, y=4
                        // falls to the horizontal branch and gives Right.
                        if (Mathf.Abs(nextNavigationData.x) < Mathf.Abs(nextNavigationData.y))
                        {
                            turn = nextNavigationData.y >= 0 ? ETurn.Up : ETurn.Down;
                        }
                        else
                        {
                            turn = nextNavigationData.x >= 0 ? ETurn.Right : ETurn.Left;
                        }
                    }
                    else
                    {
                        turn = RandomTurn;
                    }
                }
                else
                {
                    turn = RandomTurn;
                }

                return turn;
            }
        }

        /// <summary>
        /// Advances tick, eat and effect timers only while alive. With an effect of 5 s at 4.9 s
        /// elapsed, adding 0.2 makes 5.1, so the effect is cleared and both effect timers return to
        /// zero.
        /// </summary>
        public void AddElapsedTime(float seconds)
        {
            if (syncedIsAlive)
            {
                syncedElapsedTickTime += seconds;
                syncedElapsedEatTime += seconds;

                if (syncedEffect != EEffect.None)
                {
                    syncedElapsedEffectTime += seconds;

                    if (syncedEffectTime <= syncedElapsedEffectTime)
                    {
                        syncedEffect = EEffect.None;
                        syncedEffectTime = 0;
                        syncedElapsedEffectTime = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Consumes at most one tick per call and keeps the remainder: with tickTime 0.2 and 0.45
        /// elapsed, the first call returns true leaving 0.25, the second true leaving 0.05, the
        /// third false. A tickTime of zero or less never ticks.
        /// </summary>
        public bool DoTick(float tickTime)
        {
            var result = false;

            if (tickTime > 0 && syncedElapsedTickTime >= tickTime)
            {
                syncedElapsedTickTime -= tickTime;
                result = true;
            }

            return result;
        }

        [ClientRpc]
        public void RpcShowHint(uint countdownTicks)
        {
            if (isLocalPlayer)
            {
                var showHint = syncedLastTurn == ETurn.None;

                // The label panel only changes once the countdown reaches zero and outside the
                // tutorial, and SetActive is called only when the state actually differs.
                if (GameManager.LabelPanel != null && countdownTicks == 0 && !GameManager.IsTutorial && GameManager.LabelPanel.activeSelf != showHint)
                {
                    GameManager.LabelPanel.SetActive(showHint);
                }

                // Unlike the label panel, the follower image ignores the countdown and tutorial
                // state.
                if (SnakeFollowerManager.ImageRectTransform != null && SnakeFollowerManager.ImageRectTransform.gameObject.activeSelf != showHint)
                {
                    SnakeFollowerManager.ImageRectTransform.gameObject.SetActive(showHint);
                }
            }
        }

        [ClientRpc]
        public void RpcUpdateRotation(Quaternion rotation)
        {
            if (isLocalPlayer)
            {
                CameraManager.NewRotation = rotation;
            }
        }

        [ClientRpc]
        public void RpcForceRotation(Quaternion rotation)
        {
            if (isLocalPlayer)
            {
                CameraManager.ForceRotation = rotation;
            }
        }

        [ClientRpc]
        public void RpcPlayPowerUpEatAudioClip(EPellet pellet)
        {
            AudioManager.PlaySoundEffect(pellet == EPellet.Pellet ? (!isLocalPlayer ? enemyEatAudioClip : playerEatAudioClip) : (!isLocalPlayer ? enemyPowerUpAudioClip : playerPowerUpAudioClip));
        }

        [ClientRpc]
        public void RpcTurnCamera(Quaternion currentRotation)
        {
            if (isLocalPlayer)
            {
                CameraManager.NewRotation = currentRotation;
            }
        }

        [Command]
        public void CmdSetTurn(ETurn turn)
        {
            ServerSetTurn(turn);
        }

        [ClientRpc]
        public void RpcOnEat(
            EPellet pellet,
            EPowerUp powerUp,
            EEffect effect,
            uint cubes,
            Vector3 position,
            float elapsedEatTime,
            uint pelletsCombo,
            uint size,
            long score)
        {
            if (isLocalPlayer)
            {
                // Trims the queue to four before adding, so after the Enqueue it holds the five
                // most recent intervals at most.
                while (eatTimes.Count >= 5)
                {
                    eatTimes.Dequeue();
                }
                eatTimes.Enqueue(elapsedEatTime);
                elapsedEatTime = 0;
                // Feeding frenzy needs five intervals summing to 5 s or less, e.g. 1.0 + 0.8 + 1.2
                // + 0.9 + 1.0 = 4.9 qualifies.
                if (eatTimes.Count >= 5)
                {
                    float totalElapsedEatTime = 0.0f;
                    foreach (float time in eatTimes)
                    {
                        totalElapsedEatTime += time;
                    }

                    if (totalElapsedEatTime <= 5.0f)
                    {
                        AchievementsManager.Achieve(feedingFrenzyAchievement);
                    }
                }

                if (pelletsCombo >= 5)
                {
                    AchievementsManager.Achieve(rngGodAchievement);
                }

                // Only one size achievement is checked per call: 300 or more gives thisIsSnake,
                // 124 to 299 gives watchOutForYourTail.
                if (size >= 300)
                {
                    AchievementsManager.Achieve(thisIsSnakeAchievement);
                }
                else if (size >= 124)
                {
                    AchievementsManager.Achieve(watchOutForYourTailAchievement);
                }

                Wallet.Earn(cubes);

                Utils.AnalyticsEvent(
                    "eatPellet",
                    new Dictionary<string, object>
                    {
                        {
                            "position",
                            position
                        },
                        {
                            "pellet",
                            pellet.ToString()
                        },
                        {
                            "powerUpEffect",
                            pellet == EPellet.Pellet ? "None" : (pellet == EPellet.PowerUp ? powerUp.ToString() : effect.ToString())
                        },
                    });
            }
        }

        [ClientRpc]
        public void RpcOnGameOver(bool win, bool perfect)
        {
            if (isLocalPlayer && isPlayer)
            {
                GameOverManager.SnakeController = this;
                GameOverManager.IsWin = win;
                GameOverManager.IsPerfect = perfect;
                GameOverManager.IsGameOver = true;
            }
        }

        [ClientRpc]
        public void RpcOnDie()
        {
            AudioManager.PlaySoundEffect(!isLocalPlayer ? enemyDieAudioClip : playerDieAudioClip);
        }

        /// <summary>
        /// Accepts only a turn on the axis other than the last turn's, so a snake can't reverse or
        /// repeat its direction: after Left, Right is ignored and Up is accepted. When the last
        /// turn is None, either axis is allowed.
        /// </summary>
        private void ServerSetTurn(ETurn turn)
        {
            // The isServer check matters because the SyncVar change only replicates from the
            // server; None and any value other than the four directions are ignored.
            if (turn != ETurn.None && isServer)
            {
                if (turn == ETurn.Up || turn == ETurn.Down)
                {
                    if (syncedLastTurn != ETurn.Up && syncedLastTurn != ETurn.Down)
                    {
                        syncedCurrentTurn = turn;
                    }
                }
                else if (turn == ETurn.Left || turn == ETurn.Right)
                {
                    if (syncedLastTurn != ETurn.Left && syncedLastTurn != ETurn.Right)
                    {
                        syncedCurrentTurn = turn;
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates only when AIMemory or this snake's AI data has changed, otherwise the
        /// previous target is kept for AITurn.
        /// </summary>
        private void CalculateNextNavigationData()
        {
            if (AIMemory.IsModified || aiIsModified)
            {
                var allBodyParts = AIMemory.AllBodyParts;
                var allPellets = AIMemory.AllPellets;
                var navigationDatas = new List<NavigationData>();
                // Both positions are rotated by the inverse of aiRotation, so x and y of their
                // difference are offsets in the snake's own frame on the current face.
                var snakeRelativePosition = Quaternion.Inverse(aiRotation) * aiPosition;

                foreach (var pellet in allPellets)
                {
                    // Null entries are skipped, and only pellets that pass Utils.IsMatchingPlane
                    // with 16.0 and true become candidates.
                    if (pellet != null && Utils.IsMatchingPlane(aiPosition, pellet.transform.position, 16.0f, true))
                    {
                        var pelletRelativePosition = Quaternion.Inverse(aiRotation) * pellet.transform.position;
                        var distance = pelletRelativePosition - snakeRelativePosition;
                        // Offsets are rounded to whole units before being stored with the pellet.
                        navigationDatas.Add(new NavigationData(Mathf.RoundToInt(distance.x), Mathf.RoundToInt(distance.y), pellet));
                    }
                }

                if (navigationDatas.Count > 0)
                {
                    // The first entry after sorting by NavigationData's own comparison becomes the
                    // target; with no candidates AITurn falls back to a random turn.
                    navigationDatas.Sort();
                    nextNavigationData = navigationDatas[0];
                    hasNextNavigationData = true;
                }
                else
                {
                    hasNextNavigationData = false;
                }
            }
        }

        /// <summary>
        /// Runs on each copy of the object and reports this machine's selected cosmetic items to
        /// GameManager, passing null for any slot with nothing selected.
        /// </summary>
        void Start()
        {
            var snakeSkinInventoryItem = Inventory.GetSelectedItem(EInventoryItemType.SnakeSkin);
            var stageSkinInventoryItem = Inventory.GetSelectedItem(EInventoryItemType.StageSkin);
            var snakeColorModifierInventoryItem = Inventory.GetSelectedItem(EInventoryItemType.SnakeColorModifier);
            var stageColorModifierInventoryItem = Inventory.GetSelectedItem(EInventoryItemType.StageColorModifier);
            var deathAnimationInventoryItem = Inventory.GetSelectedItem(EInventoryItemType.DeathAnimation);

            GameManager.RegisterPlayer(netId, isPlayer, isLocalPlayer, isServer, snakeSkinInventoryItem != null ? snakeSkinInventoryItem.name : null, stageSkinInventoryItem != null ? stageSkinInventoryItem.name : null, snakeColorModifierInventoryItem != null ? snakeColorModifierInventoryItem.name : null, stageColorModifierInventoryItem != null ? stageColorModifierInventoryItem.name : null, deathAnimationInventoryItem != null ? deathAnimationInventoryItem.name : null);
        }

        void Update()
        {
            if (isPlayer)
            {
                // Only the local player's client reads input and updates the HUD; remote copies of
                // a human snake do nothing here.
                if (isLocalPlayer)
                {
                    // This property read also clears aiIsModified.
                    SnakeFollowerManager.SnakePosition = AIPosition;

                    var turn = UniversalInput.Turn;

                    // Sends a command only when the input is a real turn that differs from the
                    // last one; the server still applies its axis rule.
                    if (turn != syncedLastTurn && turn != ETurn.None)
                    {
                        CmdSetTurn(turn);
                    }

                    // Once the first turn is made, the start hints are hidden each frame if still
                    // visible.
                    if (syncedLastTurn != ETurn.None)
                    {
                        if (GameManager.LabelPanel != null && GameManager.LabelPanel.activeSelf)
                        {
                            GameManager.LabelPanel.SetActive(false);
                        }

                        if (SnakeFollowerManager.ImageRectTransform != null && SnakeFollowerManager.ImageRectTransform.gameObject.activeSelf)
                        {
                            SnakeFollowerManager.ImageRectTransform.gameObject.SetActive(false);
                        }
                    }

                    // Each press of the Cancel button toggles pause.
                    if (Input.GetButtonDown("Cancel"))
                    {
                        GameManager.IsPaused = !GameManager.IsPaused;
                    }

                    if (GameManager.Gamemode != null && GameManager.Gamemode.Gamemode == EGamemode.MultiColor)
                    {
                        MultiColorManager.UpdateVisuals(GameManager.MultiColorTime, GameManager.ElapsedMultiColorTime);
                    }

                    ScoreManager.UpdateVisuals(syncedScore, syncedSize);
                    EffectTextManager.UpdateVisuals(syncedEffect, syncedElapsedEffectTime, syncedEffectTime);
                }
            }
            else
            {
                // AI snakes are steered only on the server, applying turns directly without a
                // command; AITurn is read every frame, so a new random roll happens each frame.
                if (isServer)
                {
                    var turn = AITurn;

                    if (turn != syncedLastTurn && turn != ETurn.None)
                    {
                        ServerSetTurn(turn);
                    }
                }
            }
        }
    }
}
