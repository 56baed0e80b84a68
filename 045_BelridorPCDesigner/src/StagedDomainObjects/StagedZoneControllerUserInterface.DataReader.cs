/*
 * Builds one staged zone controller user interface from the staged record with the given id,
 * reading the columns one at a time into a new instance. Each column read returns a result object.
 * A successful read sets the matching property, and a failed read adds a line to a shared error
 * text. References to a parent, a comm master device, a zone and a switch leg controller are
 * checked by opening a staged reader for each referenced record type. A missing reference is
 * reported to the diagnostic collector, not to the error text. At the end, any error text replaces
 * the instance with null.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    public partial class StagedZoneControllerUserInterface
    {
        /// <summary>
        /// Returns either a filled instance with empty error text, or a null instance with one line
        /// per failed read. The caller must check Item for null and not rely on Error alone,
        /// because broken references are only sent to diagnosticCollector and still leave Item set.
        /// Example: if every column reads but refzoneid is 12 and no staged zone 12 exists, the
        /// caller gets a non-null Item, empty Error, and one InvalidRelationshipError(ObjectId, 12)
        /// in the collector.
        /// </summary>
        public static (StagedZoneControllerUserInterface? Item, string Error) ValidateAndCreateStagedObject(
            uint objectId,
            EntityModificationType modificationType,
            IProcessorDataSyncSource dataSource,
            IDiagnosticCollector diagnosticCollector)
        {
            // Collects every field read failure in order. Its length alone decides at the end
            // whether the instance is returned or discarded.
            System.Text.StringBuilder invalidPropertyInfoString = new System.Text.StringBuilder();
            // The using block disposes the main reader when the method returns. Every column read
            // below goes through this one reader positioned on the first row.
            using (var reader = dataSource.GetStagedObjectDataReaderFor("zonecontrolleruserinterface", objectId, diagnosticCollector))
            {

                // A missing row is recorded, but the method still runs every column read. The
                // recorded line already forces a null Item, so those reads only add more lines to
                // the error text.
                if (!reader.Read())
                {
                    invalidPropertyInfoString.AppendLine($"Record not found for zonecontrolleruserinterface object {objectId}");
                }
                
                // The private constructor is reachable here because this is the same partial
                // class. ModificationType has a private setter, so this factory is where it gets
                // its value.
                var stagedZoneControllerUserInterface = new StagedZoneControllerUserInterface();
                stagedZoneControllerUserInterface.ModificationType = modificationType;

                // Read ObjectId using the expected column name for the base table.
                var objectIdResult = reader.GetNotNullUintValue("objectid");
                // ObjectId is read first so that the later error messages and relationship errors
                // can name the object.
                if (objectIdResult.Successful)
                {
                    stagedZoneControllerUserInterface.ObjectId = objectIdResult.Value;
                }
                else
                {
                    // The message uses the property, not the objectId argument. After a failed
                    // read it still holds the uint default of 0, so this line and every later
                    // message show 0.
                    invalidPropertyInfoString.AppendLine($"Error in fetching ObjectId for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
                }
                var extendedObjectIdResult = reader.GetNotNullStringValue("extendedobjectid");
                if (extendedObjectIdResult.Successful)
                {
                    stagedZoneControllerUserInterface.ExtendedObjectId = extendedObjectIdResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ExtendedObjectId for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
                }
                // ParentId is required. A failed read goes to the error text, and the relationship
                // check below runs only when the read succeeded.
                var parentIdResult = reader.GetNotNullUintValue("parentid");
                if (parentIdResult.Successful)
                {
                    stagedZoneControllerUserInterface.ParentId = parentIdResult.Value;

                    uint pid = stagedZoneControllerUserInterface.ParentId;
                    // A parent id of 0 is reported to the collector as an invalid relationship and
                    // no lookup is made. It does not add to the error text, so it alone does not
                    // null the result.
                    if (pid == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedZoneControllerUserInterface.ObjectId, pid));
                    }
                    else if (pid != 0)
                    {
                        uint rid = pid;
                        // The parent must exist as a staged controlstationdevice record. The tag
                        // array lets several record types be accepted, and the loop stops at the
                        // first tag whose reader finds a row.
                        string[] parentTags = new[]{"controlstationdevice"};
                        
                        bool found = false;

                        foreach (var parentTag in parentTags)
                        {
                            // A staged reader is opened for each candidate tag with the same
                            // collector. Existence means at least one row can be read.
                            using var reader2 = dataSource.GetStagedObjectDataReaderFor(parentTag, rid, diagnosticCollector);
                            if (reader2.Read())
                            {
                                found = true;
                                break;
                            }
                        }
                        
                        if (!found)
                        {
                            // The error pairs this object's ObjectId with the missing referenced
                            // id. Example: ObjectId 40 with parentid 7 and no staged
                            // controlstationdevice 7 gives InvalidRelationshipError(40, 7).
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedZoneControllerUserInterface.ObjectId, rid));
                        }
                    }
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ParentId for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
                }
                // ParentType is only stored. It is not compared with the tag used for the parent
                // lookup above.
                var parentTypeResult = reader.GetNotNullUintValue("parenttype");
                if (parentTypeResult.Successful)
                {
                    stagedZoneControllerUserInterface.ParentType = parentTypeResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ParentType for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
                }
                // The plain GetUintValue read allows a missing value and yields a nullable result.
                // Unlike ParentId, this reference is optional.
                var commMasterDeviceIdResult = reader.GetUintValue("commmasterdeviceid");
                if (commMasterDeviceIdResult.Successful)
                {
                    stagedZoneControllerUserInterface.CommMasterDeviceId = commMasterDeviceIdResult.Value;

                    uint? pid = stagedZoneControllerUserInterface.CommMasterDeviceId;
                    // Null and 0 both mean no comm master device, so no lookup is made. Example: a
                    // value of 57 requires a staged controlstationdevice 57, while null or 0 skips
                    // the check.
                    if (pid != null && pid != 0)
                    {
                        uint rid = (uint)pid;
                        string[] parentTags = new[]{"controlstationdevice"};
                        
                        bool found = false;

                        foreach (var parentTag in parentTags)
                        {
                            using var reader2 = dataSource.GetStagedObjectDataReaderFor(parentTag, rid, diagnosticCollector);
                            if (reader2.Read())
                            {
                                found = true;
                                break;
                            }
                        }
                        
                        if (!found)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedZoneControllerUserInterface.ObjectId, rid));
                        }
                    }
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching CommMasterDeviceId for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {commMasterDeviceIdResult.ErrorMessage} ");
                }
                // The column refzoneid fills ZoneId. The same optional-reference rule applies, but
                // the lookup is against staged zone records.
                var zoneIdResult = reader.GetUintValue("refzoneid");
                if (zoneIdResult.Successful)
                {
                    stagedZoneControllerUserInterface.ZoneId = zoneIdResult.Value;

                    uint? pid = stagedZoneControllerUserInterface.ZoneId;
                    if (pid != null && pid != 0)
                    {
                        uint rid = (uint)pid;
                        string[] parentTags = new[]{"zone"};
                        
                        bool found = false;

                        foreach (var parentTag in parentTags)
                        {
                            using var reader2 = dataSource.GetStagedObjectDataReaderFor(parentTag, rid, diagnosticCollector);
                            if (reader2.Read())
                            {
                                found = true;
                                break;
                            }
                        }
                        
                        if (!found)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedZoneControllerUserInterface.ObjectId, rid));
                        }
                    }
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ZoneId for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {zoneIdResult.ErrorMessage} ");
                }
                // The column refswitchlegcontroller fills SwitchLegControllerId, and the lookup is
                // against staged switchlegcontroller records. Null or 0 skips it.
                var switchLegControllerIdResult = reader.GetUintValue("refswitchlegcontroller");
                if (switchLegControllerIdResult.Successful)
                {
                    stagedZoneControllerUserInterface.SwitchLegControllerId = switchLegControllerIdResult.Value;

                    uint? pid = stagedZoneControllerUserInterface.SwitchLegControllerId;
                    if (pid != null && pid != 0)
                    {
                        uint rid = (uint)pid;
                        string[] parentTags = new[]{"switchlegcontroller"};
                        
                        bool found = false;

                        foreach (var parentTag in parentTags)
                        {
                            using var reader2 = dataSource.GetStagedObjectDataReaderFor(parentTag, rid, diagnosticCollector);
                            if (reader2.Read())
                            {
                                found = true;
                                break;
                            }
                        }
                        
                        if (!found)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedZoneControllerUserInterface.ObjectId, rid));
                        }
                    }
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching SwitchLegControllerId for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {switchLegControllerIdResult.ErrorMessage} ");
                }
                // From here on, the columns are plain values with no relationship check. A failed
                // read only appends to the error text.
                var deviceComponentNumberResult = reader.GetUintValue("devicecomponentnumber");
                if (deviceComponentNumberResult.Successful)
                {
                    stagedZoneControllerUserInterface.DeviceComponentNumber = deviceComponentNumberResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching DeviceComponentNumber for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {deviceComponentNumberResult.ErrorMessage} ");
                }
                var commMasterComponentNumberResult = reader.GetUintValue("commmastercomponentnumber");
                if (commMasterComponentNumberResult.Successful)
                {
                    stagedZoneControllerUserInterface.CommMasterComponentNumber = commMasterComponentNumberResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching CommMasterComponentNumber for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {commMasterComponentNumberResult.ErrorMessage} ");
                }
                // ControlNumber is read as a nullable ushort, which matches the uint16 named in
                // its message.
                var controlNumberResult = reader.GetUshortValue("controlnumber");
                if (controlNumberResult.Successful)
                {
                    stagedZoneControllerUserInterface.ControlNumber = controlNumberResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ControlNumber for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint16 : Error details : {controlNumberResult.ErrorMessage} ");
                }
                // IsSpare uses the NotNull bool read because the property is a non-nullable bool.
                var isSpareResult = reader.GetNotNullBoolValue("isspare");
                if (isSpareResult.Successful)
                {
                    stagedZoneControllerUserInterface.IsSpare = isSpareResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching IsSpare for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype bool : Error details : {isSpareResult.ErrorMessage} ");
                }
                // Preset levels and the prefade time are read as nullable bytes. The fade time or
                // rate values are read as nullable ushorts.
                var localButtonDoubleTapPresetLevelResult = reader.GetByteValue("localbuttondoubletappresetlevel");
                if (localButtonDoubleTapPresetLevelResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonDoubleTapPresetLevel = localButtonDoubleTapPresetLevelResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonDoubleTapPresetLevel for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint8 : Error details : {localButtonDoubleTapPresetLevelResult.ErrorMessage} ");
                }
                var localButtonDoubleTapFadeTimeOrRateValueResult = reader.GetUshortValue("localbuttondoubletapfadetimeorratevalue");
                if (localButtonDoubleTapFadeTimeOrRateValueResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonDoubleTapFadeTimeOrRateValue = localButtonDoubleTapFadeTimeOrRateValueResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonDoubleTapFadeTimeOrRateValue for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint16 : Error details : {localButtonDoubleTapFadeTimeOrRateValueResult.ErrorMessage} ");
                }
                // Fade type columns go through FadeTypeReader.Read, which also receives the
                // collector. Its result is used the same way as the other column reads.
                var localButtonDoubleTapFadeTypeResult = Belridor.PCDesigner.StagedEnums.FadeTypeReader.Read(reader, "localbuttondoubletapfadetype", diagnosticCollector);
                if (localButtonDoubleTapFadeTypeResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonDoubleTapFadeType = localButtonDoubleTapFadeTypeResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonDoubleTapFadeType for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype fade type : Error details : {localButtonDoubleTapFadeTypeResult.ErrorMessage} ");
                }
                var localButtonPresetLevelResult = reader.GetByteValue("localbuttonpresetlevel");
                if (localButtonPresetLevelResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonPresetLevel = localButtonPresetLevelResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonPresetLevel for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint8 : Error details : {localButtonPresetLevelResult.ErrorMessage} ");
                }
                var localButtonPressFadeOffTimeOrRateValueResult = reader.GetUshortValue("localbuttonpressfadeofftimeorratevalue");
                if (localButtonPressFadeOffTimeOrRateValueResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonPressFadeOffTimeOrRateValue = localButtonPressFadeOffTimeOrRateValueResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonPressFadeOffTimeOrRateValue for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint16 : Error details : {localButtonPressFadeOffTimeOrRateValueResult.ErrorMessage} ");
                }
                var localButtonPressFadeOffTypeResult = Belridor.PCDesigner.StagedEnums.FadeTypeReader.Read(reader, "localbuttonpressfadeofftype", diagnosticCollector);
                if (localButtonPressFadeOffTypeResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonPressFadeOffType = localButtonPressFadeOffTypeResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonPressFadeOffType for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype fade type : Error details : {localButtonPressFadeOffTypeResult.ErrorMessage} ");
                }
                var localButtonPressFadeOnTimeOrRateValueResult = reader.GetUshortValue("localbuttonpressfadeontimeorratevalue");
                if (localButtonPressFadeOnTimeOrRateValueResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonPressFadeOnTimeOrRateValue = localButtonPressFadeOnTimeOrRateValueResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonPressFadeOnTimeOrRateValue for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint16 : Error details : {localButtonPressFadeOnTimeOrRateValueResult.ErrorMessage} ");
                }
                var localButtonPressFadeOnTypeResult = Belridor.PCDesigner.StagedEnums.FadeTypeReader.Read(reader, "localbuttonpressfadeontype", diagnosticCollector);
                if (localButtonPressFadeOnTypeResult.Successful)
                {
                    stagedZoneControllerUserInterface.LocalButtonPressFadeOnType = localButtonPressFadeOnTypeResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LocalButtonPressFadeOnType for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype fade type : Error details : {localButtonPressFadeOnTypeResult.ErrorMessage} ");
                }
                var longFadeToOffPrefadeTimeResult = reader.GetByteValue("longfadetooffprefadetime");
                if (longFadeToOffPrefadeTimeResult.Successful)
                {
                    stagedZoneControllerUserInterface.LongFadeToOffPrefadeTime = longFadeToOffPrefadeTimeResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LongFadeToOffPrefadeTime for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint8 : Error details : {longFadeToOffPrefadeTimeResult.ErrorMessage} ");
                }
                var longFadeToOffTimeOrRateValueResult = reader.GetUshortValue("longfadetoofftimeorratevalue");
                if (longFadeToOffTimeOrRateValueResult.Successful)
                {
                    stagedZoneControllerUserInterface.LongFadeToOffTimeOrRateValue = longFadeToOffTimeOrRateValueResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LongFadeToOffTimeOrRateValue for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint16 : Error details : {longFadeToOffTimeOrRateValueResult.ErrorMessage} ");
                }
                var longFadeToOffFadeTypeResult = Belridor.PCDesigner.StagedEnums.FadeTypeReader.Read(reader, "longfadetoofffadetype", diagnosticCollector);
                if (longFadeToOffFadeTypeResult.Successful)
                {
                    stagedZoneControllerUserInterface.LongFadeToOffFadeType = longFadeToOffFadeTypeResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching LongFadeToOffFadeType for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype fade type : Error details : {longFadeToOffFadeTypeResult.ErrorMessage} ");
                }
                var raiseLowerRateResult = reader.GetUshortValue("raiselowerrate");
                if (raiseLowerRateResult.Successful)
                {
                    stagedZoneControllerUserInterface.RaiseLowerRate = raiseLowerRateResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching RaiseLowerRate for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint16 : Error details : {raiseLowerRateResult.ErrorMessage} ");
                }
                // SaveAlways and IsRemoteZone are required bools, read the same way as IsSpare.
                var saveAlwaysResult = reader.GetNotNullBoolValue("savealways");
                if (saveAlwaysResult.Successful)
                {
                    stagedZoneControllerUserInterface.SaveAlways = saveAlwaysResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching SaveAlways for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype bool : Error details : {saveAlwaysResult.ErrorMessage} ");
                }
                var isRemoteZoneResult = reader.GetNotNullBoolValue("isremotezone");
                if (isRemoteZoneResult.Successful)
                {
                    stagedZoneControllerUserInterface.IsRemoteZone = isRemoteZoneResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching IsRemoteZone for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype bool : Error details : {isRemoteZoneResult.ErrorMessage} ");
                }
                // Indicator intensities are nullable uints read without any range check in this
                // method.
                var zoneOnIndicatorIntensityResult = reader.GetUintValue("zoneonindicatorintensity");
                if (zoneOnIndicatorIntensityResult.Successful)
                {
                    stagedZoneControllerUserInterface.ZoneOnIndicatorIntensity = zoneOnIndicatorIntensityResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ZoneOnIndicatorIntensity for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {zoneOnIndicatorIntensityResult.ErrorMessage} ");
                }
                var zoneOffIndicatorIntensityResult = reader.GetUintValue("zoneoffindicatorintensity");
                if (zoneOffIndicatorIntensityResult.Successful)
                {
                    stagedZoneControllerUserInterface.ZoneOffIndicatorIntensity = zoneOffIndicatorIntensityResult.Value;
                }
                else
                {
                    invalidPropertyInfoString.AppendLine($"Error in fetching ZoneOffIndicatorIntensity for zone controller user interface object {stagedZoneControllerUserInterface.ObjectId} with datatype uint32 : Error details : {zoneOffIndicatorIntensityResult.ErrorMessage} ");
                }
                // Any error text, including the missing-row line, discards the whole instance.
                // Relationship errors sent only to the collector have no effect here.
                if (invalidPropertyInfoString.Length > 0)
                {
                    stagedZoneControllerUserInterface = null;
                }

                // The error text is returned even when Item is set, and it is empty in that case.
                // The using block disposes the main reader after this return.
                return (stagedZoneControllerUserInterface, invalidPropertyInfoString.ToString());
            }
        }
    }
}
