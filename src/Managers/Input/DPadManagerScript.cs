using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Managers.Input
{
    /// <summary>
    /// The virtual D-pad that TouchPadManagerScript spawns: a pressed button gives its direction
    /// as Turn for the frame that follows, then Turn goes back to None.
    /// </summary>
    public class DPadManagerScript : MonoBehaviour
    {
        public ETurn Turn { get { return turn; } }

        [SerializeField] Button upButton = null;
        [SerializeField] Button downButton = null;
        [SerializeField] Button leftButton = null;
        [SerializeField] Button rightButton = null;

        ETurn turn = ETurn.None;

        public static DPadManagerScript Instance { get; private set; }

        void Awake()
        {
            if (upButton != null)
            {
                upButton.onClick.AddListener(() => turn = ETurn.Up);
            }
            if (downButton != null)
            {
                downButton.onClick.AddListener(() => turn = ETurn.Down);
            }
            if (leftButton != null)
            {
                leftButton.onClick.AddListener(() => turn = ETurn.Left);
            }
            if (rightButton != null)
            {
                rightButton.onClick.AddListener(() => turn = ETurn.Right);
            }
        }

        void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        void LateUpdate()
        {
            // Every Update of the frame has read the press by now.
            turn = ETurn.None;
        }
    }
}
