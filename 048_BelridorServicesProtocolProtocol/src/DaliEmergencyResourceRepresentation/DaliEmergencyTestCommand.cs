/*
 * A DALI emergency test command that adds two values to the generic command base: a list of test
 * parameters and optional group auto-assign settings. Both are kept in the property-value store
 * under PropertyType keys, which GetAllowablePropertyTypes adds to the base set. Each has an XML
 * property and a separate JSON property that returns null when the value is empty, so empty lists
 * and settings are left out of both formats. Clone, GetParameter and the integration-string
 * conversions fill in the base class's hooks for this command and parameter type.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

[XmlType(TypeName = "DaliEmergencyTestCommand")]
[DataContract(Name="Command")]
public class DaliEmergencyTestCommand : CommandBase<DaliEmergencyTestCommandType, DaliEmergencyTestCommandParameterType, DaliEmergencyTestParameters>
{
    public DaliEmergencyTestCommand()
    {
    }

    public DaliEmergencyTestCommand(PropertyValueDictionary values)
        : base(values)
    {
    }

    public DaliEmergencyTestCommand(DaliEmergencyTestCommandType? commandType)
        : base(commandType)
    {
        // Only the constructors that take a command type call CreateCollections directly. The
        // parameterless and dictionary constructors do not, and Initialize also calls it.
        this.CreateCollections();
    }

    public DaliEmergencyTestCommand(
        DaliEmergencyTestCommandType? commandType,
        IEnumerable<DaliEmergencyTestParameters> parameters)
        : base(commandType, parameters)
    {
        this.CreateCollections();
    }

    /// <summary>
    /// Gets/sets the list of Dali Emergency Test command parameters which are only used by the client
    /// </summary>
    [XmlArray(ElementName = "DaliEmergencyTestCommandParameters")]
    [XmlArrayItem(ElementName = "DaliEmergencyTestCommandParameter")]
    public List<DaliEmergencyTestParameters> DaliEmergencyTestCommandParameters
    {
        get
        {
            return this.GetValue<List<DaliEmergencyTestParameters>>(PropertyType.DaliEmergencyTestCommandParameter);
        }

        set
        {
            this.UpdateValue(PropertyType.DaliEmergencyTestCommandParameter, value);
        }
    }

    [XmlIgnore]
    public bool DaliEmergencyTestCommandParametersSpecified
    {
        // Counts the stored list, so an empty list leaves the XML element out.
        get { return this.DaliEmergencyTestCommandParameters.Count != 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "DaliEmergencyTestCommandParameters", EmitDefaultValue = false)]
    public List<DaliEmergencyTestParameters>? DaliEmergencyTestCommandParametersForJsonSerialization
    {
        get
        {
            // Returns null for an empty list so that EmitDefaultValue=false drops the member from
            // JSON.
            if (this.DaliEmergencyTestCommandParametersSpecified)
            {
                return this.DaliEmergencyTestCommandParameters;
            }

            return null;
        }

        set
        {
            this.DaliEmergencyTestCommandParameters = value!;
        }
    }

    /// <summary>
    /// Gets/sets the Group Auto Assign parameters
    /// </summary>
    [XmlElement]
    public DaliEmergencyTestGroupAutoAssignParameters? DaliEmergencyTestGroupAutoAssignParameters
    {
        get
        {
            return this.GetValue<DaliEmergencyTestGroupAutoAssignParameters>(
                PropertyType.DaliEmergencyTestGroupAutoAssignParameters);
        }

        set
        {
            this.UpdateValue(PropertyType.DaliEmergencyTestGroupAutoAssignParameters, value);
        }
    }

    [XmlIgnore]
    public bool DaliEmergencyTestGroupAutoAssignParametersSpecified
    {
        // The settings count only when they are present and hold data, so an instance with
        // AutoAssignTestGroups unset is not written.
        get { return this.DaliEmergencyTestGroupAutoAssignParameters != null && this.DaliEmergencyTestGroupAutoAssignParameters.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "DaliEmergencyTestGroupAutoAssignParameters", EmitDefaultValue = false)]
    public DaliEmergencyTestGroupAutoAssignParameters? DaliEmergencyTestGroupAutoAssignParametersForJsonSerializer
    {
        get
        {
            if (this.DaliEmergencyTestGroupAutoAssignParametersSpecified)
            {
                return this.DaliEmergencyTestGroupAutoAssignParameters;
            }

            return null;
        }

        set
        {
            this.DaliEmergencyTestGroupAutoAssignParameters = value;
        }
    }

    /// <summary>
    /// Gets whether or not one of the DaliEmergencyRequestParameters has a value assigned to it
    /// </summary>
    protected override bool AtLeastOneParameterHasValue()
    {
        // True if any entry of Parameter has data; an empty Parameter collection gives false.
        var atLeastOneWithValue = this.Parameter.Any(parameter => parameter.HasData);

        return atLeastOneWithValue;
    }

    protected override string CommandTypeToIntegrationString(DaliEmergencyTestCommandType commandType)
    {
        // Uses the ToIntegrationString extension for the command type;
        // ParseCommandTypeIntegrationstring below does the reverse conversion.
        return commandType.ToIntegrationString();
    }

    public override object Clone()
    {
        // The constructor that takes a command type creates an empty parameter list, which the
        // loop below then fills.
        var clonedRequest = new DaliEmergencyTestCommand(this.CommandType);
        clonedRequest.DaliEmergencyTestGroupAutoAssignParameters = this.DaliEmergencyTestGroupAutoAssignParameters == null ?
            null : (DaliEmergencyTestGroupAutoAssignParameters)this.DaliEmergencyTestGroupAutoAssignParameters.Clone();

        // Each entry of Parameter and of DaliEmergencyTestCommandParameters is cloned and added to
        // the matching list of the clone, so the clone shares no parameter object with the
        // original.
        this.Parameter.ForEach(daliCommandParameter =>
            clonedRequest.Parameter.Add((DaliEmergencyTestParameters)daliCommandParameter.Clone()));
        this.DaliEmergencyTestCommandParameters.ForEach(daliCommandParameter =>
            clonedRequest.DaliEmergencyTestCommandParameters.Add((DaliEmergencyTestParameters)daliCommandParameter.Clone()));
        return clonedRequest;
    }

    public override DaliEmergencyTestParameters GetParameter(DaliEmergencyTestCommandParameterType parameterType)
    {
        // Returns the first entry of the requested type, so later entries of the same type are
        // never returned; default comes back when none matches.
        return this.Parameter.FirstOrDefault(parameter => parameter.ParameterType == parameterType);
    }

    protected override DaliEmergencyTestCommandType ParseCommandTypeIntegrationstring(string integrationString)
    {
        return EnumExtensions.ParseIntegrationString<DaliEmergencyTestCommandType>(integrationString);
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Adds the two keys used by the parameter list and the auto-assign settings to whatever
        // keys the base allows.
        return base.GetAllowablePropertyTypes().Concat(
            new[] {PropertyType.DaliEmergencyTestCommandParameter, PropertyType.DaliEmergencyTestGroupAutoAssignParameters});
    }

    protected override void Initialize()
    {
        // Base initialization runs first, and the parameter list is created after it.
        base.Initialize();
        this.CreateCollections();
    }

    private void CreateCollections()
    {
        this.DaliEmergencyTestCommandParameters = new List<DaliEmergencyTestParameters>();
    }
}
