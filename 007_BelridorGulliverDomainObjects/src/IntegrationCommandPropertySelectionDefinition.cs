/*
 * Models a selection parameter of an integration command: a number and a reference to a property
 * conversion, parented to an IntegrationCommandSet, with no size field. Setters go through
 * SetProperty into SetPropertyInternal, which pre-validates through the business-rule manager,
 * stores only changed values and marks the object dirty. Deleting removes it from the shared cache
 * after the base delete, and WriteProperties emits its fields, stopping after the Id once the
 * object is deleted.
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
    public class IntegrationCommandPropertySelectionDefinition : ProjectDomainObjectBase
    {
        #region Constructors

        static IntegrationCommandPropertySelectionDefinition()
        {
            // Registers Name as unique among objects of this class, tied to the given string key.
            UniqueName.Create(typeof(IntegrationCommandPropertySelectionDefinition), "Name", I18NStringKey.Micellaneous_BelridorCode);
        }

        /// <summary>
        /// Sets only the object type; name and parent stay unassigned.
        /// </summary>
        private IntegrationCommandPropertySelectionDefinition()
        {
            ObjectType = ObjectType.IntegrationCommandPropertySelectionDefinition;
        }

        private IntegrationCommandPropertySelectionDefinition(string name, IntegrationCommandSet belridorParent)
            : base(ObjectType.IntegrationCommandPropertySelectionDefinition, name, belridorParent)
        {
        }

        #endregion

        #region Properties
        private int propertyNumber;
        private PropertyConversion refPropertyConversion;

        public int PropertyNumber
        {
            get { return propertyNumber; }
            set { SetProperty("PropertyNumber", value); }
        }

        public PropertyConversion RefPropertyConversion
        {
            get { return refPropertyConversion; }
            set { SetProperty("RefPropertyConversion", value); }
        }
        #endregion

        #region Internal methods

        internal static IntegrationCommandPropertySelectionDefinition Create(string name,
                                                               IntegrationCommandSet belridorParent)
        {
            return new IntegrationCommandPropertySelectionDefinition(name, belridorParent);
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
        /// Every branch returns the old value, even when nothing changed. A boxed value of the
        /// wrong type throws on the cast after validation but before any assignment.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch(propertyName)
            {
                case "PropertyNumber":
                    oldValue = propertyNumber;
                    int num = (int)propertyValue;
                    if (propertyNumber != num)
                    {
                        propertyNumber = num;
                        RaisePropertyChangeAndMarkDirty("PropertyNumber");
                    }
                    break;
                case "RefPropertyConversion":
                    oldValue = refPropertyConversion;
                    PropertyConversion propertyConversion = (PropertyConversion) propertyValue;
                    // Compares references on object: a different instance counts as a change even
                    // if its contents match.
                    if (oldValue != propertyConversion)
                    {
                        refPropertyConversion = propertyConversion;
                        RaisePropertyChangeAndMarkDirty("RefPropertyConversion");
                    }
                    break;
                // Other names, Name among them, are handled by the base implementation.
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        protected override void DeleteInternal()
        {
            base.DeleteInternal();

            // Runs after base deletion so the cache no longer hands out this object.
            Cache.GetCache().Remove((IDomainObject)this);
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            // A deleted object writes only its Id.
            if (IsDeleted)
                return;

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // Sets TemplateID from the parent, so it has to precede the TemplateID write.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentID", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            writer.Write("SortOrder", SortOrder);
            writer.Write("PropertyName", this.Name);
            // Narrowed to byte, so the stored number holds 0 to 255.
            writer.Write("PropertyNumber", (byte)this.PropertyNumber);
            // Needs both a parent and a conversion to be set, as both Ids are read without null
            // checks.
            writer.Write("RefStringConversionObjectId", this.RefPropertyConversion.Id);
        }

        #endregion
    }
}
