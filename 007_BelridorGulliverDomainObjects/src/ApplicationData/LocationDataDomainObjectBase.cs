/*
 * Provides the behavior shared by location entries: read-only ones loaded from reference data and
 * editable ones created in the application. For read-only entries, the name comes from a
 * translated description key that the subclass supplies, and edits and external deletion are
 * refused. Name rules are registered once for the whole hierarchy and checked before any property
 * is set.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public abstract class LocationDataDomainObjectBase : ApplicationDomainObjectBase
    {
        protected LocationDataDomainObjectBase()
        {
            // Objects built with this constructor, which is the one used when loading, start
            // read-only.
            this.Editable = false;
        }

        static LocationDataDomainObjectBase()
        {
            // The name must contain at least one character.
            StringValidationRules.Create(typeof(LocationDataDomainObjectBase), "Name", I18NStringKey.EDIT_OBJECT_NAME,
                         "^.+$");
            // For AddNewChildCommand, only word characters, punctuation, whitespace and symbols
            // are allowed.
            StringValidationRules.Create(typeof(LocationDataDomainObjectBase), typeof(AddNewChildCommand), I18NStringKey.INVALID_OBJECT_NAME_SPECIAL_CHAR, "^[\\w\\p{P}\\s\\p{S}]*$");
            // The name must start and end with a non-space character. A single character such as
            // "A" matches the second alternative, while " Bern" fails.
            StringValidationRules.Create(typeof(LocationDataDomainObjectBase), "Name",I18NStringKey.OBJECT_WHITESPACE,"^\\S.*\\S$|^\\S$");
            // A name of 50 characters passes this rule and one of 51 fails.
            StringValidationRules.Create(typeof(LocationDataDomainObjectBase), "Name", I18NStringKey.LENGTH_OBJECT_NAME,"^.{0,50}$");
            StringValidationRules.Create(typeof(LocationDataDomainObjectBase), typeof(AddNewChildCommand), I18NStringKey.LENGTH_OBJECT_NAME,"^.{0,50}$");
        }
        
        protected LocationDataDomainObjectBase(ObjectType objectType, string name, ApplicationDomainObjectBase parent)
            : base(objectType, name, parent)
        {
            // Objects created with a name and a parent start editable.
            this.Editable = true;
        }

        public I18NStringKey DescriptionStringKey
        {
            get
            {
                // Editable entries never use a description key, so this returns null for them.
                if (!this.Editable)
                {
                    return this.GetDescriptionStringKeyFromInfoDatabase();
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// A read-only entry with a description key shows the translated text. Otherwise the stored
        /// name is returned.
        /// </summary>
        public override string Name
        {
            get
            {
                if (this.DescriptionStringKey != null && !this.Editable)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(this.DescriptionStringKey);
                }
                else
                {
                    return base.Name;
                }
            }
            set
            {
                // The comparison goes through the getter, so for read-only entries the new value
                // is checked against the translated name.
                if (value != this.Name)
                {
                    base.Name = value;
                }
            }
        }
      
        public override int SortOrder
        {
            get
            {
                return this.sortOrder;
            }

            internal set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (this.sortOrder != value)
                {
                    this.sortOrder = value;
                    this.OnPropertyChanged("SortOrder");
                }
            }
        }

        public bool Editable { get; protected set; }

        public override bool CanBeDeletedExternally()
        {
            // Read-only entries can never be deleted from outside. Editable ones defer to the base
            // rule.
            if (!this.Editable)
            {
                return false;
            }

            return base.CanBeDeletedExternally();
        }

        protected abstract I18NStringKey GetDescriptionStringKeyFromInfoDatabase();
        
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Read-only entries throw ReadOnlyException before any validation runs.
            if (!this.Editable)
            {
                throw new ReadOnlyException(I18NStringKey.SET_PROPERTY_ON_READONLY_OBJECT);
            }

            // Rules registered on LocationDataDomainObjectBase, including the name rules above,
            // are checked before the base setter runs.
            BusinessRuleManager.GetInstance().PreValidate(typeof(LocationDataDomainObjectBase), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }
    }
}
