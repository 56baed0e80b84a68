/*
 * Common base for reference objects read from the database. It keeps an id, the object type fixed
 * at construction and a description string key, which subclasses set from InitializeFromDatabase.
 * An id of 0 marks an object that was never loaded, and the Fetch methods of subclasses check
 * HasValidId to reject such an object before caching it. Equality, hashing and ToString all depend
 * only on the id.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public abstract class ReferenceInfoObjectBase : IObjectWithIdentifierAndEnumeratedType<uint, ReferenceInfoObjectType>
    {
        private I18NStringKey descriptionStringKey;
        private uint id;
        private ReferenceInfoObjectType objectType;

        protected abstract void InitializeFromDatabase(IBelridorDataReader reader);

        protected ReferenceInfoObjectBase(ReferenceInfoObjectType objectType)
        {
            this.objectType = objectType;
        }

        public virtual string Description
        {
            get
            {
                // The text is looked up from the key on each read rather than stored.
                return BelridorI18NReader.GetReader().GetInstance().GetString(descriptionStringKey, null);
            }
        }

        public I18NStringKey DescriptionStringKey
        {
            get
            {
                return descriptionStringKey;
            }
            protected set
            {
                descriptionStringKey = value;
            }
        }

        public bool HasValidId
        {
            get
            {
                return Id != 0;
            }
        }

        public uint Id
        {
            get
            {
                return id;
            }

            protected set
            {
                id = value;
            }
        }
        public ReferenceInfoObjectType ObjectType
        {
            get
            {
                return objectType;
            }
        }

        /// <summary>
        /// Compares ids only; GetHashCode below uses the same id, so equal objects hash alike in
        /// the cache and in collections.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReferenceInfoObjectBase objAsReferenceInfoObjectBase = obj as ReferenceInfoObjectBase;
            return objAsReferenceInfoObjectBase != null && objAsReferenceInfoObjectBase.id == this.id;
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public override string ToString()
        {
            // Uses the invariant culture so the id is formatted the same whatever the user's
            // culture.
            return id.ToString(I18NManager.InvariantCulture);
        }
    }
}
