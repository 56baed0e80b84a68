/*
 * Builds a staged single-action programming object from one staged row, looked up by object id
 * through the data source, and checks its links to other staged rows.
 * ValidateAndCreateStagedObject reads the columns in a fixed order with typed getters, copying
 * each successful value onto a new instance and adding one line per failed field to a shared
 * StringBuilder. Link checks look up the referenced button and preset rows and report missing ones
 * to the diagnostic collector as non-recoverable errors, not in the text. At the end, any text in
 * the builder replaces the object with null, so the caller gets either the object with an empty
 * message or null with the collected messages.
 */
using System.Text;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    /// <summary>
    /// Staged form of one single-action programming record, filled only by
    /// ValidateAndCreateStagedObject and handed on as an IStagedObject.
    /// </summary>
    public class StagedSingleActionProgrammingModel : Belridor.PCDesigner.SystemSync.StagedDOGeneration.IStagedObject
    {
        /// <summary>
        /// Private, so only code inside this class can create an instance, and every instance comes
        /// through the validating factory below.
        /// </summary>
        private StagedSingleActionProgrammingModel()
        {
        }

        public uint ObjectId { get; set; }
        public string ExtendedObjectId { get; set; }
        /// <summary>
        /// Derived from ModificationType rather than stored, so it is true only when the caller
        /// passed Added to the factory.
        /// </summary>
        public bool IsNewObject => ModificationType == Belridor.PCDesigner.SystemSyncCommon.EntityModificationType.Create;
        /// <summary>
        /// The setter is private, so after creation only this class can change the modification
        /// type.
        /// </summary>
        public Belridor.PCDesigner.SystemSyncCommon.EntityModificationType ModificationType { get; private set; }
        /// <summary>
        /// The factory checks this id against the "button" staged table and treats zero as an
        /// invalid link.
        /// </summary>
        public uint ParentId { get; set; }
        /// <summary>
        /// Read as a required uint, but no lookup or range check is done on it here.
        /// </summary>
        public uint ParentType { get; set; }
        /// <summary>
        /// This and the two preset ids below are optional links; null or zero means no preset, and
        /// only other values are looked up in the "preset" table.
        /// </summary>
        public uint? PresetId { get; set; }
        public uint? DoubleTapPresetId { get; set; }
        public uint? HoldPresetId { get; set; }
        public Belridor.PCDesigner.StagedEnums.LedLogicType? LedLogic { get; set; }
        public bool UseReverseLedLogic { get; set; }
        public string Note { get; set; }
        public Belridor.PCDesigner.StagedEnums.LightingControlType? LightingControlType { get; set; }
        public bool AllowDoubleTap { get; set; }
        public Belridor.PCDesigner.StagedEnums.HeldButtonActionType? HeldButtonAction { get; set; }
        public uint? HoldTime { get; set; }
        public bool StopQedShadesIfMoving { get; set; }
        public bool NoLastButtonPressRaiseLower { get; set; }

        /// <summary>
        /// Returns the uint ParentId widened to a nullable, so this class never returns null here.
        /// </summary>
        public uint? GetParentId()
        {
            return this.ParentId;
        }

        /// <summary>
        /// Returns (object, "") when every field reads cleanly, or (null, messages) when any field
        /// fails. Link problems go only to diagnosticCollector and do not on their own null the
        /// result.
        /// </summary>
        public static (StagedSingleActionProgrammingModel, string) ValidateAndCreateStagedObject(uint objectId, Belridor.PCDesigner.SystemSyncCommon.EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
        {
            // Shared by every field step below; its length at the end alone decides whether the
            // object is returned.
            StringBuilder errorMessageBuilder = new StringBuilder();

            // The row for this object is fetched by table name and id, and the reader is disposed
            // when the using block ends.
            using (var dataReader = dataSource.GetStagedObjectDataReaderFor("singleactionprogrammingmodel", objectId, diagnosticCollector))
            {
                // A missing row adds a message here, and that message alone makes the final result
                // null.
                if (!dataReader.Read())
                {
                    errorMessageBuilder.AppendLine($"Record not found for singleactionprogrammingmodel object {objectId}");
                }

                /* Create a new instance of StagedSingleActionProgrammingModel and assign modificationType */
                var stagedObject = new StagedSingleActionProgrammingModel();
                // The modification type comes from the caller, not from the row.
                stagedObject.ModificationType = modificationType;

                // The NotNull getters report a failure for a null column, which becomes a text
                // error below instead of a default value.
                var objectIdResult = dataReader.GetNotNullUintValue("objectid");
                if (objectIdResult.Successful)
                {
                    stagedObject.ObjectId = objectIdResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ObjectId for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
                }
                var extendedObjectIdResult = dataReader.GetNotNullStringValue("extendedobjectid");
                if (extendedObjectIdResult.Successful)
                {
                    stagedObject.ExtendedObjectId = extendedObjectIdResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ExtendedObjectId for single action programming model object {stagedObject.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
                }
                // The parent is required; a failure to read it adds a text error and skips both
                // link checks.
                var parentIdResult = dataReader.GetNotNullUintValue("parentid");
                if (parentIdResult.Successful)
                {
                    stagedObject.ParentId = parentIdResult.Value;

                    // For example, parentid 0 sends InvalidRelationshipError(objectId, 0) to the
                    // collector with no lookup. If the other fields read cleanly, the object is
                    // still returned.
                    var parentId = stagedObject.ParentId;
                    // check relation is not zero
                    if (parentId==0)
                    {
                        diagnosticCollector.AddNonRecoverableError((INonRecoverableError)new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                    }
                    // check relation is valid
                    else
                    {
                    // A second staged lookup, this time in the "button" table. A failed Read means
                    // no such button row, which is reported as a broken link.
                    using var parentObjReader = dataSource.GetStagedObjectDataReaderFor("button", parentId, diagnosticCollector);
                    if (!parentObjReader.Read())
                    {
                            diagnosticCollector.AddNonRecoverableError((INonRecoverableError)new InvalidRelationshipError(stagedObject.ObjectId, parentId));
                        }

                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ParentId for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
                }
                var parentTypeResult = dataReader.GetNotNullUintValue("parenttype");
                if (parentTypeResult.Successful)
                {
                    stagedObject.ParentType = parentTypeResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ParentType for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
                }
                // Uses the getter without NotNull, so the column may hold no value, and a failure
                // here is a read error, not a missing link.
                var presetIdResult = dataReader.GetUintValue("refpresetid");
                if (presetIdResult.Successful)
                {
                    stagedObject.PresetId = presetIdResult.Value;

                    // For example, refpresetid 0 stores PresetId as 0 and skips the lookup, while
                    // 42 triggers a "preset" lookup for 42 and an error if no row is read.
                    var presetId = stagedObject.PresetId;
                    // check relation is valid
                    if (presetId.HasValue && presetId.Value != 0)
                    {
                    using var presetObjReader = dataSource.GetStagedObjectDataReaderFor("preset", presetId.Value, diagnosticCollector);
                    if (!presetObjReader.Read())
                    {
                            // The error carries only this object's id and the preset id, not which
                            // of the three preset columns held it.
                            diagnosticCollector.AddNonRecoverableError((INonRecoverableError)new InvalidRelationshipError(stagedObject.ObjectId, presetId.Value));
                        }

                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching PresetId for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {presetIdResult.ErrorMessage} ");
                }
                // Same rule as PresetId, checked on its own against the same "preset" table.
                var doubleTapPresetIdResult = dataReader.GetUintValue("refdoubletappresetid");
                if (doubleTapPresetIdResult.Successful)
                {
                    stagedObject.DoubleTapPresetId = doubleTapPresetIdResult.Value;

                    var doubleTapPresetId = stagedObject.DoubleTapPresetId;
                    // check relation is valid
                    if (doubleTapPresetId.HasValue && doubleTapPresetId.Value != 0)
                    {
                    using var doubleTapPresetObjReader = dataSource.GetStagedObjectDataReaderFor("preset", doubleTapPresetId.Value, diagnosticCollector);
                    if (!doubleTapPresetObjReader.Read())
                    {
                            diagnosticCollector.AddNonRecoverableError((INonRecoverableError)new InvalidRelationshipError(stagedObject.ObjectId, doubleTapPresetId.Value));
                        }

                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching DoubleTapPresetId for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {doubleTapPresetIdResult.ErrorMessage} ");
                }
                // Same rule again for the hold preset; all three preset columns may point at the
                // same preset or at different ones.
                var holdPresetIdResult = dataReader.GetUintValue("refholdpresetid");
                if (holdPresetIdResult.Successful)
                {
                    stagedObject.HoldPresetId = holdPresetIdResult.Value;

                    var holdPresetId = stagedObject.HoldPresetId;
                    // check relation is valid
                    if (holdPresetId.HasValue && holdPresetId.Value != 0)
                    {
                    using var holdPresetObjReader = dataSource.GetStagedObjectDataReaderFor("preset", holdPresetId.Value, diagnosticCollector);
                    if (!holdPresetObjReader.Read())
                    {
                            diagnosticCollector.AddNonRecoverableError((INonRecoverableError)new InvalidRelationshipError(stagedObject.ObjectId, holdPresetId.Value));
                        }

                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching HoldPresetId for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {holdPresetIdResult.ErrorMessage} ");
                }
                // Enum columns go through dedicated readers that also receive the collector; a
                // failed result still ends up as text and nulls the object.
                var ledLogicResult = LedLogicTypeReader.Read(dataReader, "ledlogic", diagnosticCollector);
                if (ledLogicResult.Successful)
                {
                    stagedObject.LedLogic = ledLogicResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching LedLogic for single action programming model object {stagedObject.ObjectId} with datatype led logic type : Error details : {ledLogicResult.ErrorMessage} ");
                }
                // Required bool; a null column fails instead of defaulting to false.
                var useReverseLedLogicResult = dataReader.GetNotNullBoolValue("usereverseledlogic");
                if (useReverseLedLogicResult.Successful)
                {
                    stagedObject.UseReverseLedLogic = useReverseLedLogicResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching UseReverseLedLogic for single action programming model object {stagedObject.ObjectId} with datatype bool : Error details : {useReverseLedLogicResult.ErrorMessage} ");
                }
                // Read with the getter without NotNull, unlike ExtendedObjectId, which must be
                // present.
                var noteResult = dataReader.GetStringValue("note");
                if (noteResult.Successful)
                {
                    stagedObject.Note = noteResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching Note for single action programming model object {stagedObject.ObjectId} with datatype string : Error details : {noteResult.ErrorMessage} ");
                }
                // Stored as a nullable enum, like LedLogic and HeldButtonAction.
                var lightingControlTypeResult = LightingControlTypeReader.Read(dataReader, "lightingcontroltype", diagnosticCollector);
                if (lightingControlTypeResult.Successful)
                {
                    stagedObject.LightingControlType = lightingControlTypeResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching LightingControlType for single action programming model object {stagedObject.ObjectId} with datatype lighting control type : Error details : {lightingControlTypeResult.ErrorMessage} ");
                }
                // Required bool, like the other flags read with GetNotNullBoolValue.
                var allowDoubleTapResult = dataReader.GetNotNullBoolValue("allowdoubletap");
                if (allowDoubleTapResult.Successful)
                {
                    stagedObject.AllowDoubleTap = allowDoubleTapResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching AllowDoubleTap for single action programming model object {stagedObject.ObjectId} with datatype bool : Error details : {allowDoubleTapResult.ErrorMessage} ");
                }
                // Read on its own; no check ties it to HoldTime or HoldPresetId.
                var heldButtonActionResult = HeldButtonActionTypeReader.Read(dataReader, "heldbuttonaction", diagnosticCollector);
                if (heldButtonActionResult.Successful)
                {
                    stagedObject.HeldButtonAction = heldButtonActionResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching HeldButtonAction for single action programming model object {stagedObject.ObjectId} with datatype held button action type : Error details : {heldButtonActionResult.ErrorMessage} ");
                }
                // Optional uint with no range or unit check here.
                var holdTimeResult = dataReader.GetUintValue("holdtime");
                if (holdTimeResult.Successful)
                {
                    stagedObject.HoldTime = holdTimeResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching HoldTime for single action programming model object {stagedObject.ObjectId} with datatype uint32 : Error details : {holdTimeResult.ErrorMessage} ");
                }
                var stopQedShadesIfMovingResult = dataReader.GetNotNullBoolValue("stopqedshadesifmoving");
                if (stopQedShadesIfMovingResult.Successful)
                {
                    stagedObject.StopQedShadesIfMoving = stopQedShadesIfMovingResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching StopQedShadesIfMoving for single action programming model object {stagedObject.ObjectId} with datatype bool : Error details : {stopQedShadesIfMovingResult.ErrorMessage} ");
                }
                // Last field read; after this the builder holds every failure from the whole row.
                var noLastButtonPressRaiseLowerResult = dataReader.GetNotNullBoolValue("nolastbuttonpressraiselower");
                if (noLastButtonPressRaiseLowerResult.Successful)
                {
                    stagedObject.NoLastButtonPressRaiseLower = noLastButtonPressRaiseLowerResult.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching NoLastButtonPressRaiseLower for single action programming model object {stagedObject.ObjectId} with datatype bool : Error details : {noLastButtonPressRaiseLowerResult.ErrorMessage} ");
                }
                // Any field failure at all, including a missing row, throws away the partly filled
                // object, so callers never get one with unset fields from a failed read.
                if (errorMessageBuilder.Length > 0)
                {
                    stagedObject = null;
                }

                // The message is an empty string on success and the newline-separated field errors
                // otherwise.
                return (stagedObject, errorMessageBuilder.ToString());
            }
        }

        /// <summary>
        /// Shows only the identity and parent fields, not the action settings.
        /// </summary>
        public override string ToString()
        {
            return
                $"StagedObject Id: {this.ObjectId}, StagedObject ParentId: {this.ParentId}, StagedObject ParentType: {this.ParentType}";
        }
    }
}
