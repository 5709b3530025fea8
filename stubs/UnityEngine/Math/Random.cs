// Stand-in for the Unity engine: Random, a seeded xorshift128 generator with a saveable State.
using System;

namespace UnityEngine {

    public static class Random {

        [Serializable]
        public struct State {
            int s0;
            int s1;
            int s2;
            int s3;

            internal State(uint a, uint b, uint c, uint d) { s0 = (int)a; s1 = (int)b; s2 = (int)c; s3 = (int)d; }

            internal uint this[int i] {
                get { return (uint)(i == 0 ? s0 : i == 1 ? s1 : i == 2 ? s2 : s3); }
            }
        }

        static uint x, y, z, w;

        // A fixed start seed, so runs repeat exactly unless the game seeds it itself.
        static Random() { InitState(0); }

        /// <summary>
        /// Unity seeds this generator from an arbitrary value, such as the clock, when it starts,
        /// so its sequence changes from run to run unless this method is called; in this stub every
        /// run starts from the same seed even if this method is never called.
        /// </summary>
        public static void InitState(int seed) {
            x = (uint)seed;
            y = x * 1812433253u + 1u;
            z = y * 1812433253u + 1u;
            w = z * 1812433253u + 1u;
        }

        public static State state {
            get { return new State(x, y, z, w); }
            set { x = value[0]; y = value[1]; z = value[2]; w = value[3]; }
        }

        static uint NextUInt() {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        // 0..1, both ends included.
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // max is excluded (unless it equals min); with min > max the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive) {
            if (minInclusive < maxExclusive) {
                ulong span = (ulong)((long)maxExclusive - minInclusive);
                return (int)(minInclusive + (long)(NextUInt() % span));
            }
            if (minInclusive > maxExclusive) {
                ulong span = (ulong)((long)minInclusive - maxExclusive);
                return (int)(minInclusive - (long)(NextUInt() % span));
            }
            return minInclusive;
        }

        public static Vector2 insideUnitCircle {
            get {
                float angle = value * 2f * Mathf.PI;
                float radius = (float)Math.Sqrt(value);
                return new Vector2((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere {
            get {
                float zc = Range(-1f, 1f);
                float angle = value * 2f * Mathf.PI;
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - zc * zc));
                return new Vector3((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r, zc);
            }
        }

        public static Vector3 insideUnitSphere {
            get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
        }
    }
}
