/*
 * Keeps a max-heap in a list, with the children of index i at 2i+1 and 2i+2, so Push and Pop each
 * move one item along a single root-to-leaf path. Top and Pop read index 0, the item the comparer
 * ranks highest; both throw ArgumentOutOfRangeException on an empty queue.
 */
using System.Collections.Generic;

namespace Game.Collections
{
    /// <summary>
    /// A binary heap: Top is the item that the comparer ranks highest.
    /// </summary>
    public class PriorityQueue<T>
    {
        IComparer<T> comparer;
        List<T> heap = new List<T>();

        public PriorityQueue(IComparer<T> comparer)
        {
            this.comparer = comparer;
        }

        public int Count { get { return heap.Count; } }

        public void Push(T item)
        {
            heap.Add(item);
            int i = heap.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                // Ties stop the climb, so a new item equal to its parent stays below it, and equal
                // items come out in no set order.
                if (comparer.Compare(heap[i], heap[parent]) <= 0)
                    break;
                Swap(i, parent);
                i = parent;
            }
        }

        public T Top()
        {
            return heap[0];
        }

        public T Pop()
        {
            T top = heap[0];
            int last = heap.Count - 1;
            // The last item is moved to the root and sifted down. With one item, last is 0, so it
            // is copied onto itself and then removed, leaving the queue empty.
            heap[0] = heap[last];
            heap.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int left = i * 2 + 1, right = left + 1, largest = i;
                if (left < heap.Count && comparer.Compare(heap[left], heap[largest]) > 0)
                    largest = left;
                if (right < heap.Count && comparer.Compare(heap[right], heap[largest]) > 0)
                    largest = right;
                if (largest == i)
                    break;
                Swap(i, largest);
                i = largest;
            }
            return top;
        }

        public void Clear()
        {
            heap.Clear();
        }

        void Swap(int a, int b)
        {
            T t = heap[a];
            heap[a] = heap[b];
            heap[b] = t;
        }
    }
}
