// Stand-in for UnityEngine's Gradient, GradientColorKey and GradientAlphaKey: colour and alpha keys,
// evaluated by linear blending between neighbouring keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        // Unity's new gradient: white and opaque from 0 to 1.
        [SerializeField] private GradientColorKey[] m_ColorKeys =
        {
            new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f)
        };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys =
        {
            new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f)
        };

        public GradientColorKey[] colorKeys
        {
            get { return Sorted(m_ColorKeys); }
            set { m_ColorKeys = Sorted(value); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return Sorted(m_AlphaKeys); }
            set { m_AlphaKeys = Sorted(value); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// <summary>
        /// Every time blends linearly between neighbouring keys, because this stub has no mode
        /// setting; Unity's Gradient also has a mode that steps from key to key without blending.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color rgb = Color.white;
            if (m_ColorKeys != null && m_ColorKeys.Length > 0)
            {
                int i = Segment(m_ColorKeys.Length, k => m_ColorKeys[k].time, time, out float t);
                rgb = i < 0 ? m_ColorKeys[0].color
                    : i >= m_ColorKeys.Length - 1 ? m_ColorKeys[m_ColorKeys.Length - 1].color
                    : Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, t);
            }
            float alpha = 1f;
            if (m_AlphaKeys != null && m_AlphaKeys.Length > 0)
            {
                int i = Segment(m_AlphaKeys.Length, k => m_AlphaKeys[k].time, time, out float t);
                alpha = i < 0 ? m_AlphaKeys[0].alpha
                    : i >= m_AlphaKeys.Length - 1 ? m_AlphaKeys[m_AlphaKeys.Length - 1].alpha
                    : Mathf.Lerp(m_AlphaKeys[i].alpha, m_AlphaKeys[i + 1].alpha, t);
            }
            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }

        // The key that starts the segment holding time (-1 before the first key, the last index
        // after the last), and how far along the segment time lies.
        private static int Segment(int count, Func<int, float> keyTime, float time, out float t)
        {
            t = 0f;
            if (time <= keyTime(0))
            {
                return -1;
            }
            for (int i = 0; i < count - 1; i++)
            {
                float start = keyTime(i);
                float end = keyTime(i + 1);
                if (time <= end)
                {
                    t = end > start ? (time - start) / (end - start) : 1f;
                    return i;
                }
            }
            return count - 1;
        }

        private static GradientColorKey[] Sorted(GradientColorKey[] keys)
        {
            GradientColorKey[] copy = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }

        private static GradientAlphaKey[] Sorted(GradientAlphaKey[] keys)
        {
            GradientAlphaKey[] copy = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }
    }
}
