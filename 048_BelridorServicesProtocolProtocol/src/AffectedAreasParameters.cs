/*
 * Carries the list of control types that filters an affected-areas request. The list lives in the
 * base dictionary under PropertyType.ControlTypes. XmlSerializer writes the enum list directly as
 * ControlType elements. JSON writes and reads it as a list of integration strings through a
 * separate member. A null or empty list counts as absent, both for serialization and for HasData.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlType]
    [DataContract]
    public class AffectedAreasParameters : PropertyValueObjectBase
    {
        #region CONTSTRUCTOR

        public AffectedAreasParameters()
        {
        }

        public AffectedAreasParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Chains to the dictionary constructor with null, then stores the list through the
        /// property.
        /// </summary>
        public AffectedAreasParameters(List<ControlType> controlTypes)
            : this((PropertyValueDictionary)null)
        {
            ControlTypes = controlTypes;
        }

        #endregion CONTSTRUCTOR

        #region PROPERTIES

        #region ControlType

        [XmlArray]
        [XmlArrayItem(ElementName = "ControlType")]
        public List<ControlType> ControlTypes
        {
            get { return GetValue<List<ControlType>>(PropertyType.ControlTypes); }
            set { UpdateValue(PropertyType.ControlTypes, value); }
        }

        [XmlIgnore]
        public bool ControlTypesSpecified
        {
            // XmlSerializer checks this flag before it writes ControlTypes, so a null or empty
            // list produces no element.
            get { return (ControlTypes != null) && (ControlTypes.Count > 0); }
        }

        [XmlIgnore]
        [DataMember(Name = "ControlTypes", EmitDefaultValue = false)]
        public List<string> ControlTypesForJsonSerialization
        {
            // Each enum value is turned into its integration string in list order. An unset or
            // empty list returns null and is left out of JSON.
            get
            {
                if (ControlTypesSpecified)
                {
                    List<string> values = new List<string>();
                    foreach (ControlType className in ControlTypes)
                    {
                        values.Add(className.ToIntegrationString());
                    }
                    return values;
                }
                return null;
            }
            set
            {
                // A null or empty JSON array clears the value to null rather than storing an empty
                // list.
                if (value == null || value.Count == 0)
                {
                    ControlTypes = null;
                    return;
                }

                // A new list is stored first, and each parsed string is then added to ControlTypes
                // in input order.
                ControlTypes = new List<ControlType>();
                foreach (string className in value)
                {
                    ControlTypes.Add(className.ParseIntegrationString<ControlType>());
                }
            }
        }

        #endregion ControlType

        #endregion PROPERTIES

        #region OVERRIDES

        public override bool HasData
        {
            get
            {
                if (base.HasData)
                {
                    return true;
                }
                if (ControlTypesSpecified)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The current ControlTypes list is handed to the constructor as it is, with no new list
        /// built the way ReportParameters.Clone does.
        /// </summary>
        public override object Clone()
        {
            return new AffectedAreasParameters(ControlTypes);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new []
            {
                PropertyType.ControlTypes,
            };
        }

        #endregion OVERRIDES
    }
}
