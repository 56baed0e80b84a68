/*
 * Builds an untyped table of integration IDs for devices, with one row per button, LED or
 * programmable command. Execute parses the template's parameters, creates the nine-column table
 * and walks every instance or non-templated area under RootArea, adding control-station and
 * enclosure devices that have an integration id and are integrable. AddDeviceInTable writes
 * buttons first, then LEDs, then commands, each row carrying the device's total component count
 * and a zero-based index. A device with no components still gets one row with empty component
 * cells.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;


namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class DeviceIntegrationReport : DomainObjectReportBase
    {

        private const string deviceNameColumnName = "DeviceName";
        private const string deviceModelColumnName = "Model";
        private const string deviceComponentColumnName = "Component";
        private const string deviceComponentNumberColumnName = "ComponentNumber";
        private const string deviceComponentNameColumnName = "ComponentName";
        private const string deviceChildCountColumnName = "ChildCount";
        private const string deviceChildIndexColumnName = "ChildIndex";
        private const string buttonHrefName = "/button/";
        /// <summary>
        /// These prefixes are joined with a button or LED id to form the ComponentNumber cell, so
        /// button id 42 gives "/button/42".
        /// </summary>
        private const string ledHrefName = "/led/";


        #region DomainObjectReportBase Overrides

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            this.ParseParameters(reportTemplate);
            return this.GetDeviceIntegrationReport(reportTemplate);
        }

        private DataTable GetDeviceIntegrationReport(ReportTemplate reportTemplate)
        {
            DataTable returnDataTable = this.InitializeReturnDataTable(reportTemplate);

            foreach (Area instanceArea in this.RootArea.GetAllInstanceAndNonTemplatedAreas())
            {
                foreach (ControlStationDevice device in instanceArea.GetAllControlStationDevices())
                {
                    if (device.IntegrationId.HasValue && device.IsIntegrableDevice)
                    {
                        string fullPath = device.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                        // A thermostat is listed under its parent control station's path instead
                        // of its own; its BelridorParent is cast to ControlStation.
                        if (device.IsThermostat)
                        {
                            fullPath = ((ControlStation)device.BelridorParent).Path.FullPathWithoutRootAreaAndProcessorSystemName;
                        }
                        this.AddDeviceInTable(device, returnDataTable, fullPath, device.BelridorModelNumber);
                    }
                }

                foreach (EnclosureDevice device in instanceArea.GetAllEnclosureDevices())
                {
                    if (device.IntegrationId.HasValue && device.IsIntegrableDevice)
                    {
                                                 
                          // Enclosure devices use the path with display name, unlike the
                          // control-station devices above.
                          this.AddDeviceInTable(device, returnDataTable, device.Path.FullPathWithoutRootAreaWithDisplayName, device.BelridorModelNumber);
                    }
                }
            }

            return returnDataTable;
        }
               

        private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // These column names must match those written in AddRowInDeviceIntegration;
            // IntegrationID is typed uint and the two child columns are int, so values of other
            // types are rejected by the row.
            DataTable returnDataTable = new DataTable
             {
                 Columns = { { deviceNameColumnName, typeof(string) },
                             { deviceModelColumnName, typeof(string) },
                             { "ID", typeof(string) },
                             { "IntegrationID", typeof(uint) },
                             { deviceComponentColumnName, typeof(string) },
                             { deviceComponentNumberColumnName, typeof(string) },
                             { deviceComponentNameColumnName, typeof(string) },
                             { deviceChildCountColumnName, typeof(int) },
                             { deviceChildIndexColumnName, typeof(int) }
                           }
             };

            return returnDataTable;
        }

        private void AddRowInDeviceIntegration(DataTable table, string deviceName, string deviceModel, string deviceId, uint? deviceIntegrationID, string component, string componentNumber, string componentName, int childCount, int childIndex)
        {
            DataRow row = table.NewRow();
            row[deviceNameColumnName] = deviceName;
            row[deviceModelColumnName] = deviceModel;
            row["ID"] = deviceId;
            row["IntegrationID"] = deviceIntegrationID;
            row[deviceComponentColumnName] = component;
            row[deviceComponentNumberColumnName] = componentNumber;
            row[deviceComponentNameColumnName] = componentName;
            row[deviceChildCountColumnName] = childCount;
            row[deviceChildIndexColumnName] = childIndex;
            table.Rows.Add(row);
        }                  

        private void AddDeviceInTable(DomainDeviceBase device, DataTable returnDataTable, string fullPath, string modelNumber)
        {
            // LEDs must be integrable; buttons must be integrable and not physical SeeLux buttons,
            // and are ordered by ComponentNumber.
            IList<Led> leds = device.GetChildLeds().Where(led => led.IsIntegrable).ToList();
            IList<KeypadButton> buttons = device.ChildButtons.Where(kb => kb.IsIntegrable && kb.PhysicalButtonType != PhysicalButtonType.PhysicalSeeLuxButton).OrderBy(keypadButton => keypadButton.ComponentNumber).ToList();
            IList<IntegrationCommand> control = new List<IntegrationCommand>();

            // A dynamic keypad with a touchscreen UI also lists the dynamic buttons and LEDs of
            // every keypad UI, reached through function groups under its area UIs and directly
            // under the device UI; they are appended after the physical ones without re-sorting.
            if (device.DeviceClassType == DeviceClass.DynamicKeypad && ((DynamicKeypad)device).TouchscreenDeviceUserInterface != null)
            {
                buttons = buttons.Concat( ((DynamicKeypad)device).TouchscreenDeviceUserInterface.GetChildTouchscreenAreaUserInterfaces().SelectMany(p=> p.GetChildTouchscreenFunctionGroups()).Concat(((DynamicKeypad)device).TouchscreenDeviceUserInterface.GetChildTouchscreenFunctionGroups()).SelectMany(q => q.GetChildTouchscreenKeypadUserInterfaces()).SelectMany(r => r.GetChildDynamicKeypadButtons())).ToList();
                leds =  leds.Concat( ((DynamicKeypad)device).TouchscreenDeviceUserInterface.GetChildTouchscreenAreaUserInterfaces().SelectMany(p => p.GetChildTouchscreenFunctionGroups()).Concat(((DynamicKeypad)device).TouchscreenDeviceUserInterface.GetChildTouchscreenFunctionGroups()).SelectMany(q => q.GetChildTouchscreenKeypadUserInterfaces()).SelectMany(r => r.GetChildDynamicLeds())).ToList();
            }

            // Only GrafikEye third-party integration enclosures add commands, namely the
            // programmable ones of the device's command set; the device is cast to
            // ThirdPartyDevice.
            if (device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikEyeThirdPartyIntegration)
            {
                control = ((ThirdPartyDevice)device).RefCommandSet.ObservableIntegrationCommands.Where(ICMND => ICMND.IsProgrammable).ToList();
            }

            // count is the number of rows this device will get and is stored on each as
            // ChildCount. Example: 3 buttons and 2 LEDs give count 5 and ChildIndex values 0 to 4,
            // since index is raised before each row and written minus one.
            int count = leds.Count + buttons.Count + control.Count();
            if (count > 0)
            {
                int index = 0;
                string deviceName = string.Empty;
                foreach (KeypadButton childButton in buttons)
                {
                    index++;
                    string href = buttonHrefName + childButton.Id.ToString();

                    // The first engraving member's text with newlines trimmed at both ends, or
                    // empty when the button has no engraving.
                    string realTimeButtonText = 
                        childButton.EngravingMembers.Count
                        > 0 ? childButton.EngravingMembers[0].GetUserEngravedTextvalue().Trim('\n') : string.Empty;

                    // ComponentName is the button's name for VingCard buttons and HWI-category
                    // keypads, and the engraved text otherwise.
                    deviceName = childButton.IsVingCardButton || IsCustomHWIKeypadButton(device)
                                     ? childButton.Name
                                     : realTimeButtonText;
                    string buttonString = VisualIdManager.GetManager().GetString(I18NStringKey.String_Button,
                                                                                 ReportUtilities
                                                                                     .ReportCultureInfo);

                    // Component is the plain button name on StandardGrafikE4Keypad devices;
                    // otherwise it is generated from the localised word for button and the button
                    // itself.
                    string Name = device.DeviceClassType == DeviceClass.StandardGrafikE4Keypad ? childButton.Name: KeypadButtonNameGenerator.GenerateButtonName(buttonString, childButton);

                    AddRowInDeviceIntegration(returnDataTable, fullPath, modelNumber, device.IntegrationText, device.IntegrationId, Name, href, deviceName, count, index - 1);
                }


                foreach (Led childLed in leds)
                {
                    index++;
                    string href = ledHrefName + childLed.Id.ToString();
                    // LEDs carry no component name.
                    deviceName = string.Empty;
                    AddRowInDeviceIntegration(returnDataTable, fullPath, modelNumber, device.IntegrationText, device.IntegrationId, childLed.Name, href, deviceName, count, index - 1);
                }

                foreach (IntegrationCommand childControl in control)
                {
                    index++;
                    // A command's Component is the ASCII form of its user-formatted hex string,
                    // and its ComponentNumber is SortOrder + 1, so sort order 0 gives "1".
                    string command = HexAndASCIIStringConversionUtilities.GetASCIIFromHex(childControl.UserFormattedString, false);
                    string comp1Num = (childControl.SortOrder + 1).ToString();
                    string compName = childControl.Name;
                    AddRowInDeviceIntegration(returnDataTable, fullPath, modelNumber, device.IntegrationText, device.IntegrationId, command, comp1Num, compName, count, index - 1);
                }

            }
            else
            {
                // With no components the device still gets one row, with empty component cells,
                // ChildCount 1 and ChildIndex 0.
                AddRowInDeviceIntegration(returnDataTable, fullPath, modelNumber, device.IntegrationText, device.IntegrationId, string.Empty, string.Empty, string.Empty, 1, 0);
            }
        }

        private  bool IsCustomHWIKeypadButton(DomainDeviceBase device)
        {
            // True only when the model's first family category is HWICategory; an empty category
            // list gives false.
            return device.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                   device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWICategory;
        }

        #endregion
    }
}
