/*
 * Pairs a name with an elapsed time held as text, written as two XML attributes or two JSON
 * members. Each part is left out of either format when it is null or empty, and HasData is true
 * when either part is present.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

/// <summary>
/// Represents a Recording name and the elapsedTime for that recording.
/// </summary>
[XmlType]
[DataContract]
public class ElapsedTimeValue : ProtocolDataContractBase
{
    public ElapsedTimeValue()
    {
    }

    /// <summary>
    /// The span is stored in its standard "c" text form, so 90 seconds becomes "00:01:30".
    /// </summary>
    public ElapsedTimeValue(string name, TimeSpan elapsedTime)
        : this(name, elapsedTime.ToString())
    {
    }

    public ElapsedTimeValue(string name, string elapsedTime)
    {
        this.Name = name;
        this.ElapsedTime = elapsedTime;
    }

    [XmlAttribute(AttributeName= "Name")]
    public string? Name { get; set; }

    [XmlIgnore]
    public bool NameSpecified
    {
        get { return !String.IsNullOrEmpty(this.Name); }
    }

    [XmlIgnore]
    [DataMember(Name="Name", EmitDefaultValue=false)]
    public string? NameForJsonSerializer
    {
        get 
        {
            // Empty strings come back as null so that EmitDefaultValue=false leaves them out,
            // which matches NameSpecified for XML; ElapsedTimeForJsonSerializer works the same
            // way.
            if(this.NameSpecified)
            {
                return this.Name;
            }
            return null;
        }
        set
        {
            this.Name = value;
        }
    }


    [XmlAttribute(AttributeName = "ElapsedTime")]
    public string? ElapsedTime { get; set; }

    [XmlIgnore]
    public bool ElapsedTimeSpecified
    {
        get { return !String.IsNullOrEmpty(this.ElapsedTime); }
    }

    [XmlIgnore]
    [DataMember(Name="ElapsedTime", EmitDefaultValue=false)]
    public string? ElapsedTimeForJsonSerializer
    {
        get 
        {
            if(this.ElapsedTimeSpecified)
            {
                return this.ElapsedTime;
            }
            return null;
        }
        set
        {
            this.ElapsedTime = value;
        }
    }

    public override bool HasData
    {
        get
        {
            return this.ElapsedTimeSpecified || this.NameSpecified;
        }
    }

    public override object Clone()
    {
        // string.Clone returns the same reference, and because strings are immutable the copy
        // still cannot change along with the original.
        return new ElapsedTimeValue(
            this.Name == null ? null : (string)this.Name.Clone(),
            this.ElapsedTime == null ? null : (string) this.ElapsedTime.Clone());
    }
}
