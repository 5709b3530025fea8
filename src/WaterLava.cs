using UnityEngine;

public enum WaterLava
{
        /// <summary>
        /// Water is 0 and is the default.
        /// </summary>
        Water,
        Lava
}
