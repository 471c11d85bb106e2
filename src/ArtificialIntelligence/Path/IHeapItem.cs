/*
 * Items a heap can order: comparable, and carrying their own heap index.
 */
using System;

namespace ArtificialIntelligence.Path
{
    internal interface IHeapItem<T> : IComparable<T>
    {
        int HeapIndex { get; set; }
    }
}
