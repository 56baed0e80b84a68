/*
 * Reads one staged row of the "masterraiselowerprogrammingmodel" table into a
 * StagedMasterRaiseLowerProgrammingModel and checks that its parent row exists in the "button"
 * table. ValidateAndCreateStagedObject is the only way to get an instance. It opens a reader for
 * the object id, reads the columns one after another, and adds a line to a single StringBuilder
 * for each column that fails. Problems with the parent link are reported to the diagnostic
 * collector instead. The caller gets either a filled object with empty error text, or null with
 * all the collected error lines.
 */
using System.Text;

namespace Belridor.PCDesigner.StagedDomainObjects;

/// <summary>
/// Staged form of one master raise/lower programming record. The properties mirror the row's
/// columns and have plain setters, so all checking happens in the factory method below.
/// </summary>
public class StagedMasterRaiseLowerProgrammingModel :
    Belridor.PCDesigner.SystemSync.StagedDOGeneration.IStagedObject
{
    /// <summary>
    /// Private so that instances come only from ValidateAndCreateStagedObject, which also sets
    /// ModificationType through its private setter.
    /// </summary>
    private StagedMasterRaiseLowerProgrammingModel(){}
    
    public uint ObjectId { get; set; }
    public string ExtendedObjectId { get; set; }
    /// <summary>
    /// Worked out from ModificationType each time it is read. It is true only when the factory was
    /// given EntityModificationType.Create.
    /// </summary>
    public bool IsNewObject => ModificationType == Belridor.PCDesigner.SystemSyncCommon.EntityModificationType.Create;
    public Belridor.PCDesigner.SystemSyncCommon.EntityModificationType ModificationType { get; private set; }

    /// <summary>
    /// Filled from "parentid". It stays 0 if that read fails, and a 0 read from the row is itself
    /// reported as a broken relationship.
    /// </summary>
    public uint ParentId { get; set; }
    public uint ParentType { get; set; }
    public bool Jog { get; set; }
    public bool JogToLatch { get; set; }
    /// <summary>
    /// Nullable because it is read with GetUintValue instead of the not-null reader used for
    /// ParentId and ParentType.
    /// </summary>
    public uint? LedLogic { get; set; }
    public Belridor.PCDesigner.StagedEnums.LightingControlType? LightingControlType { get; set; }
    public bool LowerToLowEnd { get; set; }
    public string Note { get; set; }
    public bool RaiseFromOff { get; set; }
    public bool RaiseFromProgrammedOff { get; set; }
    /// <summary>
    /// Filled from the column "raiselowerdirection", not from a column named after the property.
    /// </summary>
    public bool? DirectionRaise { get; set; }
    public uint? ReferencePresetForLed { get; set; }
    public bool UseActiveScene { get; set; }
    public bool UseReverseLedLogic { get; set; }

    /// <summary>
    /// Returns ParentId widened to uint?. It is never null here, and it is 0 when the parent id
    /// could not be read.
    /// </summary>
    public uint? GetParentId()
    {
        return ParentId;
    }

    /// <summary>
    /// Builds the object from the staged row for objectId. Failed column reads are added to the
    /// returned error text. Failed parent links go only to diagnosticCollector as non-recoverable
    /// errors, so on their own they do not make the result null. Every column is tried even after
    /// an earlier one fails, so one call reports all bad columns at once.
    /// </summary>
    public static (StagedMasterRaiseLowerProgrammingModel tableData, string error) ValidateAndCreateStagedObject(uint objectId, Belridor.PCDesigner.SystemSyncCommon.EntityModificationType modificationType, Belridor.PCDesigner.SourceGeneratorDataReader.IProcessorDataSyncSource dataSource, Belridor.PCDesigner.SystemSyncCommon.IDiagnosticCollector diagnosticCollector)
    {
        StringBuilder registrationErrorBuilder = new StringBuilder();
        // The using declaration disposes this reader when the method ends, and every column read
        // below uses its current row.
        using var rowEnumerator = dataSource.GetStagedObjectDataReaderFor("masterraiselowerprogrammingmodel", objectId, diagnosticCollector);

        // A missing row adds an error but does not return early. The column reads still run and
        // their results depend on the reader, but the non-empty builder already makes the result
        // null.
        if(!rowEnumerator.Read())
        {
            registrationErrorBuilder.AppendLine("Record not found for masterraiselowerprogrammingmodel object "+objectId);
        }
        var masterRaiseLowerProgrammingModel = new StagedMasterRaiseLowerProgrammingModel();
        masterRaiseLowerProgrammingModel.ModificationType = modificationType;
        // ObjectId is read first because every later error message includes it. If this read
        // fails, those messages show 0.
        var objectIdResult = rowEnumerator.GetNotNullUintValue("objectid");
        if(objectIdResult.Successful)
        {
            masterRaiseLowerProgrammingModel.ObjectId = objectIdResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ObjectId for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
        }
        var extendedObjectIdResult = rowEnumerator.GetNotNullStringValue("extendedobjectid");
        if(extendedObjectIdResult.Successful)
        {
            masterRaiseLowerProgrammingModel.ExtendedObjectId = extendedObjectIdResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ExtendedObjectId for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
        }
        // ParentId is stored first and then checked against the staged parent table, but only when
        // the read succeeds. A failed read gives a builder line, never a relationship error.
        var parentIdResult = rowEnumerator.GetNotNullUintValue("parentid");
        if (parentIdResult.Successful)
        {
            masterRaiseLowerProgrammingModel.ParentId = parentIdResult.Value!;
            var parentId = masterRaiseLowerProgrammingModel.ParentId;

            // ---- 2. Validate foreign key (Null Check) ----
            if (parentId == 0)
            {
                // A parent id of 0 is reported as an invalid relationship at once, without looking
                // up any table.
                diagnosticCollector.AddNonRecoverableError(
                    new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                        masterRaiseLowerProgrammingModel.ObjectId,
                        parentId)
                );
            }
            else
            {
                // "button" is the only accepted parent table. Example: parentid 42 opens a reader
                // on "button" for id 42. If Read returns false, foundInAny stays false and a
                // relationship error naming this object and 42 is added.
                var parentTableCandidates = new[] { "button" };
                bool foundInAny = false;

                foreach (var candidate in parentTableCandidates)
                {
                    using var parentTableReader =
                        dataSource.GetStagedObjectDataReaderFor(candidate, parentId, diagnosticCollector);

                    // The first candidate table with a matching row ends the search.
                    if (parentTableReader.Read())
                    {
                        foundInAny = true;
                        break;
                    }
                }

                // ---- 3. Validate existence across ALL parent tables ----
                if (!foundInAny)
                {
                    // Reached only when no candidate table has a row for the id. The error goes to
                    // the collector, not to the builder.
                    diagnosticCollector.AddNonRecoverableError(
                        new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                            masterRaiseLowerProgrammingModel.ObjectId,
                            parentId)
                    );
                }
            }
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ParentId for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
        }
        var parentTypeResult = rowEnumerator.GetNotNullUintValue("parenttype");
        if(parentTypeResult.Successful)
        {
            masterRaiseLowerProgrammingModel.ParentType = parentTypeResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ParentType for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
        }
        // Flag columns such as "jog" must be present and non-null. A failed read adds a line and
        // leaves the property false.
        var jogResult = rowEnumerator.GetNotNullBoolValue("jog");
        if(jogResult.Successful)
        {
            masterRaiseLowerProgrammingModel.Jog = jogResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching Jog for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {jogResult.ErrorMessage} ");
        }
        var jogToLatchResult = rowEnumerator.GetNotNullBoolValue("jogtolatch");
        if(jogToLatchResult.Successful)
        {
            masterRaiseLowerProgrammingModel.JogToLatch = jogToLatchResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching JogToLatch for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {jogToLatchResult.ErrorMessage} ");
        }
        // Optional columns use GetUintValue, GetStringValue and GetBoolValue. Their Value is
        // stored in nullable properties without the null-forgiving operator.
        var ledLogicResult = rowEnumerator.GetUintValue("ledlogic");
        if(ledLogicResult.Successful)
        {
            masterRaiseLowerProgrammingModel.LedLogic = ledLogicResult.Value;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching LedLogic for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype uint32 : Error details : {ledLogicResult.ErrorMessage} ");
        }
        // The enum column goes through LightingControlTypeReader.Read, which is also given the
        // collector. StagedPreset uses PresetTypeReader.ReadNotNull for its non-nullable enum
        // instead.
        var lightingControlTypeResult = Belridor.PCDesigner.StagedEnums.LightingControlTypeReader.Read(rowEnumerator, "lightingcontroltype", diagnosticCollector);
        if(lightingControlTypeResult.Successful)
        {
            masterRaiseLowerProgrammingModel.LightingControlType = lightingControlTypeResult.Value;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching LightingControlType for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype lighting control type : Error details : {lightingControlTypeResult.ErrorMessage} ");
        }
        var lowerToLowEndResult = rowEnumerator.GetNotNullBoolValue("lowertolowend");
        if(lowerToLowEndResult.Successful)
        {
            masterRaiseLowerProgrammingModel.LowerToLowEnd = lowerToLowEndResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching LowerToLowEnd for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {lowerToLowEndResult.ErrorMessage} ");
        }
        var noteResult = rowEnumerator.GetStringValue("note");
        if(noteResult.Successful)
        {
            masterRaiseLowerProgrammingModel.Note = noteResult.Value;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching Note for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype string : Error details : {noteResult.ErrorMessage} ");
        }
        var raiseFromOffResult = rowEnumerator.GetNotNullBoolValue("raisefromoff");
        if(raiseFromOffResult.Successful)
        {
            masterRaiseLowerProgrammingModel.RaiseFromOff = raiseFromOffResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching RaiseFromOff for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {raiseFromOffResult.ErrorMessage} ");
        }
        var raiseFromProgrammedOffResult = rowEnumerator.GetNotNullBoolValue("raisefromprogrammedoff");
        if(raiseFromProgrammedOffResult.Successful)
        {
            masterRaiseLowerProgrammingModel.RaiseFromProgrammedOff = raiseFromProgrammedOffResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching RaiseFromProgrammedOff for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {raiseFromProgrammedOffResult.ErrorMessage} ");
        }
        var raiserLowerDirectionRaiseResult = rowEnumerator.GetBoolValue("raiselowerdirection");
        if(raiserLowerDirectionRaiseResult.Successful)
        {
            masterRaiseLowerProgrammingModel.DirectionRaise = raiserLowerDirectionRaiseResult.Value;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching DirectionRaise for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {raiserLowerDirectionRaiseResult.ErrorMessage} ");
        }
        var referencePresetForLedResult = rowEnumerator.GetUintValue("referencepresetforled");
        if(referencePresetForLedResult.Successful)
        {
            masterRaiseLowerProgrammingModel.ReferencePresetForLed = referencePresetForLedResult.Value;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ReferencePresetForLed for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype uint32 : Error details : {referencePresetForLedResult.ErrorMessage} ");
        }
        var useActiveSceneResult = rowEnumerator.GetNotNullBoolValue("useactivescene");
        if(useActiveSceneResult.Successful)
        {
            masterRaiseLowerProgrammingModel.UseActiveScene = useActiveSceneResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching UseActiveScene for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {useActiveSceneResult.ErrorMessage} ");
        }
        var useReverseLedLogicResult = rowEnumerator.GetNotNullBoolValue("usereverseledlogic");
        if(useReverseLedLogicResult.Successful)
        {
            masterRaiseLowerProgrammingModel.UseReverseLedLogic = useReverseLedLogicResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching UseReverseLedLogic for master raise lower programming model object {masterRaiseLowerProgrammingModel.ObjectId} with datatype bool : Error details : {useReverseLedLogicResult.ErrorMessage} ");
        }
        // Any added line, including the record-not-found line, throws away the partly filled
        // object, so callers never receive one built from a row that failed to read.
        if(registrationErrorBuilder.Length > 0)
        {
            masterRaiseLowerProgrammingModel = null!;
        }
        return (masterRaiseLowerProgrammingModel, registrationErrorBuilder.ToString());
    }

    /// <summary>
    /// Shows only the id, parent id and parent type, not the programming flags.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
    }
}
