/*
 * Wraps a project domain object and exposes its values as numbers and strings ready for a database
 * record, turning missing references and null values into 0 or an empty string so each column gets
 * a value. Derived record classes call the protected helpers from their own properties and may
 * override the virtual identity properties. Disposal drops the held domain object, so no property
 * may be read afterwards. TypedDataObjectBase gives subclasses a typed view of the same object, so
 * they need no field of their own.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public abstract class DataObjectBase : IDomainObjectData
    {
        #region Private Member Variables

        /// <summary>
        /// Set once by the constructor through an `as` cast, so it is null when the object does not
        /// derive from DomainObjectBase, and every base property then throws.
        /// </summary>
        protected Belridor.Gulliver.DomainObjects.DomainObjectBase domainObject;
        protected bool isDisposed;
        /// <summary>
        /// Never reassigned after its initializer, so Etag reports 0 unless a subclass overrides
        /// it.
        /// </summary>
        private readonly long? etag = 0;

        #endregion Private Member Variables

        protected DataObjectBase()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected DataObjectBase(IDomainObject domainObject)
            => this.domainObject = domainObject as DomainObjectBase;

        #region IDataObjectBase Members

        /// <summary>
        /// object ID
        /// </summary>
        public virtual long ObjectID
            => domainObject.Id;  //these are made virtual to allow overriding

        /// <summary>
        /// object name
        /// </summary>
        public virtual string Name
            => GetDefaultValue(domainObject.Name);

        /// <summary>
        /// parent ID
        /// </summary>
        public virtual long? ParentID
        {
            get
            {
                // A record with no parent gets 0 here rather than null, so the base ParentID is
                // never null.
                return GetDefaultID(domainObject.BelridorParent);
            }
        }

        /// <summary>
        /// parent type
        /// </summary>
        public virtual long? ParentType
        {
            get
            {
                return GetDefaultObjectType(domainObject.BelridorParent);
            }
        }

        /// <summary>
        /// etag
        /// </summary>
        public virtual long? Etag
        {
            get
            {
                return GetDefaultValue(etag);
            }
        }

        /// <summary>
        /// sort order
        /// </summary>
        public virtual long SortOrder
                => domainObject.SortOrder;

        #endregion IDataObjectBase Members

        #region IDisposable Support

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The isDisposed flag makes repeated calls do nothing; subclasses check it too before
            // clearing their own fields, then call this method, which sets it.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Only the reference is dropped; the domain object itself is not disposed
                    // here.
                    this.domainObject = null;
                }

                isDisposed = true;
            }
        }

        #endregion IDisposable Support

        /// <summary>
        /// GetDefaultID
        /// </summary>
        protected long GetDefaultID(IDomainObject domainObject)
                => domainObject?.Id ?? 0;

        /// <summary>
        /// GetDefaultObjectType
        /// </summary>
        protected long GetDefaultObjectType(IDomainObject domainObject)
            => (long) (domainObject?.ObjectType ?? 0);

        /// <summary>
        /// GetDefaultID
        /// </summary>
        protected long GetDefaultID(ModelInfoObjectBase modelInfoObjectBase)
            => modelInfoObjectBase?.Id ?? 0;

        /// <summary>
        /// GetDefaultValue
        /// </summary>
        protected long GetDefaultValue(long? objectValue)
            => objectValue.GetValueOrDefault(0);

        /// <summary>
        /// GetDefaultValue: null becomes the type's default (0 for numbers)
        /// </summary>
        protected T GetDefaultValue<T>(T? objectValue) where T : struct
            => objectValue.GetValueOrDefault();

        /// <summary>
        /// GetDefaultValue
        /// </summary>
        protected long GetDefaultValue(bool? objectValue)
            => objectValue != null ? Convert.ToUInt32(objectValue) : 0;

        /// <summary>
        /// GetDefaultID
        /// </summary>
        protected long GetDefaultID(ReferenceInfoObjectBase referenceInfoObjectBase)
            => referenceInfoObjectBase?.Id ?? 0;

        /// <summary>
        /// GetDefaultValue
        /// </summary>
        protected string GetDefaultValue(string objectValue)
        {
            // Null becomes an empty string, so Name and the Notes columns never hold null.
            string returnString = string.Empty;
            if (objectValue != null)
            {
                returnString = objectValue;
            }

            return returnString;
        }

        /// <summary>
        /// GetRestoreState
        /// </summary>
        protected long GetRestoreState(GoToLevelOption LevelOptions)
             => ((long)LevelOptions & 6) >> 1;

        /// <summary>
        /// Keeps null as null, unlike GetDefaultValue(long?), which turns null into 0.
        /// </summary>
        protected long? GetNullableValue(long? objectValue)
        {
            if (objectValue == null)
            {
                return null;
            }

            return objectValue.Value;
        }

        protected int? GetSqliteFriendlyValue(int? value)
        {
            // int.MinValue is read as no value and stored as null; every other value, including 0
            // and negatives, passes through, so -5 stays -5.
            return value == int.MinValue ? null : value;
        }
    }

    /// <summary>
    /// TypedDomainObject casts the shared field on each read, so it is null once Dispose has
    /// cleared that field, and also when the wrapped object is not a T.
    /// </summary>
    public abstract class TypedDataObjectBase<T> : DataObjectBase where T : class, IDomainObject
    {
        protected TypedDataObjectBase(IDomainObject domainObject) : base(domainObject) { }

        /// <summary>
        /// Returns the domain object for this class as a strongly typed instance.
        /// </summary>
        protected T TypedDomainObject
            => domainObject as T;
    }
}
