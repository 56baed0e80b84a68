/*
 * Represents a period as two DateTimeForSerialization wrappers, so partly specified start and end
 * dates survive XML and JSON round trips. The plain DateTime? accessors read through the wrappers
 * and write into them, and the wrapper setters check the start against the end. Separate JSON-only
 * properties expose the same wrappers under the names StartDateTime and EndDateTime. A wrapper is
 * written only when it exists and has data, and HasData needs both ends. GetDateTimePeriod turns
 * the result into a DateTimePeriod, which repeats the ordering check.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
    
/// <summary>
/// An object to represents a period of time between two DateTimes.
/// </summary>
[XmlType]
[DataContract]
public class DateTimePeriodForSerialization : ProtocolDataContractBase
{
    public DateTimePeriodForSerialization()
    {
    }

    /// <summary>
    /// Always creates both wrappers, even for null inputs, so a period built from nulls has
    /// wrappers that are non-null but empty and are not serialized.
    /// </summary>
    public DateTimePeriodForSerialization(DateTime? startDateTime, DateTime? endDateTime)
        : this(new DateTimeForSerialization(startDateTime), new DateTimeForSerialization(endDateTime))
    {
    }

    public DateTimePeriodForSerialization(DateTimeForSerialization? startDateTimeForSerialization, DateTimeForSerialization? endDateTimeForSerialization)
    {
        // The start is assigned before the end, and each assignment is checked against the other,
        // so a start later than the end throws ArgumentOutOfRangeException on the second
        // assignment.
        this.StartDateTimeForSerialization = startDateTimeForSerialization;
        this.EndDateTimeForSerialization = endDateTimeForSerialization;
    }
      
    /// <summary>
    /// Gets/sets the Start DateTime
    /// </summary>
    [XmlIgnore]
    public DateTime? StartDateTime
    {
        get
        {
            return this.StartDateTimeForSerialization == null ? null : this.StartDateTimeForSerialization.DateTime;
        }

        set
        {
            // With no wrapper yet, a new one is created through the checking wrapper setter. With
            // an existing wrapper, the value is written into it in place, where a null value
            // leaves its components unchanged.
            if(this.StartDateTimeForSerialization == null)
            {
                this.StartDateTimeForSerialization = new DateTimeForSerialization(value);
            }
            else
            {
                DateTimePeriodForSerialization.ValidateDateTimes(new DateTimeForSerialization(value), this.EndDateTimeForSerialization);
                this.StartDateTimeForSerialization.DateTime = value;
            }
        }
    }

    /// <summary>
    /// Gets/sets the Start DateTime of the period
    /// </summary>
    private DateTimeForSerialization? startDateTimeForSerialization;

    [XmlElement(ElementName = "StartDateTime")]
    public DateTimeForSerialization? StartDateTimeForSerialization
    {
        get 
        { 
            return this.startDateTimeForSerialization;
        }

        set
        {
            // The comparison uses the DateTime each wrapper rebuilds, so missing components are
            // filled with the same defaults that DateTimeForSerialization.DateTime uses.
            DateTimePeriodForSerialization.ValidateDateTimes(value, this.EndDateTimeForSerialization);

            this.startDateTimeForSerialization = value;
        }
    }

    [XmlIgnore]
    public bool StartDateTimeForSerializationSpecified
    {
        get 
        { 
            // An existing wrapper with no components counts as absent, so XML leaves the element
            // out.
            return 
                this.StartDateTimeForSerialization != null && 
                this.StartDateTimeForSerialization.HasData; 
        }
    }

    /// <summary>
    /// Used to JSON Serialize the DateTimePeriodWrapper
    ///
    /// Note that this property is exactly the same as StartDateTimeWrapper. Only the name of the property
    /// should affect how the system serializes it. This is used for JSON Serialization and as a means
    /// for deserialization (as on the web clients).
    /// </summary>
    [XmlIgnore]
    [DataMember(Name="StartDateTime", EmitDefaultValue=false)]
    public DateTimeForSerialization? StartDateForJsonSerializer
    {
        get 
        {
            // Returning null for an empty wrapper lets EmitDefaultValue=false drop the member from
            // JSON. The setter goes through the same checking wrapper setter that XML
            // deserialization uses.
            if(this.StartDateTimeForSerializationSpecified)
            {
                return this.StartDateTimeForSerialization;
            }
            return null;
        }
        set
        {
            this.StartDateTimeForSerialization = value;
        }
    }

    /// <summary>
    /// Gets/sets the End DateTime
    /// </summary>
    [XmlIgnore]
    public DateTime? EndDateTime
    {
        get
        {
            return this.EndDateTimeForSerialization == null ? null : this.EndDateTimeForSerialization.DateTime;
        }

        set
        {
            if(this.EndDateTimeForSerialization == null)
            {
                this.EndDateTimeForSerialization = new DateTimeForSerialization(value);
            }
            else
            {
                DateTimePeriodForSerialization.ValidateDateTimes(this.StartDateTimeForSerialization, new DateTimeForSerialization(value));
                this.EndDateTimeForSerialization.DateTime = value;
            }
        }
    }

    /// <summary>
    /// Gets/sets the End DateTime of the period
    /// </summary>
    private DateTimeForSerialization? endDateTimeForSerialization;

    [XmlElement(ElementName = "EndDateTime")]
    public DateTimeForSerialization? EndDateTimeForSerialization
    {
        get 
        { 
            return this.endDateTimeForSerialization;
        }

        set
        {
            DateTimePeriodForSerialization.ValidateDateTimes(this.StartDateTimeForSerialization, value);

            this.endDateTimeForSerialization = value;
        }
    }

    [XmlIgnore]
    public bool EndDateTimeForSerializationSpecified
    {
        get
        {
            return
                this.EndDateTimeForSerialization != null &&
                this.EndDateTimeForSerialization.HasData;
        }
    }

    /// <summary>
    /// Used to JSON Serialize the DateTimePeriodWrapper
    ///
    /// Note that this property is exactly the same as EndDateTimeWrapper. Only the name of the property
    /// should affect how the system serializes it. This is used for JSON Serialization and as a means
    /// for deserialization (as on the web clients).
    /// </summary>
    [XmlIgnore]
    [DataMember(Name="EndDateTime", EmitDefaultValue=false)]
    public DateTimeForSerialization? EndDateForJsonSerializer
    {
        get 
        {
            if(this.EndDateTimeForSerializationSpecified)
            {
                return this.EndDateTimeForSerialization;
            }
            return null;
        }
        set
        {
            this.EndDateTimeForSerialization = value;
        }
    }

    public override bool HasData
    {
        get
        {
            // Both ends are required, so a period with only a start reports no data.
            return this.StartDateTimeForSerializationSpecified &&
                this.EndDateTimeForSerializationSpecified;
        }
    }

    /// <summary>
    /// Returns a DateTimePeriod
    /// </summary>
    public DateTimePeriod GetDateTimePeriod()
    {
        // The DateTimePeriod constructor sets the start and then the end through its checking
        // setters, so an out-of-order pair throws there as well.
        return new DateTimePeriod(this.StartDateTime, this.EndDateTime);
    }

    private static void ValidateDateTimes(DateTimeForSerialization? startDateTimeForSerialization, DateTimeForSerialization? endDateTimeForSerialization)
    {
        // The check is skipped unless both wrappers exist and both rebuild to a DateTime, so a
        // half-filled period is never rejected here.
        if (startDateTimeForSerialization != null &&
            startDateTimeForSerialization.DateTime != null &&
            endDateTimeForSerialization != null &&
            endDateTimeForSerialization.DateTime != null)
        {
            if (startDateTimeForSerialization.DateTime.Value.CompareTo(endDateTimeForSerialization.DateTime.Value) > 0)
            {
                throw new ArgumentOutOfRangeException("The StartDateTimeorSerialization must be before the EndDateTimeorSerialization of a DateTimePeriodorSerialization.");
            }
        }
    }

    public static DateTimePeriod ToDateTimePeriod(DateTimePeriodForSerialization dateTimePeriodForSerialization)
    {
        return dateTimePeriodForSerialization.GetDateTimePeriod();
    }

    public override object Clone()
    {
        // Each wrapper is copied through DateTimeForSerialization.Clone, so the copy has fully
        // filled components and shares no wrapper with the original. The constructor checks the
        // order again.
        return new DateTimePeriodForSerialization(
            this.StartDateTimeForSerialization == null ? null : (DateTimeForSerialization?)this.StartDateTimeForSerialization.Clone(),
            this.EndDateTimeForSerialization == null ? null : (DateTimeForSerialization?)this.EndDateTimeForSerialization.Clone());
    }
}
