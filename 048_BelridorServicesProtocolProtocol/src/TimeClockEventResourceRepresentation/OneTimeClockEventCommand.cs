/*
 * Wraps a single TimeClockEventCommand as a protocol message body, kept in the base property
 * dictionary under the Command key. The command counts as present only if it is non-null and
 * reports HasData. That test feeds the XmlSerializer Specified flag, the JSON proxy and the
 * HasData override; the proxy serializes under the name Command and returns null so
 * EmitDefaultValue = false drops it. Clone copies the command through its own Clone and wraps the
 * copy in a new instance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    /// <summary>
    /// 
    /// Wrapper object for one TimeClockEvent command object
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneTimeClockEventCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Construction


        public OneTimeClockEventCommand()
        {
        }

        /// <summary>
        /// Constructor with a values object
        /// </summary>
        public OneTimeClockEventCommand( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Constructor with TimeClockEvent command value
        /// </summary>
        /// <param name="command"></param>
        public OneTimeClockEventCommand( TimeClockEventCommand command )
        {
            // Assigned through the property setter, so the command ends up under
            // PropertyType.Command. A null argument is accepted and gives a wrapper without data.
            this.TimeClockEventCommand = command;
        }

        #endregion

        #region Properties

        /// <summary>
        /// TimeClockEventCommand Property
        /// </summary>
        [XmlElement]
        public TimeClockEventCommand TimeClockEventCommand
        {
            get { return GetValue<TimeClockEventCommand>( PropertyType.Command ); }
            set { UpdateValue( PropertyType.Command, value ); }

        }

        ///<summary>
        /// Specify if a Command has been set
        ///</summary>
        [XmlIgnore]
        public bool TimeClockEventCommandSpecified
        {
            get
            {
                // A command without data is handled like no command at all, so an empty command is
                // not written.
                return this.TimeClockEventCommand != null && this.TimeClockEventCommand.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for TimeClockEventCommand
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "Command", EmitDefaultValue = false )]
        public TimeClockEventCommand TimeClockEventCommandForJsonSerializer
        {
            get
            {
                // Null makes DataContract serialization skip the Command member instead of writing
                // an empty command; XmlIgnore keeps the proxy out of XML.
                return TimeClockEventCommandSpecified ? this.TimeClockEventCommand : null;
            }

            set
            {
                this.TimeClockEventCommand = value;
            }

        }

        #endregion

        #region Overriden methods

        #region class HasData

        /// <summary>
        /// 
        /// Overriden to determine if this TimeClockEvent has any specified data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // With no base data, this is true only when the wrapped command is non-null and
                // has data.
                return base.HasData ||
                    TimeClockEventCommandSpecified;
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
            // A null command is carried over as null; otherwise the command's Clone copies its
            // type, its parameters and its parameter objects.
            return new OneTimeClockEventCommand(
                this.TimeClockEventCommand == null ? null : (TimeClockEventCommand)this.TimeClockEventCommand.Clone() );

        } // Clone

        #endregion
        #region method GetAllowablePropertyTypes

        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The dictionary key is the generic Command rather than a timeclock-specific one,
            // matching the property accessors above.
            return new PropertyType[]
			{
                PropertyType.Command
			};	// return

        }

        #endregion
        #endregion
    }
}
