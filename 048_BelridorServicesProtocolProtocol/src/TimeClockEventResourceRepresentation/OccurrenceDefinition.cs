/*
 * Describes one occurrence of a timeclock event: an optional enabled flag plus a date and a time.
 * Enabled lives in the base property dictionary, while Date and Time are plain auto-properties
 * holding DateTimeForSerialization wrappers. Each value has an XML path and a JSON path.
 * XmlSerializer reads Enabled through a non-nullable proxy guarded by a Specified flag, and the
 * JSON proxies return null for missing or empty wrappers so EmitDefaultValue = false drops them.
 * HasData and Clone both work from the same Specified tests, and Clone rebuilds the object through
 * the three-value constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    /// <summary>
    /// 
    /// Occurrence
    /// 
    /// </summary>
    [XmlType(TypeName = "Occurrence")]
    [DataContract( Name = "Occurence" )]
    public class OccurrenceDefinition : PropertyValueObjectBase
    {

        #region Construction

        public OccurrenceDefinition()
        {
        }

        /// <summary>
        /// 
        /// Constructor with a PropertyValueDictionary object
        /// </summary>
        /// <param name="values"></param>
        public OccurrenceDefinition( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// 
        /// Constructor with individual values
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="occurrenceDate"></param>
        /// <param name="occurrenceTime"></param>
        public OccurrenceDefinition( bool? enabled, DateTime? occurrenceDate, DateTime? occurrenceTime )
        {

            // Stored in the property dictionary through the setter; a null argument leaves Enabled
            // without a value, so it is skipped in both XML and JSON.
            this.Enabled = enabled;

            // A wrapper is created even when the argument is null, so Date and Time are never null
            // after this constructor. Whether they count as specified then depends on the
            // wrapper's own HasData.
            this.Date = new DateTimeForSerialization( occurrenceDate );
            this.Time = new DateTimeForSerialization( occurrenceTime );

        }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// Whether this occurrence is enabled
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        public bool? Enabled
        {
            // Nullable so that a missing flag can be told apart from false. XmlIgnore sends XML
            // output through the proxy below instead.
            get { return GetValue<bool?>( PropertyType.Enabled ); }
            set { UpdateValue( PropertyType.Enabled, value ); }
        }


        /// <summary>
        /// 
        /// XmlSerializer proxy to Enabled
        /// </summary>
        [XmlElement( ElementName = "Enabled" )]
        public bool EnabledForXmlSerializer
        {
            get
            {
                // XmlSerializer checks EnabledForXmlSerializerSpecified before reading this
                // getter, so during serialization Value is read only when Enabled holds a value.
                return Enabled.Value;
            }

            set
            {
                Enabled = value;
            }

        }

        /// <summary>
        /// 
        /// Specifies whether Enabled has a value
        /// </summary>
        [XmlIgnore]
        public bool EnabledForXmlSerializerSpecified
        {
            get
            {
                return Enabled.HasValue;
            }

        }


        /// <summary>
        /// 
        /// OccurrenceDate
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization Date
        {
            get;
            set;
        }

        ///<summary>
        /// Specifies whether Date has been set
        ///</summary>
        [XmlIgnore]
        public bool DateSpecified
        {
            get
            {
                // A null wrapper and a wrapper without data are both treated as no date, for XML
                // through this flag and for JSON through the proxy.
                return Date != null && Date.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for Date
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "Date", EmitDefaultValue = false )]
        public DateTimeForSerialization DateForJsonSerialization
        {
            get
            {
                // Null for an unspecified date lets EmitDefaultValue = false leave Date out of
                // JSON. XmlIgnore keeps this proxy out of XML, where Date itself is written.
                return DateSpecified ? Date : null;
            }

            set
            {
                Date = value;
            }

        }

        /// <summary>
        /// 
        /// OccurrenceTime
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization Time
        {
            get;
            set;
        }



        ///<summary>
        /// Specifies whether Time has been set
        ///</summary>
        [XmlIgnore]
        public bool TimeSpecified
        {
            get
            {
                // Same rule as DateSpecified: both a null wrapper and an empty one count as no
                // time.
                return Time != null && Time.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for Time
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "Time", EmitDefaultValue = false )]
        public DateTimeForSerialization TimeForJsonSerialization
        {
            get
            {
                return TimeSpecified ? Time : null;
            }

            set
            {
                Time = value;
            }

        }



        #endregion

        /// <summary>
        /// 
        /// Overriden to determine if this occurrence has any specified data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Returns false only when none of the four sources holds data. For example,
                // Enabled = false with no date or time still gives true, because the flag has a
                // value even though it is false.
                if( !base.HasData && !Enabled.HasValue && !DateSpecified && !TimeSpecified )
                {
                    return false;
                }

                return true;


            } // get

        } // HasData


        public override object Clone()
        {
            bool? enabled = Enabled;
            // Unspecified dates and times are passed as null, so the clone gets wrappers built
            // from null. The copy is made from these three values alone.
            DateTime? ocurrenceDate = DateSpecified ? Date.DateTime : (DateTime?)null;
            DateTime? occurrenceTime = TimeSpecified ? Time.DateTime : (DateTime?)null;
            return new OccurrenceDefinition( enabled, ocurrenceDate, occurrenceTime );
        }


        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // These keys are the ones this type declares for its property dictionary; of its own
            // properties, only Enabled is read through GetValue.
            return new PropertyType[]
			{
                PropertyType.Enabled,
                PropertyType.OccurrenceDate,
                PropertyType.OccurrenceTime,
			};	// return

        }

    }
    }
