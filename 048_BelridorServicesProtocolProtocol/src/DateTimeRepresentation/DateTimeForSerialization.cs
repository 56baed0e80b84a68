/*
 * Holds a date and time as six separately optional integer components, so a value missing its
 * year, its time or other parts can still be read from XML or JSON. The DateTime property splits a
 * value into these components on set and rebuilds one on get, filling absent parts with defaults.
 * XmlSerializer reads and writes the non-nullable *ForXmlSerializer properties and skips each one
 * whose *Specified companion is false. DataContract serialization uses the nullable properties
 * directly and leaves out the nulls. HasData tells whether any component is present, and that
 * decides whether DateTime returns a value at all.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Wraps a DateTime object and allows for more flexibility on deserialization
/// </summary>
[XmlType]
[DataContract]
public class DateTimeForSerialization : ProtocolDataContractBase
{
    public DateTimeForSerialization()
    {
    }

    public DateTimeForSerialization(DateTime? dateTime)
    {
        this.DateTime = dateTime;
    }

    /// <summary>
    /// Gets/sets the DateTime property
    /// </summary>
    [XmlIgnore]
    public DateTime? DateTime
    {
        get
        {
            if (this.HasData)
            {
                // A missing month or day defaults to 1, missing time parts default to 0, and a
                // missing year comes from GetDefaultValidYear. For example, Month 2 and Day 29
                // alone give 0004-02-29 00:00:00, while Month 3 alone gives 0001-03-01 00:00:00.
                // Out-of-range components such as Month 13 make the DateTime constructor throw.
                return new DateTime(this.Year ?? DateTimeUtilities.GetDefaultValidYear(this.Month ?? 1, this.Day ?? 1), this.Month ?? 1, this.Day ?? 1, this.Hour ?? 0, this.Minute ?? 0, this.Second ?? 0);
            }

            // Reached only when no component is set and the base reports no data.
            return null;
        }

        set
        {
            // A null assignment is ignored and the stored components keep their earlier values, so
            // null does not clear a date that is already set.
            if (value != null)
            {
                // Only whole seconds are kept; the milliseconds and smaller ticks of the assigned
                // value are dropped.
                this.Year = value.Value.Year;
                this.Month = value.Value.Month;
                this.Day = value.Value.Day;
                this.Hour = value.Value.Hour;
                this.Minute = value.Value.Minute;
                this.Second = value.Value.Second;
            }
        }
    }

    /// <summary>
    /// Gets/sets the DateTime Wrapper Year
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Year { get; set; }

    /// <summary>
    /// XmlSerializer reads this only when YearForXmlSerializerSpecified is true, because casting a
    /// null Year throws; the same pairing holds for the other five components.
    /// </summary>
    [XmlElement(ElementName = "Year")]
    public int YearForXmlSerializer
    {
        get
        {
            return (int)this.Year!;
        }

        set
        {
            this.Year = value;
        }
    }

    /// <summary>
    /// Follows the XmlSerializer Specified naming, so an absent Year is left out of the XML instead
    /// of being written.
    /// </summary>
    [XmlIgnore]
    public bool YearForXmlSerializerSpecified
    {
        get { return this.Year.HasValue; }
    }


    /// <summary>
    /// Gets/sets the DateTime Wrapper Month
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Month { get; set; }

    [XmlElement(ElementName="Month")]
    public int MonthForXmlSerializer
    {
        get
        {
            return (int) this.Month!;
        }

        set
        {
            this.Month = value;
        }
    }
    
    [XmlIgnore]
    public bool MonthForXmlSerializerSpecified
    {
        get { return this.Month.HasValue; }
    }


    /// <summary>
    /// Gets/sets the DateTime Wrapper Day
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Day { get; set; }

    [XmlElement(ElementName="Day")]
    public int DayForXmlSerializer
    {
        get
        {
            return (int)this.Day!;
        }

        set
        {
            this.Day = value;
        }
    }

    [XmlIgnore]
    public bool DayForXmlSerializerSpecified
    {
        get { return this.Day.HasValue; }
    }

    /// <summary>
    /// Gets/sets the DateTime Wrapper Hour
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Hour { get; set; }

    [XmlElement(ElementName="Hour")]
    public int HourForXmlSerializer
    {
        get
        {
            return (int)this.Hour!;
        }

        set
        {
            this.Hour = value;
        }
    }

    [XmlIgnore]
    public bool HourForXmlSerializerSpecified
    {
        get { return this.Hour.HasValue; }
    }

    /// <summary>
    /// Gets/sets the DateTime Wrapper Minute
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Minute { get; set; }

    [XmlElement(ElementName="Minute")]
    public int MinuteForXmlSerializer
    {
        get
        {
            return (int)this.Minute!;
        }

        set
        {
            this.Minute = value;
        }
    }

    [XmlIgnore]
    public bool MinuteForXmlSerializerSpecified
    {
        get { return this.Minute.HasValue; }
    }

    /// <summary>
    /// Gets/sets the DateTime Wrapper Second
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Second { get; set; }

    [XmlElement(ElementName="Second")]
    public int SecondForXmlSerializer
    {
        get
        {
            return (int)this.Second!;
        }

        set
        {
            this.Second = value;
        }
    }

    [XmlIgnore]
    public bool SecondForXmlSerializerSpecified
    {
        get { return this.Second.HasValue; }
    }

    /// <summary>
    /// Gets if this element could successfully Deserialize or was set at all. 
    /// </summary>
    public override bool HasData
    {
        get
        {
            // True as soon as any one component is set, so a value with only Hour 7 still makes
            // DateTime return 0001-01-01 07:00:00.
            return base.HasData
                || this.Year != null
                || this.Month != null
                || this.Day != null
                || this.Hour != null
                || this.Minute != null
                || this.Second != null;
        }
    }

    public override object Clone()
    {
        // Copies through DateTime, so the clone always has all six components filled. An original
        // holding only Month 5 clones as 0001-05-01 00:00:00 with every component set, and an
        // original without data clones to an empty instance.
        return new DateTimeForSerialization(this.DateTime);       
    }
}
