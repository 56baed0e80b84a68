/*
 * Base conversion entry owned by an IntegrationCommandSet, adding a CaseSensitivity flag to the
 * project domain object base. A change goes from the property setter through SetProperty to
 * SetPropertyInternal, which prevalidates it, stores the value and returns the old one. Deletion
 * also removes the object from the cache, and WriteProperties emits the persisted columns.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Database;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// A Base class for Belridor Designer Lookup Tables and Algorithm
    /// </summary>
    public class PropertyConversion : ProjectDomainObjectBase
    {
        private bool caseSensitivity;

        /// <summary>
        /// Both constructors are protected, so instances come only from derived types.
        /// </summary>
        protected PropertyConversion(ObjectType objectType, string name, IntegrationCommandSet belridorParent)
            : base(objectType, name, belridorParent)
        {
        }

        protected PropertyConversion() { }

        public bool CaseSensitivity
        {
            get { return this.caseSensitivity; }
            // The setter routes through SetProperty, so business-rule prevalidation in
            // SetPropertyInternal applies; writing the field directly would skip it.
            set { this.SetProperty(nameof(CaseSensitivity), value); }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            //Validate the property
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case nameof(CaseSensitivity):
                    oldValue = this.caseSensitivity;
                    // The value is unboxed as bool, so a null or non-bool value throws here, after
                    // prevalidation has run.
                    var newCaseSensitivity = (bool)propertyValue;
                    // The old value is returned whether or not it changed; an equal value leaves
                    // the field as it is.
                    if (this.caseSensitivity != newCaseSensitivity)
                    {
                        this.caseSensitivity = newCaseSensitivity;
                    }
                    break;
                default:
                    // Other property names go to the base class, and its return value is passed
                    // on.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
            // Removes this object from the cache after the base deletion has run.
            Cache.GetCache().Remove(this);
        }

        protected override void DeleteDescendants()
        {
            //nothing to delete currently
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            //nothing to Initialize currently
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            // A deleted object writes only its Id; the remaining columns are written only for
            // objects that are not deleted.
            if (IsDeleted)
            {
                return;
            }            

            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ObjectType", (ushort)ObjectType);
            // BelridorParent is dereferenced, so an object that is not deleted must have a parent
            // when it is written.
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name", Name);
            writer.Write("CaseSensitivity", CaseSensitivity);
        }
    }
}
