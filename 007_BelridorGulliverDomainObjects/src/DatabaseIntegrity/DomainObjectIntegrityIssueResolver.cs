/*
 * Applies repairs for a small set of integrity issue types that were found earlier and are passed
 * in as details. The public FixDatabaseIntegrity walks the list, repairs each issue through a
 * private overload that switches on IssueType, and returns only those not left NotFixed; for
 * FixAndNotify it also posts a warning message with the issue's description. Embedded sensors are
 * repaired by reading their rows straight from the database, seeding the static cache and
 * attaching the sensor to its device again. Unknown issue types are left NotFixed and dropped from
 * the result.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    /// <summary>
    /// Resolves general in-tables integrity issues in the database or IntegrityIssues object.
    /// </summary>
    [BelridorLogging]
    public static class DomainObjectIntegrityIssueResolver
    {
        #region public functions
        /// <summary>
        /// Same as the two-argument overload with a null context.
        /// </summary>
        public static List<DatabaseIntegrityIssueDetail> FixDatabaseIntegrity(List<DatabaseIntegrityIssueDetail> integrityIssuesFound)
        {
            return FixDatabaseIntegrity(integrityIssuesFound, null);
        }

        /// <summary>
        /// Returns the subset of the input issues that were fixed, in input order; the list holds
        /// the same detail objects that were passed in.
        /// </summary>
        public static List<DatabaseIntegrityIssueDetail> FixDatabaseIntegrity(List<DatabaseIntegrityIssueDetail> integrityIssuesFound, ProjectServices context)
        {
            List<DatabaseIntegrityIssueDetail> fixedIntegrityIssues = new List<DatabaseIntegrityIssueDetail>();
            foreach (var issue in integrityIssuesFound)
            {
                var issueFixStatus = FixDatabaseIntegrity(issue);
                if (issueFixStatus != DatabaseIntegrityIssueFixStatus.NotFixed)
                {
                    fixedIntegrityIssues.Add(issue);
                    if (issueFixStatus == DatabaseIntegrityIssueFixStatus.FixAndNotify)
                    {
                        // One warning per FixAndNotify issue, whose text is the issue's
                        // IssueDescription.
                        MessageManager.GetMessageManager().AddMessage(new Message()
                        {
                            Type = MessageType.Warning,
                            Text = issue.IssueDescription
                        });
                    }
                }
            }
            return fixedIntegrityIssues;
        }

        #endregion // public functions

        #region private functions

        /// <summary>
        /// Maps an issue type to its repair. DuplicateEnclosureDeviceSerialNumber does no work here
        /// and counts as Fixed; the two embedded-sensor cases always count as Fixed, whatever their
        /// repair achieved; every other type is NotFixed.
        /// </summary>
        private static DatabaseIntegrityIssueFixStatus FixDatabaseIntegrity(DatabaseIntegrityIssueDetail integrityIssue)
        {
            switch (integrityIssue.IssueType)
            {
                case DatabaseIntegrityIssueType.MissingUnitSystem:
                    return DatabaseIntegrityIssueResolver.FixMissingUnitSystemIntegrityIssue(integrityIssue.ObjectHavingIssue as Project);
                case DatabaseIntegrityIssueType.DuplicateEnclosureDeviceSerialNumber:
                    return DatabaseIntegrityIssueFixStatus.Fixed;
                case DatabaseIntegrityIssueType.EmbeddedSensorMissingEnclosure:
                    GetIntegrityIssueForCsdEmbeddedSensor((ControlStationDevice) integrityIssue.ObjectHavingIssue);
                    return DatabaseIntegrityIssueFixStatus.Fixed;
                case DatabaseIntegrityIssueType.EmbeddedGreenSenseSensorMissingControlStationDevice:
                    GetIntegrityIssueForGreenSenseSensor((EmbeddedGreenSenseSensor) integrityIssue.ObjectHavingIssue);
                    return DatabaseIntegrityIssueFixStatus.Fixed;
                case DatabaseIntegrityIssueType.MultipleRootArea:
                    return DatabaseIntegrityIssueResolver.FixMultipleRootAreaIntegrityIssue();
                default:
                    return DatabaseIntegrityIssueFixStatus.NotFixed;
            }
        }

        /// <summary>
        /// Attaches an embedded GreenSense sensor to the object that should own it, found from its
        /// database row: for a BpsWindowSensor, the control station device in DeviceID, cached
        /// together with SubParentID; for a VideoMotionSensor, the enclosure device owning it,
        /// cached with its LinkID. Other sensor types, a missing row or an owner that cannot be
        /// resolved leave the sensor unchanged.
        /// </summary>
        private static void GetIntegrityIssueForGreenSenseSensor(EmbeddedGreenSenseSensor embeddedGreenSenseSensor)
        {
            switch (embeddedGreenSenseSensor.EmbeddedSensorType)
            {
                case EmbeddedSensorType.BpsWindowSensor:
                {
                    using (var dataReader = IntegrityCheckerUtils.ExecuteQuery($"select DeviceID as DID , SubParentID as SID from tblEmbeddedSensor where EmbeddedSensorID = {embeddedGreenSenseSensor.Id}"))
                    {
                        if (dataReader.Read())
                        {
                            var deviceId = dataReader.GetNotNullUInt32("DID");
                            var sid = dataReader.GetNotNullUInt32("SID");
                            // The cache is seeded with the device and sub-parent ids before the
                            // reference object is resolved.
                            DomainObjectStaticCacheUtils.InitCache(deviceId, sid);
                            var controlStationDevice = new ControlStationDeviceReferenceObject(deviceId).Value as ControlStationDevice;
                            controlStationDevice?.EmbeddedSensor.ChildItems.Add(embeddedGreenSenseSensor);
                        }
                    }
                    break;
                }
                case EmbeddedSensorType.VideoMotionSensor:
                {
                    using (var dataReader = IntegrityCheckerUtils.ExecuteQuery($"select DeviceID as DID , LinkID as LID from tblDevice where DeviceID IN (SELECT DeviceID FROM tblEmbeddedSensor where EmbeddedSensorID = {embeddedGreenSenseSensor.Id})"))
                    {
                        if (dataReader.Read())
                        {
                            //initialize cache since it may have already marked the loaded embedded sensor as deleted due to fetching the controlstationdevice
                            DomainObjectStaticCacheUtils.InitCache(dataReader.GetNotNullUInt32("DID"), dataReader.GetNotNullUInt32("LID"));

                            var cameraDevice = new EnclosureDeviceReferenceObject(dataReader.GetNotNullUInt32("DID")).Value as EnclosureDevice;
                            cameraDevice?.Camera.ChildItems.Add(embeddedGreenSenseSensor);
                        }
                    }
                    break;
                }
            }
        }

        private static void GetIntegrityIssueForCsdEmbeddedSensor(ControlStationDevice controlStationDevice)
        {
            // Ensures that a control station device with embedded-sensor rows has an
            // EmbeddedSensor object. If that attempt throws DomainObjectDoesNotExistException,
            // sensor rows whose SubParentID points at no device are repointed to this device and
            // given the model id of the device's embedded sensor type, and a new EmbeddedSensor is
            // created.
            using (var dataReader = IntegrityCheckerUtils.ExecuteQuery($"select DISTINCT DeviceID as DID from tblEmbeddedSensor where DeviceID = {controlStationDevice.Id}"))
            {
                if (dataReader.Read())
                {
                    // Equal to the device's own id, since the query filters on it.
                    var did = dataReader.GetNotNullUInt32("DID");
                    try
                    {
                        //ControlStationDevice will already have embedded sensor if it is an LRF2 enclosure device on Radio Ra2 Main Repeater
                        if (controlStationDevice.EmbeddedSensor == null)
                        {
                            EmbeddedSensor embeddedSensor = EmbeddedSensor.Create(controlStationDevice.CreateObjectContext());
                            controlStationDevice.EmbeddedSensor = embeddedSensor;
                        }
                    }
                    catch (DomainObjectDoesNotExistException ex)
                    {
                        // The left join keeps only this device's sensor rows whose SubParentID
                        // matches no row in tblDevice.
                        using (var dataReaderWithoutDeviceInSubParent = IntegrityCheckerUtils.ExecuteQuery($"select tblEmbeddedSensor.EmbeddedSensorID as ESID , tblEmbeddedSensor.DeviceID as ESDevice from tblEmbeddedSensor left join tblDevice on tblDevice.DeviceID = tblEmbeddedSensor.SubParentID where tblDevice.DeviceID is NULL and tblEmbeddedSensor.DeviceID = {did}"))
                        {
                            while (dataReaderWithoutDeviceInSubParent.Read())
                            {
                                IntegrityCheckerUtils.ExecuteNonQuery($"UPDATE tblEmbeddedSensor SET SubParentID = {did} ,ModelID= {(controlStationDevice.ModelInfo as ControlStationDeviceModelInfo)?.EmbeddedSensorTypeModelInfo.ModelId} WHERE EmbeddedSensorID = {dataReaderWithoutDeviceInSubParent.GetNotNullUInt32("ESID")} and DeviceID = {did}");

                                EmbeddedSensor embeddedSensor = EmbeddedSensor.Create(controlStationDevice.CreateObjectContext());
                                controlStationDevice.EmbeddedSensor = embeddedSensor;
                                // Stops after the first such row, so one sensor row is repaired
                                // and one EmbeddedSensor created.
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion // Private Functions
    }
}
