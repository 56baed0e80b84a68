/*
 * Models one parameter of an integration command: a number, a size and a reference to a property
 * conversion, parented to an IntegrationCommandSet. The public setters route through SetProperty
 * into SetPropertyInternal, which runs business-rule pre-validation, stores the value only when it
 * differs and marks the object dirty. Deletion removes the object from the shared cache after the
 * base delete. WriteProperties emits the fields for storage, writing only the Id once the object
 * is deleted. Instances are made through Create, which the list class calls with a generated or
 * caller-given name.
 */
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class IntegrationCommandPropertyDefinition : ProjectDomainObjectBase
    {
        #region Constructors

        /// <summary>
        /// Runs once per type and registers Name as a unique field for this class, tied to the
        /// given string key.
        /// </summary>
        static IntegrationCommandPropertyDefinition()
        {
            UniqueName.Create(typeof(IntegrationCommandPropertyDefinition), "Name", I18NStringKey.Micellaneous_BelridorCode);
        }

        /// <summary>
        /// Sets only the object type; name and parent are not assigned here.
        /// </summary>
        private IntegrationCommandPropertyDefinition()
        {
            ObjectType = ObjectType.IntegrationCommandPropertyDefinition;
        }

        private IntegrationCommandPropertyDefinition(string name, IntegrationCommandSet belridorParent)
            : base(ObjectType.IntegrationCommandPropertyDefinition, name, belridorParent)
        {
        }

        #endregion

        #region Properties
        private int propertyNumber;
        private int propertySize;
        private PropertyConversion refPropertyConversion;

        public int PropertyNumber
        {
            get { return propertyNumber; }
            set { SetProperty("PropertyNumber", value); }
        }

        public int PropertySize {
            get { return propertySize; }
            set { SetProperty("PropertySize", value); }
        }

        public PropertyConversion RefPropertyConversion
        {
            get { return refPropertyConversion; }
            set { SetProperty("RefPropertyConversion", value); }
        }
        #endregion

        #region Internal methods

        internal static IntegrationCommandPropertyDefinition Create(string name,
                                                               IntegrationCommandSet belridorParent)
        {
            return new IntegrationCommandPropertyDefinition(name, belridorParent);
        }

        #endregion

        #region Overridden methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Returns the previous value in every branch, including when the new value equals the old
        /// one and no change is raised. The cases unbox with a direct cast, so a value of another
        /// type throws before any field changes, though validation has already run by then.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation sees the proposed value before any field is touched, so a rejection
            // leaves the object unchanged.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch(propertyName)
            {
                case "PropertyNumber":
                    oldValue = propertyNumber;
                    int num = (int) propertyValue;
                    if (propertyNumber != num)
                    {
                        propertyNumber = num;
                        RaisePropertyChangeAndMarkDirty("PropertyNumber");
                    }
                    break;
                case "PropertySize":
                    {
                        oldValue = propertySize;
                        int size = (int)propertyValue;
                        if (propertySize != size)
                        {
                            propertySize = size;
                            RaisePropertyChangeAndMarkDirty("PropertySize");
                        }
                    }
                    break;
                case "RefPropertyConversion":
                    oldValue = refPropertyConversion;
                    PropertyConversion propertyConversion = (PropertyConversion) propertyValue;
                    // oldValue is typed object, so this compares references: two distinct
                    // conversion instances count as a change even if their contents match.
                    if (oldValue != propertyConversion)
                    {
                        refPropertyConversion = propertyConversion;
                        RaisePropertyChangeAndMarkDirty("RefPropertyConversion");
                    }
                    break;
                // Other names, such as Name, fall through to the base, and its returned old value
                // is passed on.
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        protected override void OnNameChanged()
        {
            base.OnNameChanged();
        }

        protected override void DeleteInternal()
        {
            // Base deletion runs first; the cache entry is dropped afterwards so a later lookup by
            // id no longer finds this object.
            base.DeleteInternal();

            Cache.GetCache().Remove((IDomainObject)this);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is written before the deleted check, so a deleted object still emits its identity
            // and nothing else.
            writer.Write("Id", this.Id);

            if (IsDeleted)
                return;

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // Must run before TemplateID is written, since it sets that value from the parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            // Requires a parent, as BelridorParent is dereferenced without a check.
            writer.Write("ParentID", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            writer.Write("SortOrder", SortOrder);
            writer.Write("PropertyName", this.Name);
            // Number and size are narrowed to byte here, so the stored fields hold 0 to 255.
            writer.Write("PropertyNumber", (byte)this.PropertyNumber);
            writer.Write("PropertySize", (byte)this.PropertySize);
            // A conversion must be assigned before saving, as its Id is read without a null check.
            writer.Write("RefStringConversionObjectId", this.RefPropertyConversion.Id);
        }

        #endregion
    }
}
