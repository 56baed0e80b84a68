/*
 * Fills the text placeholders of a sensor symbol on a one-line page and places the symbol in its
 * grid cell. FillTextReplacementContext builds the description, reference and model text from the
 * decorated sensor, and FillInsertionPointOfOneLineItem offsets the cell corner by page size and
 * by whether the item is a sensor group. Once pages are laid out, SetGangedSensorConnectionType
 * walks every decorator on every page. It writes this sensor's page number into the other
 * decorators of the same sensor and gathers the pages of connected devices into one list.
 * AddAdditionalTextReplacements lets a repeated placement of a sensor point back to the page of an
 * earlier decorator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.ObjectModel;
using System;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Tag holds a GangedSensorConnectionType. It is OffScalePage from construction until
    /// SetGangedSensorConnectionType marks this decorator Inline, and ReplacePageReference reads it
    /// on the decorators it visits.
    /// </summary>
    public class SensorDecorator : PhysicalPositionAwareDecorator
    {
        private string DeviceLocName = string.Empty;
        /// <summary>
        /// Package model numbers, each in a 120 and a 277 variant. GetCCOModelNameForPackage
        /// compares them exactly against the sensor's ModelNumber.
        /// </summary>
        private const string GRXCESOModelNumber120 = "GRX-CESO-120PKG";
        private const string GRXCESOModelNumber277 = "GRX-CESO-277PKG";
        private const string GRXCESIModelNumber120 = "GRX-CESI-120PKG";
        private const string GRXCESIModelNumber277 = "GRX-CESI-277PKG";
        private const string GRXCESAModelNumber120 = "GRX-CESA-120PKG";
        private const string GRXCESAModelNumber277 = "GRX-CESA-277PKG";
        private const string GRXCESSModelNumber120 = "GRX-CESS-120PKG";
        private const string GRXCESSModelNumber277 = "GRX-CESS-277PKG";
        private const string GRXCESODModelNumber120 = "CES/OD-PKG(120)-CPN5726";
        private const string GRXCESODModelNumber277 = "CES/OD-PKG(277)-CPN5726";
        private const string GRXCESILModelNumber120 = "CES/IL-PKG(120)-CPN5726";
        private const string GRXCESILModelNumber277 = "CES/IL-PKG(277)-CPN5726";
        /// <summary>
        /// Reset to zero, then raised once for each distinct page that holds a connected device,
        /// during SetGangedSensorConnectionType.
        /// </summary>
        private int connectedDeviceCount = 0;
        /// <summary>
        /// Literal placeholder in the multi-page text that SetGangedSensorConnectionType replaces
        /// with the joined page list.
        /// </summary>
        private const string PageNumbersText = "{1, 2, and 3}";
        private bool isOneLineSensorGroup = false;

        /// <summary>
        /// Set only by AddAdditionalTextReplacements, on a decorator that repeats a sensor already
        /// placed on another decorator.
        /// </summary>
        public bool IsAlreadyPlaced { get; set; }

        /// <summary>
        /// FillTextReplacementContext sets this to true when the sensor is a OneLineSensorGroup and
        /// never sets it back to false.
        /// </summary>
        public bool IsOneLineSensorGroup
        {
            get { return isOneLineSensorGroup; }
            set { isOneLineSensorGroup = value; }
        }

        public SensorDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) 
            : base(objToDecorate, pageSizeType)
        {
            // Until SetGangedSensorConnectionType runs on this decorator, ReplacePageReference
            // treats it as not inline and can write a page reference into it.
            Tag = GangedSensorConnectionType.OffScalePage;
        }
        /// <summary>
        /// Number of device connected to sensor multigang sensor devices.
        /// </summary>
        public int ConnectedDeviceCount { get; set; }

        /// <summary>
        /// Fill Text replacement table on sensor decorator item.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // Requires the decorated object to be an IOneLineSensor, since every branch below
            // reads from it.
            IOneLineSensor sensor = this.GetObjectOfType<IOneLineSensor>();

            // Generic inputs get only the sequence number and display name and then return. None
            // of the reference, info, model or OPENSENSE text below is filled for them, and the
            // group flag is not set.
            if (sensor.IsGenericInput)
            {
                AddTextReplacement("{###}OS", sensor.SensorSequenceNumber.ToString());
                var parameters1 = new List<OneLineItemDescriptionParameter>
                {
                    new OneLineItemDescriptionParameter(sensor.DisplayName)
                };
                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters1));
                return;
            }

            string infoText = string.Empty;

            // A wall-mount sensor whose control station device has a parent gets a four-part
            // description: model, appearance in the report culture, area and display name.
            if ((sensor.SensorType == SensorTypes.PICO_WALL_CONTROL || sensor.IsPicoWallMount)
                && sensor.OneLineControlStationDevice != null && sensor.OneLineControlStationDevice.Parent != null)
            {
                var parameters = new List<OneLineItemDescriptionParameter>
                {
                    new OneLineItemDescriptionParameter(sensor.ModelNumberDisplay),
                    new OneLineItemDescriptionParameter(((Enum)sensor.ModelAppearance).GetValueString(ReportUtilities.ReportCultureInfo)),
                    new OneLineItemDescriptionParameter(sensor.AreaName),
                    new OneLineItemDescriptionParameter(sensor.DisplayName)
                };
                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));
            }
            else if (sensor.SensorType == SensorTypes.HPD3000 && sensor.OneLineControlStationDevice != null)
            {
                // Three parts here: model, an "Area - Name" string, and the function of the linked
                // control station device.
                var parameters = new List<OneLineItemDescriptionParameter>
                {
                    new OneLineItemDescriptionParameter(sensor.ModelNumberDisplay),
                    new OneLineItemDescriptionParameter(string.Format("{0} - {1}", sensor.AreaName, sensor.DisplayName)),
                    new OneLineItemDescriptionParameter(sensor.OneLineControlStationDevice.Function)
                };
                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));
            }
            else if (sensor.IsBallastZoneSensor)
            {
                // Ballast zone sensors replace the whole "Input {###}OS" label with an empty
                // string instead of filling in a number.
                AddTextReplacement("Input {###}OS", string.Empty);
            }
            else
            {
                AddTextReplacement("{###}OS", sensor.SensorSequenceNumber.ToString());
            }

            // Info text is set only for third-party sensors, or IsOccVacSensor types with no
            // power-supplying device, that connect to at least one contact closure interface.
            // Otherwise it stays empty and the fourth description part is blank.
            if ((sensor.IsThirdPartySensor || (sensor.SensorType.IsOccVacSensor() && sensor.PowerSupplyingDevice == null))
                && sensor.DevicesConnectedTo.Any(device => device is IOneLineContactClosureInterface))
            {
                infoText = VisualIdManager.GetManager().GetString(I18NStringKey.InfoText, ReportUtilities.ReportCultureInfo);
            }

            // Description shared by both branches below. For example, area "Lobby" and name "S1"
            // give "Lobby - S1" as the second part.
            var parameters2 = new List<OneLineItemDescriptionParameter>
                              {
                                  new OneLineItemDescriptionParameter(sensor.ModelNumberDisplay),
                                  new OneLineItemDescriptionParameter(string.Format("{0} - {1}", sensor.AreaName, sensor.DisplayName)),
                                  new OneLineItemDescriptionParameter(sensor.Description),
                                  new OneLineItemDescriptionParameter(infoText)
                              };

            // When processor reference text applies, the description goes into the device-on-page
            // line instead of {Text}, and {Text} and {Model #} are emptied.
            if (OneLineSensorExtensions.IsPocessorRefTextBlockValid(sensor))
            {
                // The processor is reached through the first connected device, then its parent
                // station, then the parent of that station's link.
                var procStation = ((IOneLineControlStationDevice)sensor.DevicesConnectedTo.First()).Parent; // can assume owner exists, since reference text isn't displayed if no owner

                var processor = procStation.Link.Parent as IOneLineProcessor;

                // if connected to proc, but there is a repeater in between, then REF Text: <Address><Programming Zone>
                // if no repeater, REF Text: <Address>, ELK/<Quantum or EcoSystem Net-Connect> on <Processor Zone> in EcoSystem programming
                var repeater = procStation.Link.Devices.GetFirstRepeaterOnWiredProc();

                if (repeater != null)
                {
                    // The localized repeater template takes the repeater's display name and then
                    // the processor's area.
                    AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.InfoRepeaterText, ReportUtilities.ReportCultureInfo, repeater.DisplayName, processor.AreaName));
                }
                else
                {
                    // The protocol key is chosen in order: the wireless processor check first,
                    // then the wired processor check, otherwise the default key. Each template
                    // takes the processor's area and then its display name.
                    I18NStringKey protocol;
                    if (processor.DeviceClassType.IsHWQSPhoenixWirelessProcessor())
                    {
                        protocol = I18NStringKey.HWQSText;
                    }
                    else if (processor.IsHomeworksWiredProc())
                    {
                        protocol = I18NStringKey.Homeworks;
                    }
                    else
                    {
                        protocol = I18NStringKey.EcoSystem;
                    }

                    AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(protocol, ReportUtilities.ReportCultureInfo, processor.AreaName, processor.DisplayName));
                }

                // The full description replaces the device-on-page heading, and {Text} is emptied
                // so the description does not appear twice.
                AddTextReplacement("To EcoSystem device on", GenerateOneLineDescription(parameters2));
                AddTextReplacement("{Text}", string.Empty);
                AddTextReplacement("{Model #}", string.Empty, true);

            }
            else
            {
                // With no processor reference, ballast-specific replacements are added before
                // {Text} receives the description.
                FillTextReplacementForBallastSensors(sensor);
                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters2));
            }

            // OPENSENSE sensors are cast to the concrete OneLineSensor to read the note and
            // voltage. The model placeholder gets the package label from
            // GetCCOModelNameForPackage.
            if (sensor.SensorType == SensorTypes.OPENSENSE)
            {
                AddTextReplacement("{OLRepNote}", ((OneLineSensor)sensor).OneLineNote);
                AddTextReplacement("{GRXMODEL}", GetCCOModelNameForPackage(sensor));
                AddTextReplacement("{inpv1}", ((OneLineSensor)sensor).Voltage);
            }

            if (sensor is OneLineSensorGroup)
            {
                IsOneLineSensorGroup = true;
            }
        }

        /// <summary>
        /// Gets LuchnetPath label's ModelName fpr packaged GRXCES items
        /// </summary>
        /// <param name="sensor">OneLineSensor object</param>
        /// <returns>Model name for packaged device</returns>
        private string GetCCOModelNameForPackage(IOneLineSensor sensor)
        {
            string modelName = string.Empty;
            // Both voltage variants of each package map to one label. A null sensor, or any model
            // number not listed, returns an empty string.
            if (sensor != null)
            {
                switch (sensor.ModelNumber)
                {
                    case GRXCESOModelNumber120:
                    case GRXCESOModelNumber277:
                        modelName = "GRX-CESO";
                        break;
                    case GRXCESAModelNumber120:
                    case GRXCESAModelNumber277:
                        modelName = "GRX-CESA";
                        break;
                    case GRXCESILModelNumber120:
                    case GRXCESILModelNumber277:
                        modelName = "CES-IL";
                        break;
                    case GRXCESIModelNumber120:
                    case GRXCESIModelNumber277:
                        modelName = "GRX-CESI";
                        break;
                    case GRXCESODModelNumber120:
                    case GRXCESODModelNumber277:
                        modelName = "CES-OD";
                        break;
                    case GRXCESSModelNumber120:
                    case GRXCESSModelNumber277:
                        modelName = "GRX-CESS";
                        break;
                    default:
                        break;
                }
            }
            return modelName;
        }

        /// <summary>
        /// Call this method to set the location of itemToDecorate
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">Bottom left corner coordinate of given cell</param>
        /// <param name="pageNumber">pageNumber where the item is getting placed</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // D-size pages move the point down by LoadInsertionPointY, and all other sizes move it
            // up, so the vertical offset changes sign with page size. X always gets
            // LoadInsertionPointX added.
            if (PageSizeType == PageSizeType.D)
            {
                // Point is a struct, so changing the parameter leaves the caller's value
                // unchanged.
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY;
            }
            else
            {
                var onelinesensorgroup = this.GetObjectOfType<OneLineSensorGroup>();
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                //If Onelinesensorgroup is not null, The instertion point shift by .055
                if (onelinesensorgroup != null)
                {
                    // Sensor groups use the mullion Y offset, and single sensors use the regular
                    // load offset.
                    bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointYForMullion;
                }
                else
                {
                    bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
                }
            }
            // PageNumber is read later by ReplacePageReference on this decorator and by
            // AddAdditionalTextReplacements through oldDecorator.
            InsertionPoint = bottmLeftCornerOfCell;
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Marks this decorator as a repeat and fills its reference text from the sensor of an
        /// earlier decorator.
        /// </summary>
        internal void AddAdditionalTextReplacements(SensorDecorator oldDecorator)
        {
            IsAlreadyPlaced = true;

            var sensor = oldDecorator.GetObjectOfType<IOneLineSensor>();
            // A null display name becomes empty, so neither the reference text nor the location
            // placeholder receives null.
            if (sensor.DisplayName == null)
                DeviceLocName = string.Empty;
            else
                DeviceLocName = sensor.DisplayName;

            // The localized master reference template takes the model display, the area and the
            // location name, in that order.
            AddTextReplacement("{REF Text}", VisualIdManager.GetManager().GetString(I18NStringKey.COGMasterRef, ReportUtilities.ReportCultureInfo,
                                                          sensor.ModelNumberDisplay, sensor.AreaName, DeviceLocName));
            AddTextReplacement("{Device Location Name}", DeviceLocName, true);
            AddTextReplacement("{Area Name}", sensor.AreaName, true);
            // {#} takes oldDecorator's page, not this decorator's, so this copy points to where
            // oldDecorator sits.
            AddTextReplacement("{#}", oldDecorator.PageNumber.ToString(), true);
            AddTextReplacement("{Model #}", sensor.ModelNumberDisplay, true);
        }

        /// <summary>
        /// Method to Set the GangedSensorConnectionType and get the pages where the device is connected.
        /// In Mulitgang sensor, One of the device connected to sensor can be placed inline with the sensor but, 
        /// other device can be placed in a different page.
        /// </summary>
        public void SetGangedSensorConnectionType(ReadOnlyCollection<IPage> pageCollection, PageSizeType pageSizeType)
        {
            // Must run after every decorator has its page number from
            // FillInsertionPointOfOneLineItem, because it reads PageNumber from this decorator and
            // from the devices it finds.
            var onelinesensor = this.GetObjectOfType<OneLineSensor>();
            // The count is reset here and pageNumbers is created fresh, so repeated calls count
            // again from zero.
            connectedDeviceCount = 0;

            // Setting Inline before walking the pages makes ReplacePageReference skip this
            // decorator, whose ID matches the sensor and which would otherwise get its own page
            // number.
            Tag = GangedSensorConnectionType.Inline;
            List<string> pageNumbers = new List<string>();
            // The fixed heading texts are replaced with their localized forms before any page
            // numbers are added.
            AddTextReplacement("To EcoSystem device on", VisualIdManager.GetManager().GetString(I18NStringKey.EcoSystemDeviceOnPage, ReportUtilities.ReportCultureInfo));
            AddTextReplacement("on page {#}", VisualIdManager.GetManager().GetString(I18NStringKey.OnPage, ReportUtilities.ReportCultureInfo));
            AddTextReplacement("To", VisualIdManager.GetManager().GetString(I18NStringKey.To, ReportUtilities.ReportCultureInfo));
            AddTextReplacement("To multiple devices on pages {1, 2, and 3}", VisualIdManager.GetManager().GetString(I18NStringKey.ToMultipleDevicesOnPages, ReportUtilities.ReportCultureInfo));
            // Every decorator on every page is visited. D-size pages list their decorators
            // directly, and other sizes go through grid cells, skipping null cells.
            foreach (IPage page in pageCollection)
            {
                // Ganged Sensor connectiontype is applicable for full page only.
                if (pageSizeType == PageSizeType.D)
                {
                    OneLineItemDecorator decoratedItem;
                    foreach (var item in (page as Page).GetAllDecoratorsOnPage())
                    {
                        decoratedItem = (OneLineItemDecorator)item;
                        // Each decorator is checked twice: once as another placement of this
                        // sensor that needs a page reference, and once as a connected device whose
                        // page should be listed.
                        ReplacePageReference(onelinesensor, decoratedItem);
                        ReplaceDeviceInfo(onelinesensor, pageNumbers, decoratedItem);
                    }
                }
                else
                {
                    foreach (var item in page.AllGridContents)
                    {                        
                        if (item != null)
                        {
                            foreach (OneLineItemDecorator decoratedItem in item.Items)
                            {
                                ReplacePageReference(onelinesensor, decoratedItem);
                                ReplaceDeviceInfo(onelinesensor, pageNumbers, decoratedItem);
                            }
                        }
                    }
                }
            }
            //page numbers
            var pageNumberItem = string.Join(", ", pageNumbers.ToArray());
            // Pages are joined in the order they were visited. For example, connected devices
            // found on pages 3, 5 and 3 give "3, 5", with no "and".
            AddTextReplacement(PageNumbersText, pageNumberItem, true);
            ConnectedDeviceCount = connectedDeviceCount;
        }

        /// <summary>
        /// Replaces Device infromation
        /// </summary>
        /// <param name="onelineSensor">OneLine Sensor</param>
        /// <param name="pageNumbers">Lit of page numbers</param>
        /// <param name="decoratedItem">Item Decorator</param>
        private void ReplaceDeviceInfo(OneLineSensor onelineSensor, List<string> pageNumbers, OneLineItemDecorator decoratedItem)
        {
            // The model shown is always that of the first connected device, whichever decorator
            // matched.
            var modelNumber = onelineSensor.DevicesConnectedTo[0].ModelNumber;

            if (IsDeviceConnectedToSensor(onelineSensor, decoratedItem))
            {
                var physicalPosistionAware = decoratedItem.GetObjectOfType<IPhysicalPosistionAware>();
                if (physicalPosistionAware != null)
                {
                    // Only the first matching decorator on each page counts. Later matches on a
                    // page already listed change neither the count nor the text.
                    if (!pageNumbers.Contains(physicalPosistionAware.PageNumber.ToString()))
                    {
                        connectedDeviceCount++;
                        pageNumbers.Add(physicalPosistionAware.PageNumber.ToString());
                        AddTextReplacement("{Model #)", modelNumber, true);
                        AddTextReplacement("{#}", physicalPosistionAware.PageNumber.ToString(), true);
                        AddTextReplacement("{Model #}", modelNumber, true);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether Device is connected to Sensor.
        /// </summary>
        /// <param name="onelineSensor">OneLine Sensor</param>
        /// <param name="decoratedItem">Item Decorator</param>
        private bool IsDeviceConnectedToSensor(OneLineSensor onelineSensor, OneLineItemDecorator decoratedItem)
        {
            // A match is either the decorator's own ID among the sensor's connected devices, or,
            // for a control station, the ID of any of its devices.
            bool isDeviceConnected = onelineSensor.DevicesConnectedTo.Where(item => item.ID.Equals(decoratedItem.ID)).Count() > 0;

            if (decoratedItem != null)
            {
                var controlStation = decoratedItem.ObjToDecorate as IOneLineControlStation;
                if (controlStation != null)
                {
                    // The loop stops at the first station device that the sensor is connected to.
                    foreach (OneLineControlStationDevice device in controlStation.ControlStationDevices)
                    {
                        if (onelineSensor.DevicesConnectedTo.Where(item => item.ID.Equals(device.ID)).Count() > 0)
                        {
                            isDeviceConnected = true;
                            break;
                        }
                    }
                }
            }
            return isDeviceConnected;
        }

        /// <summary>
        /// Replace Page Reference keyword with page numbers
        /// </summary>
        /// <param name="onelineSensor">Oneliesensor</param>
        /// <param name="decoratedItem">decorator object</param>
        private void ReplacePageReference(OneLineSensor onelineSensor, OneLineItemDecorator decoratedItem)
        {
            // Only decorators with this sensor's ID that are not marked Inline get the reference.
            // They all receive this decorator's page number.
            if (onelineSensor.ID == decoratedItem.ID && (GangedSensorConnectionType)decoratedItem.Tag != GangedSensorConnectionType.Inline)
            {
                decoratedItem.AddTextReplacement("{#}", this.PageNumber.ToString(), true);
                // Sometimes Sensor and CommonWallmount will be connected via load links.
                // When multiple Sensors are connected, CommonWallMount will be placed inline with wired master.
                // So, in card Manager, it will display 'To Page - {#no} for Multigang IR Controls'. 
                // But on OneLineDrawing, Same sensor displays,  It displays 'To Page - {#no} for PICO Wallcontrol'
                // Customer request to use the same keyword if sensor is pico walll mount and connected via load link.                
                if (!onelineSensor.IsWireLess && onelineSensor.IsPicoWallMount)
                {
                    // Wired wall-mount sensors use the same PageforMultigangIR text as the
                    // wall-control line below. All other sensors use OccVacPageforMultigangIR.
                    decoratedItem.AddTextReplacement("To Page {###} for Multigang IR Controls", VisualIdManager.GetManager().GetString(I18NStringKey.PageforMultigangIR, ReportUtilities.ReportCultureInfo, this.PageNumber.ToString()), true);
                }
                else
                {
                    decoratedItem.AddTextReplacement("To Page {###} for Multigang IR Controls", VisualIdManager.GetManager().GetString(I18NStringKey.OccVacPageforMultigangIR, ReportUtilities.ReportCultureInfo, this.PageNumber.ToString()), true);
                }
                // The wall-control label always gets PageforMultigangIR, whatever the sensor type.
                decoratedItem.AddTextReplacement("To Page {###} for PICO Wallcontrol", VisualIdManager.GetManager().GetString(I18NStringKey.PageforMultigangIR, ReportUtilities.ReportCultureInfo, this.PageNumber.ToString()), true);
            }
        }
    }
}
