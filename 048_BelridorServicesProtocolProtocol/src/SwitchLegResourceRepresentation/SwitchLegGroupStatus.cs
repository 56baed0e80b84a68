/*
 * Carries the reported state of one switch leg group: which group, whether it is on, and its
 * level, each stored in the inherited property-value store under its PropertyType key. IsOn and
 * Level are nullable and marked as status properties. XML reaches them through non-nullable
 * ForXmlSerializer wrappers guarded by matching Specified flags, while JSON reads the nullable
 * properties directly and omits nulls. The group reference is written to JSON only when it holds
 * data. HasData is true when any of these three is present, and the static helpers list the status
 * property names for plain reporting and for subscriptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    ///     Reports switch leg group status.
    /// </summary>
    [XmlType]
    [DataContract]
    public class SwitchLegGroupStatus : PropertyValueObjectBase
    {
        #region Constructors ( 3 )

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupStatus" /> class.
        /// </summary>
        public SwitchLegGroupStatus()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupStatus" /> class.
        /// </summary>
        /// <param name="values">Property values.</param>
        public SwitchLegGroupStatus( PropertyValueDictionary values ) : base( values )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupStatus" /> class.
        /// </summary>
        /// <param name="switchLegGroup"> The switch leg group hyper-reference. </param>
        public SwitchLegGroupStatus( SwitchLegGroupHyperReference switchLegGroup ) : this( switchLegGroup, null, null )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegGroupStatus" /> class.
        /// </summary>
        /// <param name="switchLegGroup"> The switch leg group. </param>
        /// <param name="isOn"> Is the group on. </param>
        /// <param name="level"> Level </param>
        public SwitchLegGroupStatus( SwitchLegGroupHyperReference switchLegGroup, bool? isOn, int? level )
        {
            // Assigns through the property setters so the values land in the store; a null isOn or
            // level means that part of the status is absent and is not serialized.
            SwitchLegGroup = switchLegGroup;
            IsOn = isOn;
            Level = level;
        }

        #endregion

        #region Public Properties ( 8 )

        /// <summary>
        ///     Gets or sets the switch leg group.
        /// </summary>
        [XmlElement]
        public SwitchLegGroupHyperReference SwitchLegGroup
        {
            get
            {
                // Both the XML element and the JSON wrapper below read this same stored reference.
                return GetValue<SwitchLegGroupHyperReference>( PropertyType.SwitchLegGroupHyperReference );
            }

            set
            {
                UpdateValue( PropertyType.SwitchLegGroupHyperReference, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the switch leg group was specified.
        /// </summary>
        [XmlIgnore]
        public bool SwitchLegGroupSpecified => SwitchLegGroup != null && SwitchLegGroup.HasData;

        /// <summary>
        ///     Gets or sets switch leg group hyper-reference for JSON Serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "SwitchLegGroup", EmitDefaultValue = false )]
        public SwitchLegGroupHyperReference SwitchLegGroupForJsonSerializer
        {
            get
            {
                // A group reference that is null or has no data is emitted as null, so
                // EmitDefaultValue = false leaves it out of JSON; XmlSerializer uses
                // SwitchLegGroupSpecified for the same purpose on the XML element.
                return SwitchLegGroupSpecified ? SwitchLegGroup : null;
            }

            set
            {
                SwitchLegGroup = value;
            }
        }

        /// <summary>
        ///     Gets or sets status property is on.
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        [StatusProperty( true )]
        public bool? IsOn
        {
            get
            {
                return GetValue<bool?>( PropertyType.IsOn );
            }

            set
            {
                UpdateValue( PropertyType.IsOn, value );
            }
        }

        /// <summary>
        ///     Gets or sets property is on for XML serialization.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Needed for XML serialization" )]
        [XmlElement( ElementName = "IsOn" )]
        public bool IsOnForXmlSerializer
        {
            get
            {
                // Reading .Value throws when IsOn is null; XmlSerializer calls this getter only
                // when IsOnForXmlSerializerSpecified is true, so any other caller must check that
                // flag first.
                return IsOn.Value;
            }

            set
            {
                // Deserializing an IsOn element always stores a value, so the element's presence
                // alone marks IsOn as specified.
                IsOn = value;
            }
        }

        /// <summary>
        ///     Gets a value indicating If IsOn is specified for XML serializer.
        /// </summary>
        [XmlIgnore]
        public bool IsOnForXmlSerializerSpecified => IsOn != null;

        /// <summary>
        ///     Gets or sets status property level.
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        [StatusProperty( true )]
        public int? Level
        {
            get
            {
                return GetValue<int?>( PropertyType.Level );
            }

            set
            {
                UpdateValue( PropertyType.Level, value );
            }
        }

        /// <summary>
        ///     Gets or sets property level for XML serialization.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Needed for XML serialization" )]
        [XmlElement( ElementName = "Level" )]
        public int LevelForXmlSerializer
        {
            get
            {
                // Uses the same guard as IsOn: LevelForXmlSerializerSpecified must be true before
                // this getter is read, because a null Level makes .Value throw.
                return Level.Value;
            }

            set
            {
                Level = value;
            }
        }

        /// <summary>
        ///     Gets a value indicating If Level is specified for XML serializer.
        /// </summary>
        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified => Level != null;

        #endregion

        #region Public Methods ( 5 )

        /// <summary>
        ///     Determines of the object has any data.
        /// </summary>
        public override bool HasData =>
            base.HasData ||
            SwitchLegGroupSpecified ||
            IsOn != null ||
            Level != null;

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Deep-copies the group reference through its own Clone; IsOn and Level are nullable
            // value types and copy directly.
            return new SwitchLegGroupStatus(
                ( SwitchLegGroup == null ) ? null : (SwitchLegGroupHyperReference)SwitchLegGroup.Clone(),
                IsOn,
                Level );
        }

        /// <summary>
        ///     Gets collection of property types with value that may be included in this message.
        /// </summary>
        /// <returns>Collection of property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Replaces the base list rather than extending it, so exactly these three property
            // types are allowable in this message.
            return new[]
            {
                PropertyType.SwitchLegGroupHyperReference,
                PropertyType.IsOn,
                PropertyType.Level,
            };
        }

        /// <summary>
        ///     Get a list of status properties for a given class.
        /// </summary>
        /// <returns>
        ///     Getter-only property names.
        /// </returns>
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // Delegates to the base helper with this type and false;
            // GetStatusPropertyNamesForSubscription differs only in passing true.
            return GetStatusPropertyNames( typeof( SwitchLegGroupStatus ), false );
        }

        /// <summary>
        ///     Get a list of status properties for a given class.
        /// </summary>
        /// <returns>
        ///     Getter-only property names.
        /// </returns>
        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            // Performs the same lookup with the subscription flag set, so the two lists can differ
            // only in how the base helper treats that flag.
            return GetStatusPropertyNames( typeof( SwitchLegGroupStatus ), true );
        }


        #endregion
    }
}
