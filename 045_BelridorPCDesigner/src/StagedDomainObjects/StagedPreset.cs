/*
 * Reads one staged "preset" row into a StagedPreset, whose parent may be in any of three
 * programming-model tables. ValidateAndCreateStagedObject reads each column in order and adds a
 * line to a StringBuilder for every failed read. A zero or unmatched parent is reported to the
 * diagnostic collector instead. It returns the preset with empty error text, or null with the
 * collected lines.
 */
using System.Text;

namespace Belridor.PCDesigner.StagedDomainObjects;

public class StagedPreset :
    Belridor.PCDesigner.SystemSync.StagedDOGeneration.IStagedObject
{
    /// <summary>
    /// Private so that presets are created only through the factory, which sets ModificationType.
    /// </summary>
    private StagedPreset(){}
    
    public uint ObjectId { get; set; }
    public string ExtendedObjectId { get; set; }
    public bool IsNewObject => ModificationType == Belridor.PCDesigner.SystemSyncCommon.EntityModificationType.Create;
    public Belridor.PCDesigner.SystemSyncCommon.EntityModificationType ModificationType { get; private set; }

    public uint ParentId { get; set; }
    public uint ParentType { get; set; }
    public bool AffectedByGuestPresenceDetection { get; set; }
    /// <summary>
    /// Non-nullable enum, filled through PresetTypeReader.ReadNotNull.
    /// </summary>
    public Belridor.PCDesigner.StagedEnums.PresetType PresetType { get; set; }

    /// <summary>
    /// Returns ParentId as uint?. It is never null and is 0 when "parentid" was not read.
    /// </summary>
    public uint? GetParentId()
    {
        return ParentId;
    }

    /// <summary>
    /// Parent-link failures go to diagnosticCollector and do not make the result null. Only failed
    /// column reads or a missing row do that.
    /// </summary>
    public static (StagedPreset tableData, string error) ValidateAndCreateStagedObject(uint objectId, Belridor.PCDesigner.SystemSyncCommon.EntityModificationType modificationType, Belridor.PCDesigner.SourceGeneratorDataReader.IProcessorDataSyncSource dataSource, Belridor.PCDesigner.SystemSyncCommon.IDiagnosticCollector diagnosticCollector)
    {
        StringBuilder registrationErrorBuilder = new StringBuilder();
        using var rowEnumerator = dataSource.GetStagedObjectDataReaderFor("preset", objectId, diagnosticCollector);

        // A missing row adds an error, but the reads below still run.
        if(!rowEnumerator.Read())
        {
            registrationErrorBuilder.AppendLine("Record not found for preset object "+objectId);
        }
        var preset = new StagedPreset();
        preset.ModificationType = modificationType;
        var objectIdResult = rowEnumerator.GetNotNullUintValue("objectid");
        if(objectIdResult.Successful)
        {
            preset.ObjectId = objectIdResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ObjectId for preset object {preset.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
        }
        var extendedObjectIdResult = rowEnumerator.GetNotNullStringValue("extendedobjectid");
        if(extendedObjectIdResult.Successful)
        {
            preset.ExtendedObjectId = extendedObjectIdResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ExtendedObjectId for preset object {preset.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
        }
        var parentIdResult = rowEnumerator.GetNotNullUintValue("parentid");
        if (parentIdResult.Successful)
        {
            preset.ParentId = parentIdResult.Value!;
            var parentId = preset.ParentId;

            // ---- 2. Validate foreign key (Null Check) ----
            if (parentId == 0)
            {
                // A zero parent id is reported without any lookup.
                diagnosticCollector.AddNonRecoverableError(
                    new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                        preset.ObjectId,
                        parentId)
                );
            }
            else
            {
                // Tried in this order, stopping at the first match. Example: parentid 15 found in
                // "masterraiselowerprogrammingmodel" means "singleactionprogrammingmodel" is never
                // queried. A preset under any of the three model types passes.
                var parentTableCandidates = new[] { "advancedtoggleprogrammingmodel", "masterraiselowerprogrammingmodel", "singleactionprogrammingmodel" };
                bool foundInAny = false;

                foreach (var candidate in parentTableCandidates)
                {
                    using var parentTableReader =
                        dataSource.GetStagedObjectDataReaderFor(candidate, parentId, diagnosticCollector);

                    if (parentTableReader.Read())
                    {
                        foundInAny = true;
                        break;
                    }
                }

                // ---- 3. Validate existence across ALL parent tables ----
                if (!foundInAny)
                {
                    // Added only when none of the three tables has a row for the parent id.
                    diagnosticCollector.AddNonRecoverableError(
                        new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                            preset.ObjectId,
                            parentId)
                    );
                }
            }
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ParentId for preset object {preset.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
        }
        var parentTypeResult = rowEnumerator.GetNotNullUintValue("parenttype");
        if(parentTypeResult.Successful)
        {
            preset.ParentType = parentTypeResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ParentType for preset object {preset.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
        }
        var affectedByGuestPresenceDetectionResult = rowEnumerator.GetNotNullBoolValue("affectedbyguestpresencedetection");
        if(affectedByGuestPresenceDetectionResult.Successful)
        {
            preset.AffectedByGuestPresenceDetection = affectedByGuestPresenceDetectionResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching AffectedByGuestPresenceDetection for preset object {preset.ObjectId} with datatype bool : Error details : {affectedByGuestPresenceDetectionResult.ErrorMessage} ");
        }
        // If this read fails, PresetType keeps the enum's default value until the object is
        // discarded below.
        var presetTypeResult = Belridor.PCDesigner.StagedEnums.PresetTypeReader.ReadNotNull(rowEnumerator, "presettype", diagnosticCollector);
        if(presetTypeResult.Successful)
        {
            preset.PresetType = presetTypeResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching PresetType for preset object {preset.ObjectId} with datatype preset type : Error details : {presetTypeResult.ErrorMessage} ");
        }
        // Any added line makes the result null, so a partly read preset is never returned.
        if(registrationErrorBuilder.Length > 0)
        {
            preset = null!;
        }
        return (preset, registrationErrorBuilder.ToString());
    }

    /// <summary>
    /// Shows only the id, parent id and parent type, not PresetType.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
    }
}
