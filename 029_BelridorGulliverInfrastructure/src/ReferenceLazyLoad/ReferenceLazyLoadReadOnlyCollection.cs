/*
 * Presents a read-only view of a collection of ReferenceLazyLoad wrappers and exposes the elements
 * as T by reading each wrapper's Value. Every constructor keeps the given collection by reference,
 * so the view reflects later changes to the source. Indexed access goes through the IList field
 * when the source is a list; otherwise it walks the ICollection by enumeration, counting up to the
 * index. All mutating members throw NotSupportedException, and lookups that take a T are
 * unsupported; Contains and IndexOf take wrappers instead. ReferenceLazyLoadList.AsReadOnly builds
 * this view over its inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public class ReferenceLazyLoadReadOnlyCollection<I, E, T> : IList<T>, IList
        where I : struct
        where E : struct
        where T : IObjectWithIdentifierAndEnumeratedType<I, E>
    {
        /// <summary>
        /// collection serves Count, CopyTo and enumeration. list is null whenever the source
        /// doesn't implement IList; the indexer then walks the collection, and Contains, IndexOf
        /// and the non-generic indexer return their fallback values.
        /// </summary>
        private ICollection collection;
        private IList list;

        /// <summary>
        /// The cast to ICollection throws InvalidCastException if the argument doesn't also
        /// implement the non-generic interface.
        /// </summary>
        public ReferenceLazyLoadReadOnlyCollection(ICollection<T> collection)
        {
            this.collection = (ICollection)collection;
            this.list = collection as IList;
        }
        
        public ReferenceLazyLoadReadOnlyCollection(ICollection collection)
        {
            this.collection = collection;
            this.list = collection as IList;
        }

        public ReferenceLazyLoadReadOnlyCollection(IList<T> list)
        {
            this.collection = (ICollection)list;
            this.list = (IList)list;
        }
        
        public ReferenceLazyLoadReadOnlyCollection(IList list)
        {
            this.collection = list;
            this.list = list;
        }
        
        public int Count
        {
            get { return collection.Count; }
        }
 
        /// <summary>
        /// Without an IList, the getter walks the collection and counts positions. For index 2 it
        /// passes wrappers 0 and 1 and returns the third one's Value, so the cost grows with index.
        /// An index past the end throws ArgumentOutOfRangeException only after a full walk.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (list != null)
                {
                    return ((ReferenceLazyLoad<I, E, T>)list[index]).Value;
                }
                else
                {
                    if (collection != null)
                    {
                        int i = 0;
                        foreach (ReferenceLazyLoad<I, E, T> currValue in collection)
                        {
                            if (index == i)
                            {
                                return currValue.Value;
                            }
                            i++;
                        }
                        throw new ArgumentOutOfRangeException();
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
            }
        }

        /// <summary>
        /// Contains and IndexOf search by wrapper through list. Without an IList source they report
        /// false and -1 even if the wrapper is present.
        /// </summary>
        public bool Contains(ReferenceLazyLoad<I, E, T> value)
        {
            if (list == null)
            {
                return false;
            }
            else
            {
                return list.Contains(value);
            }
        }

        public void CopyTo(ReferenceLazyLoad<I, E, T>[] array, int index)
        {
            collection.CopyTo(array, index);
        }
        
        /// <summary>
        /// Casts the source's non-generic enumerator to the generic type. This works for a
        /// List&lt;ReferenceLazyLoad&lt;I, E, T&gt;&gt; source, whose enumerator implements the
        /// generic interface, and throws InvalidCastException otherwise.
        /// </summary>
        public IEnumerator<ReferenceLazyLoad<I, E, T>> GetEnumerator()
        {
            return (IEnumerator<ReferenceLazyLoad<I, E, T>>)collection.GetEnumerator();
        }

        public int IndexOf(ReferenceLazyLoad<I, E, T> value)
        {
            if (list == null)
            {
                return -1;
            }
            else
            {
                return list.IndexOf(value);
            }
        }

        #region IList<T> Members

        /// <summary>
        /// Every member that takes or changes a T throws NotSupportedException, which keeps the
        /// view read-only.
        /// </summary>
        int IList<T>.IndexOf(T item)
        {
            throw new NotSupportedException();
        }

        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        T IList<T>.this[int index]
        {
            get
            {
                if (list != null)
                {
                    return ((ReferenceLazyLoad<I, E, T>)list[index]).Value;
                }
                else
                {
                    return this[index];
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    
        #region ICollection<T> Members

        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Contains(T item)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        int ICollection<T>.Count
        {
            get { return collection.Count ; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Select turns each wrapper into its Value lazily. The catch converts only a failed cast
        /// of the source into NotSupportedException; errors raised while enumerating happen later,
        /// outside this try.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            try
            {
              return ((IEnumerable<ReferenceLazyLoad<I, E, T>>)collection).Select(item => item.Value).GetEnumerator();
            }
            catch (InvalidCastException)
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region IList Members

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            if (list == null)
            {
                return false;
            }
            else
            {
                return list.Contains((ReferenceLazyLoad<I, E, T>)value);
            }
        }

        int IList.IndexOf(object value)
        {
            if (list == null)
            {
                return -1;
            }
            else
            {
                return list.IndexOf((ReferenceLazyLoad<I, E, T>)value);
            }
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        bool IList.IsFixedSize
        {
            get
            {
                if (list == null)
                {
                    return false;
                }
                else
                {
                    return list.IsFixedSize;
                }
            }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null when the source has no IList instead of walking the collection, unlike the
        /// public indexer.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                if (list == null)
                {
                    return null;
                }
                else
                {
                    return ((ReferenceLazyLoad<I, E, T>)list[index]).Value;
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// The source receives array cast to a wrapper array, so a T[] fails the cast with
        /// InvalidCastException.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            collection.CopyTo((ReferenceLazyLoad<I, E, T>[])array, index);
        }


        int ICollection.Count
        {
            get { return collection.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return collection.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return collection.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Uses the same cast as the public GetEnumerator and likewise yields wrappers, not T.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator<ReferenceLazyLoad<I, E, T>>)collection.GetEnumerator();
        }

        #endregion  
    }
}
