/*
 * Builds one StagedButtonController from the staged "buttoncontroller" record with the given id.
 * It follows the same pattern as StagedButton: a private constructor, one reader for the record,
 * field-by-field reads whose failures are added to a message, and a null result if any read
 * failed. Only the parent and comm master device ids are checked, each against the control station
 * device table. A failed link is reported to the diagnostic collector without discarding the
 * object.
 */
using System.Linq;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    /// <summary>
    /// Every setter is public, but a fully read and checked instance comes only from
    /// ValidateAndCreateStagedObject.
    /// </summary>
    public class StagedButtonController : IStagedObject
    {
        // Hiding the default constructor forcing change requests to go via ValidateAndCreateStagedObject.
        private StagedButtonController() { }

        public uint ObjectId { get; set; }
        public string ExtendedObjectId { get; set; }

        /// <summary>
        /// Derived on each call from ModificationType, which is set once in the object initializer.
        /// </summary>
        public bool IsNewObject => ModificationType == EntityModificationType.Create;
        public EntityModificationType ModificationType { get; private set; }


        /// <summary>
        /// Must name an existing control station device. A value of 0 or a missing device only adds
        /// a non-recoverable relationship error.
        /// </summary>
        public uint ParentId { get; set; }
        public uint ParentType { get; set; }

        ///<summary>
        ///CommMaster Device that can receive a packet. Instead of modeling entire Packet as an IDO, we will model this to maintain consistency with legacy.
        ///</summary>
        public uint? CommMasterDeviceId { get; set; }
        /// <summary>
        /// Read with the uint reader here, while StagedButton reads its component numbers as
        /// ushort.
        /// </summary>
        public uint? DeviceComponentNumber { get; set; }
        public uint? CommMasterComponentNumber { get; set; }
        /// <summary>
        /// Nullable byte, so the value is either null or between 0 and 255.
        /// </summary>
        public byte? MultitapTime { get; set; }
        /// <summary>
        /// Read from a nullable column and stored without any check against a table.
        /// </summary>
        public uint? ModelInfoId { get; set; }


        /// <summary>
        /// Never null, because ParentId is a non-null uint. It can be 0 on an object kept despite a
        /// failed parent link.
        /// </summary>
        public uint? GetParentId()
        {
            return ParentId;
        }

        ///<summary>
        ///This method is for creating IStagedObjects from source/external changes - ie Changes to DigitalTracker / ToolsVersion
        ///It will be the only way to create valid IStagedObjects as we will hide the default constructor.
        ///</summary>
        public static (StagedButtonController?, string errorMessage) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
        {
            // Only failed reads add lines here, and any line makes the method return null.
            var objectErrorBuilder = new System.Text.StringBuilder();
            using var dataReader = dataSource.GetStagedObjectDataReaderFor("buttoncontroller", objectId, diagnosticCollector);
            // A missing record is noted, but the method still runs every field read, and each can
            // add its own line.
            if (!dataReader.Read()) {
                objectErrorBuilder.AppendLine("Record not found for buttoncontroller object " + objectId);
            }
            var result = new StagedButtonController()
            {
                ModificationType = modificationType
            };

            // Later messages quote result.ObjectId, which stays 0 if this read fails.
            var objectIdResult = dataReader.GetNotNullUintValue("objectid");
            if (objectIdResult.Successful)
            {
                result.ObjectId = objectIdResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ObjectId)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
            }

            var extendedObjectIdResult = dataReader.GetNotNullStringValue("extendedobjectid");
            if (extendedObjectIdResult.Successful)
            {
                result.ExtendedObjectId = extendedObjectIdResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ExtendedObjectId)} for button controller object {result.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
            }

            var parentIdResult = dataReader.GetNotNullUintValue("parentid");
            if (parentIdResult.Successful)
            {
                result.ParentId = parentIdResult.Value;
                var parentId = result.ParentId;
                // A parent id of 0 skips the lookup and records a relationship error straight
                // away.
                if (!(parentId == 0))
                {
                    var validReferenceFound = false;
                    // With a single table, Any makes one lookup and is true only if that reader
                    // returns a row.
                    var referenceIdExists = new string[] {"controlstationdevice" }.Any(referenceType =>
                    {
                        var (refreader, refdiagnosticCollector) = (dataSource.GetStagedObjectDataReaderFor(referenceType, parentId, diagnosticCollector), diagnosticCollector);
                        using var refreaderScope = refreader;
                        var refResult = refreader.Read();
                        return refResult;
                    });
                    validReferenceFound = validReferenceFound || referenceIdExists;
                    if (!validReferenceFound)
                    {
                        // Reported to the collector, not the error builder, so the object
                        // survives.
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, parentId));
                    }
                }
                else
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, parentId));
                }

            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ParentId)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
            }

            var parentTypeResult = dataReader.GetNotNullUintValue("parenttype");
            if (parentTypeResult.Successful)
            {
                result.ParentType = parentTypeResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ParentType)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
            }

            var commMasterDeviceIdResult = dataReader.GetUintValue("commmasterdeviceid");
            if (commMasterDeviceIdResult.Successful)
            {
                result.CommMasterDeviceId = commMasterDeviceIdResult.Value;
                var commMasterDeviceId = result.CommMasterDeviceId;
                // Runs the lookup only for a value that is not null and not 0. A null or 0 comm
                // master is accepted silently.
                if (!(!commMasterDeviceId.HasValue || commMasterDeviceId == 0))
                {
                    var validReferenceFound = false;
                    var referenceIdExists = new string[] {"controlstationdevice" }.Any(referenceType =>
                    {
                        var (refreader, refdiagnosticCollector) = (dataSource.GetStagedObjectDataReaderFor(referenceType, commMasterDeviceId.Value, diagnosticCollector), diagnosticCollector);
                        using var refreaderScope = refreader;
                        var refResult = refreader.Read();
                        return refResult;
                    });
                    validReferenceFound = validReferenceFound || referenceIdExists;
                    if (!validReferenceFound)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, commMasterDeviceId));
                    }
                }

            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(CommMasterDeviceId)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {commMasterDeviceIdResult.ErrorMessage} ");
            }

            // Stored as a nullable uint, so a successful read can leave it null.
            var deviceComponentNumberResult = dataReader.GetUintValue("devicecomponentnumber");
            if (deviceComponentNumberResult.Successful)
            {
                result.DeviceComponentNumber = deviceComponentNumberResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(DeviceComponentNumber)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {deviceComponentNumberResult.ErrorMessage} ");
            }

            var commMasterComponentNumberResult = dataReader.GetUintValue("commmastercomponentnumber");
            if (commMasterComponentNumberResult.Successful)
            {
                result.CommMasterComponentNumber = commMasterComponentNumberResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(CommMasterComponentNumber)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {commMasterComponentNumberResult.ErrorMessage} ");
            }

            // Read as a byte and stored without a range check.
            var multitapTimeResult = dataReader.GetByteValue("multitaptime");
            if (multitapTimeResult.Successful)
            {
                result.MultitapTime = multitapTimeResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(MultitapTime)} for button controller object {result.ObjectId} with datatype uint8 : Error details : {multitapTimeResult.ErrorMessage} ");
            }

            var modelInfoIdResult = dataReader.GetUintValue("modelinfoid");
            if (modelInfoIdResult.Successful)
            {
                result.ModelInfoId = modelInfoIdResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ModelInfoId)} for button controller object {result.ObjectId} with datatype uint32 : Error details : {modelInfoIdResult.ErrorMessage} ");
            }

            // Relationship errors never reach this builder, so an object with broken links is
            // still returned.
            if (objectErrorBuilder.Length > 0)
            {
                result = null;
            }
            // Returns an empty message when every read succeeded.
            return (result, objectErrorBuilder.ToString());
        }

        public override string ToString()
        {
            // Shows only the id and parent fields.
            return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
        }
    }
}
