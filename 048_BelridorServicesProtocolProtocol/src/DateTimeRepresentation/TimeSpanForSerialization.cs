/*
 * Wraps an optional TimeSpan and exposes its days, hours, minutes, seconds and milliseconds as
 * separate values for XML attributes and JSON members. Each component setter rebuilds the whole
 * TimeSpan from the new component plus the current others. Components read during deserialization
 * are therefore merged one at a time into a single span. The five XML attributes are written all
 * together or not at all, depending only on whether a TimeSpan is held. HasData and Clone work on
 * the wrapped value itself.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

/// <summary>
/// Wraps a TimeSpan object and allows for more flexibility on deserialization and serialization.
/// </summary>
[XmlType]
[DataContract]
public class TimeSpanForSerialization : ProtocolDataContractBase
{
    public TimeSpanForSerialization()
    {
    }

    public TimeSpanForSerialization(TimeSpan? timeSpan)
    {
        this.TimeSpan = timeSpan;
    }

    /// <summary>
    /// Every component property below reads from this value and writes back to it; nothing else is
    /// stored.
    /// </summary>
    [XmlIgnore]
    public TimeSpan? TimeSpan
    {
        get; 
        set;
    }

    /// <summary>
    /// Gets/sets the TimeSpan Wrapper Day
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Days
    {
        get
        {
            // Days is the whole-day part, not the total length, so a span of 36 hours reads as
            // Days 1 and Hours 12.
            return this.TimeSpan == null ? null : new int?(this.TimeSpan.Value.Days);
        }
        set
        {
            // Null is ignored and the current span is kept.
            if(value != null)
            {
                if(this.TimeSpan != null)
                {
                    // The other components are copied from the current span, so setting Days 1 and
                    // then Hours 2 gives 1.02:00:00. Ticks below a millisecond are lost whenever
                    // any component is set.
                    this.TimeSpan = new TimeSpan(
                        value.Value,
                        this.TimeSpan.Value.Hours,
                        this.TimeSpan.Value.Minutes,
                        this.TimeSpan.Value.Seconds,
                        this.TimeSpan.Value.Milliseconds);                
                }
                else
                {
                    // The first component set on an empty wrapper creates the span, with every
                    // other component at zero.
                    this.TimeSpan = new TimeSpan(value.Value, 0, 0, 0, 0);   
                }
            }
        }
    }
    
    /// <summary>
    /// XmlSerializer reads this only when DaysForXmlSerializerSpecified is true, because casting a
    /// null Days throws; the same holds for the other four attributes.
    /// </summary>
    [XmlAttribute(AttributeName = "Days")]
    public int DaysForXmlSerializer
    {
        get
        {
            return (int)this.Days!;
        }

        set
        {
            this.Days = value;
        }
    }

    /// <summary>
    /// All five Specified properties test the same TimeSpan.HasValue, so a zero component such as
    /// Milliseconds 0 is still written whenever a span is held.
    /// </summary>
    public bool DaysForXmlSerializerSpecified
    {
        get { return this.TimeSpan.HasValue; }
    }

    /// <summary>
    /// Gets/sets the TimeSpan Wrapper Hour
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Hours
    {
        // EmitDefaultValue=false drops only null for an int?, so JSON also carries zero components
        // whenever a span is held.
        get
        {
            return this.TimeSpan == null ? null : new int?(this.TimeSpan.Value.Hours);
        }
        set
        {
            if(value != null)
            {
                if(this.TimeSpan != null)
                {
                    this.TimeSpan = new TimeSpan(
                        this.TimeSpan.Value.Days,
                        value.Value,
                        this.TimeSpan.Value.Minutes,
                        this.TimeSpan.Value.Seconds,
                        this.TimeSpan.Value.Milliseconds);                
                }
                else
                {
                    // A value past 23 carries into days through the TimeSpan constructor. Hours 25
                    // on an empty wrapper gives 1.01:00:00, which reads back as Days 1 and Hours
                    // 1.
                    this.TimeSpan = new TimeSpan(0, value.Value, 0, 0, 0);   
                }
            }
        }
    }

    [XmlAttribute(AttributeName = "Hours")]
    public int HoursForXmlSerializer
    {
        get
        {
            return (int)this.Hours!;
        }

        set
        {
            this.Hours = value;
        }
    }

    public bool HoursForXmlSerializerSpecified
    {
        get { return this.TimeSpan.HasValue; }
    }

    /// <summary>
    /// Gets/sets the TimeSpan Wrapper Minute
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Minutes
    {
        get
        {
            return this.TimeSpan == null ? null : new int?(this.TimeSpan.Value.Minutes);
        }
        set
        {
            if(value != null)
            {
                if(this.TimeSpan != null)
                {
                    // Negative spans have negative components; for example, -00:01:30 reads as
                    // Minutes -1 and Seconds -30, and rebuilding from them keeps the sign.
                    this.TimeSpan = new TimeSpan(
                        this.TimeSpan.Value.Days,
                        this.TimeSpan.Value.Hours,
                        value.Value,
                        this.TimeSpan.Value.Seconds,
                        this.TimeSpan.Value.Milliseconds);                
                }
                else
                {
                    this.TimeSpan = new TimeSpan(0, 0, value.Value, 0, 0);   
                }
            }
        }
    }

    [XmlAttribute(AttributeName = "Minutes")]
    public int MinutesForXmlSerializer
    {
        get
        {
            return (int)this.Minutes!;
        }

        set
        {
            this.Minutes = value;
        }
    }

    public bool MinutesForXmlSerializerSpecified
    {
        get { return this.TimeSpan.HasValue; }
    }

    /// <summary>
    /// Gets/sets the TimeSpan Wrapper Second
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Seconds
    {
        get
        {
            return this.TimeSpan == null ? null : new int?(this.TimeSpan.Value.Seconds);
        }
        set
        {
            if(value != null)
            {
                if(this.TimeSpan != null)
                {
                    this.TimeSpan = new TimeSpan(
                        this.TimeSpan.Value.Days,
                        this.TimeSpan.Value.Hours,
                        this.TimeSpan.Value.Minutes,
                        value.Value,
                        this.TimeSpan.Value.Milliseconds);                
                }
                else
                {
                    this.TimeSpan = new TimeSpan(0, 0, 0, value.Value, 0);   
                }
            }
        }
    }

    [XmlAttribute(AttributeName = "Seconds")]
    public int SecondsForXmlSerializer
    {
        get
        {
            return (int)this.Seconds!;
        }

        set
        {
            this.Seconds = value;
        }
    }

    public bool SecondsForXmlSerializerSpecified
    {
        get { return this.TimeSpan.HasValue; }
    }

    /// <summary>
    /// Gets/sets the TimeSpan Wrapper Millisecond
    /// Note: this getter implementation is only for JSON serialization 
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? Milliseconds
    {
        get
        {
            return this.TimeSpan == null ? null : new int?(this.TimeSpan.Value.Milliseconds);
        }
        set
        {
            if (value != null)
            {
                if (this.TimeSpan != null)
                {
                    this.TimeSpan = new TimeSpan(
                        this.TimeSpan.Value.Days,
                        this.TimeSpan.Value.Hours,
                        this.TimeSpan.Value.Minutes,
                        this.TimeSpan.Value.Seconds,
                        value.Value);
                }
                else
                {
                    // A milliseconds value above 999 carries into seconds, so 1500 on an empty
                    // wrapper gives 00:00:01.5.
                    this.TimeSpan = new TimeSpan(0, 0, 0, 0, value.Value);
                }
            }
        }
    }

    [XmlAttribute(AttributeName = "Milliseconds")]
    public int MillisecondsForXmlSerializer
    {
        get
        {
            return (int)this.Milliseconds!;
        }

        set
        {
            this.Milliseconds = value;
        }
    }

    public bool MillisecondsForXmlSerializerSpecified
    {
        get { return this.TimeSpan.HasValue; }
    }

    /// <summary>
    /// Gets if this element could successfully Deserialize or was set at all. 
    /// </summary>
    public override bool HasData
    {
        get
        {
            // True whenever a span is held, including TimeSpan.Zero.
            return base.HasData || this.TimeSpan != null;
        }
    }

    public override object Clone()
    {
        // TimeSpan is a value type, so the clone holds its own copy.
        return new TimeSpanForSerialization(this.TimeSpan);
    }
}
