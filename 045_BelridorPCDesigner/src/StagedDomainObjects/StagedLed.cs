/*
 * Builds an LED object from one staged record, validating each column and checking links to other
 * staged records. ValidateAndCreateStagedObject reads the record through a reader from the data
 * source and copies each column into a new instance. Every failed read appends a line to one
 * StringBuilder, and any line at all makes the method return null together with that text. Link
 * checks run beside the reads: the parent must be a staged control station device, and the
 * optional comm-master device and programming model must exist when they are non-zero. A failed
 * link check is reported to the diagnostic collector as a non-recoverable error and does not null
 * the object.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.StagedDomainObjects;

public class StagedLed : IStagedObject
{
    /// <summary>
    /// The constructor is private, so the static factory is the only source of instances, and each
    /// instance reflects one pass over a staged record.
    /// </summary>
    private StagedLed() { }

    public uint ObjectId { get; set; }
    public string ExtendedObjectId { get; set; }
    public bool IsNewObject => ModificationType == EntityModificationType.Create;
    /// <summary>
    /// ModificationType is set only by the factory, from the caller's argument rather than the
    /// record; IsNewObject compares it with New.
    /// </summary>
    public EntityModificationType ModificationType { get; private set; }
    public uint ParentId { get; set; }
    public uint ParentType { get; set; }
    /// <summary>
    /// All values after ParentType except LedNumber are nullable and are read with the nullable
    /// getters or the enum readers. LedNumber, like the id and parent columns, must be present.
    /// </summary>
    public uint? CommMasterDeviceId { get; set; }
    public uint? ProgrammingModelId { get; set; }
    public ushort? DeviceComponentNumber { get; set; }
    public ushort? CommMasterComponentNumber { get; set; }
    public uint? StatusOnIntensity { get; set; }
    public byte? NightlightIntensity { get; set; }
    public uint LedNumber { get; set; }
    public ushort? LedNumberOnLink { get; set; }
    public LedState? ActiveLedState { get; set; }
    public LedState? InactiveLedState { get; set; }
    public LedType? LedType { get; set; }

    /// <summary>
    /// Always returns ParentId and never null. On a returned object the parentid read succeeded,
    /// because any failed read makes the factory return null instead.
    /// </summary>
    public uint? GetParentId()
    {
        return this.ParentId;
    }

    public static (StagedLed stagedObj, string dataReadingError) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
    {
        var dataReadingError = new System.Text.StringBuilder();

        using (IStagedObjectDataReader reader = dataSource.GetStagedObjectDataReaderFor("led", objectId, diagnosticCollector))
        {
            // A missing row is recorded, but the remaining column reads still run. Their outcome
            // is not relied on, because the non-empty text already forces a null result.
            if (!reader.Read())
            {
                dataReadingError.AppendLine("Record not found for led object " + objectId);
            }

            StagedLed stagedObject = new StagedLed();

            stagedObject.ModificationType = modificationType;

            // Later error messages embed stagedObject.ObjectId, which keeps its default 0 when
            // this read fails.
            var resultObjectId = reader.GetNotNullUintValue("objectid");
            if (resultObjectId.Successful)
            {
                stagedObject.ObjectId = resultObjectId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ObjectId for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultObjectId.ErrorMessage} ");
            }


            var resultExtendedObjectId = reader.GetNotNullStringValue("extendedobjectid");
            if (resultExtendedObjectId.Successful)
            {
                stagedObject.ExtendedObjectId = resultExtendedObjectId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ExtendedObjectId for led object {stagedObject.ObjectId} with datatype string : Error details : {resultExtendedObjectId.ErrorMessage} ");
            }


            var resultParentId = reader.GetNotNullUintValue("parentid");
            if (resultParentId.Successful)
            {
                stagedObject.ParentId = resultParentId.Value;

                // A parent id of 0 is a broken link and is reported to the collector. A non-zero
                // id must match a staged control station device row.
                if (stagedObject.ParentId == 0)
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.ParentId));
                }
                else
                {
                    bool parentExists = false;
                    // The parent must be a control station device; the array form lets more parent
                    // types be tried in order, stopping at the first row found.
                    foreach (string typeName in new[] { "controlstationdevice" })
                    {
                        using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(typeName, stagedObject.ParentId, diagnosticCollector);
                        if (relationshipReader.Read())
                        {
                            parentExists = true;
                            break;
                        }
                    }

                    if (!parentExists)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.ParentId));
                    }
                }
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ParentId for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultParentId.ErrorMessage} ");
            }


            var resultParentType = reader.GetNotNullUintValue("parenttype");
            if (resultParentType.Successful)
            {
                stagedObject.ParentType = resultParentType.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ParentType for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultParentType.ErrorMessage} ");
            }


            var resultCommMasterDeviceId = reader.GetUintValue("commmasterdeviceid");
            if (resultCommMasterDeviceId.Successful)
            {
                stagedObject.CommMasterDeviceId = resultCommMasterDeviceId.Value;

                // Unlike the parent, this link is optional: null or 0 skips the check. Only a
                // non-zero id with no staged control station device row is reported, with the id
                // passed through as the nullable value.
                if (stagedObject.CommMasterDeviceId.HasValue && stagedObject.CommMasterDeviceId.Value != 0)
                {
                    bool commMasterDeviceExists = false;
                    foreach (string typeName in new[] { "controlstationdevice" })
                    {
                        using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(typeName, stagedObject.CommMasterDeviceId.Value, diagnosticCollector);
                        if (relationshipReader.Read())
                        {
                            commMasterDeviceExists = true;
                            break;
                        }
                    }

                    if (!commMasterDeviceExists)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.CommMasterDeviceId));
                    }
                }
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching CommMasterDeviceId for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultCommMasterDeviceId.ErrorMessage} ");
            }


            var resultProgrammingModelId = reader.GetUintValue("refprogmodelid");
            if (resultProgrammingModelId.Successful)
            {
                stagedObject.ProgrammingModelId = resultProgrammingModelId.Value;

                // The programming model link is optional in the same way, skipped when null or 0.
                // A non-zero id is looked up in each listed model type in turn.
                if (stagedObject.ProgrammingModelId.HasValue && stagedObject.ProgrammingModelId.Value != 0)
                {
                    bool programmingModelExists = false;
                    // The id is tried against each model type in this order, and the first type
                    // with a row ends the search. For example, an id 15 that exists only as a
                    // dual-action model fails two lookups and succeeds on the third. If none of
                    // the seven types has the id, one InvalidRelationshipError is added.
                    foreach (string typeName in new[] { "advancedconditionalprogrammingmodel",
"advancedtoggleprogrammingmodel",
"dualactionprogrammingmodel",
"masterraiselowerprogrammingmodel",
"simpleconditionalprogrammingmodel",
"singleactionprogrammingmodel",
"singlesceneraiselowerprogrammingmodel" })
                    {
                        using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(typeName, stagedObject.ProgrammingModelId.Value, diagnosticCollector);
                        if (relationshipReader.Read())
                        {
                            programmingModelExists = true;
                            break;
                        }
                    }

                    if (!programmingModelExists)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.ProgrammingModelId));
                    }
                }
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ProgrammingModelId for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultProgrammingModelId.ErrorMessage} ");
            }


            // The two component numbers are read as 16-bit values, whereas the LED controller type
            // stores its component numbers as non-null uint.
            var resultDeviceComponentNumber = reader.GetUshortValue("devicecomponentnumber");
            if (resultDeviceComponentNumber.Successful)
            {
                stagedObject.DeviceComponentNumber = resultDeviceComponentNumber.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching DeviceComponentNumber for led object {stagedObject.ObjectId} with datatype uint16 : Error details : {resultDeviceComponentNumber.ErrorMessage} ");
            }


            var resultCommMasterComponentNumber = reader.GetUshortValue("commmastercomponentnumber");
            if (resultCommMasterComponentNumber.Successful)
            {
                stagedObject.CommMasterComponentNumber = resultCommMasterComponentNumber.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching CommMasterComponentNumber for led object {stagedObject.ObjectId} with datatype uint16 : Error details : {resultCommMasterComponentNumber.ErrorMessage} ");
            }


            var resultStatusOnIntensity = reader.GetUintValue("statusonintensity");
            if (resultStatusOnIntensity.Successful)
            {
                stagedObject.StatusOnIntensity = resultStatusOnIntensity.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching StatusOnIntensity for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultStatusOnIntensity.ErrorMessage} ");
            }


            // Nightlight intensity is read as a single byte, while status-on intensity above is
            // read as a uint.
            var resultNightlightIntensity = reader.GetByteValue("nightlightintensity");
            if (resultNightlightIntensity.Successful)
            {
                stagedObject.NightlightIntensity = resultNightlightIntensity.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching NightlightIntensity for led object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultNightlightIntensity.ErrorMessage} ");
            }


            // LedNumber is the only required value among the LED-specific columns; a missing or
            // unreadable value adds an error line and so nulls the result.
            var resultLedNumber = reader.GetNotNullUintValue("lednumber");
            if (resultLedNumber.Successful)
            {
                stagedObject.LedNumber = resultLedNumber.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching LedNumber for led object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultLedNumber.ErrorMessage} ");
            }


            var resultLedNumberOnLink = reader.GetUshortValue("lednumberonlink");
            if (resultLedNumberOnLink.Successful)
            {
                stagedObject.LedNumberOnLink = resultLedNumberOnLink.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching LedNumberOnLink for led object {stagedObject.ObjectId} with datatype uint16 : Error details : {resultLedNumberOnLink.ErrorMessage} ");
            }


            // LED states are read through LedStateReader with the column name and the collector.
            // Its result has the same Successful, Value and ErrorMessage shape as the column
            // getters, so failures go into the same text.
            var resultActiveLedState = LedStateReader.Read(reader, "activeledstate", diagnosticCollector);
            if (resultActiveLedState.Successful)
            {
                stagedObject.ActiveLedState = resultActiveLedState.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ActiveLedState for led object {stagedObject.ObjectId} with datatype led state : Error details : {resultActiveLedState.ErrorMessage} ");
            }


            var resultInactiveLedState = LedStateReader.Read(reader, "inactiveledstate", diagnosticCollector);
            if (resultInactiveLedState.Successful)
            {
                stagedObject.InactiveLedState = resultInactiveLedState.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching InactiveLedState for led object {stagedObject.ObjectId} with datatype led state : Error details : {resultInactiveLedState.ErrorMessage} ");
            }


            // The LED type uses LedTypeReader in the same way; a failed read adds a line naming
            // the "led type" data type.
            var resultLedType = LedTypeReader.Read(reader, "ledtype", diagnosticCollector);
            if (resultLedType.Successful)
            {
                stagedObject.LedType = resultLedType.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching LedType for led object {stagedObject.ObjectId} with datatype led type : Error details : {resultLedType.ErrorMessage} ");
            }


            // The object is handed back only when every read succeeded and the record was found.
            // Link errors do not count here, since they went to the collector.
            if (dataReadingError.Length > 0)
            {
                stagedObject = null;
            }

            return (stagedObject, dataReadingError.ToString());
        }
    }

    /// <summary>
    /// Only the id, parent id and parent type appear; the LED-specific values are left out.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {this.ObjectId}, StagedObject ParentId: {this.ParentId}, StagedObject ParentType: {this.ParentType}";
    }
}
