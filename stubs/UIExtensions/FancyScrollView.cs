// Stand-in for Unity UI Extensions' FancyScrollView<TData, TContext>, FancyScrollViewCell and
// FancyScrollViewNullContext: one cell per data item, made from the cell template; a scroll position
// puts each cell at its place in the view (0..1, the current item in the middle) and shows the cells
// whose place lies in the view. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public sealed class FancyScrollViewNullContext
    {
    }

    public class FancyScrollView<TData, TContext> : MonoBehaviour
    {
        /// <summary>The distance between neighbouring cells' places in the view.</summary>
        [SerializeField]
        protected float cellInterval;

        /// <summary>The cell template (its object holds the cell component); public so the scene's start code can set it.</summary>
        public GameObject cellBase;

        /// <summary>Where the cells are made; this object when unset.</summary>
        public Transform cellContainer;

        protected List<TData> cellData = new List<TData>();

        private readonly List<FancyScrollViewCell<TData, TContext>> cells = new List<FancyScrollViewCell<TData, TContext>>();

        private float currentPosition;

        /// <summary>Gives each data item its cell and content, then places the cells again.</summary>
        protected void UpdateContents()
        {
            for (int i = 0; i < cellData.Count; i++)
            {
                if (i == cells.Count)
                {
                    FancyScrollViewCell<TData, TContext> cell = CreateCell();
                    if (cell == null)
                    {
                        break;
                    }
                    cells.Add(cell);
                }
                cells[i].UpdateContent(cellData[i]);
            }
            UpdatePosition(currentPosition);
        }

        /// <summary>Places each cell for the scroll position (in items): cell i at 0.5 + (i - position) × cellInterval.</summary>
        protected void UpdatePosition(float position)
        {
            currentPosition = position;
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i] == null)
                {
                    continue;
                }
                float place = 0.5f + (i - position) * cellInterval;
                bool visible = i < cellData.Count && place >= 0f && place <= 1f;
                if (cells[i].gameObject.activeSelf != visible)
                {
                    cells[i].gameObject.SetActive(visible);
                }
                if (visible)
                {
                    cells[i].UpdatePosition(place);
                }
            }
        }

        private FancyScrollViewCell<TData, TContext> CreateCell()
        {
            if (cellBase == null)
            {
                return null;
            }
            GameObject cellObject = Instantiate(cellBase, cellContainer != null ? cellContainer : transform);
            FancyScrollViewCell<TData, TContext> cell = cellObject.GetComponent<FancyScrollViewCell<TData, TContext>>();
            if (cell == null)
            {
                Destroy(cellObject);
            }
            return cell;
        }
    }

    public class FancyScrollViewCell<TData, TContext> : MonoBehaviour
    {
        public virtual void UpdateContent(TData itemData)
        {
        }

        public virtual void UpdatePosition(float position)
        {
        }
    }

    public class FancyScrollViewCell<TData> : FancyScrollViewCell<TData, FancyScrollViewNullContext>
    {
    }
}
