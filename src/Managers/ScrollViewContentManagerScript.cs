using UnityEngine;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Base of the list managers: sits on the content of a scroll view, stacks the panels added to
    /// it from the top and sizes the content to hold them.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollViewContentManagerScript : MonoBehaviour
    {
        [SerializeField]
        private float panelHeight = 100.0f;

        protected uint count = 0U;

        protected void Add(GameObject panel)
        {
            panel.transform.SetParent(transform, false);

            RectTransform panelRectTransform = panel.GetComponent<RectTransform>();

            if (panelRectTransform != null)
            {
                panelRectTransform.anchoredPosition = new Vector2(0.0f, -(count * panelHeight));
            }

            ++count;
        }

        /// <summary>
        /// A panel without a T is destroyed instead of added.
        /// </summary>
        protected bool Add<T>(GameObject panel, out T component) where T : Component
        {
            component = panel.GetComponent<T>();

            if (component == null)
            {
                Destroy(panel);

                return false;
            }

            Add(panel);

            return true;
        }

        protected void Clear()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            count = 0U;
        }

        protected void Resize()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, count * panelHeight);
        }
    }
}
