// Stand-in for UnityEngine's LayerMask: a bit mask of layers, converted to and from int, with the
// layer names from a fixed table (Unity's built-in layers and the ones the game names).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones (0-5), then the game's.
        private static readonly string[] s_LayerNames = BuildLayerNames();

        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length)
            {
                return string.Empty;
            }
            return s_LayerNames[layer] ?? string.Empty;
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_LayerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        /// <summary>
        /// The layer names are fixed in code here, whereas in Unity LayerToName, NameToLayer and
        /// GetMask read the project's editable layer settings, so a layer renamed or added in the
        /// project has to be changed in this table as well.
        /// </summary>
        private static string[] BuildLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "body";
            names[9] = "enemyBody";
            names[10] = "secondBody";
            names[11] = "secondEnemyBody";
            names[12] = "playerBullet";
            names[13] = "enemyBullet";
            names[14] = "secondPlayerBullet";
            names[15] = "secondEnemyBullet";
            names[16] = "turretBullet";
            names[17] = "NodeTrigger";
            names[18] = "shield";
            names[19] = "walkable";
            names[21] = "SecurityPoint";
            names[22] = "Teleport";
            names[23] = "playerBody";
            names[31] = "Gun";
            return names;
        }
    }
}
