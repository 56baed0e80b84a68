/*
 * Defines a shade group command that holds a typed parameter list from CommandBase, plus two
 * optional settings objects stored in the base class's keyed value store. Each settings object has
 * three views: the XML element, a Specified flag the XML serializer checks so that settings
 * without data are left out, and a JSON-only property that returns null in that case so the data
 * contract serializer skips it. Initialize gives both settings new default objects, and Clone
 * copies the type, every parameter and both settings. The remaining overrides convert command
 * types to and from integration strings.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [XmlType(TypeName = "ShadeGroupCommand")]
    [DataContract(Name = "Command")]
    public class ShadeGroupCommand : CommandBase<ShadeGroupCommandType, ShadeGroupCommandParameterType, ShadeGroupCommandParameter>
    {
        public ShadeGroupCommand()
        {
        }

        public ShadeGroupCommand(PropertyValueDictionary values) : base(values)
        {
        }

        public ShadeGroupCommand(ShadeGroupCommandType? commandType)
            : base(commandType)
        {
        }

        public ShadeGroupCommand(ShadeGroupCommandType? commandType, IEnumerable<ShadeGroupCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        #region Parameters

        /// <summary>
        ///     Used to execute a Hyperion recommendation for a particular shade group.
        /// </summary>
        [XmlElement]
        public ApplyHyperionRecommendationParameters ApplyHyperionRecommendationParameters
        {
            // The settings live in the base value store under their PropertyType key, not in a
            // field, so the XML and JSON properties below read and write the same slot.
            get { return GetValue<ApplyHyperionRecommendationParameters>(PropertyType.ApplyHyperionRecommendationParameters); }
            set { UpdateValue(PropertyType.ApplyHyperionRecommendationParameters, value); }
        }

        /// <summary>
        ///     Used by the XML Serializer to determine if the ApplyHyperionRecommendationParameters element should be serialized.
        ///     This is necessary when HasData is false for every element of the ApplyHyperionRecommendationParameters.
        /// </summary>
        [XmlIgnore]
        public bool ApplyHyperionRecommendationParametersSpecified
        {
            get
            {
                // The null check comes first, so HasData is never read on a null reference.
                return ApplyHyperionRecommendationParameters != null && ApplyHyperionRecommendationParameters.HasData;
            }
        }
        
        /// <summary>
        /// JSON data contract property that only emits the parameters when they hold data.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ApplyHyperionRecommendationParameters", EmitDefaultValue = false)]
        public ApplyHyperionRecommendationParameters ApplyHyperionRecommendationParametersForJsonSerializer
        {
            get
            {
                // Returning null together with EmitDefaultValue = false leaves the member out of
                // JSON whenever HasData is false, just as the Specified flag does for XML.
                return ApplyHyperionRecommendationParametersSpecified
                  ? ApplyHyperionRecommendationParameters
                  : null;
            }
            set
            {
                // The setter writes through to the same stored value the XML property uses, so
                // both serializers fill one slot.
                ApplyHyperionRecommendationParameters = value;
            }
        }

        /// <summary>
        ///     Used to override the shared scene of a particular shade group.
        /// </summary>
        [XmlElement]
        public SharedSceneParameters SharedSceneParameters
        {
            get { return GetValue<SharedSceneParameters>(PropertyType.SharedSceneParameters); }
            set { UpdateValue(PropertyType.SharedSceneParameters, value); }
        }

        /// <summary>
        ///     Used by the XML Serializer to determine if the SharedSceneParameters element should be serialized.
        ///     This is necessary when HasData is false for every element of the SharedSceneParameters.
        /// </summary>
        [XmlIgnore]
        public bool SharedSceneParametersSpecified
        {
            get
            {
                // This follows the same rule as the recommendation settings: a null object or one
                // whose HasData is false is not written.
                return SharedSceneParameters != null && SharedSceneParameters.HasData;
            }
        }

        /// <summary>
        /// JSON data contract property that only emits the parameters when they hold data.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SharedSceneParameters", EmitDefaultValue = false)]
        public SharedSceneParameters SharedSceneParametersForJsonSerializer
        {
            get
            {
                // Null here, together with EmitDefaultValue = false, keeps settings without data
                // out of the JSON output.
                return SharedSceneParametersSpecified
                  ? SharedSceneParameters
                  : null;
            }
            set
            {
                SharedSceneParameters = value;
            }
        }

        #endregion //Parameters

        #region Public methods

        protected override bool AtLeastOneParameterHasValue()
        {
            // Only the Parameter list is checked and the two settings objects are ignored, so an
            // empty list yields false even when the settings hold data.
            return Parameter.Any(parameter => parameter.HasData);
        }

        public override object Clone()
        {
            // The copy starts from the command type alone, and its Parameter list is then filled
            // with clones, so the two commands share no parameter objects.
            var command = new ShadeGroupCommand(CommandType);
            Parameter.ForEach(shadeCommandParameter => command.Parameter.Add((ShadeGroupCommandParameter)shadeCommandParameter.Clone()));
            // A null source gives a null on the clone, overwriting whatever the new command
            // already held; otherwise the settings object's own Clone supplies the copy.
            command.ApplyHyperionRecommendationParameters = ApplyHyperionRecommendationParameters == null ? null : (ApplyHyperionRecommendationParameters) ApplyHyperionRecommendationParameters.Clone();
            command.SharedSceneParameters = SharedSceneParameters == null ? null : (SharedSceneParameters)SharedSceneParameters.Clone();
            return command;
        }

        /// <summary>
        /// Both directions of the integration string conversion are handed to extension methods on
        /// ShadeGroupCommandType.
        /// </summary>
        protected override string CommandTypeToIntegrationString(ShadeGroupCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }

        public override ShadeGroupCommandParameter GetParameter(ShadeGroupCommandParameterType parameterType)
        {
            // This returns the first parameter of the given type, or null when none matches; any
            // later parameters of the same type are never returned.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override ShadeGroupCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ShadeGroupCommandType>();
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This appends the two keys used by the settings properties to the base set, so the
            // allowed keys cover every key this class reads or writes.
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.ApplyHyperionRecommendationParameters,
                PropertyType.SharedSceneParameters
            });
        }

        protected override void Initialize()
        {
            // Base initialization runs first, and then both settings are replaced with new
            // objects, so their getters start out non-null.
            base.Initialize();
            CreateCollections();
        }

        #endregion //Public methods

        #region Private methods

        private void CreateCollections()
        {
            ApplyHyperionRecommendationParameters = new ApplyHyperionRecommendationParameters();
            SharedSceneParameters = new SharedSceneParameters();
        }

        #endregion //Private methods
    }
}
