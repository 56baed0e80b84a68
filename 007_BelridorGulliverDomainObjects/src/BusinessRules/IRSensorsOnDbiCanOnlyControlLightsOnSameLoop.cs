/*
 * Flags infrared sensor connections whose IR sensor is on a ballast on a DBI and whose lighting
 * preset drives areas or zones the sensor cannot reach. An area or zone is reported when it is not
 * in the sensor's loop. It is also reported when any of its switch legs sits on a controller
 * outside the communications-master link of the connection's enclosure device. ValidateRule builds
 * one text line per offending area or zone and returns a Confirmation-severity ValidationError
 * formatted with E6661. It returns null when nothing is found.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class IRSensorsOnDbiCanOnlyControlLightsOnSameLoop : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The rule takes no arguments: the target type, message key E6661 and Confirmation
        /// severity are fixed here.
        /// </summary>
        private IRSensorsOnDbiCanOnlyControlLightsOnSameLoop()
            : base(typeof(InfraredSensorConnection), true, I18NStringKey.E6661, BusinessRuleSeverity.Confirmation)
        { }
        public static IRSensorsOnDbiCanOnlyControlLightsOnSameLoop Create()
        {
            return new IRSensorsOnDbiCanOnlyControlLightsOnSameLoop();
        }
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Collects one line per offending area or zone; if it is still empty at the end, the
            // rule passes.
            string areasString = string.Empty;

            if (target is InfraredSensorConnection)
            {
                InfraredSensorConnection infraredSensorConnection = target as InfraredSensorConnection;
                ReadOnlyCollection<Sensor> sensorList = infraredSensorConnection.GetAssignedSensors();
                bool isIRSensorConnected = false;
                Sensor assignedSensor = null;
                string sensorDevicePath = string.Empty;
                string presetAssignableObjectPath = string.Empty;
                // Only the first assigned sensor is used; with no sensor assigned, the rule
                // returns null.
                if (sensorList.Count > 0)
                {
                    assignedSensor = sensorList[0];
                    isIRSensorConnected = true;
                }

                if (isIRSensorConnected && DomainDeviceBase.IsIRSensorConnectedToBallastOnDBI(infraredSensorConnection))
                {
                    EnclosureDevice enclosureDevice = infraredSensorConnection.BelridorParent as EnclosureDevice;
                    // Switch legs' controllers are compared against this link; when it is null,
                    // nothing is reported.
                    Link linkToCommMaster = enclosureDevice.LinkToCommunicationsMasterDevice;

                    if (linkToCommMaster != null)
                    {
                        // The path shown to the user is the full path when the sensor sits
                        // directly in an area, otherwise the display path of its control station
                        // device parent.
                        if (assignedSensor.BelridorParent is Area)
                        {
                            sensorDevicePath = assignedSensor.Path.FullPath;
                        }
                        else
                        {
                            sensorDevicePath = ((ControlStationDevice)assignedSensor.BelridorParent).DisplayPath;
                        }

                        foreach (PresetAssignment presetAssignment in infraredSensorConnection.LightingPreset.GetChildPresetAssignments())
                        {
                            IAssignableObject presetAssignableObject = presetAssignment.AssignableObject;
                            // Both start empty; a preset assignment that is neither an Area nor
                            // a Zone is skipped.
                            IEnumerable<SwitchLeg> assignedSwitchLegs = new List<SwitchLeg>();
                            AssignableObjectList assignableObjectList = new AssignableObjectList();
                            if (presetAssignableObject is Area)
                            {
                                assignableObjectList = infraredSensorConnection.GetAreasInSameLoopAsAssignedSensor();
                                Area area = (presetAssignableObject as Area);
                                presetAssignableObjectPath = area.Path.UserUnderstandablePath;
                                assignedSwitchLegs = area.GetLightingSwitchLegs();
                            }
                            else if (presetAssignableObject is Zone)
                            {
                                assignableObjectList = infraredSensorConnection.GetZonesInSameLoopAsAssignedSensor();
                                Zone zone = (presetAssignableObject as Zone);
                                presetAssignableObjectPath = zone.Path.UserUnderstandablePath;
                                assignedSwitchLegs = zone.GetAssignedSwitchLegs();
                            }
                            else
                            {
                                continue;
                            }
                            // In the same loop, the area or zone is still reported for switch legs
                            // whose controller is reached through another link.
                            if (assignableObjectList.Contains(presetAssignableObject))
                            {
                                string notControllableSwitchLegsString = string.Empty;

                                foreach (SwitchLeg switchLeg in assignedSwitchLegs)
                                {
                                    // Legs with no assigned controller are skipped.
                                    if (switchLeg.ZonableControllerAssignedTo != null)
                                    {
                                        EnclosureDevice enclDevice = (switchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice);
                                        // A leg counts as not controllable when its controller's
                                        // parent is not an enclosure device, or when that
                                        // enclosure has a non-null link different from
                                        // linkToCommMaster; an enclosure with no link is accepted.
                                        if (enclDevice == null || (enclDevice.LinkToCommunicationsMasterDevice != null && enclDevice.LinkToCommunicationsMasterDevice != linkToCommMaster))
                                        {
                                            notControllableSwitchLegsString = notControllableSwitchLegsString + switchLeg.Name + ", ";
                                        }
                                    }

                                }
                                if (notControllableSwitchLegsString != string.Empty)
                                {
                                    // Drops the trailing separator, e.g. "SL1, SL2, " becomes
                                    // "SL1, SL2".
                                    notControllableSwitchLegsString = notControllableSwitchLegsString.Substring(0, notControllableSwitchLegsString.Length - 2);
                                    // Each entry starts on a new line as "path - leg names".
                                    areasString = areasString + Environment.NewLine + presetAssignableObjectPath + " - " + notControllableSwitchLegsString;
                                }
                            }
                            else
                            {
                                // Outside the loop, the whole area or zone is reported with the
                                // E6662 text instead of a leg list.
                                areasString = areasString + Environment.NewLine + presetAssignableObjectPath + " - " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.E6662);
                            }
                        }

                        if (areasString != String.Empty)
                        {
                            // E6661 is filled with the sensor path and the accumulated lines, and
                            // the rule's own error message and severity are passed along.
                            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.E6661, sensorDevicePath, areasString), this.errorMessage, this.severity);
                        }
                    }
                }
            }
            // A null result means the rule passed.
            return null;
        }
    }
}
