/*
 * Drives a round on the server and mirrors its state to clients. Start spawns the gamemode's AIs,
 * extras and first pellets, snakes join through ServerRegisterPlayer (or the CmdRegisterPlayer
 * command), and Update counts down and then calls Play every frame. Play advances the MultiColor
 * timer and calls Tick for each living snake that DoTick says is due. Tick moves the head and
 * body, then calls Kill or Eat, and Eat refills the board through SpawnPellets. Kill and a full
 * board both lead to EndRound, which sets isOver and stops all later moves, while AIMemory gets
 * fresh arrays whenever pellets or body parts change.
 */
using System.Collections.Generic;
using CubedSnake.Controllers;
using CubedSnake.Data;
using CubedSnake.Objects;
using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Runs a round of GameManager.Gamemode on the server: spawns its AIs, extras and pellets,
    /// counts down, moves every registered snake one cell per tick over the faces of the cube
    /// (cells with max(|x|,|y|,|z|) = 16), and applies eating, effects, deaths, the MultiColor
    /// phases and the end of the round.
    /// </summary>
    public class GameManagerScript : NetworkBehaviour
    {
        /// <summary>
        /// Half the cube's edge in cells: every coordinate of a surface cell lies in -16..16 and at
        /// least one of them equals ±16; heads, body parts and pellets sit on whole-number points
        /// of that shell.
        /// </summary>
        private const int SIZE = 16;
        /// <summary>
        /// Cells on the cube's surface: 33^3 - 31^3.
        /// </summary>
        private const int CELLS = 6146;
        /// <summary>
        /// Seconds per countdown step; starting from syncedCountdownTicks = 3, snakes begin to move
        /// about three unpaused seconds after the round starts.
        /// </summary>
        private const float COUNTDOWN_TICK_TIME = 1f;

        /// <summary>
        /// The outward normals of the faces snakes start on: players from the front (the face the
        /// camera sees at identity), AIs from the right.
        /// </summary>
        private static readonly Vector3[] faces = { Vector3.back, Vector3.forward, Vector3.up, Vector3.down, Vector3.left, Vector3.right };

        /// <summary>
        /// Set by the first enabled instance and cleared only by that same instance on disable, so
        /// a second manager never replaces the first.
        /// </summary>
        public static GameManagerScript Instance { get; private set; }

        [SerializeField]
        private GameObject labelPanel;

        /// <summary>
        /// Each registering player's stage items are applied to it in turn, so a later registration
        /// overwrites what an earlier one set, except for items left null.
        /// </summary>
        [SerializeField]
        private Renderer stageRenderer;

        /// <summary>
        /// Seconds per cell at each difficulty.
        /// </summary>
        [SerializeField]
        private float easyTickTime = 0.2f;

        /// <summary>
        /// TickTime falls back to this for any difficulty other than Easy and Hard.
        /// </summary>
        [SerializeField]
        private float mediumTickTime = 0.15f;

        [SerializeField]
        private float hardTickTime = 0.1f;

        /// <summary>
        /// Body parts a snake starts with.
        /// </summary>
        [SerializeField]
        private uint startSize = 3;

        /// <summary>
        /// A pellet eaten within this many seconds of the previous one continues the combo.
        /// </summary>
        [SerializeField]
        private float comboTime = 2f;

        /// <summary>
        /// Seconds of one green or red MultiColor phase.
        /// </summary>
        [SerializeField]
        private float multiColorTime = 10f;

        /// <summary>
        /// Counted down once per COUNTDOWN_TICK_TIME in Update; at zero the snakes start moving and
        /// the extras' clocks run.
        /// </summary>
        [SyncVar]
        private uint syncedCountdownTicks = 3;
        /// <summary>
        /// Written only by CmdSetPause; while true, Update neither counts down nor calls Play.
        /// </summary>
        [SyncVar]
        private bool syncedIsPaused;
        /// <summary>
        /// Flipped by ChangeMultiColor; Eat compares a pellet's colour with it to decide whether
        /// the pellet pays.
        /// </summary>
        [SyncVar]
        private bool syncedMultiColorIsGreen = true;
        /// <summary>
        /// Seconds into the current phase, grown in Play and reset to 0 when the phase flips, so
        /// clients can show the time left.
        /// </summary>
        [SyncVar]
        private float syncedElapsedMultiColorTime;

        /// <summary>
        /// Registration order here fixes the starting faces, the order snakes tick within a frame
        /// and which two players EndRound reports; dead snakes stay in the list.
        /// </summary>
        private readonly List<Snake> snakes = new List<Snake>();
        /// <summary>
        /// Pellets on the board; Eat removes and destroys the one eaten.
        /// </summary>
        private readonly List<PelletControllerScript> pellets = new List<PelletControllerScript>();
        /// <summary>
        /// Every body part spawned this round across all snakes; AIMemory.AllBodyParts is a copy of
        /// it and ChangeMultiColor recolours all of it.
        /// </summary>
        private readonly List<GameObject> bodyParts = new List<GameObject>();
        /// <summary>
        /// Clock components of the spawned extras, filled only on the server in Start.
        /// </summary>
        private readonly List<ClockControllerScript> extraClocks = new List<ClockControllerScript>();
        /// <summary>
        /// Countdown time carried between frames; the part past each full step is kept, not
        /// dropped.
        /// </summary>
        private float elapsedCountdownTime;
        /// <summary>
        /// Server-side flag set by EndRound or by a cancelled match; once set, no snake moves and
        /// no pellet spawns.
        /// </summary>
        private bool isOver;

        /// <summary>
        /// What the server keeps of a registered snake.
        /// </summary>
        private class Snake
        {
            /// <summary>
            /// Update treats a null controller as a player who has left.
            /// </summary>
            public SnakeControllerScript Controller;
            /// <summary>
            /// Ordered from the part right behind the head to the tail; Tick shifts positions in
            /// this order and new parts are appended at the tail.
            /// </summary>
            public readonly List<BodyPartControllerScript> BodyParts = new List<BodyPartControllerScript>();
            /// <summary>
            /// The effect the body parts were last told.
            /// </summary>
            public EEffect Effect;

            /// <summary>
            /// Positions here are whole numbers, so Unity's Vector3 == matches cells exactly;
            /// withHead false leaves the head out, which lets Tick test a snake's own body without
            /// its head counting.
            /// </summary>
            public bool Occupies(Vector3 cell, bool withHead)
            {
                bool result = withHead && Controller.transform.position == cell;

                foreach (BodyPartControllerScript bodyPart in BodyParts)
                {
                    result |= bodyPart.SyncedTransform.Position == cell;
                }

                return result;
            }
        }

        public uint CountdownTicks
        {
            get { return syncedCountdownTicks; }
        }

        public bool IsPaused
        {
            get { return syncedIsPaused; }
        }

        public GameObject LabelPanel
        {
            get { return labelPanel; }
        }

        public bool MultiColorIsGreen
        {
            get { return syncedMultiColorIsGreen; }
        }

        public float MultiColorTime
        {
            get { return multiColorTime; }
        }

        public float ElapsedMultiColorTime
        {
            get { return syncedElapsedMultiColorTime; }
        }

        /// <summary>
        /// Seconds between moves, so smaller is faster: Hard at 0.1 makes 10 cells per second, Easy
        /// at 0.2 makes 5.
        /// </summary>
        private float TickTime
        {
            get
            {
                switch (GameManager.Difficulty)
                {
                    case EDifficulty.Easy:
                        return easyTickTime;
                    case EDifficulty.Hard:
                        return hardTickTime;
                    default:
                        return mediumTickTime;
                }
            }
        }

        /// <summary>
        /// Runs on the server when a client calls it; the SyncVar keeps the flag for server logic
        /// and the RPC stops or restarts time on every client.
        /// </summary>
        [Command]
        public void CmdSetPause(bool isPaused)
        {
            syncedIsPaused = isPaused;
            RpcOnPause(isPaused);
        }

        /// <summary>
        /// Client-side entry; ServerRegisterPlayer does all the work, so server code can call that
        /// directly.
        /// </summary>
        [Command]
        public void CmdRegisterPlayer(NetworkInstanceId netID, string snakeSkinInventoryItemName, string stageSkinInventoryItemName, string snakeColorModifierInventoryItemName, string stageColorModifierInventoryItemName, string deathAnimationInventoryItemName)
        {
            ServerRegisterPlayer(netID, snakeSkinInventoryItemName, stageSkinInventoryItemName, snakeColorModifierInventoryItemName, stageColorModifierInventoryItemName, deathAnimationInventoryItemName);
        }

        /// <summary>
        /// Takes the snake into the round with its cosmetic items: players start on the faces from
        /// the front on, AIs on the faces from the right on, each with startSize body parts on its
        /// head's cell.
        /// </summary>
        public void ServerRegisterPlayer(NetworkInstanceId netID, string snakeSkinInventoryItemName, string stageSkinInventoryItemName, string snakeColorModifierInventoryItemName, string stageColorModifierInventoryItemName, string deathAnimationInventoryItemName)
        {
            // FindLocalObject resolves the network id to the spawned object on the server; the
            // Snake record keeps this controller for the rest of the round.
            SnakeControllerScript controller = NetworkServer.FindLocalObject(netID).GetComponent<SnakeControllerScript>();
            Snake snake = new Snake { Controller = controller };

            controller.SnakeSkinInventoryItemName = snakeSkinInventoryItemName;
            controller.StageSkinInventoryItemName = stageSkinInventoryItemName;
            controller.SnakeColorModifierInventoryItemName = snakeColorModifierInventoryItemName;
            controller.StageColorModifierInventoryItemName = stageColorModifierInventoryItemName;
            controller.DeathAnimationInventoryItemName = deathAnimationInventoryItemName;

            // index counts earlier registrations of the same kind: the first player gets faces[0]
            // (back), the second faces[1] (forward); the first AI gets faces[5] (right), the next
            // faces[4] (left).
            int index = 0;

            foreach (Snake other in snakes)
            {
                if (other.Controller.IsPlayer == controller.IsPlayer)
                {
                    index++;
                }
            }

            Vector3 normal = faces[controller.IsPlayer ? index : faces.Length - 1 - index];
            // The head looks inward along -normal; on the up and down faces Vector3.up would be
            // parallel to that, so forward is the up hint there. Example: the first player, normal
            // (0,0,-1), looks along (0,0,1) with up (0,1,0), which is the identity rotation.
            Quaternion rotation = Quaternion.LookRotation(-normal, normal.y == 0 ? Vector3.up : Vector3.forward);

            // normal * 16 is the centre of the face, e.g. (0,0,-16) for the first player.
            controller.transform.position = normal * SIZE;
            controller.transform.rotation = rotation;
            // CurrentRotation is the frame Tick uses to turn screen directions into cube
            // directions; the AI fields are kept equal to the transform here and in Tick.
            controller.CurrentRotation = rotation;
            controller.AIPosition = normal * SIZE;
            controller.AIRotation = rotation;
            controller.Size = startSize;

            ApplySkin(controller.GetComponent<Renderer>(), controller.SnakeSkinInventoryItem, controller.SnakeColorModifierInventoryItem);
            if (controller.IsPlayer)
            {
                ApplySkin(stageRenderer, controller.StageSkinInventoryItem, controller.StageColorModifierInventoryItem);
            }

            // All parts start stacked on the head's cell, and each move shifts them one place back
            // along the chain, so they spread out over the first moves; with startSize 3 the last
            // part leaves the start cell on the fourth move.
            for (int i = 0; i < startSize; i++)
            {
                AddBodyPart(snake, normal * SIZE);
            }

            // Added only after the face index was counted, so the snake does not count itself.
            snakes.Add(snake);

            controller.RpcUpdateRotation(rotation);
        }

        /// <summary>
        /// Kills every living snake with its head or a body part on the cell; true when one died.
        /// </summary>
        public bool KillAtPoint(Vector3 position)
        {
            bool killed = false;
            // Rounds to the nearest cell first, so e.g. (3.4, -16, 7.6) checks (3, -16, 8).
            Vector3 cell = Round(position);

            // Every living snake on the cell dies, not just the first; each Kill may end the
            // round, and isOver keeps it from ending twice.
            foreach (Snake snake in snakes)
            {
                if (snake.Controller.IsAlive && snake.Occupies(cell, true))
                {
                    // A death from here is never reported as one after crossing an edge.
                    Kill(snake, false);
                    killed = true;
                }
            }

            return killed;
        }

        /// <summary>
        /// Spawns a pellet chosen by the gamemode's Randomness weights on the cell.
        /// </summary>
        public void SpawnPelletAtPosition(Vector3 position)
        {
            RandomnessData[] randomness = GameManager.Gamemode.Randomness;
            float weights = 0f;

            foreach (RandomnessData item in randomness)
            {
                weights += item.Weight;
            }

            // Draws a point within the total weight and walks the entries, subtracting each weight
            // until the point falls inside one. Example: weights 1 and 3 give a total of 4; a
            // value of 2.5 passes the first entry (2.5 ≥ 1, leaving 1.5) and lands on the second,
            // while 0.5 stays on the first, so the second is chosen three times as often.
            float value = Random.Range(0f, weights);
            int index = 0;

            // The index bound makes the last entry take whatever is left, including a value equal
            // to the total, which the float Random.Range can return.
            while (index < randomness.Length - 1 && value >= randomness[index].Weight)
            {
                value -= randomness[index].Weight;
                index++;
            }

            PelletControllerScript pellet = Instantiate(randomness[index].Pellet).GetComponent<PelletControllerScript>();

            // The cell is rounded here but not tested for being free; SpawnPellets checks that
            // before calling.
            NetworkServer.Spawn(pellet.gameObject);
            pellet.SyncedTransform.Position = Round(position);
            pellets.Add(pellet);

            // AIMemory is refreshed after every change to pellets.
            RememberPellets();
        }

        /// <summary>
        /// Hands the pellets on to the AIs.
        /// </summary>
        private void RememberPellets()
        {
            // A new array is built each time, so AIMemory never holds the live list itself.
            GameObject[] allPellets = new GameObject[pellets.Count];

            for (int i = 0; i < pellets.Count; i++)
            {
                allPellets[i] = pellets[i].gameObject;
            }

            AIMemory.AllPellets = allPellets;
        }

        /// <summary>
        /// Snaps to whole coordinates; rotating unit vectors leaves tiny float errors that would
        /// otherwise build up over many moves.
        /// </summary>
        private static Vector3 Round(Vector3 vector)
        {
            return new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), Mathf.Round(vector.z));
        }

        /// <summary>
        /// A turn's screen direction in the snake's own frame, where x is right and y is up; Tick
        /// never calls this with None.
        /// </summary>
        private static Vector3 Direction(ETurn turn)
        {
            switch (turn)
            {
                case ETurn.Up:
                    return Vector3.up;
                case ETurn.Down:
                    return Vector3.down;
                case ETurn.Left:
                    return Vector3.left;
                default:
                    return Vector3.right;
            }
        }

        /// <summary>
        /// Gives the opposite turn; only the Inverse effect uses it.
        /// </summary>
        private static ETurn Inverse(ETurn turn)
        {
            switch (turn)
            {
                case ETurn.Up:
                    return ETurn.Down;
                case ETurn.Down:
                    return ETurn.Up;
                case ETurn.Left:
                    return ETurn.Right;
                default:
                    return ETurn.Left;
            }
        }

        /// <summary>
        /// The skin replaces the material first and the modifier then tints the renderer's
        /// material, so the colour lands on the chosen skin; a null item is skipped.
        /// </summary>
        private static void ApplySkin(Renderer renderer, InventoryItemObjectScript skin, InventoryItemObjectScript colorModifier)
        {
            if (renderer != null)
            {
                if (skin != null)
                {
                    renderer.material = skin.SkinMaterial;
                }

                if (colorModifier != null)
                {
                    renderer.material.color = colorModifier.MaterialColor;
                }
            }
        }

        private void AddBodyPart(Snake snake, Vector3 position)
        {
            // Spawned from the snake's own body part prefab and then skinned like the head.
            BodyPartControllerScript bodyPart = Instantiate(snake.Controller.BodyPartAsset).GetComponent<BodyPartControllerScript>();

            NetworkServer.Spawn(bodyPart.gameObject);
            bodyPart.SyncedTransform.Position = position;

            ApplySkin(bodyPart.Renderer, snake.Controller.SnakeSkinInventoryItem, snake.Controller.SnakeColorModifierInventoryItem);
            bodyPart.RpcEnableEmissionKeyword();

            // A new part copies the current MultiColor phase and the snake's effect, so it looks
            // like the parts before it.
            if (GameManager.Gamemode.Gamemode == EGamemode.MultiColor)
            {
                bodyPart.RpcOnMultiColorChange(syncedMultiColorIsGreen);
            }

            if (snake.Effect != EEffect.None)
            {
                bodyPart.RpcOnChangeEffect(snake.Effect);
            }

            snake.BodyParts.Add(bodyPart);
            bodyParts.Add(bodyPart.gameObject);

            // Replaced on every new part so the AIs see the whole list.
            AIMemory.AllBodyParts = bodyParts.ToArray();
        }

        /// <summary>
        /// Keeps the gamemode's Quantity of pellets on free cells. With no free cell left the
        /// round ends as perfect.
        /// </summary>
        private void SpawnPellets()
        {
            // Stops as soon as the round is over or the gamemode has no pellet types, which also
            // keeps SpawnPelletAtPosition from indexing an empty Randomness.
            while (!isOver && pellets.Count < GameManager.Gamemode.Quantity && GameManager.Gamemode.Randomness.Length > 0)
            {
                // An upper bound on taken cells: pellets plus each living snake's head and body
                // parts. Dead snakes are left out, as in IsOnSnake, and stacked parts count once
                // each.
                int occupied = pellets.Count;

                foreach (Snake snake in snakes)
                {
                    occupied += snake.Controller.IsAlive ? 1 + snake.BodyParts.Count : 0;
                }

                // At 6146 or more the board counts as full and the round ends as perfect; EndRound
                // sets isOver, which ends this loop.
                if (occupied >= CELLS)
                {
                    EndRound(true);
                }
                else
                {
                    Vector3 cell;

                    // Picks a face, fixes that axis at ±16 and draws the other two from -16..16
                    // (the int Random.Range excludes its maximum, hence SIZE + 1). Edge and corner
                    // cells lie on several faces and so come up more often. Taken cells are
                    // redrawn, and with the count below 6146 at least one free cell exists, so the
                    // loop ends.
                    do
                    {
                        Vector3 normal = faces[Random.Range(0, faces.Length)];
                        cell = new Vector3(
                            normal.x != 0 ? normal.x * SIZE : Random.Range(-SIZE, SIZE + 1),
                            normal.y != 0 ? normal.y * SIZE : Random.Range(-SIZE, SIZE + 1),
                            normal.z != 0 ? normal.z * SIZE : Random.Range(-SIZE, SIZE + 1));
                    }
                    while (IsOccupied(cell));

                    SpawnPelletAtPosition(cell);
                }
            }
        }

        private bool IsOccupied(Vector3 cell)
        {
            // Passing null leaves no head out, so every living head counts as taken.
            return FindPellet(cell) != null || IsOnSnake(cell, null);
        }

        private PelletControllerScript FindPellet(Vector3 cell)
        {
            foreach (PelletControllerScript pellet in pellets)
            {
                if (pellet.SyncedTransform.Position == cell)
                {
                    return pellet;
                }
            }

            return null;
        }

        /// <summary>
        /// True when a living snake has its head (but the head of the given snake) or a body part
        /// on the cell.
        /// </summary>
        private bool IsOnSnake(Vector3 cell, Snake headless)
        {
            // Dead snakes are skipped, so the cells under them count as free.
            foreach (Snake snake in snakes)
            {
                if (snake.Controller.IsAlive && snake.Occupies(cell, snake != headless))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Living and dead players alike, in registration order.
        /// </summary>
        private List<Snake> Players()
        {
            List<Snake> players = new List<Snake>();

            foreach (Snake snake in snakes)
            {
                if (snake.Controller.IsPlayer)
                {
                    players.Add(snake);
                }
            }

            return players;
        }

        /// <summary>
        /// Moves the snake one cell in its turn's screen direction; Inverse swaps a new turn. Past
        /// an edge the head goes onto the next face and the frame turns with it, so the screen
        /// direction stays. Then it dies on a body (not while Ghost) or eats the pellet there.
        /// </summary>
        private void Tick(Snake snake)
        {
            SnakeControllerScript controller = snake.Controller;
            ETurn turn = controller.CurrentTurn;

            // Inverse swaps only a turn that differs from the last move and writes it back;
            // CurrentTurn then equals LastTurn on later ticks, so each new input is swapped once
            // and the swapped direction is kept after the effect ends.
            if (turn != controller.LastTurn && controller.Effect == EEffect.Inverse)
            {
                turn = Inverse(turn);
                controller.CurrentTurn = turn;
            }

            // A snake with no turn yet stays where it is: nothing moves and nothing is checked.
            if (turn != ETurn.None)
            {
                controller.LastTurn = turn;

                Quaternion rotation = controller.CurrentRotation;
                Vector3 from = controller.transform.position;
                // Example: with the identity rotation on the first player's face, Right gives
                // (1,0,0).
                Vector3 direction = Round(rotation * Direction(turn));
                Vector3 to = from + direction;
                // Leaving the shell means one coordinate became ±17.
                bool teleported = Mathf.Max(Mathf.Abs(to.x), Mathf.Abs(to.y), Mathf.Abs(to.z)) > SIZE;

                if (teleported)
                {
                    // Instead of stepping off, the head steps inward (the frame's forward), which
                    // lands it on the neighbouring face, and the frame turns 90° about direction ×
                    // inward. Example: from (16,0,-16) moving Right with identity, to is
                    // (17,0,-16); inward is (0,0,1), so the head goes to (16,0,-15), forward
                    // becomes (-1,0,0) and Right now maps to (0,0,1).
                    Vector3 inward = Round(rotation * Vector3.forward);
                    Quaternion turned = Quaternion.AngleAxis(90f, Vector3.Cross(direction, inward)) * rotation;

                    to = from + inward;
                    // Rebuilt from rounded axes so the frame stays exactly axis-aligned over many
                    // crossings.
                    rotation = Quaternion.LookRotation(Round(turned * Vector3.forward), Round(turned * Vector3.up));

                    controller.CurrentRotation = rotation;
                    // Clients get a new camera rotation only when an edge is crossed.
                    controller.RpcTurnCamera(rotation);
                }

                controller.transform.position = to;
                controller.transform.rotation = rotation;
                controller.AIPosition = to;
                controller.AIRotation = rotation;

                // Each part takes the cell of the one ahead of it, the first taking the old head
                // cell; afterwards previous holds the cell the tail just left.
                Vector3 previous = from;

                foreach (BodyPartControllerScript bodyPart in snake.BodyParts)
                {
                    Vector3 position = bodyPart.SyncedTransform.Position;
                    bodyPart.SyncedTransform.Position = previous;
                    previous = position;
                }

                // The bulge of a pellet eaten moves one body part down per tick.
                for (int i = snake.BodyParts.Count - 1; i >= 0; i--)
                {
                    // Walked from the tail forwards so each part reads the flag of the part ahead
                    // before that one is overwritten; the first part is always cleared here, and
                    // only Eat sets it again.
                    snake.BodyParts[i].IsEating = i > 0 && snake.BodyParts[i - 1].IsEating;

                    if (snake.BodyParts[i].IsEating)
                    {
                        snake.BodyParts[i].RpcPlayEatingAnimation();
                    }
                }

                // Growth from a pellet eaten on this snake's previous tick goes onto the tail's
                // old cell. Example: head on A with parts on B and C; after the move the head is
                // on A', the parts on A and B, and the new part on C.
                if (controller.Enlarge)
                {
                    controller.Enlarge = false;
                    AddBodyPart(snake, previous);
                }

                // Checked after the body has moved, so the cell the tail just left is free; the
                // mover's own head is left out because it sits on that cell, but other heads
                // count. Ghost passes through and still eats.
                if (controller.Effect != EEffect.Ghost && IsOnSnake(to, snake))
                {
                    // teleported tells the death achievements whether the fatal move crossed an
                    // edge.
                    Kill(snake, teleported);
                }
                else
                {
                    // Only a snake that survived the move can eat.
                    PelletControllerScript pellet = FindPellet(to);

                    if (pellet != null)
                    {
                        Eat(snake, pellet);
                    }
                }
            }
        }

        /// <summary>
        /// In MultiColor a pellet of the other colour does not pay (no score, no cubes, no combo).
        /// </summary>
        private void Eat(Snake snake, PelletControllerScript pellet)
        {
            SnakeControllerScript controller = snake.Controller;
            // Outside MultiColor every pellet pays; in MultiColor only one of the current phase's
            // colour does.
            bool pays = GameManager.Gamemode.Gamemode != EGamemode.MultiColor || pellet.MultiColorIsGreen == syncedMultiColorIsGreen;
            // Read before the reset below, so RpcOnEat reports the time since the previous pellet.
            float elapsedEatTime = controller.ElapsedEatTime;
            Vector3 position = pellet.SyncedTransform.Position;

            // Example with comboTime 2: a paying pellet 1.5 s after the last raises a combo of 2
            // to 3, one after 2.5 s restarts it at 1, and a pellet that does not pay sets it to 0.
            controller.PelletsCombo = !pays ? 0 : elapsedEatTime <= comboTime ? controller.PelletsCombo + 1 : 1;
            controller.ElapsedEatTime = 0;
            // Every pellet grows the snake, paying or not; Size counts the new part now, and Tick
            // adds it on the snake's next move.
            controller.Enlarge = true;
            controller.Size++;

            if (pays)
            {
                controller.Score += pellet.Score;
            }

            // An effect pellet replaces any current effect; Play passes the change on to the body
            // parts.
            if (pellet.Pellet == EPellet.Effect)
            {
                controller.Effect = pellet.Effect;
                controller.EffectTime = pellet.EffectTime;
            }

            // Starts the bulge on the first body part; Tick moves it down the chain.
            if (snake.BodyParts.Count > 0)
            {
                snake.BodyParts[0].IsEating = true;
                snake.BodyParts[0].RpcPlayEatingAnimation();
            }

            controller.RpcPlayPowerUpEatAudioClip(pellet.Pellet);
            // Cubes reach the client only for a paying pellet.
            controller.RpcOnEat(pellet.Pellet, pellet.PowerUp, pellet.Effect, pays ? pellet.Cubes : 0, position, elapsedEatTime, controller.PelletsCombo, controller.Size, controller.Score);

            // Removed before SpawnPellets so the refill sees one pellet fewer and replaces it; the
            // replacement cannot land on the head's cell, since IsOccupied counts heads.
            pellets.Remove(pellet);
            NetworkServer.Destroy(pellet.gameObject);
            RememberPellets();

            SpawnPellets();
        }

        private void Kill(Snake snake, bool teleported)
        {
            SnakeControllerScript controller = snake.Controller;

            // Marked dead first so the count below leaves this snake out.
            controller.IsAlive = false;
            controller.RpcOnDie();
            controller.RpcOnDieAchievements(teleported);

            for (int i = 0; i < snake.BodyParts.Count; i++)
            {
                // Each part gets its place in the chain, 0 next to the head, along with the death
                // animation item.
                snake.BodyParts[i].RpcOnDie(i, controller.DeathAnimationInventoryItemName);
            }

            int alive = 0;
            int alivePlayers = 0;
            Snake survivor = null;

            foreach (Snake other in snakes)
            {
                if (other.Controller.IsAlive)
                {
                    alive++;
                    survivor = other;

                    if (other.Controller.IsPlayer)
                    {
                        alivePlayers++;
                    }
                }
            }

            // The round ends when no player lives, or when one player outlives every other snake.
            if (!isOver && (alivePlayers == 0 || (alive == 1 && snakes.Count > 1 && survivor.Controller.IsPlayer)))
            {
                // Example with two players and one AI: the AI dying leaves two players and no end;
                // then one player dying leaves one living player, who wins. With a single snake in
                // the round, only its own death ends the round.
                EndRound(false);
            }
        }

        /// <summary>
        /// A living player wins. A dedicated server reports both players' results and quits.
        /// </summary>
        private void EndRound(bool perfect)
        {
            // Dead players get the game-over message too, as a loss.
            List<Snake> players = Players();

            // Set before the RPCs so nothing else ticks, spawns pellets or ends the round again.
            isOver = true;

            foreach (Snake player in players)
            {
                // The first flag means won (still alive); the second means perfect, given only to
                // players alive when the board filled.
                player.Controller.RpcOnGameOver(player.Controller.IsAlive, perfect && player.Controller.IsAlive);

                if (perfect && player.Controller.IsAlive)
                {
                    player.Controller.RpcOnPerfectPlay();
                }
            }

            // On the dedicated server the first two registered players are reported in order
            // before the process quits.
            if (Utils.IsServer)
            {
                CubedSnakeMasterServer.OnFinishedMatchEvent(Result(players[0].Controller), Result(players[1].Controller));
                Utils.Quit();
            }
        }

        private static UserHighscoreData Result(SnakeControllerScript controller)
        {
            // One result per player: its id, final size, score and whether it was alive at the
            // end.
            return new UserHighscoreData(controller.GlobalUUID, controller.Size, controller.Score, controller.IsAlive);
        }

        private void ChangeMultiColor()
        {
            // The phase timer restarts at 0 rather than carrying the overshoot.
            syncedMultiColorIsGreen = !syncedMultiColorIsGreen;
            syncedElapsedMultiColorTime = 0;

            // Every part in bodyParts is recoloured, dead snakes' parts included.
            foreach (GameObject bodyPart in bodyParts)
            {
                bodyPart.GetComponent<BodyPartControllerScript>().RpcOnMultiColorChange(syncedMultiColorIsGreen);
            }
        }

        private void ShowCountdown()
        {
            // Every client gets the countdown value; only player snakes get the hint, with the
            // same value.
            RpcUpdateCountdown(syncedCountdownTicks);

            foreach (Snake snake in snakes)
            {
                if (snake.Controller.IsPlayer)
                {
                    snake.Controller.RpcShowHint(syncedCountdownTicks);
                }
            }
        }

        [ClientRpc]
        private void RpcUpdateCountdown(uint countdownTicks)
        {
            GameCountdownManager.UpdateVisuals(countdownTicks);
        }

        /// <summary>
        /// The pause halts the whole round, the meteorites in flight too, as the tutorial's pause
        /// does.
        /// </summary>
        [ClientRpc]
        private void RpcOnPause(bool isPaused)
        {
            // GameMenu.IsInMenu follows the pause state.
            Time.timeScale = isPaused ? 0f : 1f;
            GameMenu.IsInMenu = isPaused;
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

        /// <summary>
        /// Only the server spawns; NetworkServer.Spawn then creates the objects on clients.
        /// </summary>
        private void Start()
        {
            if (isServer)
            {
                foreach (GameObject ai in GameManager.Gamemode.AIs)
                {
                    NetworkServer.Spawn(Instantiate(ai));
                }

                foreach (GameObject extra in GameManager.Gamemode.Extra)
                {
                    GameObject extraInstance = Instantiate(extra);
                    // Extras with a clock are remembered so Update can start and stop them; other
                    // extras are only spawned.
                    ClockControllerScript clock = extraInstance.GetComponent<ClockControllerScript>();

                    NetworkServer.Spawn(extraInstance);

                    if (clock != null)
                    {
                        extraClocks.Add(clock);
                    }
                }

                // AIMemory gets a body part array before any snake has registered; then the first
                // pellets are placed and the first countdown value is shown.
                AIMemory.AllBodyParts = bodyParts.ToArray();
                SpawnPellets();
                ShowCountdown();
            }
        }

        /// <summary>
        /// An online round waits for both players. The countdown and the moves stop while paused;
        /// the extras' clocks run only while snakes move. A player leaving a dedicated server
        /// before the end cancels the match.
        /// </summary>
        private void Update()
        {
            if (isServer && !isOver)
            {
                // A Unity object destroyed when its client left compares equal to null; this is
                // how a leaving player is detected.
                bool left = false;

                foreach (Snake snake in snakes)
                {
                    left |= snake.Controller == null;
                }

                if (Utils.IsServer && left)
                {
                    isOver = true;
                    CubedSnakeMasterServer.OnCanceledMatchEvent();
                    Utils.Quit();
                }
                else if (!syncedIsPaused && (!GameManager.Gamemode.IsOnline || Players().Count > 1))
                {
                    // Reached only while unpaused and, online, once at least two players are
                    // registered; until then neither the countdown nor the ticks advance.
                    if (syncedCountdownTicks > 0)
                    {
                        elapsedCountdownTime += Time.deltaTime;

                        if (elapsedCountdownTime >= COUNTDOWN_TICK_TIME)
                        {
                            // Subtracting instead of zeroing keeps the overshoot: a frame sum of
                            // 1.03 s leaves 0.03 s toward the next step.
                            elapsedCountdownTime -= COUNTDOWN_TICK_TIME;
                            syncedCountdownTicks--;
                            ShowCountdown();

                            // When the countdown reaches 0 the tutorial's LateStart runs, and from
                            // the next frame on Play takes over.
                            if (syncedCountdownTicks == 0 && GameManager.IsTutorial && TutorialManagerScript.Instance != null)
                            {
                                TutorialManagerScript.Instance.LateStart();
                            }
                        }
                    }
                    else
                    {
                        // Play gets the frame's deltaTime, which is 0 while timeScale is 0.
                        Play(Time.deltaTime);
                    }
                }
            }

            // extraClocks is filled only on the server, so clocks are driven only there.
            foreach (ClockControllerScript clock in extraClocks)
            {
                clock.IsRunning = !isOver && !syncedIsPaused && syncedCountdownTicks == 0;
            }
        }

        private void Play(float seconds)
        {
            // Phases advance only while the round is played: after the countdown, while unpaused.
            if (GameManager.Gamemode.Gamemode == EGamemode.MultiColor)
            {
                syncedElapsedMultiColorTime += seconds;

                if (syncedElapsedMultiColorTime >= multiColorTime)
                {
                    ChangeMultiColor();
                }
            }

            foreach (Snake snake in snakes)
            {
                // Called for every snake, dead ones and after the end included; only the move
                // below is guarded.
                snake.Controller.AddElapsedTime(seconds);

                // DoTick decides, given the difficulty's seconds per cell, whether a move is due
                // this frame; isOver is checked per snake, so a round ended by an earlier snake in
                // this loop stops the later ones.
                if (!isOver && snake.Controller.IsAlive && snake.Controller.DoTick(TickTime))
                {
                    Tick(snake);
                }

                // Compares the effect last sent to the parts with the controller's current one, so
                // any change, whichever code made it, is broadcast once.
                if (snake.Effect != snake.Controller.Effect)
                {
                    snake.Effect = snake.Controller.Effect;

                    foreach (BodyPartControllerScript bodyPart in snake.BodyParts)
                    {
                        bodyPart.RpcOnChangeEffect(snake.Effect);
                    }
                }
            }
        }
    }
}
