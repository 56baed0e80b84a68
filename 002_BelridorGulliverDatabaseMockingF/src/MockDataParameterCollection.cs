/*
 * Keeps a command's parameters in a positional list plus a dictionary from parameter name to
 * position, so a parameter can be found by index or by name. Every change to the list rebuilds the
 * whole dictionary, which keeps the two in step after inserts and removals shift positions. Only
 * MockDbDataParameter instances are accepted; any other value makes the members throw
 * InvalidOperationException. Names must be unique within the collection, because the rebuild adds
 * each name only once.
 */
#pragma warning disable CS8765 // Nullability of type of parameter doesn't match overridden member (possibly because of nullability attributes).
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDataParameterCollection : DbParameterCollection, IDataParameterCollection
    {
        /// <summary>
        /// The positional list is the source of truth; the name lookup is always derived from it.
        /// </summary>
        private readonly List<MockDbDataParameter> mockDbDataParameters;
        /// <summary>
        /// Keys are the stored ParameterName values, which MockDbDataParameter upper-cases,
        /// compared with the default case-sensitive string comparison, so lookups by name must pass
        /// the upper-case form.
        /// </summary>
        private readonly Dictionary<string, int> parameterNameToIndexLookup;

        public MockDataParameterCollection()
        {
            mockDbDataParameters = new List<MockDbDataParameter>();
            parameterNameToIndexLookup = new Dictionary<string, int>();
        }

        /// <summary>
        /// Copies the given sequence into a new list, so later changes to the caller's sequence are
        /// not seen here, then builds the lookup for it.
        /// </summary>
        public MockDataParameterCollection(IEnumerable<MockDbDataParameter> mockDbDataParameters)
        {
            this.mockDbDataParameters = new List<MockDbDataParameter>(mockDbDataParameters);
            parameterNameToIndexLookup = new Dictionary<string, int>();
            RebuildLookup();
        }

        public override object SyncRoot
        {
            get => null;
        }

        public override bool IsSynchronized
        {
            get => false;
        }

        public override bool IsReadOnly
        {
            get => false;
        }

        public override bool IsFixedSize
        {
            get => false;
        }

        public override int Count
        {
            get => mockDbDataParameters.Count;
        }

        public override int Add(object value)
        {
            if (value is MockDbDataParameter mockDbDataParameter)
            {
                mockDbDataParameters.Add(mockDbDataParameter);
                try
                {
                    RebuildLookup();
                }
                catch
                {
                    mockDbDataParameters.RemoveAt(mockDbDataParameters.Count - 1);
                    RebuildLookup();
                    throw;
                }
                return parameterNameToIndexLookup[mockDbDataParameter.ParameterName];
            }
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        /// <summary>
        /// Adds each element in array order through Add, so the type rule and the duplicate-name
        /// rule apply to each one; if an element fails, the elements before it stay added.
        /// </summary>
        public override void AddRange(System.Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear()
        {
            mockDbDataParameters.Clear();
            parameterNameToIndexLookup.Clear();
        }

        public override bool Contains(object value)
        {
            if (value is MockDbDataParameter mockDbDataParameter)
                return mockDbDataParameters.Contains(mockDbDataParameter);
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        /// <summary>
        /// Unlike IndexOf(string), an unknown name gives false rather than an exception.
        /// </summary>
        public override bool Contains(string parameterName) => parameterNameToIndexLookup.ContainsKey(parameterName);

        public override void CopyTo(System.Array array, int index)
        {
            if (array is MockDbDataParameter[] parameterArray)
                mockDbDataParameters.CopyTo(parameterArray, index);
            else
                throw new System.InvalidOperationException("array must be an array of type MockDbDataParameter");
        }

        public override IEnumerator GetEnumerator() => mockDbDataParameters.GetEnumerator();

        public override int IndexOf(object value)
        {
            if (value is MockDbDataParameter mockDbDataParameter)
                return mockDbDataParameters.IndexOf(mockDbDataParameter);
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException instead of returning -1; call
        /// Contains(string) first if the name may be absent.
        /// </summary>
        public override int IndexOf(string parameterName) => parameterNameToIndexLookup[parameterName];

        /// <summary>
        /// Inserting shifts every later parameter up one place, which is why the lookup is rebuilt
        /// afterwards.
        /// </summary>
        public override void Insert(int index, object value)
        {
            if (value is MockDbDataParameter mockDbDataParameter)
            {
                mockDbDataParameters.Insert(index, mockDbDataParameter);
                RebuildLookup();
            }
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        public override void Remove(object value)
        {
            if (value is MockDbDataParameter mockDbDataParameter)
            {
                mockDbDataParameters.Remove(mockDbDataParameter);
                RebuildLookup();
            }
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        /// <summary>
        /// Resolves the name to a position and removes by index; an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public override void RemoveAt(string parameterName)
        {
            RemoveAt(parameterNameToIndexLookup[parameterName]);
            RebuildLookup();
        }

        public override void RemoveAt(int index)
        {
            mockDbDataParameters.RemoveAt(index);
            RebuildLookup();
        }

        protected override DbParameter GetParameter(string parameterName) => mockDbDataParameters[parameterNameToIndexLookup[parameterName]];

        protected override DbParameter GetParameter(int index) => mockDbDataParameters[index];

        protected override void SetParameter(int index, DbParameter value)
        {
            if(value is MockDbDataParameter mockDbDataParameter)
            {
                if(index == parameterNameToIndexLookup[mockDbDataParameter.ParameterName])
                {
                    mockDbDataParameters[index] = mockDbDataParameter;
                    RebuildLookup();
                }
                else
                    throw new System.InvalidOperationException($"Index of {nameof(value)} \"{mockDbDataParameter.ParameterName}\" must match index value \"{index}\"");
            }
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        /// <summary>
        /// The name and its position stay the same, so the lookup still points at the right index
        /// after the swap.
        /// </summary>
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            if (value is MockDbDataParameter mockDbDataParameter)
            {
                if (parameterName == mockDbDataParameter.ParameterName)
                {
                    int index = parameterNameToIndexLookup[parameterName];
                    mockDbDataParameters[index] = mockDbDataParameter;
                }
                else
                    throw new System.InvalidOperationException($"Parameter name of {nameof(value)} \"{mockDbDataParameter.ParameterName}\" must match index value \"{parameterName}\"");
            }
            else
                throw new System.InvalidOperationException("value must be of type MockDbDataParameter");
        }

        /// <summary>
        /// Refills the dictionary by walking the list from index 0, so each name maps to its
        /// current position.
        /// </summary>
        private void RebuildLookup()
        {
            parameterNameToIndexLookup.Clear();

            for (int index = 0; index < Count; index++)
                parameterNameToIndexLookup.Add(mockDbDataParameters[index].ParameterName, index);
        }
    }
}
