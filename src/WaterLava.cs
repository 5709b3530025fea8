using UnityEngine;

public enum WaterLava
{
        /// <summary>
        /// WATER is 0 and is the default.
        /// </summary>
        WATER,
        LAVA
}
