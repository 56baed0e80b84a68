/*
 * Builds one staged switch leg from a single "switchleg" row in the sync data source and returns
 * it with any read errors. ValidateAndCreateStagedObject opens a reader for the object id, then
 * reads each column in turn into a fresh instance, using the required-column reader methods for
 * non-nullable properties and the plain ones for nullable properties. Column read failures are
 * collected as text lines, and any such line makes the method return a null object. Broken parent,
 * zone and controller references and non-conforming names are reported to the diagnostic collector
 * instead, so they never stop the object from being returned.
 */
namespace Belridor.PCDesigner.StagedDomainObjects
{
    using Belridor.PCDesigner.StagedEnums;
    using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
    using Belridor.PCDesigner.SystemSyncCommon;

    using System.Collections.Immutable;
    using System.Text;

    using Belridor.PCDesigner.SourceGeneratorDataReader;

    /// <summary>
    /// One staged switch leg row. Its values come only from ValidateAndCreateStagedObject, and
    /// ToString reports its identity and parent link.
    /// </summary>
    public class StagedSwitchLeg : IStagedObject
    {
        /// <summary>
        /// Private, so instances can only come from ValidateAndCreateStagedObject, which fills
        /// every property from the staged row.
        /// </summary>
        private StagedSwitchLeg()
        {
        }

        public uint ObjectId { get; set; }

        public string? ExtendedObjectId { get; set; }

        /// <summary>
        /// Derived from ModificationType rather than stored, so the two cannot disagree; it is true
        /// only for EntityModificationType.Create.
        /// </summary>
        public bool IsNewObject => this.ModificationType == EntityModificationType.Create;

        /// <summary>
        /// Set once by the factory from the caller's argument, not from any column of the row.
        /// </summary>
        public EntityModificationType ModificationType { get; private set; }

        /// <summary>
        /// Filled from the required "parentid" column. The factory reports a zero value, or a value
        /// with no matching "area" row, to the diagnostic collector, but still keeps the value
        /// here.
        /// </summary>
        public uint ParentId { get; set; }

        public uint ParentType { get; set; }

        /// <summary>
        /// Nullable because "refzoneid" is read with the nullable reader. Null and zero both pass
        /// the zone existence check.
        /// </summary>
        public uint? ZoneId { get; set; }

        /// <summary>
        /// Read from "controllerid". A non-zero value is checked against the "switchlegcontroller"
        /// table rather than a general controller table.
        /// </summary>
        public uint? ControllerId { get; set; }

        public uint? BallastInterfaceId { get; set; }

        public uint? IntegrationId { get; set; }

        public string? Name { get; set; }

        public uint? OutputNumberOnLink { get; set; }

        public uint? AbsoluteMaximumLevel { get; set; }

        public uint? AbsoluteMinimumLevel { get; set; }

        public uint? BurnInTime { get; set; }

        public uint? ElectronicBypassLevel { get; set; }

        public uint? HighEnd { get; set; }

        public uint? InrushDelay { get; set; }

        public uint? LampRunHoursThreshold { get; set; }

        public uint? LowEnd { get; set; }

        public uint? ManualOverrideLevel { get; set; }

        /// <summary>
        /// Read from a required column, so it is always a plain bool. Afci, by contrast, keeps a
        /// null when its column allows one.
        /// </summary>
        public bool IsNightLight { get; set; }

        public EmergencyModeType? EmergencyModeType { get; set; }

        public uint? EmergencyLevel { get; set; }

        public uint? NightlightLevel { get; set; }

        public LoadType? LoadType { get; set; }

        /// <summary>
        /// Uses the same LoadType enum and the same helper reader as LoadType, but comes from the
        /// separate "procloadtype" column.
        /// </summary>
        public LoadType? ProcLoadType { get; set; }

        public string? ControllableOutputNumber { get; set; }

        public string? Feed { get; set; }

        public bool? Afci { get; set; }

        public uint? LifeExpectancy { get; set; }

        public uint? EndOfLifeWarningTime { get; set; }

        public bool IsTuningSettingsSupported { get; set; }

        /// <summary>
        /// Returns ParentId widened to a nullable uint, so the result here is never null. An unset
        /// or zero parent gives 0.
        /// </summary>
        public uint? GetParentId()
        {
            return this.ParentId;
        }

        /// <summary>
        /// Returns (object, text). On success the object is populated and no error lines were
        /// written; otherwise the object is null and the text holds one line per failed read.
        /// Relationship errors and name warnings go only to diagnosticCollector, so the caller must
        /// check both the tuple and the collector.
        /// </summary>
        public static (StagedSwitchLeg? stagedObject, string errorText) ValidateAndCreateStagedObject(
            uint objectId,
            EntityModificationType modificationType,
            IProcessorDataSyncSource dataSource,
            IDiagnosticCollector diagnosticCollector)
        {
            // Accumulates one line per failed column read. The final null decision depends only on
            // whether anything was appended here.
            StringBuilder errorText = new();
            // The row reader is disposed when this block ends, after every column has been read.
            // All the field reads below assume it is positioned on the row.
            using (IStagedObjectDataReader reader = dataSource.GetStagedObjectDataReaderFor("switchleg", objectId, diagnosticCollector))
            {
                // A missing row does not return early. The field reads below still run against the
                // reader, but this line alone already guarantees a null result at the end.
                if (!reader.Read())
                {
                    errorText.AppendLine("Record not found for switchleg object " + objectId);
                }

                // Created before any column is read, so error messages can use
                // stagedObject.ObjectId. That id is still 0 until "objectid" has been read
                // successfully.
                var stagedObject = new StagedSwitchLeg();
                stagedObject.ModificationType = modificationType;

                // Read first so that every later error message and diagnostic carries the real id.
                // If this read fails, all messages show id 0, including this failure's own
                // message.
                DataResult<uint> objectIdVar = reader.GetNotNullUintValue("objectid");
                if (objectIdVar.Successful)
                {
                    stagedObject.ObjectId = objectIdVar.Value;
                }
                else
                {
                    // ObjectId is still the default 0 here, because the read just failed. An
                    // objectid failure always reports "switch leg object 0".
                    errorText.AppendLine($"Error in fetching ObjectId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {objectIdVar.ErrorMessage} ");
                }

                DataResult<string> extendedObjectId = reader.GetNotNullStringValue("extendedobjectid");
                if (extendedObjectId.Successful)
                {
                    stagedObject.ExtendedObjectId = extendedObjectId.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ExtendedObjectId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"string : Error details : {extendedObjectId.ErrorMessage} ");
                }

                // The parent read comes before ParentType and the other fields. A failure here
                // only adds an error line and skips the relationship check.
                var parentIdVar = reader.GetNotNullUintValue("parentid");
                if (parentIdVar.Successful)
                {
                    stagedObject.ParentId = parentIdVar.Value;

                    // Check constraint for ParentId
                    // ParentId cannot be zero
                    var parentIdValue = stagedObject.ParentId;
                    // Example: parentid 0 records InvalidRelationshipError(ObjectId, 0) in the
                    // collector. The object is still returned if every column read succeeded.
                    if (parentIdValue == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentIdValue));
                    }

#pragma warning disable S2583 // Conditionally executed code should be reachable
                    else
                    {
                        // ParentId is a non-nullable uint, so this pattern always matches for any
                        // non-zero value, and the existence lookup below always runs.
                        if (parentIdValue is uint parentIdCheck)
                        {
                            // The candidate parent tables. A parent id is valid if any one of
                            // these tables has a row for it, and the loop stops at the first table
                            // with a match.
                            string[] tableNames = new string[]
                            {
                                                "area",
                                               };
                            bool tableContainsData = false;
                            foreach (var tableName in tableNames)
                            {
                                // Asks the data source for a reader keyed by the parent id in the
                                // named table. A successful Read means that a row with that id
                                // exists.
                                using var dataReader = dataSource.GetStagedObjectDataReaderFor(tableName, parentIdCheck, diagnosticCollector);
                                if (dataReader.Read())
                                {
                                    tableContainsData = true;
                                    break;
                                }
                            }

                            // Example: parentid 42 with no "area" row for 42 records
                            // InvalidRelationshipError(ObjectId, 42). No error text line is added,
                            // so this does not null the result.
                            if (!tableContainsData)
                            {
                                diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, parentIdCheck));
                            }
                        }
                    }
#pragma warning restore S2583 // Conditionally executed code should be reachable
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ParentId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {parentIdVar.ErrorMessage} ");
                }

                var parentType = reader.GetNotNullUintValue("parenttype");
                if (parentType.Successful)
                {
                    stagedObject.ParentType = parentType.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ParentType for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {parentType.ErrorMessage} ");
                }

                // Nullable read, so a null column is a successful result with a null Value. Only a
                // read failure adds an error line.
                var zoneIdVar = reader.GetUintValue("refzoneid");
                if (zoneIdVar.Successful)
                {
                    stagedObject.ZoneId = zoneIdVar.Value;

                    // Check constraint for ZoneId
                    // A missing or zero ZoneId is allowed; any other value must refer to an existing zone
                    var zoneIdValue = stagedObject.ZoneId;
                    // Both conditions are needed: the pattern filters out null, and the comparison
                    // lets zero through unchecked. Example: refzoneid 5 triggers a "zone" lookup
                    // for id 5.
                    if (zoneIdValue is uint zoneIdCheck && zoneIdCheck != 0)
                    {
                        string[] tableNames = new string[]
                        {
                                            "zone",
                                           };
                        bool tableContainsData = false;
                        foreach (var tableName in tableNames)
                        {
                            // Same existence test as the parent check, keyed by the zone id. A
                            // missing row records InvalidRelationshipError(ObjectId, zoneId) in
                            // the collector.
                            using var dataReader = dataSource.GetStagedObjectDataReaderFor(tableName, zoneIdCheck, diagnosticCollector);
                            if (dataReader.Read())
                            {
                                tableContainsData = true;
                                break;
                            }
                        }

                        if (!tableContainsData)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, zoneIdCheck));
                        }
                    }
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ZoneId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {zoneIdVar.ErrorMessage} ");
                }

                // Follows the same nullable pattern as the zone. Only a non-zero controller id is
                // looked up.
                var controllerIdVar = reader.GetUintValue("controllerid");
                if (controllerIdVar.Successful)
                {
                    stagedObject.ControllerId = controllerIdVar.Value;

                    // Check constraint for ControllerId
                    // A missing or zero ControllerId is allowed; any other value must refer to an existing controller
                    var controllerIdValue = stagedObject.ControllerId;
                    // Example: controllerid 0 or null skips the lookup, while controllerid 9
                    // requires a "switchlegcontroller" row with id 9.
                    if (controllerIdValue is uint controllerIdCheck && controllerIdCheck != 0)
                    {
                        string[] tableNames = new string[]
                        {
                                            "switchlegcontroller",
                                           };
                        bool tableContainsData = false;
                        foreach (var tableName in tableNames)
                        {
                            // Opens a reader on the "switchlegcontroller" table for the id. A
                            // failed Read leaves tableContainsData false and produces the
                            // relationship error below.
                            using var dataReader = dataSource.GetStagedObjectDataReaderFor(tableName, controllerIdCheck, diagnosticCollector);
                            if (dataReader.Read())
                            {
                                tableContainsData = true;
                                break;
                            }
                        }

                        if (!tableContainsData)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, controllerIdCheck));
                        }
                    }
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ControllerId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {controllerIdVar.ErrorMessage} ");
                }

                // BallastInterfaceId and IntegrationId are copied without any existence check,
                // unlike ZoneId and ControllerId.
                var ballastInterfaceIdVar = reader.GetUintValue("ballastinterfaceid");
                if (ballastInterfaceIdVar.Successful)
                {
                    stagedObject.BallastInterfaceId = ballastInterfaceIdVar.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching BallastInterfaceId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {ballastInterfaceIdVar.ErrorMessage} ");
                }

                var integrationIdVar = reader.GetUintValue("integrationid");
                if (integrationIdVar.Successful)
                {
                    stagedObject.IntegrationId = integrationIdVar.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching IntegrationId for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {integrationIdVar.ErrorMessage} ");
                }

                // Nullable string read. The name check below runs on whatever value is returned,
                // including null.
                var nameVar = reader.GetStringValue("name");
                if (nameVar.Successful)
                {
                    var nameValue = nameVar.Value;
                    // A non-conforming name only adds a warning to the collector. It never adds
                    // error text, so it cannot make the result null.
                    if (!CodeGenValidatorUtils.IsValidNameAsPerADR(nameValue))
                    {
                        diagnosticCollector.AddWarning(new NameDoesNotConformToAdrWarning(stagedObject.ObjectId, nameValue));
                    }

                    // The name is stored whether or not it passed the conformance check.
                    stagedObject.Name = nameVar.Value;
                }
                else
                {
                    // The datatype label in this message is "name", not "string", even though the
                    // property is a string.
                    errorText.AppendLine($"Error in fetching Name for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"name : Error details : {nameVar.ErrorMessage} ");
                }

                var outputNumberOnLink = reader.GetUintValue("outputnumberonlink");
                if (outputNumberOnLink.Successful)
                {
                    stagedObject.OutputNumberOnLink = outputNumberOnLink.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching OutputNumberOnLink for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {outputNumberOnLink.ErrorMessage} ");
                }

                var absoluteMaximumLevel = reader.GetUintValue("absolutemaximumlevel");
                if (absoluteMaximumLevel.Successful)
                {
                    stagedObject.AbsoluteMaximumLevel = absoluteMaximumLevel.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching AbsoluteMaximumLevel for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {absoluteMaximumLevel.ErrorMessage} ");
                }

                var absoluteMinimumLevel = reader.GetUintValue("absoluteminimumlevel");
                if (absoluteMinimumLevel.Successful)
                {
                    stagedObject.AbsoluteMinimumLevel = absoluteMinimumLevel.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching AbsoluteMinimumLevel for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {absoluteMinimumLevel.ErrorMessage} ");
                }

                var burnInTime = reader.GetUintValue("burnintime");
                if (burnInTime.Successful)
                {
                    stagedObject.BurnInTime = burnInTime.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching BurnInTime for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {burnInTime.ErrorMessage} ");
                }

                var electronicBypassLevel = reader.GetUintValue("electronicbypasslevel");
                if (electronicBypassLevel.Successful)
                {
                    stagedObject.ElectronicBypassLevel = electronicBypassLevel.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ElectronicBypassLevel for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {electronicBypassLevel.ErrorMessage} ");
                }

                var highEnd = reader.GetUintValue("highend");
                if (highEnd.Successful)
                {
                    stagedObject.HighEnd = highEnd.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching HighEnd for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {highEnd.ErrorMessage} ");
                }

                var inrushDelay = reader.GetUintValue("inrushdelay");
                if (inrushDelay.Successful)
                {
                    stagedObject.InrushDelay = inrushDelay.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching InrushDelay for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {inrushDelay.ErrorMessage} ");
                }

                var lampRunHoursThreshold = reader.GetUintValue("lamprunhoursthreshold");
                if (lampRunHoursThreshold.Successful)
                {
                    stagedObject.LampRunHoursThreshold = lampRunHoursThreshold.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching LampRunHoursThreshold for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {lampRunHoursThreshold.ErrorMessage} ");
                }

                var lowEnd = reader.GetUintValue("lowend");
                if (lowEnd.Successful)
                {
                    stagedObject.LowEnd = lowEnd.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching LowEnd for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {lowEnd.ErrorMessage} ");
                }

                var manualOverrideLevel = reader.GetUintValue("manualoverridelevel");
                if (manualOverrideLevel.Successful)
                {
                    stagedObject.ManualOverrideLevel = manualOverrideLevel.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ManualOverrideLevel for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {manualOverrideLevel.ErrorMessage} ");
                }

                // Required bool column, so a null in the staged row counts as a read failure here
                // rather than becoming a null value.
                var isNightLight = reader.GetNotNullBoolValue("isnightlight");
                if (isNightLight.Successful)
                {
                    stagedObject.IsNightLight = isNightLight.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching IsNightLight for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"bool : Error details : {isNightLight.ErrorMessage} ");
                }

                // Enum columns go through dedicated helper readers that take the row reader and
                // the collector. Their failures are handled like any other column and add an error
                // line.
                var emergencyModeType = EmergencyModeTypeReader.Read(reader, "emergencymodetype", diagnosticCollector);
                if (emergencyModeType.Successful)
                {
                    stagedObject.EmergencyModeType = emergencyModeType.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching EmergencyModeType for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"emergency mode type : Error details : {emergencyModeType.ErrorMessage} ");
                }

                var emergencyLevel = reader.GetUintValue("emergencylevel");
                if (emergencyLevel.Successful)
                {
                    stagedObject.EmergencyLevel = emergencyLevel.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching EmergencyLevel for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {emergencyLevel.ErrorMessage} ");
                }

                var nightlightLevel = reader.GetUintValue("nightlightlevel");
                if (nightlightLevel.Successful)
                {
                    stagedObject.NightlightLevel = nightlightLevel.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching NightlightLevel for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {nightlightLevel.ErrorMessage} ");
                }

                // LoadType and ProcLoadType use the same helper on different columns, so a problem
                // in one column does not affect the other.
                var loadType = LoadTypeReader.Read(reader, "loadtype", diagnosticCollector);
                if (loadType.Successful)
                {
                    stagedObject.LoadType = loadType.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching LoadType for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"load type : Error details : {loadType.ErrorMessage} ");
                }

                var procLoadType = LoadTypeReader.Read(reader, "procloadtype", diagnosticCollector);
                if (procLoadType.Successful)
                {
                    stagedObject.ProcLoadType = procLoadType.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ProcLoadType for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"load type : Error details : {procLoadType.ErrorMessage} ");
                }

                var controllableOutputNumber = reader.GetStringValue("controllableoutputnumber");
                if (controllableOutputNumber.Successful)
                {
                    stagedObject.ControllableOutputNumber = controllableOutputNumber.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching ControllableOutputNumber for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"string : Error details : {controllableOutputNumber.ErrorMessage} ");
                }

                var feed = reader.GetStringValue("feed");
                if (feed.Successful)
                {
                    stagedObject.Feed = feed.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching Feed for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"string : Error details : {feed.ErrorMessage} ");
                }

                // Nullable bool read, matching the bool? property. Compare IsNightLight and
                // IsTuningSettingsSupported, which use the required reader.
                var afci = reader.GetBoolValue("afci");
                if (afci.Successful)
                {
                    stagedObject.Afci = afci.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching Afci for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"bool : Error details : {afci.ErrorMessage} ");
                }

                var lifeExpectancy = reader.GetUintValue("lifeexpectancy");
                if (lifeExpectancy.Successful)
                {
                    stagedObject.LifeExpectancy = lifeExpectancy.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching LifeExpectancy for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {lifeExpectancy.ErrorMessage} ");
                }

                var endOfLifeWarningTime = reader.GetUintValue("endoflifewarningtime");
                if (endOfLifeWarningTime.Successful)
                {
                    stagedObject.EndOfLifeWarningTime = endOfLifeWarningTime.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching EndOfLifeWarningTime for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"uint32 : Error details : {endOfLifeWarningTime.ErrorMessage} ");
                }

                // This is the last column read. Every column is attempted even after earlier
                // failures, so the error text lists all failing fields in one pass.
                var isTuningSettingsSupported = reader.GetNotNullBoolValue("istuningsettingssupported");
                if (isTuningSettingsSupported.Successful)
                {
                    stagedObject.IsTuningSettingsSupported = isTuningSettingsSupported.Value;
                }
                else
                {
                    errorText.AppendLine($"Error in fetching IsTuningSettingsSupported for switch leg object {stagedObject.ObjectId} with datatype " +
                        $"bool : Error details : {isTuningSettingsSupported.ErrorMessage} ");
                }

                // This is the only place a partly filled object is discarded. Diagnostics already
                // added to the collector stay there, even when the object is nulled.
                if (errorText.Length > 0)
                {
                    stagedObject = null;
                }

                // Returned inside the using block, so the row reader is disposed after the tuple
                // has been built.
                return (stagedObject, errorText.ToString());
            }
        }

        /// <summary>
        /// Reports only identity and parent linkage. Example: ObjectId 7, ParentId 3 and ParentType
        /// 2 give "StagedObject Id: 7, StagedObject ParentId: 3, StagedObject ParentType: 2".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Unset values print as 0, since all three properties are non-nullable uints.
            sb.Append($"StagedObject Id: {this.ObjectId}, StagedObject ParentId: {this.ParentId}, "
                       + $"StagedObject ParentType: {this.ParentType}");

            return sb.ToString();
        }
    }
}
