/*
 * Static helpers for the design screen. A group of overloads checks whether adding a daylight
 * sensor would push the ecosystem link of a controller past its daylight-sensor limit; if so they
 * show a Yes/No prompt with the current count, and they return true unless the user picks No.
 * Other helpers choose and show sensor-connection warnings or limit errors, classify the assigned
 * sensor connections, decide whether an area can take a partition wall, decide whether an edited
 * field needs validation, and test activation state of devices, controllers and smart lamps. Every
 * dialog goes through the message dialog service, which is fetched from the service locator on
 * each use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi.Design
{
    class DeviceUtils
    {
        public const uint PositionNumberOfRPMAssignedOn7thModule = 7u;

        /// <summary>
        /// Created once when the type is first used; the text for the daylight-limit prompt comes
        /// from it.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        #region Properties

        private static IMessageDialogService MessageDialogService
        {
            get
            {
                // Looked up again on every access rather than cached.
                return Singleton<ServiceLocator>.Instance.GetMessageDialogService();
            }
        }

        #endregion

        /// <summary>
        /// Check whether more than 15 daylight sensors programmed in a micro controller.
        /// </summary>
        /// <param name="ballast">The ballast.</param>
        /// <param name="sensorType">The type of Sensor which is going to assign in assigned sensors collection on ballat.</param>
        /// <returns>
        /// true if user confirmed to proceed else false.
        /// </returns>
        public static bool HasMoreThan16DaylightSensorsProgrammed(EnclosureDeviceModelView ballast, SensorTypes sensorType)
        {
            // Only the first EcoSystem link is checked; any further ecosystem links on the ballast
            // are ignored.
            List<LinkNode> ecosystemLinkList = ballast.LinkNodes.Where(l => l.LinkType == LinkType.EcoSystem).ToList();
            if (ecosystemLinkList != null && ecosystemLinkList.Count > 0)
            {
                return HasMoreThan16DaylightSensorsProgrammed(ecosystemLinkList[0].LinkAssignedTo, sensorType);
            }

            // A ballast with no ecosystem link has no limit to check, so the result is true and
            // the assignment can go ahead.
            return true;
        }

        /// <summary>
        /// Check whether more than 15 daylight sensors programmed in a micro controller.
        /// </summary>
        /// <param name="ecosystemLink">Link to which the Micro controller is assigned.</param>
        /// <param name="sensorType">The type of Sensor which is going to assign in assigned sensors collection on ballat.</param>
        /// <returns>
        /// true if user confirmed to proceed else false.
        /// </returns>
        public static bool HasMoreThan16DaylightSensorsProgrammed(Link ecosystemLink, SensorTypes sensorType)
        {
            // Defaults to true, so a null link, a link with no cached model view, or a count
            // within the limit all let the assignment proceed.
            bool isUserConfirmedToProceed = true;
            if (ecosystemLink != null)
            {
                // The link's model view comes from the shared model view cache by Id; if the cache
                // has none, no check is made.
                LinkModelView linkModelView = (LinkModelView)ModelViewCache.GetModelView(ecosystemLink.Id, typeof(LinkModelView));
                if (linkModelView != null && linkModelView.HasMoreThan16DaylightSensorsProgrammed(sensorType))
                {
                    isUserConfirmedToProceed = ContinueAssignmentForDaylightSensors(sensorType, linkModelView);
                }
            }

            return isUserConfirmedToProceed;
        }

        /// <summary>
        /// Check whether more than 15 daylight sensors programmed in a micro controller.
        /// </summary>
        /// <param name="ecosystemLink">Link to which the Micro controller is assigned.</param>
        /// <param name="sensorModelView">The sensor model view which is going to assign in assigned sensors collection on ballat.</param>
        /// <returns>
        /// true if user confirmed to proceed else false.
        /// </returns>
        public static bool HasMoreThan16DaylightSensorsProgrammed(Link ecosystemLink, SensorModelView sensorModelView)
        {
            bool isUserConfirmedToProceed = true;
            if (ecosystemLink != null)
            {
                LinkModelView linkModelView = (LinkModelView)ModelViewCache.GetModelView(ecosystemLink.Id, typeof(LinkModelView));
                // This overload also passes the sensor model view to the link's check, and reads
                // the sensor type from that sensor's info.
                if (linkModelView != null && linkModelView.HasMoreThan16DaylightSensorsProgrammed(sensorModelView.SensorInfo.SensorTypes, sensorModelView))
                {
                    isUserConfirmedToProceed = ContinueAssignmentForDaylightSensors(sensorModelView.SensorInfo.SensorTypes, linkModelView); ;
                }
            }

            return isUserConfirmedToProceed;
        }

        private static bool ContinueAssignmentForDaylightSensors(SensorTypes sensorType, LinkModelView ecosystemLinkMV)
        {
            bool isUserConfirmedToProceed = true;

            // The prompt text includes the count of daylight sensors of this type already
            // programmed on the ecosystem loop.
            string message = languageManager.GetString((int)LocalizedStrings.PCD3GlobalSensorMessage,
                        ecosystemLinkMV.CountDaylightSensorsProgrammedOnEcoSystemLoop(sensorType));

            // Only an explicit No stops the assignment; any other dialog result counts as a
            // confirmation.
            if (MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.No)
            {
                isUserConfirmedToProceed = false;
            }

            return isUserConfirmedToProceed; ;
        }

        /// <summary>
        /// Shows a Yes/No/Cancel dialog only when an IR connection is assigned and no daylight
        /// connection is; in every other combination (daylight only, both, or neither) it shows the
        /// Yes/No warning. The caller gets the raw dialog result.
        /// </summary>
        public static CustomDialogResults ShowDialogsForSensorGroupOnBallastSensorConnection(bool isDaylightSensorConnectionAssigned, bool isIRSensorConnectionAssigned)
        {
            CustomDialogResults customDialogResult = CustomDialogResults.None;
            string message = string.Empty;
            if (isIRSensorConnectionAssigned && !isDaylightSensorConnectionAssigned)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString((int)LocalizedStrings.MoreThanOneIrSensorMessage);
                customDialogResult = MessageDialogService.ShowYesNoCancel(message, CustomDialogIcons.Warning);
            }
            else
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString((int)LocalizedStrings.SensorConnectionWarningMessage);
                customDialogResult = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
            }
            return customDialogResult;
        }

        public static void GetErrorMessageForSensorMaxLimitOnSensorConnection(SensorTypes sensorTypes)
        {
            string message = string.Empty;
            // Tests flag bits: any value with the IR or DaylightHR bit set gets the HR message,
            // and only values with neither bit use the other message, which includes the sensor
            // type text.
            if ((sensorTypes & SensorTypes.Infrared) > 0 || (sensorTypes & SensorTypes.DaylightHR) > 0)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString((int)LocalizedStrings.HRSensorConnectionMessageText);
            }
            else
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString((int)LocalizedStrings.IRSensorMessageText, sensorTypes.GetValueString());
            }
            MessageDialogService.ShowError(message);
        }

        /// <summary>
        /// The two ref flags are only ever set to true, never reset, so the caller must initialise
        /// them. Each connection is classified by its first sensor: exactly IR sets the IR flag,
        /// and any other type sets the daylight flag. Connections with no sensors are skipped. A
        /// null connection value makes the method return true.
        /// </summary>
        public static bool FindAssignmentStatusOfIRAndDaylightSensorsOnSensorConnection(Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection, ref bool isDaylightSensorConnectionAssigned, ref bool isIRSensorConnectionAssigned)
        {
            bool ballastControllerCcxTypeHas2Modules = false;
            foreach (SensorConnectionModelViewBase sensorConnectionModelView in sensorConnectionModelViewCollection.Values)
            {
                if (sensorConnectionModelView != null)
                {
                    if (sensorConnectionModelView.SensorModelViewCollection.Count != 0)
                    {
                        if (sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.Infrared)
                            isIRSensorConnectionAssigned = true;
                        else
                            isDaylightSensorConnectionAssigned = true;
                    }
                }
                else
                {
                    ballastControllerCcxTypeHas2Modules = true;
                }
            }
            return ballastControllerCcxTypeHas2Modules;
        }

        /// <summary>
        /// To check whether given area is a service, alcove, or similar. These are the only area types on which we can add a partition wall
        /// </summary>
        /// <param name="area">area</param>
        /// <returns>true/false</returns>
        public static bool CanPartitionWallBeAddedToArea(AreaModelView area)
        {
            // An area qualifies only if it is neither a leaf nor the root and none of its child
            // areas has children. For example, a room group whose children are all leaf areas
            // returns true, but if one child has sub-areas the result is false.
            if (area != null && !area.IsLeaf && !area.IsRoot)
            {
                return area.AreaModelViewCollection.Count(p => !p.IsLeaf) == 0;
            }
            return false;
        }

        /// <summary>
        /// Checks each feed value like datum height and ceiling height wheather data is available and also new value have changed
        /// </summary>
        /// <param name="feedValue">Feed values</param>
        /// <param name="newValue">User entered values</param>
        /// <returns>True/False wheather the validation of new values required or not</returns>
        public static bool IsValidationRequiredForFeedValue(string feedValue, string newValue)
        {
            bool isRequired = false;
            // newValue is trimmed before any check, so it must not be null; feedValue may be null.
            string newValueEntered = newValue.Trim();

            // Validation is skipped only when the feed has no value and the entry is blank. For
            // example, a null feed with "5" needs validation; "10" against " 10 " and "abc"
            // against "ABC" do not, because the entry is trimmed and the comparison ignores case.
            if (feedValue != null || !(newValueEntered == string.Empty))
            {
                isRequired = !(string.Equals(feedValue, newValueEntered, System.StringComparison.InvariantCultureIgnoreCase));
            }

            return isRequired;
        }

        /// <summary>
        /// Check whether the device is activated CCX device.
        /// This will not take care of checking whether the device is connected or not.
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>true if its activated CCX device else false</returns>
        public static bool IsActivatedCcxDevice(DeviceModelViewBase device)
        {
            // Both conditions must hold; a null device, an inactive device, or missing model info
            // all give false.
            if (device?.IsActivated == true)
                return device.ModelInfo?.IsClearConnectTypeXDevice() == true;
            else
                return false;
        }

        /// <summary>
        /// To check whether the controller is activated in a CCX fixture assignment
        /// </summary>
        /// <param name="fixtureAssignment">fixture assignment</param>
        /// <returns>true if activated else false</returns>
        public static bool IsCCXControllerActivated(FixtureAssignment fixtureAssignment)
        {
            // fixtureAssignment itself is dereferenced directly and must not be null; a missing
            // controller device makes the comparison false.
            if (fixtureAssignment.ControllerDevice?.SerialNumberState == SerialNumberState.Verified)
                return fixtureAssignment.AssignedFixture?.FixtureControllerModelInfo?.IsClearConnectTypeXDevice() == true;

            return false;
        }

        public static bool IsAssociatedSmartLampActivated(Fixture fixture)
        {
            if (fixture == null)
                return false;

            // True when at least one associated smart lamp is Activated; a null or empty lamp
            // collection gives false.
            return fixture.ObservableAssociatedSmartLamps?.Any(lamp => lamp.SerialNumberState == SerialNumberState.Verified) == true;

        }
    }
}
