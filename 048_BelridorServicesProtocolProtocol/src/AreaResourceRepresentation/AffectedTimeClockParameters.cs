/*
 * Carries the assignment command type that a time-clock operation applies to an area, kept in the
 * property bag as a nullable enum. The enum itself is hidden from XML.
 * AssignmentCommandTypeForSerialization turns it into its integration string for both serializers
 * and parses that string back when reading. HasData depends only on whether a type is set, and
 * Clone copies the enum value into a new instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class AffectedTimeClockParameters : PropertyValueObjectBase
    {
        #region Constructors

        public AffectedTimeClockParameters() { }

        public AffectedTimeClockParameters(PropertyValueDictionary values) : base(values) { }

        public AffectedTimeClockParameters(AssignmentCommandType? assignmentCommandType) : this((PropertyValueDictionary)null)
        {
            AssignmentCommandType = assignmentCommandType;
        }

        #endregion Constructors   

        #region AssignmentCommandType
        /// <summary>
        /// Nullable so that an unset value reads back as null, which lets HasData tell it apart
        /// from every command type.
        /// </summary>
        [XmlIgnore]
        public AssignmentCommandType? AssignmentCommandType
        {
            get => GetValue<AssignmentCommandType?>(PropertyType.AssignmentCommandType);
            set => UpdateValue(PropertyType.AssignmentCommandType, value);
        }

        [XmlAttribute(AttributeName = "AssignmentCommandType")]
        [DataMember(Name = "AssignmentCommandType", EmitDefaultValue = false)]
        public string AssignmentCommandTypeForSerialization
        {
            // A null type yields null, which keeps the attribute out of XML and, through
            // EmitDefaultValue, keeps the member out of JSON.
            get => AssignmentCommandType != null ? AssignmentCommandType.Value.ToIntegrationString() : null;
            set
            {
                // Empty or missing input clears the type; any other text is passed to
                // ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                {
                    AssignmentCommandType = null;
                }
                else
                {
                    AssignmentCommandType = EnumExtensions.ParseIntegrationString<AssignmentCommandType>(value);
                }
            }
        }
        #endregion AssignmentCommandType

        #region HasData Override

        public override bool HasData => base.HasData || AssignmentCommandType.HasValue;

        #endregion HasData Override

        #region Object Overrides

        public override object Clone()
        {
            // Enums are value types, so the copy gets its own value.
            return new AffectedTimeClockParameters(AssignmentCommandType);
        }
        #endregion Object Overrides

        #region Property Bag Helpers

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.AssignmentCommandType };
        }
        #endregion Property Bag Helpers
    }
}
