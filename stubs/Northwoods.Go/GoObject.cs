// Stand-in for Northwoods GoDiagram (Northwoods.Go), written for this project: the objects of a diagram.

using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    /// <summary>
    /// An object of a diagram, placed by its bounds in document coordinates.
    /// </summary>
    public class GoObject
    {
        public virtual RectangleF Bounds { get; set; }
    }

    /// <summary>
    /// A point of a diagram object where links connect.
    /// </summary>
    public class GoPort : GoObject
    {
    }

    /// <summary>
    /// Walks a collection of diagram objects.
    /// </summary>
    public interface IGoCollectionEnumerator : IEnumerator<GoObject>
    {
    }

    /// <summary>
    /// An ordered list of diagram objects, each held once.
    /// </summary>
    public class GoObjectList : IEnumerable<GoObject>
    {
        private readonly List<GoObject> m_list = new List<GoObject>();

        public int Count
        {
            get { return m_list.Count; }
        }

        public void Add(GoObject obj)
        {
            if (obj != null && !m_list.Contains(obj))
                m_list.Add(obj);
        }

        public void Clear()
        {
            m_list.Clear();
        }

        public IGoCollectionEnumerator GetEnumerator()
        {
            return new Enumerator(m_list.ToArray());
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Walks a copy of the list, so the list may change meanwhile.
        /// </summary>
        private class Enumerator : IGoCollectionEnumerator
        {
            private readonly GoObject[] m_items;
            private int m_index = -1;

            public Enumerator(GoObject[] items)
            {
                m_items = items;
            }

            public GoObject Current
            {
                get { return m_items[m_index]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return ++m_index < m_items.Length;
            }

            public void Reset()
            {
                m_index = -1;
            }

            public void Dispose()
            {
            }
        }
    }
}
