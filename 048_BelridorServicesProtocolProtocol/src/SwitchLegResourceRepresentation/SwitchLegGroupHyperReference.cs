/*
 * Describes a reference to a switch leg group: the name, href and sort order handled by
 * IdHyperReferenceBase, plus an optional control type, all held in the inherited property-value
 * store. ControlTypeForSerialization carries ControlType as a string attribute in XML and as a
 * named member in JSON, converting it with the integration-string extensions. HasData also counts
 * a control type, so SwitchLegGroupStatus still treats a group reference that carries only
 * ControlType as specified.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    ///     Hyper-reference to a switch leg group.
    /// </summary>
    [XmlType]
    [DataContract( Name = "SwitchLegGroup" )]
    public class SwitchLegGroupHyperReference : IdHyperReferenceBase
    {
        #region Constructors ( 3 )

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupHyperReference" /> class.
        /// </summary>
        public SwitchLegGroupHyperReference()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupHyperReference" /> class.
        /// </summary>
        /// <param name="values">Property values.</param>
        public SwitchLegGroupHyperReference( PropertyValueDictionary values ) : base( values )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupHyperReference" /> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="href">Href.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="controlType">Control type.</param>
        public SwitchLegGroupHyperReference( string name, string href, int? sortOrder, ControlType? controlType )
        {
            // There is no Id parameter: the group constructor sets only these four values, and
            // Clone copies an instance through it and then sets Id.
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            ControlType = controlType;
        }

        #endregion

        #region Public Properties ( 2 )

        /// <summary>
        ///     Gets or sets the control type.
        /// </summary>
        [XmlIgnore]
        public ControlType? ControlType
        {
            get
            {
                return GetValue<ControlType?>( PropertyType.ControlType );
            }

            set
            {
                UpdateValue( PropertyType.ControlType, value );
            }
        }

        /// <summary>
        ///     Gets or sets control type for xml serialization.
        /// </summary>
        [XmlAttribute( AttributeName = "ControlType" )]
        [DataMember( Name = "ControlType", EmitDefaultValue = false )]
        public string ControlTypeForSerialization
        {
            get
            {
                // Returns null when unset, so the XML attribute is omitted and, via
                // EmitDefaultValue = false, the JSON member is omitted too.
                return ControlType == null ? null : ControlType.Value.ToIntegrationString();
            }

            set
            {
                // Null or empty text clears the control type instead of being parsed.
                if( string.IsNullOrEmpty( value ) )
                {
                    ControlType = null;
                }
                else
                {
                    ControlType = value.ParseIntegrationString<ControlType>();
                }
            }
        }

        #endregion

        #region Public Methods ( 2 )

        /// <summary>
        ///     Determines of the object has any data.
        /// </summary>
        public override bool HasData => base.HasData || this.ControlType != null;

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Strings are shared rather than duplicated because string.Clone returns the same
            // instance; SortOrder and ControlType are value types and copy directly.
            return new SwitchLegGroupHyperReference( ( Name == null ) ? null : (string)Name.Clone(), ( Href == null ) ? null : (string)Href.Clone(), SortOrder, ControlType ) { Id = Id };
        }


        #endregion

        #region Protected Methods ( 1 )

        /// <summary>
        ///     Gets collection of property types with value that may be included in this message.
        /// </summary>
        /// <returns>Collection of property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds ControlType to the property types the base reports as allowable for this
            // message type, keeping the base entries first.
            return base.GetAllowablePropertyTypes().Concat( new[]
            {
                PropertyType.ControlType
            } );
        }

        #endregion
    }
}
