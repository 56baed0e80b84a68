/*
 * Two nested wrappers that identify a timeclock event together with the system it belongs to.
 * OneTimeclockEventAndSystem is a message body holding one TimeclockEventAndSystem, which in turn
 * holds a TimeclockEventHyperReference and a SystemHyperReference; each value sits in a base
 * property dictionary under its own key. At every level a child counts as present only if it is
 * non-null and reports HasData. That test drives the XmlSerializer Specified flags, the JSON
 * proxies that return null so EmitDefaultValue = false omits the member, and each HasData
 * override. Clone works downward, cloning each non-null child and passing the copies to the
 * constructors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    #region class OneTimeclockEventAndSystem


    /// <summary>
    /// 
    /// Wrapper object for one Timeclock Event and a reference to it's System
    /// </summary>
    [XmlType( TypeName = "OneTimeclockEventAndSystem" )]
    [DataContract(Name = "OneTimeclockEventAndSystem")]
    public class OneTimeclockEventAndSystem : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Construction


        /// <summary>
        /// Stores nothing, unlike the list-holding message types. The Specified test below guards
        /// against the child being null.
        /// </summary>
        public OneTimeclockEventAndSystem()
        {
        }


        public OneTimeclockEventAndSystem( PropertyValueDictionary values )
            : base( values )
        {
        }

         /// <summary>
        /// Constructor with a timeclock event and its system
        /// </summary>
        /// <param name="timeclockEventAndSystem"></param>
        public OneTimeclockEventAndSystem( TimeclockEventAndSystem timeclockEventAndSystem )
        {
            // Goes through the property setter into the dictionary under
            // PropertyType.TimeclockEventAndSystem. A null argument is accepted, and Clone relies
            // on that when the source has no child.
            this.TimeclockEventAndSystem = timeclockEventAndSystem;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Wrapped timeclock event and system
        /// </summary>
        [XmlElement]
        public TimeclockEventAndSystem TimeclockEventAndSystem
        {
            get { return GetValue< TimeclockEventAndSystem>( PropertyType.TimeclockEventAndSystem ); }
            set { UpdateValue( PropertyType.TimeclockEventAndSystem, value ); }

        }

        ///<summary>
        /// Specify if a TimeclockEventAndSystem has been set
        ///</summary>
        [XmlIgnore]
        public bool TimeclockEventAndSystemSpecified
        {
            get
            {
                // A child without data is treated like a missing one, so an empty
                // TimeclockEventAndSystem is omitted from XML and JSON and does not make HasData
                // true.
                return this.TimeclockEventAndSystem != null && 
                    this.TimeclockEventAndSystem.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for TimeclockEventAndSystem
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeclockEventAndSystem", EmitDefaultValue = false )]
        public TimeclockEventAndSystem TimeclockEventAndSystemForJsonSerializer
        {
            get
            {
                // The child property itself has no DataMember, so JSON reaches it only here. Null
                // makes EmitDefaultValue = false drop the member, and XmlIgnore prevents a
                // duplicate element in XML.
                return TimeclockEventAndSystemSpecified ? this.TimeclockEventAndSystem : (TimeclockEventAndSystem)null;
            }

            set
            {
                this.TimeclockEventAndSystem = value;
            }

        }
        #endregion

        #region Overriden methods

        #region class HasData
        /// <summary>
        /// 
        /// Overriden to determine if this OneTimeclockEventAndSystem has any specified data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True when the base reports data or the wrapped child has data. For example, a
                // child holding only a system reference with data makes this true.
                return
                    base.HasData ||
                    TimeclockEventAndSystemSpecified;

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
            // A null child stays null in the copy; otherwise the child's own Clone copies both
            // references beneath it.
            return new OneTimeclockEventAndSystem(
                this.TimeclockEventAndSystem == null ? null : (TimeclockEventAndSystem)this.TimeclockEventAndSystem.Clone() );

        } // Clone
        #endregion

        #region method GetAllowablePropertyTypes

        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
			{
                PropertyType.TimeclockEventAndSystem,
			};	// return

        }

        #endregion
        #endregion
    }

    /// <summary>
    /// 
    /// Represents a reference to a timeclockEvent 
    /// different from the CSI timeclockEventHyperReference because the integration id's and return types don't match.
    /// </summary>
    [XmlType]
    [DataContract]
    public class TimeclockEventAndSystem : PropertyValueObjectBase
    {
        #region Construction

        /// <summary>
        /// Sets neither reference; callers assign TimeclockEvent and System afterwards or use the
        /// two-argument constructor.
        /// </summary>
        public TimeclockEventAndSystem()
        {
        }

        /// <summary>
        /// Constructor with a values object
        /// </summary>
        /// <param name="values"></param>
        public TimeclockEventAndSystem( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// 
        /// Constructor with hyperReferences for the timeclock event and it's system
        /// </summary>
        /// <param name="timeclockEvent"></param>
        /// <param name="system"></param>
        public TimeclockEventAndSystem( TimeclockEventHyperReference timeclockEvent, SystemHyperReference system)
        {
            // Both arguments go through the property setters into the dictionary. Either may be
            // null, as Clone passes null for a missing reference.
            this.TimeclockEvent = timeclockEvent;
            this.System = system;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// Wrapped timeclock event hyper reference
        /// </summary>
        [XmlElement]
        public TimeclockEventHyperReference TimeclockEvent
        {
            get
            {
                return GetValue< TimeclockEventHyperReference>( PropertyType.TimeclockEventHyperReference );
            }

            set
            {
                UpdateValue( PropertyType.TimeclockEventHyperReference, value );
            }

        }

        ///<summary>
        /// Specifies whether or not TimeclockEvent property has a value
        ///</summary>
        [XmlIgnore]
        public bool TimeclockEventSpecified
        {
            get
            {
                // Null or empty event references count as unspecified, which keeps them out of
                // both serialized forms and out of HasData.
                return TimeclockEvent != null && TimeclockEvent.HasData;
            }

        }

        /// <summary>
        /// a Json serialization proxy for TimeclockEvent
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeclockEvent", EmitDefaultValue = false )]
        public TimeclockEventHyperReference TimeclockEventForJsonSerializer
        {
            get
            {
                // Null for an unspecified reference lets EmitDefaultValue = false omit
                // TimeclockEvent from JSON.
                return TimeclockEventSpecified ? TimeclockEvent : null;
            }

            set
            {
                TimeclockEvent = value;
            }

        }

        /// <summary>
        /// 
        /// Wrapped system hyper reference
        /// </summary>
        [XmlElement]
        public SystemHyperReference System
        {
            get
            {
                return GetValue<SystemHyperReference>( PropertyType.SystemHyperReference );
            }

            set
            {
                UpdateValue( PropertyType.SystemHyperReference, value );
            }

        }


        ///<summary>
        /// Specify if a System has been set
        ///</summary>
        [XmlIgnore]
        public bool SystemSpecified
        {
            get
            {
                // Same rule as for the event reference: a system reference without data is treated
                // as absent.
                return this.System != null && this.System.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for System
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "System", EmitDefaultValue = false )]
        public SystemHyperReference SystemForJsonSerializer
        {
            get
            {
                // Returns null for an unspecified system reference so DataContract serialization
                // leaves the System member out.
                return SystemSpecified ? this.System : (SystemHyperReference)null;
            }

            set
            {
                this.System = value;
            }

        }
     

        #endregion

        /// <summary>
        /// 
        /// Overriden to determine if this TimeclockEventAndSystem has any specified data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one of three sources is enough: base data, an event reference with data, or
                // a system reference with data. With both references null or empty and no base
                // data, the result is false.
                return base.HasData
                    || TimeclockEventSpecified
                    || SystemSpecified;
            }  

        } // HasData

   
        #region Overrides

        /// <summary>
        /// Clone this object, including its child objects
        /// </summary>
        /// <returns>clone of this object</returns>
        public override object Clone()
        {
            // Each reference is cloned on its own. A source with only the system reference set
            // yields a copy whose event reference is null and whose system reference is a separate
            // clone.
            return new TimeclockEventAndSystem(

                    TimeclockEvent == null ? null : (TimeclockEventHyperReference)TimeclockEvent.Clone(),
                    this.System == null ? null : (SystemHyperReference)this.System.Clone() );

        } // Clone


        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the two dictionary keys the TimeclockEvent and System accessors read and
            // write.
            return new PropertyType[]
            {
                PropertyType.TimeclockEventHyperReference,
                PropertyType.SystemHyperReference
            };


        }
        #endregion
    }

    #endregion
}
