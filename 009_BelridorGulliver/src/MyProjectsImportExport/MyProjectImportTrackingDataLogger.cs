/*
 * Records import results, and the devices currently shown in the project, into the shared tracking
 * data. Requests are not tracked on import. A response counts only when it is a list of line-item
 * instances; that list then replaces LineItems and marks the operation complete.
 * AddAllDevicesInGUI walks every leaf area of the current project and appends model numbers, so
 * each call appends them again.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectImportTrackingDataLogger : MyProjectTrackingDataLoggerBase
    {
        public override void LogRequest(object request)
        {
        }

        public override void LogResponse(object response)
        {
            // Any other response type leaves the tracking data untouched, including
            // OperationStatus.
            if (response is List<MyProjectUnitItemInstance> faultyLineItems)
            {
                MyProjectTrackingDataHandler.MyProjectDataInstance.OperationStatus = "Complete";
                // A new list replaces any earlier one, so only the latest response's items are
                // kept.
                MyProjectTrackingDataHandler.MyProjectDataInstance.LineItems = new List<object>();
                MyProjectTrackingDataHandler.MyProjectDataInstance.LineItems.AddRange(faultyLineItems);
            }
        }

        public void AddAllDevicesInGUI()
        {
            foreach (Area area in Project.Fetch().GetRootArea().GetAllLeafAreas(false))
            {
                // The list is created only inside the loop, so a project with no leaf areas leaves
                // DevicesInGUI null rather than empty.
                if (MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI == null)
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI = new List<string>();
                }

                // Control stations without faceplate model info are skipped, so the model number
                // lookup below never reaches a null.
                foreach (ControlStation controlStation in area.GetAllControlStations().Where(cs => cs.FaceplateModelInfo?.ModelInfo != null))
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI.Add(controlStation.FaceplateModelInfo.ModelInfo.BelridorModelNumberBase);
                }

                foreach (ControlStationDevice controlStationDevice in area.GetAllControlStationDevices())
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI.Add(controlStationDevice.ModelInfo.BelridorModelNumberBase);
                }

                foreach (Enclosure allEnclosure in area.GetAllEnclosures())
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI.Add(allEnclosure.ModelInfo.BelridorModelNumberBase);
                    // Skips enclosure devices whose model number base equals the enclosure's own.
                    // For example, an enclosure and one device with the same base add one entry,
                    // not two.
                    foreach (EnclosureDevice enclosureDevice in allEnclosure.ObservableEnclosureDevices.Where(e => e.ModelInfo.BelridorModelNumberBase != allEnclosure.ModelInfo.BelridorModelNumberBase))
                    {
                        MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI.Add(enclosureDevice.ModelInfo.BelridorModelNumberBase);
                    }
                }

                foreach (Sensor sensor in area.GetAllSensors())
                {
                    MyProjectTrackingDataHandler.MyProjectDataInstance.DevicesInGUI.Add(sensor.ModelInfo.BelridorModelNumberBase);
                }
            }
        }
    }
}
