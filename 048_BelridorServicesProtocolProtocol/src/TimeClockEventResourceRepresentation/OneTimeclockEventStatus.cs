/*
 * Wraps a single TimeclockEventStatus as a protocol message body, stored in the base property
 * dictionary under the TimeclockEventStatus key. A status counts as present only when it is
 * non-null and has data. That rule sets the XmlSerializer Specified flag, lets the JSON proxy
 * return null so EmitDefaultValue = false omits it, and decides HasData together with the base
 * data. Clone produces a new wrapper around a clone of the status, or around null when there is
 * none.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    /// <summary>
    /// 
    /// Wrapper object for one Timeclock Event Status
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneTimeclockEventStatus : PropertyValueObjectBase, ICommuniqueBody

    {
        #region Construction


        /// <summary>
        /// Leaves the status unset; the Specified test below handles a null status.
        /// </summary>
        public OneTimeclockEventStatus()
        {
        }

        /// <summary>
        /// Constructor with a values object
        /// </summary>
        public OneTimeclockEventStatus( PropertyValueDictionary values )
            : base( values )
        {
        }

       
        /// <summary>
        /// Constructor with TimeClockEventStatus value
        /// </summary>
        /// <param name="timeclockEventStatus"></param>
        public OneTimeclockEventStatus( TimeclockEventStatus timeclockEventStatus )
        {
            // Assigned through the property setter, so the status lands under
            // PropertyType.TimeclockEventStatus; null is accepted.
            this.TimeclockEventStatus = timeclockEventStatus;
        }

        #endregion

        #region Properties

        /// <summary>
        /// TimeclockEventStatus Property
        /// </summary>
        [XmlElement]
        public TimeclockEventStatus TimeclockEventStatus
        {
            get { return GetValue<TimeclockEventStatus>( PropertyType.TimeclockEventStatus ); }
            set { UpdateValue( PropertyType.TimeclockEventStatus, value ); }

        }

        ///<summary>
        /// Specify if a TimeclockEventStatus has been set
        ///</summary>
        [XmlIgnore]
        public bool TimeclockEventStatusSpecified
        {
            get
            {
                // A status without data counts as absent, which keeps an empty status out of XML
                // and JSON.
                return this.TimeclockEventStatus != null && this.TimeclockEventStatus.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for TimeclockEventStatus
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeclockEventStatus", EmitDefaultValue = false )]
        public TimeclockEventStatus TimeclockEventStatusForJsonSerializer
        {
            get
            {
                // The status property has no DataMember, so JSON sees it only here. Null makes
                // EmitDefaultValue = false drop the member.
                return TimeclockEventStatusSpecified ? this.TimeclockEventStatus : null;
            }

            set
            {
                this.TimeclockEventStatus = value;
            }

        }

        #endregion

        #region Overriden methods

        #region class HasData

        /// <summary>
        /// 
        /// Overriden to determine if this TimeclockEventStatus has any specified data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // With no base data, the result is true only for a non-null status that has data.
                return base.HasData ||
                    TimeclockEventStatusSpecified;
            } // get

        } // HasData

        #endregion
        #region method Clone

        /// <summary>
        /// Clone this object, including it's child objets etc.
		/// </summary>
        /// <returns>clone of this object</returns>
        public override object Clone()
        {
            // A null status is passed as null; otherwise the status's own Clone makes the copy, so
            // the two wrappers hold separate status objects.
            return new OneTimeclockEventStatus(
                this.TimeclockEventStatus == null ? null : (TimeclockEventStatus)this.TimeclockEventStatus.Clone() );

        } // Clone

        #endregion
        #region method GetAllowablePropertyTypes

        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the one dictionary key the TimeclockEventStatus accessors read and write.
            return new PropertyType[]
			{
                PropertyType.TimeclockEventStatus
			};	// return

        }

        #endregion
        #endregion
    }
}
