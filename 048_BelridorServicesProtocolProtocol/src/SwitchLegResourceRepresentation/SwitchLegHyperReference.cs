/*
 * Describes a reference to one switch leg as a name, href, sort order, optional control type and
 * an integer Id, all kept in the property-value store inherited from IdHyperReferenceBase. XML
 * receives the Id as the PersistentId text element, and JSON receives it through
 * PersistentIdForJsonSerializer. ControlType travels as a string attribute produced by the
 * integration-string extensions. The Specified and ForJsonSerializer members make each serializer
 * leave out a value that is absent. HasData is left entirely to the base, so a ControlType on its
 * own does not mark this reference as holding data, and Clone rebuilds an instance through the
 * five-argument constructor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    ///     Hyper-reference to a switch leg.
    /// </summary>
    [XmlType]
    [DataContract( Name = "SwitchLeg" )]
    public class SwitchLegHyperReference : IdHyperReferenceBase
    {
        #region Constructors ( 3 )

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegHyperReference" /> class.
        /// </summary>
        public SwitchLegHyperReference()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegHyperReference" /> class.
        /// </summary>
        /// <param name="values">Property values.</param>
        public SwitchLegHyperReference( PropertyValueDictionary values ) : base( values )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegHyperReference" /> class.
        /// </summary>
        /// <param name="switchLegHyperReference">Switch leg hyper-reference.</param>
        public SwitchLegHyperReference( SwitchLegHyperReference switchLegHyperReference ) :
            this( switchLegHyperReference.Name, switchLegHyperReference.Href, switchLegHyperReference.SortOrder, switchLegHyperReference.ControlType, switchLegHyperReference.Id )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegHyperReference" /> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="href">Href.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="controlType">Control type.</param>
        /// <param name="id">ID.</param>
        public SwitchLegHyperReference( string name, string href, int? sortOrder, ControlType? controlType, int? id )
        {
            // Every value goes through the property setters, so it lands in the inherited store
            // rather than in fields; the copy constructor and Clone both come here, and only these
            // five values are carried over.
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            ControlType = controlType;
            Id = id;
        }

        #endregion

        #region Public Properties ( 4 )

        /// <summary>
        ///     Gets or sets the persistent ID.
        /// </summary>
        [XmlElement]
        public string PersistentId
        {
            get
            {
                // Starts empty so a missing Id reads as an empty string, which
                // PersistentIdSpecified treats as not specified; with Id 42 the result is "42".
                string persistentId = string.Empty;
                if( Id != null )
                {
                    // Formats with the current culture, matching int.TryParse in the setter, which
                    // also parses with the current culture.
                    persistentId = Id.Value.ToString( CultureInfo.CurrentCulture );
                }
                return persistentId;
            }

            set
            {
                int id;
                // Text that is null or does not parse as an int, such as "abc" or "3.5", is
                // ignored and the existing Id is kept, so this setter can never clear Id.
                if( int.TryParse( value, out id ) )
                {
                    Id = id;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the persistent ID was specified.
        /// </summary>
        [XmlIgnore]
        public bool PersistentIdSpecified
        {
            get
            {
                // True exactly when Id has a value, since the getter yields a non-empty string
                // only then; XmlSerializer reads this flag to decide whether to write the
                // PersistentId element.
                return !string.IsNullOrEmpty( PersistentId );
            }
        }

        /// <summary>
        ///     Persitent ID for JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "PersistentId", EmitDefaultValue = false )]
        public string PersistentIdForJsonSerializer
        {
            get
            {
                // Returning null lets EmitDefaultValue = false drop the member from JSON when
                // there is no Id.
                return PersistentIdSpecified ? PersistentId : null;
            }

            set
            {
                // Goes through the same parsing as the XML path, so a JSON value that is not an
                // integer leaves Id unchanged.
                PersistentId = value;
            }
        }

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
                // A null ControlType yields null, which keeps the attribute out of XML and the
                // member out of JSON.
                return ControlType == null ? null : ControlType.Value.ToIntegrationString();
            }

            set
            {
                // Both null and empty text clear ControlType, so an empty attribute reads back as
                // no control type rather than being parsed.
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
        /// Determines of the object has any data.
        /// </summary>
        public override bool HasData => base.HasData;

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // string.Clone returns the same instance, so the copy shares the immutable name and
            // href strings; SortOrder, ControlType and Id are nullable value types and copy
            // directly.
            return new SwitchLegHyperReference( ( Name == null ) ? null : (string)Name.Clone(),
                                                ( Href == null ) ? null : (string)Href.Clone(),
                                                SortOrder,
                                                ControlType,
                                                Id );
        }


        #endregion

        #region Protected Methods ( 1 )

        /// <summary>
        ///     Gets collection of property types with value that may be included in this message.
        /// </summary>
        /// <returns>Collection of property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base list so this type also reports ControlType and PersistentId as
            // allowable property types; Concat keeps the base entries first.
            return base.GetAllowablePropertyTypes().Concat( new[]
            {
                PropertyType.ControlType,
                PropertyType.PersistentId
            } );
        }

        #endregion
    }
}
