/*
 * Base for references that carry a name, an href link, a sort order and one numeric value, all
 * held in the shared keyed store. Name and Href are virtual and have no XML mapping here, so
 * subclasses override them to add attributes. NumericValue is the single slot that subclasses
 * expose under their own names, such as Id or Number. HasData counts name, href and sort order and
 * leaves subclasses to add the numeric value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlTypeAttribute]
    [DataContractAttribute]
    public abstract class HyperReferenceBase : PropertyValueObjectBase
    {
        protected HyperReferenceBase()
        {
        }

        protected HyperReferenceBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        [XmlIgnore]
        public virtual string Name
        {
            get
            {
                return this.GetValue<string>(PropertyType.Name);
            }

            set
            {
                this.UpdateValue(PropertyType.Name, value);
            }
        }

        [XmlIgnore]
        public bool NameSpecified
        {
            get
            {
                // An empty name counts as missing, the same as null.
                return !string.IsNullOrEmpty(Name);
            }
        }

        [XmlIgnore]
        public int? NumericValue
        {
            get
            {
                return this.GetValue<int?>(PropertyType.NumericValue);
            }

            set
            {
                this.UpdateValue(PropertyType.NumericValue, value);
            }
        }

        [XmlIgnore]
        public virtual string Href
        {
            get
            {
                return this.GetValue<string>(PropertyType.Href);
            }

            set
            {
                this.UpdateValue(PropertyType.Href, value);
            }
        }

        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(this.Href);
            }
        }

        /// <summary>
        /// Protected, so only subclasses can expose it under a public name.
        /// </summary>
        [XmlIgnore]
        protected int? BaseSortOrder
        {
            get
            {
                return this.GetValue<int?>(PropertyType.SortOrder);
            }

            set
            {
                this.UpdateValue(PropertyType.SortOrder, value);
            }
        }

        [XmlIgnore]
        public bool BaseSortOrderSpecified
        {
            get
            {
                return this.BaseSortOrder.HasValue;
            }
        }

        public override bool HasData
        {
            get
            {
                // NumericValue is not checked here; the subclasses that expose it add their own
                // check.
                return base.HasData
                    || NameSpecified
                    || HrefSpecified
                    || BaseSortOrderSpecified;
            }
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // These four keys are the whole store; UpdateValue ignores any other property type.
            return new PropertyType[]
            {
                PropertyType.Name,
                PropertyType.NumericValue,
                PropertyType.Href,
                PropertyType.SortOrder,
            };
        }
    }
}
