/*
 * Describes a command sent to a space type: a command type and a list of typed parameters, both
 * inherited from CommandBase, plus four optional parameter groups for affected areas, scenes,
 * space-type merging and light level. Each group is stored under its own PropertyType key. A group
 * is written to XML and JSON only when it is non-null and reports data. Initialize gives every
 * group an empty instance, so after it has run the groups exist, but none is emitted until it
 * holds data. Clone rebuilds the command from its type and then copies each parameter and group
 * through their own Clone methods.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Core.Utils;

    [XmlType(TypeName = "SpaceTypeCommand")]
    [DataContract(Name = "Command")]
    public class SpaceTypeCommand : CommandBase<SpaceTypeCommandType, SpaceTypeCommandParameterType, SpaceTypeCommandParameter>
    {
        public SpaceTypeCommand()
        {
        }

        public SpaceTypeCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public SpaceTypeCommand(SpaceTypeCommandType? commandType)
            : base(commandType)
        {
        }

        public SpaceTypeCommand(SpaceTypeCommandType? commandType, IEnumerable<SpaceTypeCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        [XmlElement]
        public AffectedAreasParameters AffectedAreasParameters
        {
            get { return GetValue<AffectedAreasParameters>(PropertyType.AffectedAreasParameters); }
            set { UpdateValue(PropertyType.AffectedAreasParameters, value); }
        }

        [XmlIgnore]
        public bool AffectedAreasParametersSpecified
        {
            // All four groups follow one pattern: null and an object without data both count as
            // unspecified. That hides the element from XmlSerializer and, because the JSON mirror
            // then returns null, from the data-contract output.
            get { return this.AffectedAreasParameters != null && AffectedAreasParameters.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AffectedAreasParameters", EmitDefaultValue = false)]
        public AffectedAreasParameters AffectedAreasParametersForJsonSerializer
        {
            get { return this.AffectedAreasParametersSpecified ? this.AffectedAreasParameters : null; }
            set { this.AffectedAreasParameters = value; }
        }
        [XmlElement]
        public MergeSpaceTypesParameters MergeSpaceTypesParameters
        {
            get { return GetValue<MergeSpaceTypesParameters>(PropertyType.MergeSpaceTypesParameters); }
            set { UpdateValue(PropertyType.MergeSpaceTypesParameters, value); }
        }

        [XmlIgnore]
        public bool MergeSpaceTypesParametersSpecified
        {
            get { return this.MergeSpaceTypesParameters != null && MergeSpaceTypesParameters.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "MergeSpaceTypesParameters", EmitDefaultValue = false)]
        public MergeSpaceTypesParameters MergeSpaceTypesParametersForJsonSerializer
        {
            get { return this.MergeSpaceTypesParametersSpecified ? this.MergeSpaceTypesParameters : null; }
            set { this.MergeSpaceTypesParameters = value; }
        }
        [XmlElement]
        public SceneParameters SceneParameters
        {
            get { return GetValue<SceneParameters>(PropertyType.SceneParameters); }
            set { UpdateValue(PropertyType.SceneParameters, value); }
        }

        [XmlIgnore]
        public bool SceneParametersSpecified
        {
            get { return this.SceneParameters != null && SceneParameters.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SceneParameters", EmitDefaultValue = false)]
        public SceneParameters SceneParametersForJsonSerializer
        {
            get { return this.SceneParametersSpecified ? this.SceneParameters : null; }
            set { this.SceneParameters = value; }
        }
        [XmlElement]
        public LightLevelParameters LightLevelParameters
        {
            get { return GetValue<LightLevelParameters>(PropertyType.LightLevelParameters); }
            set { UpdateValue(PropertyType.LightLevelParameters, value); }
        }

        [XmlIgnore]
        public bool LightLevelParametersSpecified
        {
            get { return this.LightLevelParameters != null && LightLevelParameters.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "LightLevelParameters", EmitDefaultValue = false)]
        public LightLevelParameters LightLevelParametersForJsonSerializer
        {
            get { return this.LightLevelParametersSpecified ? this.LightLevelParameters : null; }
            set { this.LightLevelParameters = value; }
        }
        protected override bool AtLeastOneParameterHasValue()
        {
            // Becomes true as soon as any parameter reports data; an empty Parameter list gives
            // false. For example, parameters [no data, data] give true when the second one is
            // reached.
            return Parameter.Any(parameter => parameter.HasData);
        }

        protected override string CommandTypeToIntegrationString(SpaceTypeCommandType commandType)
        {
            // Delegates to the ToIntegrationString extension; ParseCommandTypeIntegrationstring
            // below performs the reverse step with ParseIntegrationString.
            return commandType.ToIntegrationString();
        }

        public override object Clone()
        {
            // The new command is built from the command type only. Parameters and groups are
            // filled in afterwards so that each one goes through its own Clone.
            var command = new SpaceTypeCommand(CommandType);

            // Parameters are added in their original order, so GetParameter on the copy finds the
            // same first match as on the original.
            Parameter.ForEach(spacetypeCommandParameter => command.Parameter.Add((SpaceTypeCommandParameter)spacetypeCommandParameter.Clone()));

            // Each group is assigned after cloning and replaces any empty instance already set; a
            // null group stays null in the copy.
            command.AffectedAreasParameters = AffectedAreasParameters == null ? null : (AffectedAreasParameters)AffectedAreasParameters.Clone();
            command.SceneParameters = SceneParameters == null ? null : (SceneParameters)SceneParameters.Clone();
            command.MergeSpaceTypesParameters = MergeSpaceTypesParameters == null ? null : (MergeSpaceTypesParameters)MergeSpaceTypesParameters.Clone();
            command.LightLevelParameters = LightLevelParameters == null ? null : (LightLevelParameters)LightLevelParameters.Clone();
            return command;
        }

        public override SpaceTypeCommandParameter GetParameter(SpaceTypeCommandParameterType parameterType)
        {
            // Returns the first parameter with the requested type, or null if none matches. When
            // two parameters share a type, the later one is never returned.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override SpaceTypeCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Parses with the generic ParseIntegrationString extension; how an unknown string is
            // handled is left to that extension.
            return integrationString.ParseIntegrationString<SpaceTypeCommandType>();
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends the four group keys to the keys the base declares, matching the keys used by
            // the group properties above.
            return base.GetAllowablePropertyTypes().Concat(new[]
                                                               {
                                                                   PropertyType.AffectedAreasParameters,
                                                                   PropertyType.MergeSpaceTypesParameters,
                                                                   PropertyType.SceneParameters,
                                                                   PropertyType.LightLevelParameters,
                                                               });
        }

        protected override void Initialize()
        {
            // Base initialisation runs first and the empty groups are created after it, so they
            // are set on top of whatever state the base prepares.
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            // Fresh default instances give each group property an object to fill rather than null.
            AffectedAreasParameters = new AffectedAreasParameters();
            SceneParameters = new SceneParameters();
            MergeSpaceTypesParameters = new MergeSpaceTypesParameters();
            LightLevelParameters = new LightLevelParameters();
        }
    }
}
