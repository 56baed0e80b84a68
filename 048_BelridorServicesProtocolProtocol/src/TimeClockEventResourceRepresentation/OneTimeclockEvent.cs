/*
 * Wraps a single TimeclockEventDefinition as a protocol message body, stored in the base property
 * dictionary under the TimeclockEvent key. The event is treated as present only when it is
 * non-null and reports HasData. That one test decides the XmlSerializer Specified flag, whether
 * the JSON proxy returns the event or null, and whether this wrapper reports data. Clone copies
 * the event through its own Clone and hands the copy to the single-event constructor.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    #region class OneTimeclockEvent
    /// <summary>
    /// 
    /// Wrapper object for one Timeclock Event
    /// </summary>
    [XmlType( TypeName = "OneTimeclockEvent" )]
    [DataContract( Name = "OneTimeclockEvent" )]
    public class OneTimeclockEventDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Construction

        /// <summary>
        /// Stores no event; TimeclockEventSpecified guards against the property being null.
        /// </summary>
        public OneTimeclockEventDefinition()
        {
        }


        public OneTimeclockEventDefinition( PropertyValueDictionary values )
            : base( values )
        {
        }


        /// <summary>
        /// Constructor with a timeclock event
        /// </summary>
        /// <param name="timeClockEventDefinition"></param>
        public OneTimeclockEventDefinition( TimeclockEventDefinition timeClockEventDefinition )
        {
            // Goes through the property setter into the dictionary; a null argument is accepted
            // and leaves the wrapper without data.
            TimeclockEvent = timeClockEventDefinition;
        }

        #endregion 

        #region Properties

       /// <summary>
        /// TimeclockEvent Property
        /// </summary>
        [XmlElement]
        public TimeclockEventDefinition TimeclockEvent
        {
            get { return GetValue<TimeclockEventDefinition>( PropertyType.TimeclockEvent ); }
            set { UpdateValue( PropertyType.TimeclockEvent, value ); }

        }

        ///<summary>
        /// Specify if a TimeclockEvent has been set
        ///</summary>
        [XmlIgnore]
        public bool TimeclockEventSpecified
        {
            get
            {
                // An event without data is treated like a missing one, so it is omitted from both
                // XML and JSON.
                return TimeclockEvent != null && TimeclockEvent.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for TimeclockEvent
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeclockEvent", EmitDefaultValue = false )]
        public TimeclockEventDefinition TimeclockEventForJsonSerializer
        {
            get
            {
                // Only this proxy carries a DataMember. Returning null lets EmitDefaultValue =
                // false drop TimeclockEvent from JSON, and XmlIgnore avoids writing it twice in
                // XML.
                return TimeclockEventSpecified ? TimeclockEvent : null;
            }

            set
            {
                TimeclockEvent = value;
            }

        }

    
        #endregion

        #region Overriden methods

        #region class HasData
        /// <summary>
        /// 
        /// Overriden to determine if this OneTimeclockEvent has any specified data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // With no base data, this follows TimeclockEventSpecified; an empty event gives
                // false.
                return
                    base.HasData ||
                    TimeclockEventSpecified;

            } // get

        } // HasData
        #endregion
        #region method Clone
        /// <summary>
        /// Clone this object, including it's child objects etc.
        /// </summary>
        /// <returns>clone of this object</returns>
        public override object Clone()
        {
            // A null event stays null; otherwise the event's own Clone produces the copy, so the
            // new wrapper does not share the event object.
            return new OneTimeclockEventDefinition(
                this.TimeclockEvent == null ? null : (TimeclockEventDefinition)this.TimeclockEvent.Clone() );

        } // Clone
        #endregion
        #region method GetAllowablePropertyTypes

        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the single key the TimeclockEvent accessors use.
            return new PropertyType[]
			{
                PropertyType.TimeclockEvent,
			};	// return

        }

        #endregion
        #endregion
    
    #endregion

    }
}
