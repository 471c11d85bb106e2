// Stand-in for Unity UI Extensions' ScrollPositionController in the shape the game uses: a scroll
// position over a number of items, set by index; each setting raises OnUpdatePosition (the position)
// and the static OnIndexChange (the item now in the middle). No dragging or inertia.
using System;

namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour
    {
        public event Action<float> OnUpdatePosition;

        public static event Action<int> OnIndexChange;

        private int dataCount;

        public void SetDataCount(int count)
        {
            dataCount = count;
        }

        /// <summary>Scrolls straight to the item (clamped to the items there are).</summary>
        public void SetScrollPosition(int index)
        {
            index = Mathf.Clamp(index, 0, Mathf.Max(dataCount - 1, 0));
            if (OnUpdatePosition != null)
            {
                OnUpdatePosition(index);
            }
            if (OnIndexChange != null)
            {
                OnIndexChange(index);
            }
        }
    }
}
