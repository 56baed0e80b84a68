/*
 * Carries the system load-shedding definition: the hyper-reference fields from
 * IdHyperReferenceBase plus an optional integer demand goal. DemandGoal holds the stored value and
 * goes to JSON directly. XML uses a non-nullable int mirror guarded by a Specified flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation;

/// <summary>
/// SystemLoadSheddingDefinition: Command and Response body for the server's SystemLoadShedding resource.
/// </summary>
[XmlType(TypeName = "SystemLoadShedding")]
[DataContract(Name = "SystemLoadShedding")]
public class SystemLoadSheddingDefinition : IdHyperReferenceBase
{
    #region constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SystemLoadSheddingDefinition()
    {
    }

    /// <summary>
    /// Constructor - used by deserializer.
    /// </summary>
    /// <param name="values"></param>
    public SystemLoadSheddingDefinition(PropertyValueDictionary values)
        : base(values)
    {
    }

    public SystemLoadSheddingDefinition(string href, int? demandGoal)
    {
        Href = href;
        DemandGoal = demandGoal;
    }
    #endregion constructors

    #region public properties

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? DemandGoal
    {
        get { return GetValue<int?>(PropertyType.DemandGoal); }
        set { UpdateValue(PropertyType.DemandGoal, value); }
    }

    /// <summary>
    /// XmlSerializer reads this getter only when DemandGoalForXmlSerializerSpecified is true,
    /// because DemandGoal.Value needs a value. A goal of 0 is still written, since the flag tests
    /// HasValue rather than the number.
    /// </summary>
    [XmlElement(ElementName = "DemandGoal")]
    public int DemandGoalForXmlSerializer
    {
        get { return DemandGoal.Value; }
        set { DemandGoal = value; }
    }

    [XmlIgnore]
    public bool DemandGoalForXmlSerializerSpecified { get { return DemandGoal.HasValue; } }

    public override bool HasData
    {
        get { return base.HasData || DemandGoal.HasValue; }
    }

    #endregion public properties

    #region public methods

    public override object Clone()
    {
        // Strings are immutable, so Href.Clone returns the same reference. DemandGoal is a
        // nullable value type and is copied by assignment.
        return new SystemLoadSheddingDefinition(Href == null ? null : (string)Href.Clone(), DemandGoal);
    }

    #endregion public methods

    #region protected methods

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Extends the base key list with DemandGoal, so the dictionary can hold it alongside the
        // reference fields.
        return base.GetAllowablePropertyTypes().Concat(
            new[]
            {
                PropertyType.DemandGoal,
            });
    }

    #endregion protected methods
}
