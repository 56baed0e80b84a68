/*
 * Builds a staged advanced toggle programming model from one record in a data source. Every column
 * is read into a matching property, and any failed read adds a line to an error message. The
 * parent reference and the four preset references are also checked. This check makes sure each
 * value is non-zero and can be read from the "button" or "preset" source, and each failed check is
 * reported to the diagnostic collector. The only way to get an instance is the static factory. It
 * returns no object whenever the message is non-empty, and returns the object otherwise, even if
 * relationship errors were reported.
 */
using System.Text;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedDomainObjects;

/// <summary>
/// Holds the values of one staged advanced toggle programming record. Instances only come from
/// ValidateAndCreateStagedObject, so every property reflects the loaded record.
/// </summary>
public class StagedAdvancedToggleProgrammingModel : IStagedObject
{
    /// <summary>
    /// Private, so callers cannot build an unvalidated instance and must go through the factory.
    /// </summary>
    private StagedAdvancedToggleProgrammingModel()
    {
    }

    public uint ObjectId { get; set; }

    public string ExtendedObjectId { get; set; }

    /// <summary>
    /// Derived from ModificationType rather than stored, so the two can never disagree.
    /// </summary>
    public bool IsNewObject { get { return this.ModificationType == EntityModificationType.Create; } }

    /// <summary>
    /// Set only by the factory, from the caller's argument, not from the record.
    /// </summary>
    public EntityModificationType ModificationType { get; private set; }

    /// <summary>
    /// Read from "parentid". During loading it is checked against the "button" source, and zero is
    /// treated as an invalid relationship.
    /// </summary>
    public uint ParentId { get; set; }

    public uint ParentType { get; set; }

    /// <summary>
    /// Read from "refpressonpresetid" and required to be non-zero and readable from the "preset"
    /// source. The other three preset ids below follow the same check with their own columns.
    /// </summary>
    public uint PressOnPresetId { get; set; }

    public uint PressOffPresetId { get; set; }

    public uint DoubleTapPresetId { get; set; }

    public uint HoldPresetId { get; set; }

    public LedLogicType LedLogic { get; set; }

    public bool UseReverseLedLogic { get; set; }

    public string Note { get; set; }

    public LightingControlType LightingControlType { get; set; }

    public bool AllowDoubleTap { get; set; }

    public HeldButtonActionType HeldButtonAction { get; set; }

    /// <summary>
    /// Read through a byte accessor, so any stored value outside 0 to 255 fails the read instead of
    /// being truncated here.
    /// </summary>
    public byte HoldTime { get; set; }

    public bool StopQedShadesIfMoving { get; set; }

    public bool NoLastButtonPressRaiseLower { get; set; }


    /// <summary>
    /// Always returns ParentId, so the result is never null from this class, though it is zero if
    /// the parent id failed to load.
    /// </summary>
    public uint? GetParentId()
    {
        return this.ParentId;
    }

    /// <summary>
    /// Returns the object and an error text as a pair. The object is null exactly when the text is
    /// non-empty. Relationship problems do not appear in the text; they go to diagnosticCollector
    /// as non-recoverable errors. A caller therefore has to check both the text and the collector
    /// to know whether the record is usable.
    /// </summary>
    public static (StagedAdvancedToggleProgrammingModel, string) ValidateAndCreateStagedObject(
    uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
    {
        StringBuilder outputMessageBuilder = new StringBuilder();
        // The using block keeps the record reader open while every column is read and disposes it
        // when the method returns.
        using (IStagedObjectDataReader reader = dataSource.GetStagedObjectDataReaderFor(
            "advancedtoggleprogrammingmodel", objectId, diagnosticCollector))
        {
            // A missing record does not stop the method. The remaining reads still run, but this
            // line alone is enough to make the final result null.
            if (!reader.Read())
            {
                outputMessageBuilder.AppendLine("Record not found for advancedtoggleprogrammingmodel object " + objectId);
            }

            // Created before any field is read, so each later error message can include whatever
            // ObjectId has been set by then.
            var stagedObject = new StagedAdvancedToggleProgrammingModel();
            stagedObject.ModificationType = modificationType;

            // Each field follows the same pattern. On success the value is stored; on failure a
            // line naming the property, the object id and the data type is appended and the
            // property keeps its default.
            var objectIdResult = reader.GetNotNullUintValue("objectid");
            if (objectIdResult.Successful)
            {
                stagedObject.ObjectId = objectIdResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching ObjectId for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {objectIdResult.ErrorMessage} ");
            }

            var extendedObjectIdResult = reader.GetNotNullStringValue("extendedobjectid");
            if (extendedObjectIdResult.Successful)
            {
                stagedObject.ExtendedObjectId = extendedObjectIdResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching ExtendedObjectId for advanced toggle programming model object {stagedObject.ObjectId} with datatype string : Error details" +
                    $" : {extendedObjectIdResult.ErrorMessage} ");
            }

            var parentIdResult = reader.GetNotNullUintValue("parentid");
            if (parentIdResult.Successful)
            {
                // The value is stored before the relationship check, so even a zero or dangling
                // parent id stays on the object, and the object is still returned if no read
                // failed.
                stagedObject.ParentId = parentIdResult.Value;
                {
                    uint parentId = stagedObject.ParentId;
                    // Zero is treated as "no reference" and reported at once without a lookup. For
                    // example, parentid 0 on object 7 produces an InvalidRelationshipError(7, 0).
                    if (parentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                    }
                    else
                    {
                        uint parentObjectId = parentId;
                        // The loop accepts the first source in this list that yields a row. With
                        // only "button" listed, parentid 42 passes only if reading button 42
                        // succeeds, and otherwise gives InvalidRelationshipError(ObjectId, 42).
                        var parentSqlTableNames = new[] { "button" };
                        var isOneFound = false;
                        foreach (var sqlTable in parentSqlTableNames)
                        {
                            // A reference counts as existing if the first Read on a reader for
                            // that source and id returns true.
                            using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(sqlTable, parentObjectId, diagnosticCollector);
                            if (relationshipReader.Read())
                            {
                                isOneFound = true;
                                break;
                            }
                        }
                        if (!isOneFound)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentObjectId));
                        }
                    }
                }
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching ParentId for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {parentIdResult.ErrorMessage} ");
            }

            var parentTypeResult = reader.GetNotNullUintValue("parenttype");
            if (parentTypeResult.Successful)
            {
                stagedObject.ParentType = parentTypeResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching ParentType for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {parentTypeResult.ErrorMessage} ");
            }

            var pressOnPresetIdResult = reader.GetNotNullUintValue("refpressonpresetid");
            if (pressOnPresetIdResult.Successful)
            {
                // The press-on preset follows the same rules as the parent id, but is looked up in
                // "preset". A zero or unreadable preset id is reported to the collector while the
                // value stays on the object.
                stagedObject.PressOnPresetId = pressOnPresetIdResult.Value;
                {
                    uint parentId = stagedObject.PressOnPresetId;
                    if (parentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                    }
                    else
                    {
                        uint parentObjectId = parentId;
                        var parentSqlTableNames = new[] { "preset" };
                        var isOneFound = false;
                        foreach (var sqlTable in parentSqlTableNames)
                        {
                            using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(sqlTable, parentObjectId, diagnosticCollector);
                            if (relationshipReader.Read())
                            {
                                isOneFound = true;
                                break;
                            }
                        }
                        if (!isOneFound)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentObjectId));
                        }
                    }
                }
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching PressOnPresetId for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {pressOnPresetIdResult.ErrorMessage} ");
            }

            var pressOffPresetIdResult = reader.GetNotNullUintValue("refpressoffpresetid");
            if (pressOffPresetIdResult.Successful)
            {
                // Same non-zero and "preset" existence check as the press-on preset, applied to
                // the press-off preset id.
                stagedObject.PressOffPresetId = pressOffPresetIdResult.Value;
                {
                    uint parentId = stagedObject.PressOffPresetId;
                    if (parentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                    }
                    else
                    {
                        uint parentObjectId = parentId;
                        var parentSqlTableNames = new[] { "preset" };
                        var isOneFound = false;
                        foreach (var sqlTable in parentSqlTableNames)
                        {
                            using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(sqlTable, parentObjectId, diagnosticCollector);
                            if (relationshipReader.Read())
                            {
                                isOneFound = true;
                                break;
                            }
                        }
                        if (!isOneFound)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentObjectId));
                        }
                    }
                }
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching PressOffPresetId for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {pressOffPresetIdResult.ErrorMessage} ");
            }

            var doubleTapPresetIdResult = reader.GetNotNullUintValue("refdoubletappresetid");
            if (doubleTapPresetIdResult.Successful)
            {
                // Same non-zero and "preset" existence check, applied to the double-tap preset id.
                // Zero is rejected here even when AllowDoubleTap is read as false, because no
                // other field is consulted.
                stagedObject.DoubleTapPresetId = doubleTapPresetIdResult.Value;
                {
                    uint parentId = stagedObject.DoubleTapPresetId;
                    if (parentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                    }
                    else
                    {
                        uint parentObjectId = parentId;
                        var parentSqlTableNames = new[] { "preset" };
                        var isOneFound = false;
                        foreach (var sqlTable in parentSqlTableNames)
                        {
                            using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(sqlTable, parentObjectId, diagnosticCollector);
                            if (relationshipReader.Read())
                            {
                                isOneFound = true;
                                break;
                            }
                        }
                        if (!isOneFound)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentObjectId));
                        }
                    }
                }
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching DoubleTapPresetId for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {doubleTapPresetIdResult.ErrorMessage} ");
            }

            var holdPresetIdResult = reader.GetNotNullUintValue("refholdpresetid");
            if (holdPresetIdResult.Successful)
            {
                // Same non-zero and "preset" existence check, applied to the hold preset id,
                // independent of the HeldButtonAction value.
                stagedObject.HoldPresetId = holdPresetIdResult.Value;
                {
                    uint parentId = stagedObject.HoldPresetId;
                    if (parentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                    }
                    else
                    {
                        uint parentObjectId = parentId;
                        var parentSqlTableNames = new[] { "preset" };
                        var isOneFound = false;
                        foreach (var sqlTable in parentSqlTableNames)
                        {
                            using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(sqlTable, parentObjectId, diagnosticCollector);
                            if (relationshipReader.Read())
                            {
                                isOneFound = true;
                                break;
                            }
                        }
                        if (!isOneFound)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentObjectId));
                        }
                    }
                }
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching HoldPresetId for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint32 : Error details" +
                    $" : {holdPresetIdResult.ErrorMessage} ");
            }

            // Enum columns go through dedicated reader helpers that also receive the collector.
            // Their result is handled exactly like the primitive reads: a failed result adds a
            // message line and leaves the default enum value.
            var ledLogicResult = LedLogicTypeReader.ReadNotNull(reader, "ledlogic", diagnosticCollector);
            if (ledLogicResult.Successful)
            {
                stagedObject.LedLogic = ledLogicResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching LedLogic for advanced toggle programming model object {stagedObject.ObjectId} with datatype led logic type : Error details" +
                    $" : {ledLogicResult.ErrorMessage} ");
            }

            var useReverseLedLogicResult = reader.GetNotNullBoolValue("usereverseledlogic");
            if (useReverseLedLogicResult.Successful)
            {
                stagedObject.UseReverseLedLogic = useReverseLedLogicResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching UseReverseLedLogic for advanced toggle programming model object {stagedObject.ObjectId} with datatype bool : Error details" +
                    $" : {useReverseLedLogicResult.ErrorMessage} ");
            }

            // Read with a not-null accessor, so a null note counts as a failed field and will null
            // the whole result.
            var noteResult = reader.GetNotNullStringValue("note");
            if (noteResult.Successful)
            {
                stagedObject.Note = noteResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching Note for advanced toggle programming model object {stagedObject.ObjectId} with datatype string : Error details" +
                    $" : {noteResult.ErrorMessage} ");
            }

            var lightingControlTypeResult = LightingControlTypeReader.ReadNotNull(reader, "lightingcontroltype", diagnosticCollector);
            if (lightingControlTypeResult.Successful)
            {
                stagedObject.LightingControlType = lightingControlTypeResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching LightingControlType for advanced toggle programming model object {stagedObject.ObjectId} with datatype lighting control type : Error details" +
                    $" : {lightingControlTypeResult.ErrorMessage} ");
            }

            var allowDoubleTapResult = reader.GetNotNullBoolValue("allowdoubletap");
            if (allowDoubleTapResult.Successful)
            {
                stagedObject.AllowDoubleTap = allowDoubleTapResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching AllowDoubleTap for advanced toggle programming model object {stagedObject.ObjectId} with datatype bool : Error details" +
                    $" : {allowDoubleTapResult.ErrorMessage} ");
            }

            var heldButtonActionResult = HeldButtonActionTypeReader.ReadNotNull(reader, "heldbuttonaction", diagnosticCollector);
            if (heldButtonActionResult.Successful)
            {
                stagedObject.HeldButtonAction = heldButtonActionResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching HeldButtonAction for advanced toggle programming model object {stagedObject.ObjectId} with datatype held button action type : Error details" +
                    $" : {heldButtonActionResult.ErrorMessage} ");
            }

            // A failure here, such as a value out of range for a byte, adds one message line, and
            // that line alone makes the method return no object.
            var holdTimeResult = reader.GetNotNullByteValue("holdtime");
            if (holdTimeResult.Successful)
            {
                stagedObject.HoldTime = holdTimeResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching HoldTime for advanced toggle programming model object {stagedObject.ObjectId} with datatype uint8 : Error details" +
                    $" : {holdTimeResult.ErrorMessage} ");
            }

            var stopQedShadesIfMovingResult = reader.GetNotNullBoolValue("stopqedshadesifmoving");
            if (stopQedShadesIfMovingResult.Successful)
            {
                stagedObject.StopQedShadesIfMoving = stopQedShadesIfMovingResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching StopQedShadesIfMoving for advanced toggle programming model object {stagedObject.ObjectId} with datatype bool : Error details" +
                    $" : {stopQedShadesIfMovingResult.ErrorMessage} ");
            }

            var noLastButtonPressRaiseLowerResult = reader.GetNotNullBoolValue("nolastbuttonpressraiselower");
            if (noLastButtonPressRaiseLowerResult.Successful)
            {
                stagedObject.NoLastButtonPressRaiseLower = noLastButtonPressRaiseLowerResult.Value;
            }
            else
            {
                outputMessageBuilder.AppendLine($"Error in fetching NoLastButtonPressRaiseLower for advanced toggle programming model object {stagedObject.ObjectId} with datatype bool : Error details" +
                    $" : {noLastButtonPressRaiseLowerResult.ErrorMessage} ");
            }

            // Any appended line discards the object, whatever caused it. For example, if only
            // "holdtime" fails, the result is (null, "Error in fetching HoldTime ..."), while a
            // dangling preset id with every read succeeding returns the object and an empty
            // string.
            if (outputMessageBuilder.Length > 0)
            {
                stagedObject = null;
            }

            // The string is returned in both cases, so an empty string is how a caller recognises
            // a fully read record.
            return (stagedObject, outputMessageBuilder.ToString());
        }
    }

    /// <summary>
    /// Only identity and parent fields are included, which is enough to tell records apart in logs
    /// without dumping every setting.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
    }
}
