/*
 * Drops meteorites onto a random face of the play area from the server and replicates them to
 * clients. SpawnMeteorite picks one of the ECubeSide faces and chooses a start point height units
 * out along that face's axis. It also picks a target on the plane at 16 on the same axis, then
 * instantiates the meteorite at the start, network-spawns it and hands both points to its
 * controller to animate. On clients, Start removes the clock component from this object, so only
 * the server's copy keeps it.
 */
using UnityEngine;
using UnityEngine.Networking;
using CubedSnake.Controllers;

namespace CubedSnake.Managers
{
    public class MeteoriteSpawnManagerScript : NetworkBehaviour
    {
        [SerializeField]
        private GameObject meteoriteAsset;
        [SerializeField]
        [Range(16.0f, 128.0f)]
        private float height = 64.0f;

        public void SpawnMeteorite()
        {
            // Clients never run the spawn themselves; meteorites reach them only through
            // NetworkServer.Spawn.
            if (isServer && meteoriteAsset != null)
            {
                Vector3 position = Vector3.zero;
                Vector3 toPosition = Vector3.zero;
                ECubeSide side = Utils.GetRandomEnumItem<ECubeSide>();

                switch (side)
                {
                    case ECubeSide.Top:
                        // The two free coordinates are whole numbers in -16..16, drawn separately
                        // for the start and the target, so the fall is usually slanted. For
                        // example, with height 64 a Top meteorite might start at (3, 64, -7) and
                        // aim at (-12, 16, 5).
                        position = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), height, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        toPosition = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), 16.0f, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        break;

                    case ECubeSide.Bottom:
                        position = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), -height, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        toPosition = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), -16.0f, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        break;

                    case ECubeSide.Front:
                        position = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), -height);
                        toPosition = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), -16.0f);
                        break;

                    case ECubeSide.Back:
                        position = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), height);
                        toPosition = new Vector3(Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), 16.0f);
                        break;

                    case ECubeSide.Left:
                        position = new Vector3(-height, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        toPosition = new Vector3(-16.0f, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        break;

                    case ECubeSide.Right:
                        position = new Vector3(height, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        toPosition = new Vector3(16.0f, Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)), Mathf.RoundToInt(Random.Range(-16.0f, 16.0f)));
                        break;
                }

                // If the random face matches no case, position and toPosition stay at zero and the
                // meteorite is created at the origin.
                GameObject meteoriteAssetInstance = Instantiate(meteoriteAsset, position, Quaternion.identity);

                if (meteoriteAssetInstance != null)
                {
                    MeteoriteControllerScript meteoriteController = meteoriteAssetInstance.GetComponent<MeteoriteControllerScript>();

                    // If the prefab has no MeteoriteControllerScript, the instance is never
                    // network-spawned or animated.
                    if (meteoriteController != null)
                    {
                        NetworkServer.Spawn(meteoriteAssetInstance);

                        // The path is assigned after NetworkServer.Spawn, and the animation starts
                        // only once both points are set.
                        meteoriteController.FromPosition = position;
                        meteoriteController.ToPosition = toPosition;

                        meteoriteController.StartAnimation();
                    }
                }
            }
        }

        private void Start()
        {
            if (!isServer)
            {
                ClockControllerScript clockController = GetComponent<ClockControllerScript>();

                if (clockController != null)
                {
                    // The clock is stopped before it is destroyed because Destroy only removes the
                    // component at the end of the frame.
                    clockController.IsRunning = false;

                    Destroy(clockController);
                }
            }
        }
    }
}
