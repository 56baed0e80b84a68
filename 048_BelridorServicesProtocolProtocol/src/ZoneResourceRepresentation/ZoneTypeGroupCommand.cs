/*
 * Represents a command aimed at a group of zone types: a command type, a list of generic
 * parameters, and four typed parameter groups for dimmed, switched, CCO and receptacle levels.
 * CommandBase handles the command type and parameter list and calls back here to convert types to
 * and from integration strings and to test the parameters. Whenever Initialize runs, each group
 * gets a fresh empty object. Groups are written to XML and JSON only once they report HasData, so
 * unused groups do not appear.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    /// <summary>
    /// The XML type name and the data contract name differ, so the two serializers identify this
    /// type by different names.
    /// </summary>
    [XmlType("ZoneTypeGroupCommand")]
    [DataContract(Name = "Command")]
    public class ZoneTypeGroupCommand : CommandBase<ZoneTypeGroupCommandType, ZoneTypeGroupParameterType, ZoneTypeGroupCommandParameter>
    {
        public ZoneTypeGroupCommand()
        {
        }

        public ZoneTypeGroupCommand(PropertyValueDictionary values) : base(values)
        {
        }

        public ZoneTypeGroupCommand(ZoneTypeGroupCommandType? commandType) : base(commandType)
        {
        }

        public ZoneTypeGroupCommand(ZoneTypeGroupCommandType? commandType, IEnumerable<ZoneTypeGroupCommandParameter> parameters) : base(commandType, parameters)
        {
        }

        [XmlElement]
        public CCOLevelParameters CCOLevelParameters { get { return GetValue<CCOLevelParameters>(PropertyType.CCOLevelParameters); } set { UpdateValue(PropertyType.CCOLevelParameters, value); } }
        /// <summary>
        /// False for a null group and for the empty group that CreateCollections installs, so a
        /// group is serialized only after something fills it.
        /// </summary>
        [XmlIgnore]
        public bool CCOLevelParametersSpecified { get { return CCOLevelParameters != null && CCOLevelParameters.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "CCOLevelParameters", EmitDefaultValue = false)]
        public CCOLevelParameters CCOLevelParametersForJsonSerializer { get { return CCOLevelParametersSpecified ? CCOLevelParameters : null; } set { CCOLevelParameters = value; } }

        [XmlElement]
        public DimmedLevelParameters DimmedLevelParameters { get { return GetValue<DimmedLevelParameters>(PropertyType.DimmedLevelParameters); } set { UpdateValue(PropertyType.DimmedLevelParameters, value); } }
        [XmlIgnore]
        public bool DimmedLevelParametersSpecified { get { return DimmedLevelParameters != null && DimmedLevelParameters.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "DimmedLevelParameters", EmitDefaultValue = false)]
        public DimmedLevelParameters DimmedLevelParametersForJsonSerializer { get { return DimmedLevelParametersSpecified ? DimmedLevelParameters : null; } set { DimmedLevelParameters = value; } }
        
        [XmlElement]
        public ReceptacleLevelParameters ReceptacleLevelParameters { get { return GetValue<ReceptacleLevelParameters>(PropertyType.ReceptacleLevelParameters); } set { UpdateValue(PropertyType.ReceptacleLevelParameters, value); } }
        [XmlIgnore]
        public bool ReceptacleLevelParametersSpecified { get { return ReceptacleLevelParameters != null && ReceptacleLevelParameters.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevelParameters", EmitDefaultValue = false)]
        public ReceptacleLevelParameters ReceptacleLevelParametersForJsonSerializer { get { return ReceptacleLevelParametersSpecified ? ReceptacleLevelParameters : null; } set { ReceptacleLevelParameters = value; } }

        [XmlElement]
        public SwitchedLevelParameters SwitchedLevelParameters { get { return GetValue<SwitchedLevelParameters>(PropertyType.SwitchedLevelParameters); } set { UpdateValue(PropertyType.SwitchedLevelParameters, value); } }
        [XmlIgnore]
        public bool SwitchedLevelParametersSpecified { get { return SwitchedLevelParameters != null && SwitchedLevelParameters.HasData; } }
        /// <summary>
        /// The JSON member name is SwitchedLevelParameters, whatever this property is called.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchedLevelParameters", EmitDefaultValue = false)]
        public SwitchedLevelParameters SwitchedLevelParameterssForJsonSerializer { get { return SwitchedLevelParametersSpecified ? SwitchedLevelParameters : null; } set { SwitchedLevelParameters = value; } }

        /// <summary>
        /// True when any entry in Parameter has data, and false for an empty list; the four typed
        /// groups are not consulted here.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue()
        {
            return Parameter.Any(parameter => parameter.HasData) ; 
        }

        /// <summary>
        /// Starts from the command type alone, then copies each parameter and each group; a null
        /// group stays null, while a non-null empty group is cloned rather than dropped.
        /// </summary>
        public override object Clone()
        {
            ZoneTypeGroupCommand zoneCommand = new ZoneTypeGroupCommand(CommandType);
            // Each parameter is cloned before it is added, so edits to the copy's parameters do
            // not reach this command.
            Parameter.ForEach(zoneCommandParameter => zoneCommand.Parameter.Add((ZoneTypeGroupCommandParameter)zoneCommandParameter.Clone()));

            zoneCommand.DimmedLevelParameters = DimmedLevelParameters != null ? (DimmedLevelParameters)DimmedLevelParameters.Clone() : null;
            zoneCommand.SwitchedLevelParameters = SwitchedLevelParameters != null ? (SwitchedLevelParameters)SwitchedLevelParameters.Clone() : null;
            zoneCommand.CCOLevelParameters = CCOLevelParameters != null ? (CCOLevelParameters)CCOLevelParameters.Clone() : null;
            zoneCommand.ReceptacleLevelParameters = ReceptacleLevelParameters != null ? (ReceptacleLevelParameters)ReceptacleLevelParameters.Clone() : null;

            return zoneCommand;
        }

        protected override string CommandTypeToIntegrationString(ZoneTypeGroupCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }

        /// <summary>
        /// Returns the first parameter whose ParameterType matches, or null when none does; if the
        /// list holds several parameters of one type, the later ones are never returned.
        /// </summary>
        public override ZoneTypeGroupCommandParameter GetParameter(ZoneTypeGroupParameterType parameterType)
        {
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        /// <summary>
        /// Reverses CommandTypeToIntegrationString by passing the text to ParseIntegrationString
        /// for ZoneTypeGroupCommandType.
        /// </summary>
        protected override ZoneTypeGroupCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ZoneTypeGroupCommandType>();
        }

        /// <summary>
        /// Adds the four group keys to the keys the command base already allows.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(
                new[] { PropertyType.CCOLevelParameters, PropertyType.DimmedLevelParameters, PropertyType.ReceptacleLevelParameters, PropertyType.SwitchedLevelParameters }
            );
        }

        /// <summary>
        /// The base setup runs before the groups are created, so the groups are set on an object
        /// that is already initialized.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            DimmedLevelParameters = new DimmedLevelParameters();
            SwitchedLevelParameters = new SwitchedLevelParameters();
            CCOLevelParameters = new CCOLevelParameters();
            ReceptacleLevelParameters = new ReceptacleLevelParameters();
        }
    }
}
