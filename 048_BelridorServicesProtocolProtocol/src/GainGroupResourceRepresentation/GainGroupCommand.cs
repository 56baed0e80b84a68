/*
 * Describes a command sent to a gain group. The command type and a list of typed parameters come
 * from CommandBase. This type adds two structured child objects, IdentifyParameters and
 * UpdateGainParameters, kept in the inherited property dictionary. Initialization creates both
 * children empty, so callers can fill their fields without null checks. The Specified and
 * ForJsonSerializer pairs keep each child out of the XML and JSON output until it holds data. The
 * overrides supply the gain-group conversions of the command type to and from its integration
 * string and the parameter checks that CommandBase declares, and Clone rebuilds the whole tree
 * from fresh copies.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Object for updating gain group values.
    /// </summary>
    [XmlType(TypeName = "GainGroupCommand")]
    [DataContract(Name="Command")]
    public class GainGroupCommand : CommandBase<GainGroupCommandType, GainGroupCommandParameterType, GainGroupCommandParameter>
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public GainGroupCommand()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public GainGroupCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified command type.
        /// </summary>
        public GainGroupCommand(GainGroupCommandType? commandType)
            : base(commandType)
        {
        }

        /// <summary>
        /// Create instance with the specified command type and parameters.
        /// </summary>
        public GainGroupCommand(GainGroupCommandType? commandType, IEnumerable<GainGroupCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        #region Documented properties

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlElement]
        public IdentifyParameters IdentifyParameters
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.IdentifyParameters>(PropertyType.IdentifyParameters);
            }
            set
            {
                UpdateValue(PropertyType.IdentifyParameters, value);
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool IdentifyParametersSpecified
        {
            get
            {
                // Because CreateCollections installs an empty child, presence alone is not enough;
                // the child counts as specified only once one of its own fields holds data.
                return IdentifyParameters != null && IdentifyParameters.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "IdentifyParameters", EmitDefaultValue = false)]
        public IdentifyParameters IdentifyParametersForJsonSerializer
        {
            get
            {
                // Null here, combined with EmitDefaultValue = false, keeps an empty
                // IdentifyParameters out of the JSON body; the setter writes straight through to
                // the stored property.
                if (IdentifyParametersSpecified)
                {
                    return IdentifyParameters;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                IdentifyParameters = value;
            }
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlElement]
        public Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.UpdateGainParameters UpdateGainParameters
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.UpdateGainParameters>(PropertyType.UpdateGainParameters);
            }
            set
            {
                UpdateValue(PropertyType.UpdateGainParameters, value);
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool UpdateGainParametersSpecified
        {
            get
            {
                // Same rule as IdentifyParametersSpecified: for example, an UpdateGainParameters
                // whose HasData is false because neither Gain nor ChangeImmediately is set is not
                // written.
                return UpdateGainParameters != null && UpdateGainParameters.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UpdateGainParameters", EmitDefaultValue = false)]
        public Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.UpdateGainParameters UpdateGainParametersForJsonSerializer
        {
            get
            {
                // Null for an empty child lets EmitDefaultValue = false omit the
                // UpdateGainParameters member from JSON.
                if (UpdateGainParametersSpecified)
                {
                    return UpdateGainParameters;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                UpdateGainParameters = value;
            }
        }
        #endregion

        /// <summary>
        /// At least one parameter has data.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue()
        {    
            // True as soon as any parameter reports data; an empty list gives false, and
            // parameters that exist but hold no data do not count.
            return Parameter.Any(parameter => { return parameter.HasData; });
        }

        /// <summary>
        /// Convert the command type to the integration string.
        /// </summary>
        protected override string CommandTypeToIntegrationString(GainGroupCommandType commandType)
        {
            // Delegates to the ToIntegrationString extension for GainGroupCommandType to get the
            // integration string form of the command type.
            return commandType.ToIntegrationString();
        }
        
        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Starts the copy from the command type alone, then fills in the parameters and
            // children explicitly below.
            Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupCommand newGainGroupCommand = new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupCommand(CommandType);
            // Each parameter is cloned and appended in the original order, so GetParameter on the
            // copy finds the same first match as on the original.
            Parameter.ForEach(delegate(GainGroupCommandParameter gainGroupCommandParameter){ newGainGroupCommand.Parameter.Add(((GainGroupCommandParameter)gainGroupCommandParameter.Clone()));});
            // Assigning the cloned children replaces whatever the constructor installed; a null
            // child on the original becomes null on the copy.
            newGainGroupCommand.IdentifyParameters = (this.IdentifyParameters != null) ? ((Belridor.Services.Protocol.ProtocolDataContract.IdentifyParameters)this.IdentifyParameters.Clone()) : null;
            newGainGroupCommand.UpdateGainParameters = (this.UpdateGainParameters != null) ? ((Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.UpdateGainParameters)this.UpdateGainParameters.Clone()) : null;
            return newGainGroupCommand;
        }
        
        /// <summary>
        /// Get the parameter with the specified paramter type.
        /// </summary>
        /// <param name="parameterType"></param>
        public override GainGroupCommandParameter GetParameter(GainGroupCommandParameterType parameterType)
        {
            // Returns the first parameter whose type matches, in list order, or null when none
            // does; later duplicates of the same type are never returned.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        /// <summary>
        /// Parse the command type from its integration string value.
        /// </summary>
        protected override GainGroupCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Inverse of CommandTypeToIntegrationString: maps an integration string back to a
            // GainGroupCommandType through the shared ParseIntegrationString helper.
            return integrationString.ParseIntegrationString<GainGroupCommandType>();
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The permitted set for this type is every key the command base allows plus
            // IdentifyParameters and UpdateGainParameters.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] 
                {
                    PropertyType.IdentifyParameters,
                    PropertyType.UpdateGainParameters,});
        }

        /// <summary>
        /// Initialize new instance
        /// </summary>
        protected override void Initialize()
        {
            // Base setup runs before the two children are assigned, so the base's own
            // initialization comes ahead of the values this type adds.
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Create child objects.
        /// </summary>
        private void CreateCollections()
        {
            // Both children start as empty objects rather than null, so callers can set, for
            // example, UpdateGainParameters.Gain directly; the empty objects are not serialized
            // until they hold data.
            IdentifyParameters = new Belridor.Services.Protocol.ProtocolDataContract.IdentifyParameters();
            UpdateGainParameters = new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.UpdateGainParameters();
        }
    }
}
