/*
 * Moves a UI image each frame to the screen point of a world position that other code stores in
 * SnakePosition, for example through SnakeFollowerManager. Other code reaches the one registered
 * copy through Instance.
 */
using UnityEngine;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Keeps the hint image on the screen point of the local snake's head.
    /// </summary>
    public class SnakeFollowerManagerScript : MonoBehaviour
    {
        public static SnakeFollowerManagerScript Instance { get; private set; }

        [SerializeField]
        private RectTransform imageRectTransform = null;

        [SerializeField]
        private Camera gameCamera = null;

        private Vector3 snakePosition;

        public RectTransform ImageRectTransform
        {
            get { return imageRectTransform; }
        }

        public Vector3 SnakePosition
        {
            get { return snakePosition; }
            set { snakePosition = value; }
        }

        /// <summary>
        /// Only the first enabled copy registers. A later copy stays unregistered, even after the
        /// first is disabled, until it is enabled again itself.
        /// </summary>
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
        /// Runs after every Update of the frame, so a position set during that frame's Update is
        /// shown in the same frame. Without an image or camera assigned, nothing moves.
        /// </summary>
        private void LateUpdate()
        {
            if (imageRectTransform != null && gameCamera != null)
            {
                imageRectTransform.position = gameCamera.WorldToScreenPoint(snakePosition);
            }
        }
    }
}
