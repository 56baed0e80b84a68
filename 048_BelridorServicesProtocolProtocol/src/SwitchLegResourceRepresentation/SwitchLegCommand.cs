/*
 * Describes a command sent to a switch leg: an optional command type plus identify parameters,
 * both stored in the base dictionary. The type travels as a string in XML and JSON and is empty
 * when unset. The parameters are written only when they hold data. Initialize installs an empty
 * IdentifyParameters, so an object with nothing set serialises to neither element. The XML type
 * name is SwitchLegCommand, but the JSON contract name is Command.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    /// Value object for use with ICommuniqueBody or ResourceCommuniqueBody
    /// </summary>
    [XmlType(TypeName = "SwitchLegCommand"), DataContract(Name = "Command")]
    public class SwitchLegCommand : PropertyValueObjectBase
    {
        #region Constructors

        public SwitchLegCommand() : base() { }
        public SwitchLegCommand(PropertyValueDictionary values) : base(values) { }
        /// <summary>
        /// Either argument may be null; both pass through the property setters into the dictionary.
        /// </summary>
        public SwitchLegCommand(SwitchLegCommandType? commandType, IdentifyParameters identifyParameters)
        {
            CommandType = commandType;
            IdentifyParameters = identifyParameters;
        }

        #endregion Constructors

        #region Properties

        [XmlElement]
        public IdentifyParameters IdentifyParameters
        {
            get { return GetValue<IdentifyParameters>(PropertyType.IdentifyParameters); }
            set { UpdateValue(PropertyType.IdentifyParameters, value); }
        }

        [XmlIgnore]
        public bool IdentifyParametersSpecified
        {
            // Tests HasData as well as null because Initialize installs an empty
            // IdentifyParameters, which must not be written as an empty element.
            get { return IdentifyParameters != null && IdentifyParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "IdentifyParameters", EmitDefaultValue = false)]
        public IdentifyParameters IdentifyParametersForJsonSerializer
        {
            // Yields null unless parameters with data are present, so EmitDefaultValue=false drops
            // the member from JSON.
            get { return IdentifyParametersSpecified ? (IdentifyParameters)IdentifyParameters : null; }
            set { IdentifyParameters = value; }
        }

        [XmlIgnore]
        public SwitchLegCommandType? CommandType
        {
            get { return GetValue<SwitchLegCommandType?>(PropertyType.CommandType); }
            set { UpdateValue(PropertyType.CommandType, value); }
        }

        [XmlElement(ElementName = "CommandType")]
        [DataMember(Name = "CommandType", EmitDefaultValue = false)]
        public string CommandTypeForSerialization
        {
            // Returns null when no command type is set, so neither XML nor JSON writes
            // CommandType.
            get 
            {
                if (!CommandType.HasValue)
                    return null;

                return CommandType.Value.ToIntegrationString();
            }
            set
            {
                // Empty or missing text clears CommandType instead of being handed to
                // ParseIntegrationString.
                if (String.IsNullOrEmpty(value))
                {
                    CommandType = null;
                    return;
                }

                CommandType = value.ParseIntegrationString<SwitchLegCommandType>();
            }
        }

        #endregion Properties

        #region Protected/Public methods

        public override bool HasData
        {
            get 
            {
                // Uses the Specified test for the parameters, so the empty IdentifyParameters from
                // Initialize does not make the command count as having data.
                return 
                    base.HasData ||
                    CommandType.HasValue ||
                    IdentifyParametersSpecified;
            }
        }

        /// <summary>
        /// Copies the command type by value and clones any parameters, so the copy shares no
        /// IdentifyParameters instance.
        /// </summary>
        public override object Clone()
        {
            return new SwitchLegCommand()
            {
                CommandType = CommandType,
                IdentifyParameters = IdentifyParameters != null ? (IdentifyParameters)IdentifyParameters.Clone() : null
            };
        }
        
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] 
            { 
                PropertyType.IdentifyParameters,
                PropertyType.CommandType
            };
        }

        /// <summary>
        /// Whenever Initialize runs, an empty IdentifyParameters is created after the base work.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            // The empty instance gives callers an object to fill; IdentifyParametersSpecified
            // stays false until it has data.
            IdentifyParameters = new IdentifyParameters();
        }
        #endregion Protected/Public methods
    }
}
