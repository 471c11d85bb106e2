/*
 * A binary heap of items that keep their own index: the highest-ranked item (by CompareTo) is
 * always first, and an item whose rank rose can be moved up in place.
 */
namespace ArtificialIntelligence.Path
{
	internal class Heap<T> where T : IHeapItem<T>
	{
		private T[] items;
		private int currentItemCount;

		internal Heap(int maxHeapSize)
		{
			items = new T[maxHeapSize];
		}

		internal int Count
		{
			get { return currentItemCount; }
		}

		internal void Add(T item)
		{
			item.HeapIndex = currentItemCount;
			items[currentItemCount] = item;
			SortUp(item);
			currentItemCount++;
		}

		internal T RemoveFirst()
		{
			T firstItem = items[0];
			currentItemCount--;

			// The last item takes the first place and sinks to where it belongs.
			items[0] = items[currentItemCount];
			items[0].HeapIndex = 0;
			SortDown(items[0]);

			return firstItem;
		}

		/// <summary>
		/// Called after an item's rank rose (a cheaper way to a node was found).
		/// </summary>
		internal void UpdateItem(T item)
		{
			SortUp(item);
		}

		/// <summary>
		/// An item's index may be left over from an earlier heap, so the slot is checked too.
		/// </summary>
		internal bool Contains(T item)
		{
			return item.HeapIndex < currentItemCount && Equals(items[item.HeapIndex], item);
		}

		private void SortDown(T item)
		{
			while (true)
			{
				int childIndexLeft = item.HeapIndex * 2 + 1;
				int childIndexRight = item.HeapIndex * 2 + 2;

				if (childIndexLeft >= currentItemCount)
					return;

				int swapIndex = childIndexLeft;

				if (childIndexRight < currentItemCount && items[childIndexLeft].CompareTo(items[childIndexRight]) < 0)
					swapIndex = childIndexRight;

				if (item.CompareTo(items[swapIndex]) >= 0)
					return;

				Swap(item, items[swapIndex]);
			}
		}

		private void SortUp(T item)
		{
			while (item.HeapIndex > 0)
			{
				T parentItem = items[(item.HeapIndex - 1) / 2];

				if (item.CompareTo(parentItem) <= 0)
					return;

				Swap(item, parentItem);
			}
		}

		private void Swap(T itemA, T itemB)
		{
			items[itemA.HeapIndex] = itemB;
			items[itemB.HeapIndex] = itemA;

			int itemAIndex = itemA.HeapIndex;
			itemA.HeapIndex = itemB.HeapIndex;
			itemB.HeapIndex = itemAIndex;
		}
	}
}
