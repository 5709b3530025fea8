// Stand-in for the Unity engine: LayerMask and the layer-name table.
using System;

namespace UnityEngine {

    [Serializable]
    public struct LayerMask {
        int m_Mask;

        // There are no project settings: Unity's built-in layers are fixed, and any other name gets
        // the next free user layer (8 upward) the first time it is looked up, so a run stays consistent.
        static readonly string[] layerNames = new string[32];
        static int nextUserLayer = 8;

        static LayerMask() {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal) {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName) {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layerNames) {
                for (int i = 0; i < layerNames.Length; i++)
                    if (layerNames[i] == layerName) return i;
                if (nextUserLayer >= layerNames.Length) return -1;
                layerNames[nextUserLayer] = layerName;
                return nextUserLayer++;
            }
        }

        public static string LayerToName(int layer) {
            if (layer < 0 || layer >= layerNames.Length) return "";
            lock (layerNames) return layerNames[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames) {
            int mask = 0;
            foreach (string name in layerNames) {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() { return m_Mask.ToString(); }
    }
}
