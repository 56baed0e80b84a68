/*
 * Defines the timeclock event command and its parameter type on top of generic command base
 * classes. TimeClockEventCommand adds two parameter objects, TimeClockEventParameters and
 * MergeTimeclockEventsParameters, stored in the base property dictionary next to the base keys. It
 * also supplies conversions between its enum types and integration strings. The typed constructors
 * and Initialize store fresh empty parameter objects, so both are non-null but unspecified until
 * filled. XML uses the properties with Specified flags; JSON uses proxies returning null for empty
 * values. TimeClockEventCommandParameter pairs a parameter type with a string value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;


namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    #region class TimeClockEventCommand
    /// <summary>
    /// 
    /// TimeClockEventCommand
    /// 
    /// </summary>
    [XmlType( TypeName="TimeClockEventCommand")]
    [DataContract( Name = "Command" )]
    public class TimeClockEventCommand : CommandBase<TimeClockEventCommandType, TimeClockEventCommandParameterType, TimeClockEventCommandParameter>
    {
        #region Construction

        /// <summary>
        /// 
        /// Public constructor for this class
        /// </summary>
        public TimeClockEventCommand()
        {
           
        }

        /// <summary>
        /// Constructor with a values object
        /// </summary>
        public TimeClockEventCommand( PropertyValueDictionary values )
            : base( values )
        {
            
        }

        /// <summary>
        /// Calls CreateCollections after the base has taken the command type, so both parameter
        /// objects exist but are empty. Clone uses this constructor.
        /// </summary>
        public TimeClockEventCommand( TimeClockEventCommandType? commandType  )
            :base( commandType )
        {
            CreateCollections();
        }

        /// <summary>
        /// Same as the single-argument form, with the parameter list handed to the base constructor
        /// before the empty parameter objects are stored.
        /// </summary>
        public TimeClockEventCommand( TimeClockEventCommandType? commandType, IEnumerable< TimeClockEventCommandParameter> parameters  )
            :base( commandType, parameters )
        {
            CreateCollections();
        }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// TimeClockEventParameters
        /// </summary>
        [XmlElement]
        public TimeClockEventParameters TimeClockEventParameters
        {
            get { return GetValue< TimeClockEventParameters>( PropertyType.TimeClockEventParameters ); }
            set { UpdateValue( PropertyType.TimeClockEventParameters, value ); }

        }

        /// <summary>
        /// Specifies whether TimeClockEventParameters has data
        /// </summary>
        [XmlIgnore]
        public bool TimeClockEventParametersSpecified
        {
            get
            {
                // Empty objects count as unspecified. Because the constructors store empty
                // instances, this test is what keeps an unused parameter object out of XML and
                // JSON.
                return this.TimeClockEventParameters != null  && 
                    this.TimeClockEventParameters.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for TimeClockEventParameters
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeClockEventParameters", EmitDefaultValue = false )]
        public TimeClockEventParameters TimeClockEventParametersForJsonSerializer
        {
            get
            {
                // Null for an empty or missing object lets EmitDefaultValue = false omit
                // TimeClockEventParameters from JSON; XmlIgnore keeps this proxy out of XML.
                return TimeClockEventParametersSpecified ? this.TimeClockEventParameters : null;
            }

            set
            {
                this.TimeClockEventParameters = value;
            }

        }



        /// <summary>
        /// 
        /// MergeTimeclockEventsParameters
        /// </summary>
        [XmlElement]
        public MergeTimeclockEventsParameters MergeTimeclockEventsParameters
        {
            get
            {
                return GetValue<MergeTimeclockEventsParameters>( PropertyType.MergeTimeclockEventsParameters );
            }
            set
            {
                UpdateValue( PropertyType.MergeTimeclockEventsParameters, value );
            }

        }

        /// <summary>
        /// Specifies whether MergeTimeclockEventsParameters has data
        /// </summary>
        [XmlIgnore]
        public bool MergeTimeclockEventsParametersSpecified
        {
            get
            {
                // Same rule as for TimeClockEventParameters: a null or empty merge-parameters
                // object is treated as absent.
                return this.MergeTimeclockEventsParameters != null &&
                    this.MergeTimeclockEventsParameters.HasData;
            }

        }


        /// <summary>
        /// Json serialization proxy for MergeTimeclockEventsParameters
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "MergeTimeclockEventsParameters", EmitDefaultValue = false )]
        public MergeTimeclockEventsParameters MergeTimeclockEventsParametersForJsonSerializer
        {
              get
            {
                // Returns null unless the merge parameters have data, so DataContract
                // serialization skips the member.
                return MergeTimeclockEventsParametersSpecified ? this.MergeTimeclockEventsParameters : null;
            }

            set
            {
                this.MergeTimeclockEventsParameters = value;
            }

        }
        #endregion

        public override object Clone()
        {
           
            // The constructor with a command type stores empty parameter objects, which the last
            // two assignments below then overwrite.
            TimeClockEventCommand timeClockEventCommand = new TimeClockEventCommand( this.CommandType );

            // Each base parameter is cloned and appended, so the copy's Parameter list holds its
            // own objects in the same order as the source.
            this.Parameter.ForEach( delegate( TimeClockEventCommandParameter timeClockEventCommandParameter )
            {
                timeClockEventCommand.Parameter.Add( (TimeClockEventCommandParameter)timeClockEventCommandParameter.Clone() );
            } );

            // A null source gives null in the copy, replacing the empty object the constructor
            // stored; otherwise a clone is assigned.
            timeClockEventCommand.TimeClockEventParameters = this.TimeClockEventParameters != null ? (TimeClockEventParameters)this.TimeClockEventParameters.Clone() : null;

            // Handled the same way as TimeClockEventParameters: a null source gives null,
            // otherwise a clone.
            timeClockEventCommand.MergeTimeclockEventsParameters = this.MergeTimeclockEventsParameters != null ? (MergeTimeclockEventsParameters)this.MergeTimeclockEventsParameters.Clone() : null;

            return timeClockEventCommand;
        }


        /// <summary>
        /// 
        /// Checks all parameters to see if any has a value. 
        /// 
        /// </summary>
        /// <returns>True if any parameter has a value</returns>
        protected override bool AtLeastOneParameterHasValue()
        {
            // An empty list gives false; one parameter with data is enough for true.
            return Parameter.Any( parameter => parameter.HasData );
        }


        protected override string CommandTypeToIntegrationString( TimeClockEventCommandType commandType )
        {
            // Delegates to the ToIntegrationString extension for TimeClockEventCommandType;
            // ParseCommandTypeIntegrationstring is its counterpart.
            return commandType.ToIntegrationString();
        }

        protected override TimeClockEventCommandType ParseCommandTypeIntegrationstring( string integrationString )
        {
          // Reverse of the conversion above, through the ParseIntegrationString extension for
          // TimeClockEventCommandType.
          return integrationString.ParseIntegrationString<TimeClockEventCommandType>();
    
        }

        public override TimeClockEventCommandParameter GetParameter( TimeClockEventCommandParameterType parameterType )
        {
            // Returns the first parameter with a matching type in list order, or null when none
            // matches. If the list holds duplicates, the later ones are never returned.
            return this.Parameter.Where( parameter => parameter.ParameterType == parameterType ).FirstOrDefault();
            
        }

        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends the two parameter-object keys to the base class's keys rather than replacing
            // them, so the base keys stay allowed.
            return base.GetAllowablePropertyTypes().Concat( 

                new PropertyType[]
                {
                    PropertyType.TimeClockEventParameters ,
                    PropertyType.MergeTimeclockEventsParameters
                }
                );
        }
        protected override void Initialize()
        {

            // Base initialization runs first, then CreateCollections stores new empty parameter
            // objects under both keys.
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections(){
            // Both objects are created empty, so the Specified flags stay false until values are
            // set on them.
            this.TimeClockEventParameters = new TimeClockEventParameters();

            this.MergeTimeclockEventsParameters = new MergeTimeclockEventsParameters();
        }
    }
    #endregion

    #region TimeClockEventCommandParameter

    /// <summary>
    /// 
    /// Timeclock event command parameter
    /// </summary>
    [XmlType( TypeName = "TimeClockEventCommandParameter" )]
    [DataContract( Name = "Parameter" )]
    public class TimeClockEventCommandParameter : CommandParameterBase<TimeClockEventCommandParameterType>
    {
 
        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public TimeClockEventCommandParameter()
        {
        }


        /// <summary>
        /// Constructor with values collection
        /// </summary>
        /// <param name="values"></param>
        public TimeClockEventCommandParameter( PropertyValueDictionary values )
            : base( values )
        {
        }


        /// <summary>
        /// Constructor with parameter type and parameter value
        /// </summary>
        /// <param name="parameterType"></param>
        /// <param name="parameterValue"></param>
        public TimeClockEventCommandParameter( TimeClockEventCommandParameterType? parameterType, string parameterValue )
            : base( parameterType, parameterValue )
        {     
        }

        #endregion

     

        #region Overrides

        /// <summary>
        /// 
        /// Clone this object, including its child objects etc.
        /// </summary>
        /// <returns>clone of this object</returns>
        public override object Clone()
        {
            // String.Clone returns the same string instance. Since strings are immutable, the
            // copy's value cannot change through the original. A null value stays null.
            return new TimeClockEventCommandParameter( this.ParameterType, this.ParameterValue == null ? null : (string)this.ParameterValue.Clone() );
        } // Clone


        #endregion

        #region Methods

        protected override string ParameterTypeToIntegrationString( TimeClockEventCommandParameterType parameterType )
        {
          // Converts the parameter type through the ToIntegrationString extension;
          // ParseParameterTypeIntegrationstring below is its reverse.
          return  parameterType.ToIntegrationString();
        }

        protected override TimeClockEventCommandParameterType ParseParameterTypeIntegrationstring( string integrationString )
        {
          // Reads a TimeClockEventCommandParameterType back from its integration string through
          // the ParseIntegrationString extension.
          return integrationString.ParseIntegrationString<TimeClockEventCommandParameterType>();
        }

        #endregion
    }

    #endregion
}
