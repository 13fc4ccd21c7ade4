using UnityEngine;

using CubedSnake.Controllers;
using CubedSnake.Objects;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Kept across scenes; shows a notice for each completed achievement for a while. A later
    /// achievement replaces the notice and restarts its time.
    /// </summary>
    public class AchievementsManagerScript : MonoBehaviour
    {
        [SerializeField]
        private AchievementPanelControllerScript noticePanel;
        [SerializeField]
        private float noticeTime = 3.0f;

        private float elapsedNoticeTime = 0.0f;

        public static AchievementsManagerScript Instance { get; private set; }

        public void OnAchieve(AchievementObjectScript achievement)
        {
            if (noticePanel != null)
            {
                noticePanel.Fill(achievement, achievement.RequiredProgress, 0.0f, false);
                noticePanel.gameObject.SetActive(true);

                elapsedNoticeTime = 0.0f;
            }
        }

        /// <summary>
        /// A second instance, as every scene that holds one loads, destroys itself.
        /// </summary>
        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;

                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            if (noticePanel != null && noticePanel.gameObject.activeSelf)
            {
                elapsedNoticeTime += Time.deltaTime;

                if (elapsedNoticeTime >= noticeTime)
                {
                    noticePanel.gameObject.SetActive(false);
                }
            }
        }
    }
}
