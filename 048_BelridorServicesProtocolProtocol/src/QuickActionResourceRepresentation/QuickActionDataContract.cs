/*
 * Defines the message bodies and parts for quick actions: a list of quick action definitions, a
 * single definition, a single command, a command with its parameters, and a bare hyperreference.
 * Every property is kept in the base property dictionary under a PropertyType key, read through
 * GetValue and written through UpdateValue, and each class lists the keys it allows. Each optional
 * part has an XmlIgnore'd Specified flag, plus a separate DataMember property that returns the
 * value only when that flag is true. As a result, empty lists and children without data are left
 * out of both XML and JSON. Clone always builds a new object and clones each child instead of
 * sharing it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.QuickActionResourceRepresentation
{
    /// <summary>
    /// Body holding a list of quick action definitions under PropertyType.QuickActions; the list is
    /// created in the constructor and again in Initialize, so the getters that read Count find a
    /// list after either.
    /// </summary>
    [XmlType(TypeName = "MultipleQuickActions")]
    [DataContract(Name ="MultipleQuickActions")]
    public class MultipleQuickActionDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so the list is created here too; Clone
        /// depends on this when it adds items to a fresh instance.
        /// </summary>
        public MultipleQuickActionDefinitions() : this(null)
        {
            
        }

        public MultipleQuickActionDefinitions(PropertyValueDictionary values) :
            base(values)
        {
            // Ensures QuickActions holds a list, which QuickActionsSpecified and Clone read
            // without a null check.
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "QuickAction")]
        public List<QuickActionDefinition> QuickActions
        {
            get { return GetValue<List<QuickActionDefinition>>(PropertyType.QuickActions); }
            set { UpdateValue(PropertyType.QuickActions, value); }
        }

        [XmlIgnore]
        public bool QuickActionsSpecified
        {
            get
            {
                // An empty list counts as unspecified, so XmlSerializer, which honours a member
                // named QuickActionsSpecified, writes no QuickActions element for it.
                return QuickActions.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "QuickActions", EmitDefaultValue = false)]
        public List<QuickActionDefinition> QuickActionsForJsonSerialization
        {
            get
            {
                // Returning null lets EmitDefaultValue = false drop the member from JSON when the
                // list is empty; the setter writes straight through to QuickActions.
                return QuickActionsSpecified ? QuickActions : null;
            }
            set
            {
                QuickActions = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // True when the base reports data or at least one quick action is present.
                return base.HasData ||
                    QuickActionsSpecified;
            }
        }

        public override object Clone()
        {
            var clone = new MultipleQuickActionDefinitions();

            // Each definition is cloned and added to the clone's own list, created by its
            // constructor, so the copy shares no definition with the source.
            QuickActions.ForEach(quickActionDefinition => clone.QuickActions.Add((QuickActionDefinition)quickActionDefinition.Clone()));

            return clone;
        }

        /// <summary>
        /// QuickActions is the only allowable key, the one its list property reads and writes.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.QuickActions
            };
        }

        protected override void Initialize()
        {
            // Base initialisation runs first, then the empty list is recreated, so the list exists
            // after Initialize just as after construction.
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            QuickActions = new List<QuickActionDefinition>();
        }
    }

    /// <summary>
    /// Body wrapping one QuickActionCommand stored under PropertyType.Command; in JSON it appears
    /// as Command.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneQuickActionCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneQuickActionCommand()
        {
            
        }

        public OneQuickActionCommand(PropertyValueDictionary values) :
            base(values)
        {
            
        }

        public OneQuickActionCommand(QuickActionCommand command)
        {
            QuickActionCommand = command;
        }

        [XmlElement]
        public QuickActionCommand QuickActionCommand
        {
            get { return GetValue<QuickActionCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool QuickActionCommandSpecified
        {
            // A command with no data counts as absent, the same as null, so XmlSerializer skips
            // the QuickActionCommand element in either case.
            get { return QuickActionCommand != null && QuickActionCommand.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public QuickActionCommand QuickActionCommandForJsonSerializer
        {
            get
            {
                // Null for an absent or empty command, so the JSON writer omits Command.
                return QuickActionCommandSpecified ? QuickActionCommand : null;
            }
            set
            {
                QuickActionCommand = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    QuickActionCommandSpecified;
            }
        }

        public override object Clone()
        {
            // Clones the command when present and passes it to the command constructor; a null
            // command gives a body with no command.
            return new OneQuickActionCommand(QuickActionCommand == null ? null : (QuickActionCommand)QuickActionCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.Command
            };
        }     
    }

    /// <summary>
    /// Body wrapping one QuickActionDefinition under PropertyType.QuickAction; both the XML type
    /// and the JSON contract are named OneQuickAction.
    /// </summary>
    [XmlType(TypeName = "OneQuickAction")]
    [DataContract(Name = "OneQuickAction")]
    public class OneQuickActionDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneQuickActionDefinition()
        {
            
        }

        public OneQuickActionDefinition(PropertyValueDictionary values) :
            base(values)
        {
            
        }

        public OneQuickActionDefinition(QuickActionDefinition quickActionDefinition)
        {
            QuickAction = quickActionDefinition;
        }

        [XmlElement]
        public QuickActionDefinition QuickAction
        {
            get { return GetValue<QuickActionDefinition>(PropertyType.QuickAction); }
            set { UpdateValue(PropertyType.QuickAction, value); }
        }

        [XmlIgnore]
        public bool QuickActionSpecified
        {
            // Same rule as the command body: a null definition or one without data is left out of
            // XML and JSON alike.
            get { return QuickAction != null && QuickAction.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "QuickAction", EmitDefaultValue = false)]
        public QuickActionDefinition QuickActionJsonSerializer
        {
            get
            {
                return QuickActionSpecified ? QuickAction : null;
            }
            set
            {
                QuickAction = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    QuickActionSpecified;
            }
        }

        public override object Clone()
        {
            // Deep copy of the wrapped definition, or an empty body when there is none.
            return new OneQuickActionDefinition(QuickAction == null ? null : (QuickActionDefinition)QuickAction.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.QuickAction
            };
        }
    }

    /// <summary>
    /// Command whose type is a QuickActionCommandType and whose parameters are
    /// QuickActionCommandParameter items; the generic base holds both, and the overrides here map
    /// the enum to and from its integration string and look up parameters.
    /// </summary>
    [XmlType(TypeName = "QuickActionCommand")]
    [DataContract(Name = "Command")]
    public class QuickActionCommand :
        CommandBase<QuickActionCommandType, QuickActionCommandParameterType, QuickActionCommandParameter>
    {
        public QuickActionCommand()
        {

        }

        public QuickActionCommand(PropertyValueDictionary values) :
            base(values)
        {

        }

        public QuickActionCommand(QuickActionCommandType? commandType) :
            base(commandType)
        {

        }

        public QuickActionCommand(QuickActionCommandType? commandType, IEnumerable<QuickActionCommandParameter> parameters) :
            base(commandType, parameters)
        {
        }

        protected override bool AtLeastOneParameterHasValue()
        {
            // Any returns false on an empty list, so a command whose parameters all lack data
            // counts as having none.
            return Parameter.Any(parameter => parameter.HasData);
        }

        protected override string CommandTypeToIntegrationString(QuickActionCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }

        public override object Clone()
        {
            // The nullable command type is copied by value, then each parameter is cloned into the
            // new command's Parameter list.
            var quickActionCommand = new QuickActionCommand(CommandType);

            Parameter.ForEach(quickActionCommandParameter => quickActionCommand.Parameter.Add((QuickActionCommandParameter)quickActionCommandParameter.Clone()));

            return quickActionCommand;
        }

        public override QuickActionCommandParameter GetParameter(QuickActionCommandParameterType parameterType)
        {
            // Returns the first parameter of the requested type, so with duplicates the earlier
            // one wins, and null when none matches.
            return this.Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override QuickActionCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Inverse of CommandTypeToIntegrationString, delegating to the shared
            // ParseIntegrationString extension.
            return integrationString.ParseIntegrationString<QuickActionCommandType>();
        }
    }

    /// <summary>
    /// A typed parameter with a string value, named Parameter in JSON; the base stores both and
    /// uses the two overrides below to convert the type to and from its integration string.
    /// </summary>
    [XmlType(TypeName = "QuickActionCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class QuickActionCommandParameter :
        CommandParameterBase<QuickActionCommandParameterType>
    {
        public QuickActionCommandParameter()
        {
            
        }

        public QuickActionCommandParameter(PropertyValueDictionary values) :
            base(values)
        {
            
        }

        public QuickActionCommandParameter(QuickActionCommandParameterType? parameterType, string parameterValue) :
            base(parameterType, parameterValue)
        {
            
        }

        public override object Clone()
        {
            // Keeps the parameter type and carries the value over; a null value stays null.
            return new QuickActionCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(QuickActionCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        protected override QuickActionCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<QuickActionCommandParameterType>();
        }
    }

    /// <summary>
    /// A quick action: the id, name, href and sort order from IdHyperReferenceBase, plus two lists
    /// of hyperreferences, one to preset assignments and one to white tuning level assignments.
    /// </summary>
    [XmlType(TypeName = "QuickAction")]
    [DataContract(Name = "QuickAction")]
    public class QuickActionDefinition : IdHyperReferenceBase
    {
        public QuickActionDefinition()
        {
            
        }

        public QuickActionDefinition(PropertyValueDictionary values) :
            base(values)
        {       
            CreateCollections();
        }

        public QuickActionDefinition(int? id, string name, string href, int? sortOrder)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;

            // Both lists are created after the base fields are set; Clone adds items to them
            // straight after calling this constructor.
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "PresetAssignment")]
        public List<PresetAssignmentHyperReference> PresetAssignment
        {
            get { return GetValue<List<PresetAssignmentHyperReference>>(PropertyType.PresetAssignmentHyperReference); }
            set { UpdateValue(PropertyType.PresetAssignmentHyperReference, value); }
        }

        [XmlIgnore]
        public bool PresetAssignmentSpecified
        {
            get
            {
                // An empty list counts as unspecified, so the PresetAssignment array is left out
                // of XML.
                return PresetAssignment.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "PresetAssignment", EmitDefaultValue = false)]
        public List<PresetAssignmentHyperReference> PresetAssignmentForJsonSerialization
        {
            get
            {
                // Null for an empty list, so EmitDefaultValue = false omits it from JSON.
                return PresetAssignmentSpecified ? PresetAssignment : null;
            }
            set
            {
                PresetAssignment = value;
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "WhiteTuningLevelAssignment")]
        public List<WhiteTuningLevelAssignmentHyperReference> WhiteTuningLevelAssignment
        {
            get { return GetValue<List<WhiteTuningLevelAssignmentHyperReference>>(PropertyType.WhiteTuningLevelAssignmentHyperReference); }
            set { UpdateValue(PropertyType.WhiteTuningLevelAssignmentHyperReference, value); }
        }

        [XmlIgnore]
        public bool WhiteTuningLevelAssignmentSpecified
        {
            get
            {
                // Same rule as PresetAssignmentSpecified, here for the white tuning list.
                return WhiteTuningLevelAssignment.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevelAssignment", EmitDefaultValue = false)]
        public List<WhiteTuningLevelAssignmentHyperReference> WhiteTuningLevelAssignmentForJsonSerialization
        {
            get
            {
                return WhiteTuningLevelAssignmentSpecified ? WhiteTuningLevelAssignment : null;
            }
            set
            {
                WhiteTuningLevelAssignment = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // Has data when any base field is set or either list has items;
                // OneQuickActionDefinition reads this to decide whether to write the definition at
                // all.
                return  base.HasData ||
                        PresetAssignmentSpecified ||
                        WhiteTuningLevelAssignmentSpecified;
            }
        }

        public override object Clone()
        {
            // Built through the four-value constructor, so both lists exist before they are filled
            // below.
            var quickActionDefinition= new QuickActionDefinition(Id,
                Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone(),
                SortOrder);

            // Each hyperreference in both lists is cloned, so the copy shares no list entries with
            // the source.
            PresetAssignment.ForEach(presetAssignmentHyperReference => quickActionDefinition.PresetAssignment.Add((PresetAssignmentHyperReference)presetAssignmentHyperReference.Clone()));
            WhiteTuningLevelAssignment.ForEach(whiteTuningLevelAssignment => quickActionDefinition.WhiteTuningLevelAssignment.Add((WhiteTuningLevelAssignmentHyperReference)whiteTuningLevelAssignment.Clone()));

            return quickActionDefinition;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the inherited keys with the two list keys, so both lists are stored
            // alongside the hyperreference fields.
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.PresetAssignmentHyperReference,
                    PropertyType.WhiteTuningLevelAssignmentHyperReference
                });
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            PresetAssignment = new List<PresetAssignmentHyperReference>();
            WhiteTuningLevelAssignment = new List<WhiteTuningLevelAssignmentHyperReference>();
        }
    }

    /// <summary>
    /// Hyperreference to a quick action that carries only the inherited id, name, href and sort
    /// order; its JSON contract name, QuickAction, is the same as QuickActionDefinition's.
    /// </summary>
    [XmlType]
    [DataContract(Name="QuickAction")]
    public class QuickActionHyperReference : IdHyperReferenceBase
    {
        public QuickActionHyperReference()
        {
            
        }

        public QuickActionHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        public QuickActionHyperReference(int? id, string name, string href, int? sortOrder)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
        }

        public override object Clone()
        {
            return new QuickActionHyperReference(Id,
                Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone(),
                SortOrder);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds no keys beyond those of the base.
            return base.GetAllowablePropertyTypes();
        }
    }
}
