/*
 * Raises a UnityEvent once per fixed interval while running, counting scaled or unscaled time as
 * set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CubedSnake.Controllers
{
    public class ClockControllerScript : MonoBehaviour
    {
        [SerializeField]
        private bool unscaledTime;

        [Range(0.0625f, float.MaxValue)]
        [SerializeField]
        private float time = 1f;

        [SerializeField]
        private bool isRunning = true;

        [SerializeField]
        private UnityEvent onTick;

        private float elapsedTime;

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                // Changing the running state resets the built-up time, so a resumed clock waits a
                // full interval; assigning the same value keeps it.
                if (isRunning != value)
                {
                    elapsedTime = 0f;
                    isRunning = value;
                }
            }
        }

        private void Update()
        {
            if (isRunning)
            {
                elapsedTime += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

                // Ticks once per whole interval passed and keeps the rest, so a long frame can
                // tick several times: a 1 s interval with 2.5 s built up ticks twice and keeps 0.5
                // s.
                while (elapsedTime >= time)
                {
                    elapsedTime -= time;
                    onTick.Invoke();
                }
            }
        }
    }
}
