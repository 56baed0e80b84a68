/****************************************************************************

  FILE:  ReferenceLazyloadList.cs

  PURPOSE:

    This class implements list of lazy loads.
	
	Works parallel to ReferenceLazyLoad

****************************************************************************/
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    /// <summary>
    /// Stores each element as a ReferenceLazyLoad wrapper, which holds either a T or an identifier
    /// with a fetch method. Members that hand out or take a T read Value or build a new wrapper,
    /// while the search, sort and range members work on the wrappers themselves and pass straight
    /// through to the inner List.
    /// </summary>
    public class ReferenceLazyLoadList<I, E, T> : IList<T>, IList
        where I : struct
        where E : struct
        where T : IObjectWithIdentifierAndEnumeratedType<I, E>

    {
        /// <summary>
        /// The only state of the class; every member delegates to this list, and nothing here adds
        /// locking.
        /// </summary>
        private List<ReferenceLazyLoad<I, E, T>> list;

        public ReferenceLazyLoadList()
        {
            list = new List<ReferenceLazyLoad<I, E, T>>();
        }


        /// <summary>
        /// Copies the wrappers from collection into a new inner list, so later changes to
        /// collection are not seen here.
        /// </summary>
        public ReferenceLazyLoadList(IEnumerable<ReferenceLazyLoad<I, E,T>> collection)
        {
            list = new List<ReferenceLazyLoad<I, E, T>>(collection);
        }

        public ReferenceLazyLoadList(int capacity)
        {
            list = new List<ReferenceLazyLoad<I, E, T>>(capacity);
        }

        /// <summary>
        /// Passes through to List&lt;T&gt;.Capacity; setting it below Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int Capacity
        {
            get
            {
                return list.Capacity;
            }

            set
            {
                list.Capacity = value;
            }

        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Reading returns the Value of the stored wrapper. Writing replaces the whole wrapper in
        /// that slot with a new one built from value, so any id or fetch method held by the old
        /// entry is dropped.
        /// </summary>
        public T this[int index]
        {
            get { return list[index].Value; }
            set { list[index] = new ReferenceLazyLoad<I, E, T>(value); }
        }

        /// <summary>
        /// Stores the caller's wrapper as it is, with whatever loaded or unloaded state it carries.
        /// </summary>
        public void Add(ReferenceLazyLoad<I, E, T> item)
        {
            list.Add(item);
        }

        public void Add(T value)
        {
            list.Add(new ReferenceLazyLoad<I, E, T>(value));
        }

        /// <summary>
        /// Adds an entry known only by its id and fetch method, so no T instance has to exist when
        /// it is added.
        /// </summary>
        public void Add(I id, ReferenceLazyLoad<I, E, T>.TypeFetchMethod typeFetchMethod)
        {
            list.Add(new ReferenceLazyLoad<I, E, T>(id, typeFetchMethod: typeFetchMethod));
        }



        public void AddRange(IEnumerable<ReferenceLazyLoad<I, E, T>> collection)
        {
            list.AddRange(collection);
        }

        /// <summary>
        /// Returns a view over the inner list itself, not a copy, so later Add, Remove or Sort
        /// calls on this list show through the view.
        /// </summary>
        public ReferenceLazyLoadReadOnlyCollection<I, E, T> AsReadOnly()
        {
            return new ReferenceLazyLoadReadOnlyCollection<I, E, T>(list);
        }

        /// <summary>
        /// Without a comparer, the default comparer of ReferenceLazyLoad&lt;I, E, T&gt; is used, so
        /// the list must already be sorted in that same order for the result to mean anything. As
        /// with List&lt;T&gt;, a negative result is the bitwise complement of the insertion point.
        /// </summary>
        public int BinarySearch(ReferenceLazyLoad<I, E, T> item)
        {
            return list.BinarySearch(item);
        }

        public int BinarySearch(ReferenceLazyLoad<I, E, T> item, IComparer<ReferenceLazyLoad<I, E, T>> comparer)
        {
            return list.BinarySearch(item, comparer);

        }

        public int BinarySearch(int index, int count, ReferenceLazyLoad<I, E, T> item, IComparer<ReferenceLazyLoad<I, E, T>> comparer)
        {
            return list.BinarySearch(index, count, item, comparer);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(ReferenceLazyLoad<I, E, T> item)
        {
            return list.Contains(item);
        }

        public List<TOutput> ConvertAll<TOutput>(Converter<ReferenceLazyLoad<I, E, T>, TOutput> converter)
        {
            return list.ConvertAll<TOutput>(converter);
        }

        public void CopyTo(ReferenceLazyLoad<I, E, T>[] array)
        {
            list.CopyTo(array);
        }

        public void CopyTo(ReferenceLazyLoad<I, E, T>[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int index, ReferenceLazyLoad<I, E, T>[] array, int arrayIndex, int count)
        {
            list.CopyTo(index, array, arrayIndex, count);
        }

        public bool Exists(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.Exists(match);
        }

        /// <summary>
        /// The predicate sees wrappers, so it can test entries without reading their Value; only
        /// the matched entry's Value is read and returned.
        /// </summary>
        public T Find(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            ReferenceLazyLoad<I, E, T> found = list.Find(match);
            return ReferenceEquals(found, null) ? default(T) : found.Value;
        }

        /// <summary>
        /// Builds a new ReferenceLazyLoadList from the matching entries and leaves this list
        /// unchanged; GetRange below does the same for a slice.
        /// </summary>
        public ReferenceLazyLoadList<I, E, T> FindAll(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return new ReferenceLazyLoadList<I, E, T>(list.FindAll(match));
        }

        public int FindIndex(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.FindIndex(match);
        }

        public int FindIndex(int startIndex, Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.FindIndex(startIndex, match);
        }

        public int FindIndex(int startIndex, int count, Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.FindIndex(startIndex, count, match);
        }

        public T FindLast(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            ReferenceLazyLoad<I, E, T> found = list.FindLast(match);
            return ReferenceEquals(found, null) ? default(T) : found.Value;
        }

        public int FindLastIndex(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.FindLastIndex(match);
        }

        public int FindLastIndex(int startIndex, Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.FindLastIndex(startIndex, match);
        }

        public int FindLastIndex(int startIndex, int count, Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.FindLastIndex(startIndex, count, match);
        }

        public void ForEach(Action<ReferenceLazyLoad<I, E, T>> action)
        {
            list.ForEach(action);
        }

        /// <summary>
        /// Returns the inner List's struct enumerator, so foreach over this type yields wrappers
        /// rather than T. Adding or removing entries during the loop makes the next MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        public List<ReferenceLazyLoad<I, E, T>>.Enumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public ReferenceLazyLoadList<I, E, T> GetRange(int index, int count)
        {
            return new ReferenceLazyLoadList<I, E, T>(list.GetRange(index, count));
        }


        public int IndexOf(ReferenceLazyLoad<I, E, T> item)
        {
            return list.IndexOf(item);
        }

        public int IndexOf(ReferenceLazyLoad<I, E, T> item, int index)
        {
            return list.IndexOf(item, index);
        }

        public int IndexOf(ReferenceLazyLoad<I, E, T> item, int index, int count)
        {
            return list.IndexOf(item, index, count);
        }

        public void Insert(int index, ReferenceLazyLoad<I, E, T> item)
        {
            list.Insert(index, item);
        }

        public void Insert(int index, T value)
        {
            list.Insert(index, new ReferenceLazyLoad<I, E, T>(value));
        }

        /// <summary>
        /// Works like the id-based Add but inserts at a position, and this overload takes a
        /// nullable id.
        /// </summary>
        public void Insert(int index, I? id, ReferenceLazyLoad<I, E, T>.TypeFetchMethod typeFetchMethod)
        {
            list.Insert(index, new ReferenceLazyLoad<I, E, T> (id , typeFetchMethod));
        }


        public void InsertRange(int index, IEnumerable<ReferenceLazyLoad<I, E, T>> collection)
        {
            list.InsertRange(index, collection);
        }

        public int LastIndexOf(ReferenceLazyLoad<I, E, T> item)
        {
            return list.LastIndexOf(item);
        }

        public int LastIndexOf(ReferenceLazyLoad<I, E, T> item, int index)
        {
            return list.LastIndexOf(item, index);
        }

        public int LastIndexof(ReferenceLazyLoad<I, E, T> item, int index, int count)
        {
            return list.LastIndexOf(item, index, count);
        }

        public bool Remove(ReferenceLazyLoad<I, E, T> item)
        {
            return list.Remove(item);
        }

        public int RemoveAll(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.RemoveAll(match);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public void RemoveRange(int index, int count)
        {
            list.RemoveRange(index, count);
        }


        public void Reverse()
        {
            list.Reverse();
        }

        public void Reverse(int index, int count)
        {
            list.Reverse(index, count);
        }


        public void Sort()
        {
            list.Sort();
        }


        public void Sort(Comparison<ReferenceLazyLoad<I, E, T>> comparison)
        {
            list.Sort(comparison);
        }

        public void Sort(IComparer<ReferenceLazyLoad<I, E, T>> comparer)
        {
            list.Sort(comparer);
        }

        public void Sort(int index, int count, IComparer<ReferenceLazyLoad<I, E, T>> comparer)
        {
            list.Sort(index, count, comparer);
        }

        /// <summary>
        /// Reads Value from every entry in order, unlike CopyTo, which copies the wrappers
        /// themselves.
        /// </summary>
        public T[] ToArray()
        {
            T[] arrayVar = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                arrayVar[i] = list[i].Value;
            }
            return arrayVar;
        }

        public void TrimExcess()
        {
            list.TrimExcess();
        }

        public bool TrueForAll(Predicate<ReferenceLazyLoad<I, E, T>> match)
        {
            return list.TrueForAll(match);
        }

        #region IList<T> Members

        /// <summary>
        /// Generic-interface members that take a T to find, add or remove it throw
        /// NotSupportedException; callers must use the public overloads that take wrappers.
        /// </summary>
        int IList<T>.IndexOf(T item)
        {
           throw new NotSupportedException();
        }

        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// RemoveAt, Clear, Count and the indexer do work through the generic interfaces, because
        /// they take an index or no argument and never need to compare a T.
        /// </summary>
        void IList<T>.RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        T IList<T>.this[int index]
        {
            get
            {
                    return list[index].Value;
            }
            set
            {
                list[index] = new ReferenceLazyLoad<I, E, T>(value);
            }
        }

        #endregion


        #region  ICollection<T> Members

        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            list.Clear();
        }

        bool ICollection<T>.Contains(T item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes each entry's Value into array starting at arrayIndex. The array needs room for
        /// Count items after arrayIndex; otherwise the write throws IndexOutOfRangeException after
        /// some items have already been written.
        /// </summary>
        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < list.Count; i++)
            {
                array[arrayIndex + i] = list[i].Value;
            }
          
        }

        int ICollection<T>.Count
        {
            get { return list.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { throw new NotSupportedException(); }
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<T> Members

       

        /// <summary>
        /// LINQ operators on this list bind to IEnumerable&lt;T&gt;, so they throw
        /// NotSupportedException when enumerated; the public GetEnumerator yields wrappers instead.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IList Members

        /// <summary>
        /// The non-generic IList members cast their argument to a wrapper, so passing a T throws
        /// InvalidCastException. The non-generic indexer below works with T instead.
        /// </summary>
        int IList.Add(object value)
        {
            list.Add((ReferenceLazyLoad<I, E, T>)value);
            return list.Count - 1;
        }

        void IList.Clear()
        {
            list.Clear();
        }

        bool IList.Contains(object value)
        {
            return list.Contains((ReferenceLazyLoad<I, E, T>)value);
        }

        int IList.IndexOf(object value)
        {
            return list.IndexOf((ReferenceLazyLoad<I, E, T>)value);
        }

        void IList.Insert(int index, object value)
        {
            list.Insert(index, (ReferenceLazyLoad<I, E, T>)value);
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)list).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return ((IList)list).IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            list.Remove((ReferenceLazyLoad<I, E, T>)value);
        }

        void IList.RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// Unlike the other non-generic members, this indexer deals in T: the getter returns Value,
        /// and the setter casts value to T and wraps it.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return list[index].Value;
            }
            set
            {
                list[index] = new ReferenceLazyLoad<I, E, T>((T) value);
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// array must be castable to ReferenceLazyLoad&lt;I, E, T&gt;[]; any other Array type
        /// throws InvalidCastException.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            list.CopyTo(( ReferenceLazyLoad<I, E, T>[])array, index);
        }

        int ICollection.Count
        {
            get { return list.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)list).IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)list).SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields wrappers boxed as object, the same as the public GetEnumerator and not the T
        /// view.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
    }
}
