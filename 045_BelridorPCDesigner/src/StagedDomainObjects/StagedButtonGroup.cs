/*
 * Reads one staged button group record by id, copies each column into a new StagedButtonGroup, and
 * checks that its parent and comm-master links point to existing control station device records. A
 * failed field read is added as a line to a StringBuilder. A broken link is sent to the diagnostic
 * collector as a non-recoverable error and does not block the result. If any line was added, the
 * caller gets a null object and the joined text; otherwise it gets the filled object and an empty
 * string. The data source must be able to open readers for both the buttongroup and
 * controlstationdevice tables.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using System.Text;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    public class StagedButtonGroup : IStagedObject
    {
        /// <summary>
        /// Private so that every instance is built by ValidateAndCreateStagedObject, which is also
        /// the only place ModificationType gets set.
        /// </summary>
        private StagedButtonGroup() { }

        public uint ObjectId { get; set; }

        public string ExtendedObjectId { get; set; }


        /// <summary>
        /// True only for Add; every other modification type yields false.
        /// </summary>
        public bool IsNewObject => ModificationType == EntityModificationType.Create;

        /// <summary>
        /// Set once by the factory from its argument; the private setter stops code outside the
        /// class from changing it afterwards.
        /// </summary>
        public EntityModificationType ModificationType { get; private set; }

        /// <summary>
        /// Always read from a non-null column. A value of 0 is stored as read but reported as an
        /// invalid relationship.
        /// </summary>
        public uint ParentId { get; set; }

        public uint ParentType { get; set; }

        /// <summary>
        /// Null or 0 means there is no comm-master link and skips the existence check; any other
        /// value must match a controlstationdevice record.
        /// </summary>
        public uint? CommMasterDeviceId { get; set; }

        public int? SortOrder { get; set; }

        public ushort? DeviceComponentNumber { get; set; }

        public ushort? CommMasterComponentNumber { get; set; }

        public uint? ButtonGroupInfoId { get; set; }

        public string Note { get; set; }

        public ButtonGroupProgrammingType? ButtonGroupProgrammingType { get; set; }

        public ButtonGroupType? GroupType { get; set; }

        public uint ButtonGroupNumber { get; set; }

        public LastButtonPressRaiseLowerType? LastButtonPressRl { get; set; }

        public LastButtonPressRaiseLowerEventType? AllowRaiseLowerEvent { get; set; }

        /// <summary>
        /// Copied from the record's isvalid column; this class does not compute it.
        /// </summary>
        public bool IsValid { get; set; }

        public ButtonGroupObjectType? ButtonGroupObjectTypeProcessor { get; set; }

        public ButtonGroupEngravingKitType? ButtonGroupEngravingKitId { get; set; }

        /// <summary>
        /// Never returns null, because ParentId is a plain uint; a parent id of 0 comes back as 0.
        /// </summary>
        public uint? GetParentId() => ParentId;


        /// <summary>
        /// Reads the fields in a fixed order and carries on after each failure, so one call reports
        /// every bad column at once. Returns (object, empty string) on success, or (null, text)
        /// where the text has one line per failed read. Relationship problems go only to
        /// diagnosticCollector, so a button group with a missing parent can still come back
        /// non-null. Callers must check the collector as well as the string.
        /// </summary>
        public static (StagedButtonGroup, string) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
        {

            StringBuilder errorMessageBuilder = new StringBuilder();

            // The using block disposes this reader only after the tuple is built, so every field
            // read has to happen inside it.
            using (var reader = dataSource.GetStagedObjectDataReaderFor("buttongroup", objectId, diagnosticCollector))
            {

                // A missing row does not stop the method. The field reads below still run, and any
                // failures they report add more lines after this one; the result is a null object
                // either way.
                if (!reader.Read())
                    errorMessageBuilder.AppendLine("Record not found for buttongroup object " + objectId);

                // Created before the checks so that each error message can quote the ObjectId read
                // so far. If objectid itself fails, the later messages show 0.
                StagedButtonGroup retObj = new StagedButtonGroup();

                retObj.ModificationType = modificationType;
                // Read first because every later error message and every InvalidRelationshipError
                // uses retObj.ObjectId.
                var objectIdOrError = reader.GetNotNullUintValue("objectid");
                if (objectIdOrError.Successful)
                {
                    retObj.ObjectId = objectIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ObjectId for button group object {retObj.ObjectId} with datatype uint32 : Error details : {objectIdOrError.ErrorMessage} ");
                }

                var extendedObjectIdOrError = reader.GetNotNullStringValue("extendedobjectid");
                if (extendedObjectIdOrError.Successful)
                {
                    retObj.ExtendedObjectId = extendedObjectIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ExtendedObjectId for button group object {retObj.ObjectId} with datatype string : Error details : {extendedObjectIdOrError.ErrorMessage} ");
                }

                var parentIdOrError = reader.GetNotNullUintValue("parentid");
                if (parentIdOrError.Successful)
                {
                    retObj.ParentId = parentIdOrError.Value;
                    var fkparentId = retObj.ParentId;
                    // An id of 0 cannot name any record, so it is reported at once without
                    // querying the data source.
                    if (fkparentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(retObj.ObjectId, fkparentId));
                    }
                    else
                    {
                        var id = fkparentId;
                        // Only controlstationdevice records may be a button group's parent. The
                        // loop stops at the first table in this list that has a matching row.
                        string[] referencedObjects = new string[] { "controlstationdevice" };
                        bool parentExists = false;
                        foreach (var referencedObject in referencedObjects)
                        {
                            // Each lookup opens and disposes its own reader. A successful Read
                            // means a row with that id exists; for example, parentid 42 passes
                            // only if controlstationdevice row 42 is found.
                            using (var fkreader = dataSource.GetStagedObjectDataReaderFor(referencedObject, id, diagnosticCollector))
                            {
                                if (fkreader.Read())
                                {
                                    parentExists = true;
                                    break;
                                }
                            }
                        }
                        // Reported to the collector rather than the error text, so this alone does
                        // not null the returned object.
                        if (!parentExists)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(retObj.ObjectId, id));
                        }
                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ParentId for button group object {retObj.ObjectId} with datatype uint32 : Error details : {parentIdOrError.ErrorMessage} ");
                }

                var parentTypeOrError = reader.GetNotNullUintValue("parenttype");
                if (parentTypeOrError.Successful)
                {
                    retObj.ParentType = parentTypeOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ParentType for button group object {retObj.ObjectId} with datatype uint32 : Error details : {parentTypeOrError.ErrorMessage} ");
                }

                // Unlike ParentId, this link is optional: the property is nullable, and the check
                // below runs only for a non-null, non-zero id.
                var commMasterDeviceIdOrError = reader.GetUintValue("commmasterdeviceid");
                if (commMasterDeviceIdOrError.Successful)
                {
                    retObj.CommMasterDeviceId = commMasterDeviceIdOrError.Value;
                    var fkcommMasterDeviceId = retObj.CommMasterDeviceId;
                    // For example, null or 0 skips the lookup, while 17 requires
                    // controlstationdevice row 17 to exist.
                    if (fkcommMasterDeviceId is not null && fkcommMasterDeviceId != 0)
                    {
                        var id = fkcommMasterDeviceId.Value;
                        string[] referencedObjects = new string[] { "controlstationdevice" };
                        bool parentExists = false;
                        foreach (var referencedObject in referencedObjects)
                        {
                            using (var fkreader = dataSource.GetStagedObjectDataReaderFor(referencedObject, id, diagnosticCollector))
                            {
                                if (fkreader.Read())
                                {
                                    parentExists = true;
                                    break;
                                }
                            }
                        }
                        if (!parentExists)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(retObj.ObjectId, id));
                        }
                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching CommMasterDeviceId for button group object {retObj.ObjectId} with datatype uint32 : Error details : {commMasterDeviceIdOrError.ErrorMessage} ");
                }

                // The remaining columns are copied without cross-checks; a failed read only adds
                // its own line to the error text.
                var sortOrderOrError = reader.GetIntValue("sortorder");
                if (sortOrderOrError.Successful)
                {
                    retObj.SortOrder = sortOrderOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching SortOrder for button group object {retObj.ObjectId} with datatype int32 : Error details : {sortOrderOrError.ErrorMessage} ");
                }

                var deviceComponentNumberOrError = reader.GetUshortValue("devicecomponentnumber");
                if (deviceComponentNumberOrError.Successful)
                {
                    retObj.DeviceComponentNumber = deviceComponentNumberOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching DeviceComponentNumber for button group object {retObj.ObjectId} with datatype uint16 : Error details : {deviceComponentNumberOrError.ErrorMessage} ");
                }

                var commMasterComponentNumberOrError = reader.GetUshortValue("commmastercomponentnumber");
                if (commMasterComponentNumberOrError.Successful)
                {
                    retObj.CommMasterComponentNumber = commMasterComponentNumberOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching CommMasterComponentNumber for button group object {retObj.ObjectId} with datatype uint16 : Error details : {commMasterComponentNumberOrError.ErrorMessage} ");
                }

                var buttonGroupInfoIdOrError = reader.GetUintValue("buttongroupinfoid");
                if (buttonGroupInfoIdOrError.Successful)
                {
                    retObj.ButtonGroupInfoId = buttonGroupInfoIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ButtonGroupInfoId for button group object {retObj.ObjectId} with datatype uint32 : Error details : {buttonGroupInfoIdOrError.ErrorMessage} ");
                }

                var noteOrError = reader.GetStringValue("note");
                if (noteOrError.Successful)
                {
                    retObj.Note = noteOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching Note for button group object {retObj.ObjectId} with datatype string : Error details : {noteOrError.ErrorMessage} ");
                }

                // Enum-typed columns go through dedicated readers that are also given the
                // diagnostic collector. Only their Successful flag decides whether a line is added
                // here.
                var buttonGroupProgrammingTypeOrError = ButtonGroupProgrammingTypeReader.Read(reader, "buttongroupprogrammingtype", diagnosticCollector);
                if (buttonGroupProgrammingTypeOrError.Successful)
                {
                    retObj.ButtonGroupProgrammingType = buttonGroupProgrammingTypeOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ButtonGroupProgrammingType for button group object {retObj.ObjectId} with datatype button group programming type : Error details : {buttonGroupProgrammingTypeOrError.ErrorMessage} ");
                }

                var groupTypeOrError = ButtonGroupTypeReader.Read(reader, "grouptype", diagnosticCollector);
                if (groupTypeOrError.Successful)
                {
                    retObj.GroupType = groupTypeOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching GroupType for button group object {retObj.ObjectId} with datatype button group type : Error details : {groupTypeOrError.ErrorMessage} ");
                }

                // Read with the non-null reader because the property is a plain uint rather than a
                // nullable one.
                var buttonGroupNumberOrError = reader.GetNotNullUintValue("buttongroupnumber");
                if (buttonGroupNumberOrError.Successful)
                {
                    retObj.ButtonGroupNumber = buttonGroupNumberOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ButtonGroupNumber for button group object {retObj.ObjectId} with datatype uint32 : Error details : {buttonGroupNumberOrError.ErrorMessage} ");
                }

                var lastButtonPressRlOrError = LastButtonPressRaiseLowerTypeReader.Read(reader, "lastbuttonpressrl", diagnosticCollector);
                if (lastButtonPressRlOrError.Successful)
                {
                    retObj.LastButtonPressRl = lastButtonPressRlOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching LastButtonPressRl for button group object {retObj.ObjectId} with datatype last button press raise lower type : Error details : {lastButtonPressRlOrError.ErrorMessage} ");
                }

                var allowRaiseLowerEventOrError = LastButtonPressRaiseLowerEventTypeReader.Read(reader, "allowraiselowerevent", diagnosticCollector);
                if (allowRaiseLowerEventOrError.Successful)
                {
                    retObj.AllowRaiseLowerEvent = allowRaiseLowerEventOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching AllowRaiseLowerEvent for button group object {retObj.ObjectId} with datatype last button press raise lower event type : Error details : {allowRaiseLowerEventOrError.ErrorMessage} ");
                }

                // Non-null read, because the property is a plain bool with no null state.
                var isValidOrError = reader.GetNotNullBoolValue("isvalid");
                if (isValidOrError.Successful)
                {
                    retObj.IsValid = isValidOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching IsValid for button group object {retObj.ObjectId} with datatype bool : Error details : {isValidOrError.ErrorMessage} ");
                }

                var buttonGroupObjectTypeOrError = ButtonGroupObjectTypeReader.Read(reader, "buttongroupobjecttypeprocessor", diagnosticCollector);
                if (buttonGroupObjectTypeOrError.Successful)
                {
                    retObj.ButtonGroupObjectTypeProcessor = buttonGroupObjectTypeOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ButtonGroupObjectTypeProcessor for button group object {retObj.ObjectId} with datatype button group object type : Error details : {buttonGroupObjectTypeOrError.ErrorMessage} ");
                }

                var buttonGroupEngravingKitIdOrError = ButtonGroupEngravingKitTypeReader.Read(reader, "buttongroupengravingkitid", diagnosticCollector);
                if (buttonGroupEngravingKitIdOrError.Successful)
                {
                    retObj.ButtonGroupEngravingKitId = buttonGroupEngravingKitIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ButtonGroupEngravingKitId for button group object {retObj.ObjectId} with datatype button group engraving kit type : Error details : {buttonGroupEngravingKitIdOrError.ErrorMessage} ");
                }

                // Any added line, including the record-not-found line, discards the partly filled
                // object, so callers never receive one with unread fields.
                if (errorMessageBuilder.Length > 0)
                    retObj = null;

                // The error string is empty exactly when the returned object is non-null.
                return (retObj, errorMessageBuilder.ToString());
            }

        }

        /// <summary>
        /// Shows only identity and parent data. For example, ObjectId 5 under parent 42 of type 3
        /// prints just those three numbers.
        /// </summary>
        public override string ToString()
        {
            return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
        }
    }
}
