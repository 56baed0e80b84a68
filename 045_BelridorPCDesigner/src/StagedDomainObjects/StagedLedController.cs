/*
 * Builds an LED controller object from one staged record. Unlike the LED type, every column is
 * required and read with a NotNull getter. ValidateAndCreateStagedObject opens a reader for the
 * id, fills a new instance column by column, and adds a line to a shared StringBuilder for each
 * failed read. The parent and the comm-master device must both be non-zero ids of staged control
 * station devices. A failure there is sent to the diagnostic collector as a non-recoverable error,
 * which does not by itself block the object. When any read error was collected, the method returns
 * null along with the text.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.StagedDomainObjects;

public class StagedLedController : IStagedObject
{
    /// <summary>
    /// The constructor is private, so instances come only from the static factory after each column
    /// has been read.
    /// </summary>
    private StagedLedController() { }

    public uint ObjectId { get; set; }
    public string ExtendedObjectId { get; set; }
    public bool IsNewObject => ModificationType == EntityModificationType.Create;
    public EntityModificationType ModificationType { get; private set; }
    public uint ParentId { get; set; }
    public uint ParentType { get; set; }
    /// <summary>
    /// CommMasterDeviceId is a required uint here, unlike the nullable value on the LED type, so a
    /// value of 0 is treated as a broken link.
    /// </summary>
    public uint CommMasterDeviceId { get; set; }
    /// <summary>
    /// Both component numbers are non-null uint on this type, while the LED type holds them as
    /// nullable ushort.
    /// </summary>
    public uint DeviceComponentNumber { get; set; }
    public uint CommMasterComponentNumber { get; set; }
    /// <summary>
    /// The intensity and flash values are single bytes, and FakeFeedbackTime is 16-bit. Each is
    /// read with the matching NotNull getter below.
    /// </summary>
    public byte DefaultNightlightIntensity { get; set; }
    public byte DefaultStatusOnIntensity { get; set; }
    public ushort FakeFeedbackTime { get; set; }
    public byte FlashOneOffTime { get; set; }
    public byte FlashOneOnTime { get; set; }
    public byte FlashTwoOffTime { get; set; }
    public byte FlashTwoOnTime { get; set; }
    public uint ModelInfoId { get; set; }

    /// <summary>
    /// Returns ParentId, never null; on a returned object the parentid read succeeded, otherwise
    /// the factory would have returned null.
    /// </summary>
    public uint? GetParentId()
    {
        return this.ParentId;
    }

    public static (StagedLedController stagedObj, string dataReadingError) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
    {
        var dataReadingError = new System.Text.StringBuilder();

        using (IStagedObjectDataReader reader = dataSource.GetStagedObjectDataReaderFor("ledcontroller", objectId, diagnosticCollector))
        {
            // A missing row is noted, and all column reads still follow; the non-empty text alone
            // guarantees a null result.
            if (!reader.Read())
            {
                dataReadingError.AppendLine("Record not found for ledcontroller object " + objectId);
            }

            StagedLedController stagedObject = new StagedLedController();

            stagedObject.ModificationType = modificationType;

            // Error messages in this method show stagedObject.ObjectId, which remains 0 if this
            // read fails.
            var resultObjectId = reader.GetNotNullUintValue("objectid");
            if (resultObjectId.Successful)
            {
                stagedObject.ObjectId = resultObjectId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ObjectId for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultObjectId.ErrorMessage} ");
            }


            var resultExtendedObjectId = reader.GetNotNullStringValue("extendedobjectid");
            if (resultExtendedObjectId.Successful)
            {
                stagedObject.ExtendedObjectId = resultExtendedObjectId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ExtendedObjectId for led controller object {stagedObject.ObjectId} with datatype string : Error details : {resultExtendedObjectId.ErrorMessage} ");
            }


            var resultParentId = reader.GetNotNullUintValue("parentid");
            if (resultParentId.Successful)
            {
                stagedObject.ParentId = resultParentId.Value;

                // A zero parent id is reported as a broken link. A non-zero id must match a staged
                // control station device.
                if (stagedObject.ParentId == 0)
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.ParentId));
                }
                else
                {
                    bool parentExists = false;
                    // Only one parent type is tried. The first row found sets parentExists;
                    // otherwise one InvalidRelationshipError with the parent id is added.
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
                dataReadingError.AppendLine($"Error in fetching ParentId for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultParentId.ErrorMessage} ");
            }


            var resultParentType = reader.GetNotNullUintValue("parenttype");
            if (resultParentType.Successful)
            {
                stagedObject.ParentType = resultParentType.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ParentType for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultParentType.ErrorMessage} ");
            }


            var resultCommMasterDeviceId = reader.GetNotNullUintValue("commmasterdeviceid");
            if (resultCommMasterDeviceId.Successful)
            {
                stagedObject.CommMasterDeviceId = resultCommMasterDeviceId.Value;

                // Unlike the optional link on the LED type, 0 here is reported as a broken link. A
                // non-zero id must also exist as a staged control station device; for example, id
                // 9 with no such row adds an error but still allows the object to be returned.
                if (stagedObject.CommMasterDeviceId == 0)
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.CommMasterDeviceId));
                }
                else
                {
                    bool commMasterDeviceExists = false;
                    foreach (string typeName in new[] { "controlstationdevice" })
                    {
                        using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(typeName, stagedObject.CommMasterDeviceId, diagnosticCollector);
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
                dataReadingError.AppendLine($"Error in fetching CommMasterDeviceId for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultCommMasterDeviceId.ErrorMessage} ");
            }


            // From here to the end, every column must be present and of the stated width. Each
            // failure adds a line naming the column and its data type.
            var resultDeviceComponentNumber = reader.GetNotNullUintValue("devicecomponentnumber");
            if (resultDeviceComponentNumber.Successful)
            {
                stagedObject.DeviceComponentNumber = resultDeviceComponentNumber.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching DeviceComponentNumber for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultDeviceComponentNumber.ErrorMessage} ");
            }


            var resultCommMasterComponentNumber = reader.GetNotNullUintValue("commmastercomponentnumber");
            if (resultCommMasterComponentNumber.Successful)
            {
                stagedObject.CommMasterComponentNumber = resultCommMasterComponentNumber.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching CommMasterComponentNumber for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultCommMasterComponentNumber.ErrorMessage} ");
            }


            // The default intensities are read as single bytes; a failed read names the data type
            // as uint8.
            var resultDefaultNightlightIntensity = reader.GetNotNullByteValue("defaultnightlightintensity");
            if (resultDefaultNightlightIntensity.Successful)
            {
                stagedObject.DefaultNightlightIntensity = resultDefaultNightlightIntensity.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching DefaultNightlightIntensity for led controller object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultDefaultNightlightIntensity.ErrorMessage} ");
            }


            var resultDefaultStatusOnIntensity = reader.GetNotNullByteValue("defaultstatusonintensity");
            if (resultDefaultStatusOnIntensity.Successful)
            {
                stagedObject.DefaultStatusOnIntensity = resultDefaultStatusOnIntensity.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching DefaultStatusOnIntensity for led controller object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultDefaultStatusOnIntensity.ErrorMessage} ");
            }


            // The fake feedback time is read as a 16-bit value, the only ushort on this type.
            var resultFakeFeedbackTime = reader.GetNotNullUshortValue("fakefeedbacktime");
            if (resultFakeFeedbackTime.Successful)
            {
                stagedObject.FakeFeedbackTime = resultFakeFeedbackTime.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching FakeFeedbackTime for led controller object {stagedObject.ObjectId} with datatype uint16 : Error details : {resultFakeFeedbackTime.ErrorMessage} ");
            }


            // The four flash on and off times are each one byte and are read independently, so a
            // failure in one still lets the others be read and reported.
            var resultFlashOneOffTime = reader.GetNotNullByteValue("flashoneofftime");
            if (resultFlashOneOffTime.Successful)
            {
                stagedObject.FlashOneOffTime = resultFlashOneOffTime.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching FlashOneOffTime for led controller object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultFlashOneOffTime.ErrorMessage} ");
            }


            var resultFlashOneOnTime = reader.GetNotNullByteValue("flashoneontime");
            if (resultFlashOneOnTime.Successful)
            {
                stagedObject.FlashOneOnTime = resultFlashOneOnTime.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching FlashOneOnTime for led controller object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultFlashOneOnTime.ErrorMessage} ");
            }


            var resultFlashTwoOffTime = reader.GetNotNullByteValue("flashtwoofftime");
            if (resultFlashTwoOffTime.Successful)
            {
                stagedObject.FlashTwoOffTime = resultFlashTwoOffTime.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching FlashTwoOffTime for led controller object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultFlashTwoOffTime.ErrorMessage} ");
            }


            var resultFlashTwoOnTime = reader.GetNotNullByteValue("flashtwoontime");
            if (resultFlashTwoOnTime.Successful)
            {
                stagedObject.FlashTwoOnTime = resultFlashTwoOnTime.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching FlashTwoOnTime for led controller object {stagedObject.ObjectId} with datatype uint8 : Error details : {resultFlashTwoOnTime.ErrorMessage} ");
            }


            // ModelInfoId is only read, never checked against another staged record, unlike the
            // parent and comm-master device ids.
            var resultModelInfoId = reader.GetNotNullUintValue("modelinfoid");
            if (resultModelInfoId.Successful)
            {
                stagedObject.ModelInfoId = resultModelInfoId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ModelInfoId for led controller object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultModelInfoId.ErrorMessage} ");
            }


            // Any collected line, including "Record not found", nulls the object. For example, if
            // only flashtwoontime fails, the caller gets (null, that one line), while earlier link
            // errors stay in the collector.
            if (dataReadingError.Length > 0)
            {
                stagedObject = null;
            }

            return (stagedObject, dataReadingError.ToString());
        }
    }

    /// <summary>
    /// Lists only the id, parent id and parent type; controller settings are not shown.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {this.ObjectId}, StagedObject ParentId: {this.ParentId}, StagedObject ParentType: {this.ParentType}";
    }
}
