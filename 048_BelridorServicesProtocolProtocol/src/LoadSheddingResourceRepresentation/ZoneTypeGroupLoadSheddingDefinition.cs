/*
 * Describes one zone-type group's load-shedding setting: its own href, a link to its parent, and a
 * LoadSheddingGoalDefinition, each held under its own key in the base property dictionary. Every
 * part has a Specified test that decides two things: whether XML writes it, and whether its JSON
 * mirror returns it or null. HasData is true when any part passes its test. Clone copies the
 * parent and the goal through their own Clone methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation;

/// <summary>
/// ZoneTypeGroupLoadSheddingDefinition: Command and Response body for all ZoneTypeGroup resources.
/// </summary>
[XmlType(TypeName = "ZoneTypeGroupLoadShedding")]
[DataContract(Name = "ZoneTypeGroupLoadShedding")]
public class ZoneTypeGroupLoadSheddingDefinition : PropertyValueObjectBase, ICommuniqueBody
{
    #region constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ZoneTypeGroupLoadSheddingDefinition()
    {
    }

    /// <summary>
    /// Constructor - used by deserializer.
    /// </summary>
    /// <param name="values"></param>
    public ZoneTypeGroupLoadSheddingDefinition(PropertyValueDictionary values)
        : base(values)
    {
    }

    public ZoneTypeGroupLoadSheddingDefinition(
        String href,
        SharedHyperReference parent,
        LoadSheddingGoalDefinition loadSheddingGoalDefinition)
    {
        Href = href;
        Parent = parent;
        Goal = loadSheddingGoalDefinition;
    }

    #endregion constructors

    #region public properties

    [XmlAttribute(AttributeName = "href")]
    public string Href
    {
        get { return GetValue<string>(PropertyType.Href); }
        set { UpdateValue(PropertyType.Href, value); }
    }

    [XmlIgnore]
    [DataMember(Name = "href", EmitDefaultValue = false)]
    public string HrefForJsonSerializer
    {
        get => HrefSpecified ? Href : null;
        set => Href = value;
    }

    /// <summary>
    /// Empty counts as absent: an Href of "" is neither written as the XML href attribute nor
    /// emitted as the JSON href member.
    /// </summary>
    [XmlIgnore]
    public bool HrefSpecified { get { return !string.IsNullOrEmpty(Href); } }
    
    [XmlElement]
    public SharedHyperReference Parent
    {
        get { return GetValue<SharedHyperReference>(PropertyType.Parent); }
        set { UpdateValue(PropertyType.Parent, value); }
    }

    /// <summary>
    /// Only null is tested here, so a Parent with no data is still written, whereas Goal below must
    /// also report HasData.
    /// </summary>
    [XmlIgnore]
    public bool ParentSpecified { get { return Parent != null; } }

    [XmlIgnore]
    [DataMember(Name = "Parent", EmitDefaultValue = false)]
    public SharedHyperReference ParentForJsonSerialization
    {
        get => ParentSpecified ? Parent : null;
        set => Parent = value;
    }

    [XmlElement]
    public LoadSheddingGoalDefinition Goal
    {
        get { return GetValue<LoadSheddingGoalDefinition>(PropertyType.LoadSheddingGoal); }
        set { UpdateValue(PropertyType.LoadSheddingGoal, value); }
    }

    [XmlIgnore]
    public bool GoalSpecified { get { return Goal != null && Goal.HasData; } }

    [XmlIgnore]
    [DataMember(Name = "Goal", EmitDefaultValue = false)]
    public LoadSheddingGoalDefinition GoalForJsonSerializer
    {
        get => GoalSpecified ? Goal : null;
        set => Goal = value;
    }

    public override bool HasData
    {
        get
        {
            // Example: a body whose only part is a Goal set to an empty
            // LoadSheddingGoalDefinition, with no href or parent, has no specified parts. Its
            // HasData is therefore false unless the base reports data.
            return base.HasData
                   || HrefSpecified
                   || ParentSpecified
                   || GoalSpecified;
        }
    }

    #endregion public properties

    #region public methods

    public override object Clone()
    {
        // Each nested reference is copied through its own Clone, so the copy shares no mutable
        // Parent or Goal with the original. Null parts stay null.
        return new ZoneTypeGroupLoadSheddingDefinition(
            Href == null ? null : (string)Href.Clone(),
            Parent == null ? null : (SharedHyperReference)Parent.Clone(),
            Goal == null ? null : (LoadSheddingGoalDefinition)Goal.Clone());
    }

    #endregion public methods

    #region protected methods

    /// <summary>
    /// Lists only these three keys. Href is declared in this class because it derives from
    /// PropertyValueObjectBase directly rather than from IdHyperReferenceBase.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.Href,
            PropertyType.Parent,
            PropertyType.LoadSheddingGoal,
        };
    }

    #endregion protected methods
}
