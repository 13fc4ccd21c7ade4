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
                upButton.onClick.AddListener(TurnUp);
            }
            if (downButton != null)
            {
                downButton.onClick.AddListener(TurnDown);
            }
            if (leftButton != null)
            {
                leftButton.onClick.AddListener(TurnLeft);
            }
            if (rightButton != null)
            {
                rightButton.onClick.AddListener(TurnRight);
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

        void TurnUp()
        {
            turn = ETurn.Up;
        }

        void TurnDown()
        {
            turn = ETurn.Down;
        }

        void TurnLeft()
        {
            turn = ETurn.Left;
        }

        void TurnRight()
        {
            turn = ETurn.Right;
        }

        void LateUpdate()
        {
            // Every Update of the frame has read the press by now.
            turn = ETurn.None;
        }
    }
}
