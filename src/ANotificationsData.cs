/*
 * Holds a change flag that subclasses set; reading ValuesUpdated returns it and clears it, so each
 * change is reported once.
 */
using UnityEngine;

namespace CubedSnake
{
    public abstract class ANotificationsData
    {
        protected bool valuesUpdated;

        protected ANotificationsData()
        {
        }

        public bool ValuesUpdated
        {
            get
            {
                var tmp = valuesUpdated;
                valuesUpdated = false;
                return tmp;
            }
        }
    }
}
