/*
 * Reports one achievement to AchievementsManager from a scene object. Untimed achievements are
 * sent once at Start, whatever the result. Timed ones get each frame's time in Update until
 * Achieve returns true. The component removes itself once its work is done, and at once when no
 * AchievementsManagerScript instance exists.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using CubedSnake.Objects;
using CubedSnake.Managers;

namespace CubedSnake.Controllers
{
    public class AchievementTriggerControllerScript : MonoBehaviour
    {
        [SerializeField]
        private AchievementObjectScript achievement;

        private bool Achieve(float elapsedTime = 0f)
        {
            return AchievementsManager.Achieve(achievement, elapsedTime);
        }

        private void Start()
        {
            if (AchievementsManagerScript.Instance != null)
            {
                if (achievement.IsTimed == false)
                {
                    Achieve();
                    Destroy(this);
                }
                else if (achievement.IsAchieved)
                {
                    Destroy(this);
                }
            }
            else
            {
                Destroy(this);
            }
        }

        private void Update()
        {
            if (achievement.IsTimed)
            {
                if (Achieve(Time.deltaTime))
                {
                    Destroy(this);
                }
            }
        }
    }
}
