/*
 * Groups the records that one resource declares for one definition, along with the defaults they
 * share. The named form reads a JSON object keyed by record name, where the "*" key holds the
 * set's defaults. The numbered form reads a JSON array, and each record's key is its position.
 * Both forms build one expression context from the defining resource and definition, and every
 * record and the defaults are parsed with that context. Each record is linked back to the set, so
 * its field resolution includes DefaultValues.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// Represents a collection of BridjRecord objects, each of which is of a common Definition.  BridjRecordSet is an abstract base class; see BridjRecordSetNamed for an implementation that contains a dictionary of records by name, and BridjRecordSetNumbered for an implementation that contains a list of numbered records in record number order.
/// </summary>
public abstract class BridjRecordSet
{
    public BridjResourceBase DefiningResource { get; }
    public IBridjRecordDefinition Definition { get; }
    public string NamePlural { get; }
    /// <summary>
    /// Filled from "*" for named sets only. Numbered sets never fill it, so it stays empty for
    /// them.
    /// </summary>
    public BridjRecordContents DefaultValues { get; }

    /// <summary>
    /// Returns an enumeration of all of the declared EMH/ZGP instances in this resource for this EMH/ZGP type.
    /// </summary>
    public abstract IEnumerable<BridjRecord> GetRecords();
    
    protected BridjRecordSet(BridjResourceBase definingResource, IBridjRecordDefinition definition, string namePlural)
    {
        DefiningResource = definingResource;
        Definition = definition;
        NamePlural = namePlural;
        DefaultValues = new BridjRecordContents(definition);
    }
}

/// <summary>
/// Represents a map of BridjRecord objects by name, each of which is of a common Definition.
/// </summary>
public class BridjRecordSetNamed : BridjRecordSet
{
    public Dictionary<string, BridjRecord> Records { get; } = new ();

    public BridjRecordSetNamed(BridjResourceBase definingResource, IBridjRecordDefinition definition, string namePlural)
        : base(definingResource, definition, namePlural)
    {
    }
    
    public override IEnumerable<BridjRecord> GetRecords() => Records.Values;


    internal void InitFromObject(JsonElement obj)
    {
        var context = new BridjExpressionContext(DefiningResource, Definition);
        // A set without "*" keeps empty defaults, so its records fall straight through to scope
        // defaults.
        if (obj.TryGetProperty("*", out var defaultsObj))
            DefaultValues.InitFromObject(context, defaultsObj);
        foreach (var emhObj in obj.EnumerateObject())
        {
            // Skipped here because "*" was already read as defaults and must not also become a
            // record.
            if (emhObj.NameEquals("*"))
                continue;
            var record = new BridjRecord(this, emhObj.Name);
            record.InitFromObject(context, emhObj.Value);
            // Dictionary.Add throws ArgumentException if the object repeats a record name.
            Records.Add(emhObj.Name, record);
        }
    }
}

/// <summary>
/// Represents a list of BridjRecord objects by number, each of which is of a common Definition.
/// </summary>
public class BridjRecordSetNumbered : BridjRecordSet
{
    public List<BridjRecord> Records { get; } = new List<BridjRecord>();

    public BridjRecordSetNumbered(BridjResourceBase definingResource, IBridjRecordDefinition definition, string namePlural)
        : base(definingResource, definition, namePlural)
    {
    }
    
    public override IEnumerable<BridjRecord> GetRecords() => Records;

    internal void InitFromArray(JsonElement arr)
    {
        var context = new BridjExpressionContext(DefiningResource, Definition);
        foreach (var emhObj in arr.EnumerateArray())
        {
            // The key is the count before adding, so the first element becomes "0", the second
            // "1", and so on. Each key equals the record's list index.
            var record = new BridjRecord(this, $"{Records.Count}");
            record.InitFromObject(context, emhObj);
            Records.Add(record);
        }
    }
}
