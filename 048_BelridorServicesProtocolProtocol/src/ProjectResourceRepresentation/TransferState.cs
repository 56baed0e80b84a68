/*
 * Carries one snapshot of a project transfer: the command and object being sent, counters for
 * objects and object types, a log line, the phase, precompile step progress, and whether stopping
 * is disabled. Every value is optional and is kept in the base property dictionary under its own
 * PropertyType key. Strings use an XmlSerializer Specified flag and a JSON mirror, which together
 * drop null or whitespace-only text. Numbers and the stop flag keep a nullable property for JSON
 * and a non-nullable mirror for XML, guarded by the mirror's own Specified flag. The two enums are
 * written as text by one property that serves both formats, and the shorter constructors all
 * forward to the sixteen-argument one with nulls for the rest.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class TransferState : PropertyValueObjectBase
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public TransferState()
        {
        }

        public TransferState(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// This constructor will be used for cancel only
        /// </summary>
        /// <param name="disableStopButton"></param>
        public TransferState(bool? disableStopButton)
            : this(
                null,
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for precompiler
                null,   // Added for precompiler
                null,   // Added for precompiler
                null,   // Added for precompiler
                disableStopButton)
        {
        }

        /// <summary>
        /// Sets only the precompile progress; the ten transfer values, the phase and
        /// DisableStopButton go to the full constructor as null.
        /// </summary>
        public TransferState(
            PrecompilerProgressType? precompilerProgressType,
            int? currentPrecompileStep,
            string currentPrecompileStepDescription,
            int? totalNumberOfPrecompileSteps)
            : this(
                null,
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                null,   // Added for software transfer
                precompilerProgressType,   // Added for precompiler
                currentPrecompileStep,     // Added for precompiler
                currentPrecompileStepDescription,    // Added for precompiler
                totalNumberOfPrecompileSteps,
                null)
        {
        }

        /// <summary>
        /// Sets only the transfer progress and the phase; the four precompile values and
        /// DisableStopButton go to the full constructor as null.
        /// </summary>
        public TransferState(
            string lastPropertyChanged,
            string currentTransferCommand, 
            int? currentTransferCommandTimeout,
            int? currentTransferObjectId, 
            string currentTransferObjectType,
            int? indexOfCurrentTransferObject,
            int? indexOfCurrentTransferObjectType,
            int? totalNumberOfObjectsOfCurrentObjectType,
            int? totalNumberOfObjectTypes,
            string currentTransferLogDisplay,
            TransferPhase? transferPhase
            )
            : this(
                lastPropertyChanged,
                currentTransferCommand,
                currentTransferCommandTimeout,
                currentTransferObjectId,
                currentTransferObjectType,
                indexOfCurrentTransferObject,
                indexOfCurrentTransferObjectType,
                totalNumberOfObjectsOfCurrentObjectType,
                totalNumberOfObjectTypes,
                currentTransferLogDisplay,
                transferPhase,
                null,   // Added for precompiler
                null,   // Added for precompiler
                null,   // Added for precompiler
                null,   // Added for precompiler
                null)
        {
        }

        /// <summary>
        /// Every other constructor ends here. Each parameter is assigned through its property
        /// setter, so a null argument is still passed to UpdateValue rather than skipped.
        /// </summary>
        public TransferState(
            string lastPropertyChanged,
            string currentTransferCommand, 
            int? currentTransferCommandTimeout,
            int? currentTransferObjectId, 
            string currentTransferObjectType,
            int? indexOfCurrentTransferObject,
            int? indexOfCurrentTransferObjectType,
            int? totalNumberOfObjectsOfCurrentObjectType,
            int? totalNumberOfObjectTypes,
            string currentTransferLogDisplay,
            TransferPhase? transferPhase,
            PrecompilerProgressType? precompilerProgressType,
            int? currentPrecompileStep,
            string currentPrecompileStepDescription,
            int? totalNumberOfPrecompileSteps,
            bool? disableStopButton)
        {
            LastPropertyChanged = lastPropertyChanged;
            CurrentTransferCommand = currentTransferCommand;
            CurrentTransferCommandTimeout = currentTransferCommandTimeout;
            CurrentTransferObjectId = currentTransferObjectId;
            CurrentTransferObjectType = currentTransferObjectType;
            IndexOfCurrentTransferObject = indexOfCurrentTransferObject;
            IndexOfCurrentTransferObjectType = indexOfCurrentTransferObjectType;
            TotalNumberOfObjectsOfCurrentObjectType = totalNumberOfObjectsOfCurrentObjectType;
            TotalNumberOfObjectTypes = totalNumberOfObjectTypes;
            this.CurrentTransferLogDisplay = currentTransferLogDisplay;
            this.TransferPhase = transferPhase;
            // Added for precompiler
            this.PrecompilerProgressType = precompilerProgressType;
            this.CurrentPrecompileStep = currentPrecompileStep;
            this.CurrentPrecompileStepDescription = currentPrecompileStepDescription;
            this.TotalNumberOfPrecompileSteps = totalNumberOfPrecompileSteps;
            this.DisableStopButton = disableStopButton;
        }

        #region LastPropertyChanged

        [XmlElement]
        public string LastPropertyChanged
        {
            get { return GetValue<string>(PropertyType.LastPropertyChanged); }
            set { UpdateValue(PropertyType.LastPropertyChanged, value); }
        }

        /// <summary>
        /// Whitespace-only text counts as absent here, while ProjectHyperReference rejects only
        /// null or empty text; "  " is therefore written by neither serializer.
        /// </summary>
        [XmlIgnore]
        public bool LastPropertyChangedSpecified { get { return !string.IsNullOrWhiteSpace(this.LastPropertyChanged); } }

        [XmlIgnore]
        [DataMember(Name = "LastPropertyChanged", EmitDefaultValue = false)]
        public string LastPropertyChangedForJsonSerializer
        {
            // Null for absent text lets EmitDefaultValue = false leave the member out of JSON; the
            // setter stores whatever arrives, whitespace included, and only reading filters it.
            get { return LastPropertyChangedSpecified ? this.LastPropertyChanged : null; }
            set { this.LastPropertyChanged = value; }
        }

        #endregion LastPropertyChanged

        #region CurrentTransferCommand

        [XmlElement]
        public string CurrentTransferCommand
        {
            get { return GetValue<string>(PropertyType.CurrentTransferCommand); }
            set { UpdateValue(PropertyType.CurrentTransferCommand, value); }
        }

        /// <summary>
        /// The same null-or-whitespace rule as LastPropertyChanged decides both the XML element and
        /// the JSON member.
        /// </summary>
        [XmlIgnore]
        public bool CurrentTransferCommandSpecified { get { return !string.IsNullOrWhiteSpace(this.CurrentTransferCommand); } }

        [XmlIgnore]
        [DataMember(Name = "CurrentTransferCommand", EmitDefaultValue = false)]
        public string CurrentTransferCommandForJsonSerializer
        {
            get { return this.CurrentTransferCommandSpecified ? this.CurrentTransferCommand : null; }
            set { this.CurrentTransferCommand = value; }
        }

        #endregion CurrentTransferCommand

        #region CurrentTransferCommandTimeout

        /// <summary>
        /// The nullable value is what JSON sees and what HasData and Clone read. XmlIgnore keeps
        /// XmlSerializer off it, because XML goes through the int mirror below. EmitDefaultValue =
        /// false drops only null here, so a timeout of 0 is still sent.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? CurrentTransferCommandTimeout
        {
            get { return GetValue<int?>(PropertyType.CurrentTransferCommandTimeout); }
            set { UpdateValue(PropertyType.CurrentTransferCommandTimeout, value); }
        }

        /// <summary>
        /// Non-nullable mirror for XML: the getter calls .Value, so reading it while the timeout is
        /// null throws InvalidOperationException, and XmlSerializer reads it only after the flag
        /// below is true.
        /// </summary>
        [XmlElement(ElementName = "CurrentTransferCommandTimeout")]
        public int CurrentTransferCommandTimeoutForXmlSerializer
        {
            get { return this.CurrentTransferCommandTimeout.Value; }
            set { this.CurrentTransferCommandTimeout = value; }
        }

        /// <summary>
        /// XmlSerializer pairs this flag with the mirror by name, the mirror name plus Specified.
        /// For example, a null timeout gives false and no element; a timeout of 0 gives true and an
        /// element holding 0.
        /// </summary>
        [XmlIgnore]
        public bool CurrentTransferCommandTimeoutForXmlSerializerSpecified { get { return this.CurrentTransferCommandTimeout.HasValue; } }

        #endregion CurrentTransferCommandTimeout

        #region CurrentTransferObjectId

        /// <summary>
        /// Same nullable-plus-mirror scheme as the command timeout: JSON uses this value, and XML
        /// uses the int mirror below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? CurrentTransferObjectId
        {
            get { return GetValue<int?>(PropertyType.CurrentTransferObjectId); }
            set { UpdateValue(PropertyType.CurrentTransferObjectId, value); }
        }

        [XmlElement(ElementName = "CurrentTransferObjectId")]
        public int CurrentTransferObjectIdForXmlSerializer
        {
            // Reading this while the id is null throws; the flag below keeps XmlSerializer from
            // doing so when writing.
            get { return this.CurrentTransferObjectId.Value; }
            set { this.CurrentTransferObjectId = value; }
        }

        /// <summary>
        /// Named after the mirror, not the nullable, which is what lets XmlSerializer match it.
        /// </summary>
        [XmlIgnore]
        public bool CurrentTransferObjectIdForXmlSerializerSpecified { get { return this.CurrentTransferObjectId.HasValue; } }

        #endregion CurrentTransferObjectId

        #region CurrentTransferObjectType

        /// <summary>
        /// The object type text follows the same null-or-whitespace rule as the other strings.
        /// </summary>
        [XmlElement]
        public string CurrentTransferObjectType
        {
            get { return GetValue<string>(PropertyType.CurrentTransferObjectType); }
            set { UpdateValue(PropertyType.CurrentTransferObjectType, value); }
        }

        [XmlIgnore]
        public bool CurrentTransferObjectTypeSpecified { get { return !string.IsNullOrWhiteSpace(this.CurrentTransferObjectType); } }

        [XmlIgnore]
        [DataMember(Name = "CurrentTransferObjectType", EmitDefaultValue = false)]
        public string CurrentTransferObjectTypeForJsonSerializer
        {
            // Returns null for blank text so JSON and XML drop the same values.
            get { return this.CurrentTransferObjectTypeSpecified ? this.CurrentTransferObjectType : null; }
            set { this.CurrentTransferObjectType = value; }
        }

        #endregion CurrentTransferObjectType

        #region IndexOfCurrentTransferObject

        /// <summary>
        /// This index and the three counts below all use the nullable-plus-mirror scheme, so each
        /// one is written only when it has a value, 0 included.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? IndexOfCurrentTransferObject
        {
            get { return GetValue<int?>(PropertyType.IndexOfCurrentTransferObject); }
            set { UpdateValue(PropertyType.IndexOfCurrentTransferObject, value); }
        }

        [XmlElement(ElementName = "IndexOfCurrentTransferObject")]
        public int IndexOfCurrentTransferObjectForXmlSerializer
        {
            // Throws when the index is unset, and is read for XML only when the flag below is
            // true.
            get { return this.IndexOfCurrentTransferObject.Value; }
            set { this.IndexOfCurrentTransferObject = value; }
        }

        [XmlIgnore]
        public bool IndexOfCurrentTransferObjectForXmlSerializerSpecified { get { return this.IndexOfCurrentTransferObject.HasValue; } }

        #endregion IndexOfCurrentTransferObject

        #region IndexOfCurrentTransferObjectType

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? IndexOfCurrentTransferObjectType
        {
            // Held under its own key, separate from IndexOfCurrentTransferObject, so either index
            // can be set without the other.
            get { return GetValue<int?>(PropertyType.IndexOfCurrentTransferObjectType); }
            set { UpdateValue(PropertyType.IndexOfCurrentTransferObjectType, value); }
        }

        [XmlElement(ElementName = "IndexOfCurrentTransferObjectType")]
        public int IndexOfCurrentTransferObjectTypeForXmlSerializer
        {
            // Throws when unset, and is guarded by the flag below.
            get { return this.IndexOfCurrentTransferObjectType.Value; }
            set { this.IndexOfCurrentTransferObjectType = value; }
        }

        [XmlIgnore]
        public bool IndexOfCurrentTransferObjectTypeForXmlSerializerSpecified { get { return this.IndexOfCurrentTransferObjectType.HasValue; } }

        #endregion IndexOfCurrentTransferObjectType

        #region TotalNumberOfObjectsOfCurrentObjectType

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? TotalNumberOfObjectsOfCurrentObjectType
        {
            // A count that is set to 0 still counts as present for HasData and for both
            // serializers.
            get { return GetValue<int?>(PropertyType.TotalNumberOfObjectsOfCurrentObjectType); }
            set { UpdateValue(PropertyType.TotalNumberOfObjectsOfCurrentObjectType, value); }
        }

        [XmlElement(ElementName = "TotalNumberOfObjectsOfCurrentObjectType")]
        public int TotalNumberOfObjectsOfCurrentObjectTypeForXmlSerializer
        {
            // Throws when unset, and is guarded by the flag below.
            get { return this.TotalNumberOfObjectsOfCurrentObjectType.Value; }
            set { this.TotalNumberOfObjectsOfCurrentObjectType = value; }
        }

        [XmlIgnore]
        public bool TotalNumberOfObjectsOfCurrentObjectTypeForXmlSerializerSpecified { get { return this.TotalNumberOfObjectsOfCurrentObjectType.HasValue; } }

        #endregion TotalNumberOfObjectsOfCurrentObjectType

        #region TotalNumberOfObjectTypes

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? TotalNumberOfObjectTypes
        {
            // Like the other counts, this one is stored as given; nothing here relates it to the
            // indexes.
            get { return GetValue<int?>(PropertyType.TotalNumberOfObjectTypes); }
            set { UpdateValue(PropertyType.TotalNumberOfObjectTypes, value); }
        }

        [XmlElement(ElementName = "TotalNumberOfObjectTypes")]
        public int TotalNumberOfObjectTypesForXmlSerializer
        {
            // Throws when unset, and is guarded by the flag below.
            get { return this.TotalNumberOfObjectTypes.Value; }
            set { this.TotalNumberOfObjectTypes = value; }
        }

        [XmlIgnore]
        public bool TotalNumberOfObjectTypesForXmlSerializerSpecified { get { return this.TotalNumberOfObjectTypes.HasValue; } }

        #endregion TotalNumberOfObjectTypes

        #region CurrentTransferLogDisplay

        [XmlElement]
        public string CurrentTransferLogDisplay
        {
            get { return GetValue<string>(PropertyType.CurrentTransferLogDisplay); }
            set { UpdateValue(PropertyType.CurrentTransferLogDisplay, value); }
        }

        /// <summary>
        /// The log text follows the string rule, so a whitespace-only line is neither written nor
        /// counted by HasData.
        /// </summary>
        [XmlIgnore]
        public bool CurrentTransferLogDisplaySpecified { get { return !string.IsNullOrWhiteSpace(this.CurrentTransferLogDisplay); } }

        [XmlIgnore]
        [DataMember(Name = "CurrentTransferLogDisplay", EmitDefaultValue = false)]
        public string CurrentTransferLogDisplayForJsonSerializer
        {
            get { return this.CurrentTransferLogDisplaySpecified ? this.CurrentTransferLogDisplay : null; }
            set { this.CurrentTransferLogDisplay = value; }
        }

        #endregion CurrentTransferLogDisplay

        #region TransferPhase

        /// <summary>
        /// The enum itself is hidden from XmlSerializer and has no DataMember; both formats go
        /// through the string property below.
        /// </summary>
        [XmlIgnore]
        public TransferPhase? TransferPhase
        {
            get { return GetValue<TransferPhase?>(PropertyType.TransferPhase); }
            set { UpdateValue(PropertyType.TransferPhase, value); }
        }

        /// <summary>
        /// One string property serves both XML and JSON. A null phase reads as null, so
        /// XmlSerializer writes no element and EmitDefaultValue = false leaves the member out of
        /// JSON.
        /// </summary>
        [XmlElement(ElementName = "TransferPhase")]
        [DataMember(Name = "TransferPhase", EmitDefaultValue = false)]
        public string TransferPhaseForJsonSerializer
        {
            // The text sent comes from the ToIntegrationString extension, not from the enum's
            // ToString.
            get { return this.TransferPhase.HasValue ? this.TransferPhase.Value.ToIntegrationString() : null; }
            set
            {
                // Null or empty text clears the phase. Other text, including whitespace-only text,
                // goes to ParseIntegrationString, which differs from the string values, where
                // whitespace counts as absent.
                if (string.IsNullOrEmpty(value))
                {
                    this.TransferPhase = null;
                }
                else
                {
                    this.TransferPhase = value.ParseIntegrationString<TransferPhase>();
                }
            }
        }

        #endregion TransferPhase    

        #region PrecompilerProgressType

        /// <summary>
        /// Like TransferPhase, the enum is reached by both serializers only through its string
        /// property.
        /// </summary>
        [XmlIgnore]
        public PrecompilerProgressType? PrecompilerProgressType
        {
            get { return GetValue<PrecompilerProgressType?>(PropertyType.PrecompilerProgressType); }
            set { UpdateValue(PropertyType.PrecompilerProgressType, value); }
        }

        [XmlElement(ElementName = "PrecompilerProgressType")]
        [DataMember(Name = "PrecompilerProgressType", EmitDefaultValue = false)]
        public string PrecompilerProgressTypeForJsonSerializer
        {
            // A null value reads as null, so neither format writes it; otherwise the text comes
            // from ToIntegrationString.
            get { return this.PrecompilerProgressType.HasValue ? this.PrecompilerProgressType.Value.ToIntegrationString() : null; }
            set
            {
                // Null or empty text clears the value; any other text is handed to
                // ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                {
                    this.PrecompilerProgressType = null;
                }
                else
                {
                    this.PrecompilerProgressType = value.ParseIntegrationString<PrecompilerProgressType>();
                }
            }
        }

        #endregion PrecompilerProgressType

        #region CurrentPrecompileStep

        /// <summary>
        /// Same nullable-plus-mirror scheme as the transfer counters.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? CurrentPrecompileStep
        {
            get { return GetValue<int?>(PropertyType.CurrentPrecompileStep); }
            set { UpdateValue(PropertyType.CurrentPrecompileStep, value); }
        }

        [XmlElement(ElementName = "CurrentPrecompileStep")]
        public int CurrentPrecompileStepForXmlSerializer
        {
            // Throws when unset, and is guarded by the flag below.
            get { return this.CurrentPrecompileStep.Value; }
            set { this.CurrentPrecompileStep = value; }
        }

        [XmlIgnore]
        public bool CurrentPrecompileStepForXmlSerializerSpecified { get { return this.CurrentPrecompileStep.HasValue; } }

        #endregion CurrentPrecompileStep

        #region CurrentPrecompileStepDescription

        [XmlElement]
        public string CurrentPrecompileStepDescription
        {
            get { return GetValue<string>(PropertyType.CurrentPrecompileStepDescription); }
            set { UpdateValue(PropertyType.CurrentPrecompileStepDescription, value); }
        }

        /// <summary>
        /// Blank descriptions count as absent, so a step number without text is still sent while
        /// its description is not.
        /// </summary>
        [XmlIgnore]
        public bool CurrentPrecompileStepDescriptionSpecified { get { return !string.IsNullOrWhiteSpace(this.CurrentPrecompileStepDescription); } }

        [XmlIgnore]
        [DataMember(Name = "CurrentPrecompileStepDescription", EmitDefaultValue = false)]
        public string CurrentPrecompileStepDescriptionForJsonSerializer
        {
            get { return this.CurrentPrecompileStepDescriptionSpecified ? this.CurrentPrecompileStepDescription : null; }
            set { this.CurrentPrecompileStepDescription = value; }
        }

        #endregion CurrentPrecompileStepDescription

        #region TotalNumberOfPrecompileSteps

        /// <summary>
        /// The total is independent of CurrentPrecompileStep; either can be set alone.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? TotalNumberOfPrecompileSteps
        {
            get { return GetValue<int?>(PropertyType.TotalNumberOfPrecompileSteps); }
            set { UpdateValue(PropertyType.TotalNumberOfPrecompileSteps, value); }
        }

        [XmlElement(ElementName = "TotalNumberOfPrecompileSteps")]
        public int TotalNumberOfPrecompileStepsForXmlSerializer
        {
            // Throws when unset, and is guarded by the flag below.
            get { return this.TotalNumberOfPrecompileSteps.Value; }
            set { this.TotalNumberOfPrecompileSteps = value; }
        }

        [XmlIgnore]
        public bool TotalNumberOfPrecompileStepsForXmlSerializerSpecified { get { return this.TotalNumberOfPrecompileSteps.HasValue; } }

        #endregion TotalNumberOfPrecompileSteps

        #region DisableStopButton

        /// <summary>
        /// Nullable so that unset and false differ: false is still written to both formats and
        /// counts for HasData.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? DisableStopButton
        {
            get { return GetValue<bool?>(PropertyType.DisableStopButton); }
            set { UpdateValue(PropertyType.DisableStopButton, value); }
        }

        [XmlElement(ElementName = "DisableStopButton")]
        public bool DisableStopButtonForXmlSerializer
        {
            // Throws when the flag is unset; XmlSerializer reads it only when the Specified flag
            // below is true.
            get { return this.DisableStopButton.Value; }
            set { this.DisableStopButton = value; }
        }

        [XmlIgnore]
        public bool DisableStopButtonForXmlSerializerSpecified { get { return this.DisableStopButton.HasValue; } }

        #endregion DisableStopButton

        /// <summary>
        ///     Return true if any fields are not null
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Each string counts only when it has non-whitespace text, and each nullable
                // counts when it has a value. For example, new TransferState(false) from the
                // cancel constructor gives true, because DisableStopButton.HasValue holds even for
                // false.
                return base.HasData ||
                       this.LastPropertyChangedSpecified ||
                       this.CurrentTransferCommandSpecified || 
                       this.CurrentTransferCommandTimeout.HasValue ||
                       this.CurrentTransferObjectId.HasValue || 
                       this.CurrentTransferObjectTypeSpecified ||
                       this.IndexOfCurrentTransferObject.HasValue ||
                       this.IndexOfCurrentTransferObjectType.HasValue ||
                       this.TotalNumberOfObjectsOfCurrentObjectType.HasValue ||
                       this.TotalNumberOfObjectTypes.HasValue ||
                       this.CurrentTransferLogDisplaySpecified ||
                       this.TransferPhase.HasValue ||
                       // Added for precompiler
                       this.PrecompilerProgressType.HasValue ||
                       this.CurrentPrecompileStep.HasValue ||
                       this.CurrentPrecompileStepDescriptionSpecified ||
                       this.TotalNumberOfPrecompileSteps.HasValue ||
                       this.DisableStopButton.HasValue;
            }
        }

        public override object Clone()
        {

            // Passes every value to the full constructor in parameter order. Nullable and enum
            // values are copied as values, and strings go through Clone, so the result is a
            // separate TransferState with equal fields. A new field has to be added to that
            // constructor, to this call, to HasData and to the key list below.
            return new TransferState(
                this.LastPropertyChanged == null ? null : (string)this.LastPropertyChanged.Clone(),
                this.CurrentTransferCommand == null ? null : (string)this.CurrentTransferCommand.Clone(),
                this.CurrentTransferCommandTimeout == null ? null : this.CurrentTransferCommandTimeout,
                this.CurrentTransferObjectId == null ? null : this.CurrentTransferObjectId,
                this.CurrentTransferObjectType == null ? null : (string)this.CurrentTransferObjectType.Clone(),
                this.IndexOfCurrentTransferObject == null ? null : this.IndexOfCurrentTransferObject,
                this.IndexOfCurrentTransferObjectType == null ? null : this.IndexOfCurrentTransferObjectType,
                this.TotalNumberOfObjectsOfCurrentObjectType == null ? null : this.TotalNumberOfObjectsOfCurrentObjectType,
                this.TotalNumberOfObjectTypes == null ? null : this.TotalNumberOfObjectTypes,
                this.CurrentTransferLogDisplay == null ? null : (string)this.CurrentTransferLogDisplay.Clone(),
                this.TransferPhase == null ? null : this.TransferPhase,
                // Added for precompiler
                this.PrecompilerProgressType == null ? null : this.PrecompilerProgressType,
                this.CurrentPrecompileStep == null ? null : this.CurrentPrecompileStep,
                this.CurrentPrecompileStepDescription == null ? null : (string)this.CurrentPrecompileStepDescription.Clone(),
                this.TotalNumberOfPrecompileSteps == null ? null : this.TotalNumberOfPrecompileSteps,
                this.DisableStopButton == null ? null : this.DisableStopButton);
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Names exactly the sixteen keys used by the properties above, in the same order as
            // the full constructor's parameters.
            var result = new List<PropertyType>
                       {
                           PropertyType.LastPropertyChanged,
                           PropertyType.CurrentTransferCommand, 
                           PropertyType.CurrentTransferCommandTimeout, 
                           PropertyType.CurrentTransferObjectId,
                           PropertyType.CurrentTransferObjectType,
                           PropertyType.IndexOfCurrentTransferObject,
                           PropertyType.IndexOfCurrentTransferObjectType,
                           PropertyType.TotalNumberOfObjectsOfCurrentObjectType,
                           PropertyType.TotalNumberOfObjectTypes,
                           PropertyType.CurrentTransferLogDisplay,
                           PropertyType.TransferPhase,
                           PropertyType.PrecompilerProgressType,
                           PropertyType.CurrentPrecompileStep,
                           PropertyType.CurrentPrecompileStepDescription,
                           PropertyType.TotalNumberOfPrecompileSteps,
                           PropertyType.DisableStopButton
                       };

            return result;
        }
    }
}
