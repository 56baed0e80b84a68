/*
 * Splits a ganged wall station into separate stations on the floor plan. The first device stays on
 * the original station. Each later device moves into a new control station in the same area, whose
 * graphic is placed relative to the original anchor point by the device's position in the gang and
 * rotated like the original; its connections and reference notes are then refreshed. If a new
 * station lands on a different sheet, its template counts and graphical item are moved to the
 * original sheet.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UngangGraphicalControlStationCommand : CommandBase
    {
        public UngangGraphicalControlStationCommand(GraphicalControlStation parent)
            : base(parent)
        {
        }

        protected override void ExecuteDo()
        {
            var graphicalControlStation = (GraphicalControlStation)this.Target;
            // Captured before any device moves, so each new station can be brought back to the
            // sheet where the original sits.
            GraphicalSheet oldFloor = graphicalControlStation.DefaultParentFloor;

            var parentControlStation = graphicalControlStation.AssociatedDomainObject;
            // The parent is cast to Area, and all new stations are added to it.
            var area = (Area)parentControlStation.BelridorParent;

            var currentGraphicalShapeData = (SinglePointData)graphicalControlStation.DrawingData;

            // Canvas images keyed by each device's index in the full gang, taken before devices
            // move so the layout still sees the whole original gang; three devices give keys 0, 1
            // and 2.
            var image = parentControlStation.ObservableControlStationDevices.ToDictionary(device=>parentControlStation.ObservableControlStationDevices.IndexOf(device), device=>device.GetCanvasImage());
            var anchorPoint = currentGraphicalShapeData.Point;
       
            // Skip(1) keeps the first device on the original station, and ToList copies the rest
            // so moving devices out does not disturb the loop.
            var controlStationDevices = parentControlStation.ObservableControlStationDevices.Skip(1).ToList();
            for (int i = 0; i < controlStationDevices.Count; i++)
            {
                var newControlStation = area.AddNewControlStation();
                newControlStation.MoveControlStationDevice(controlStationDevices[i]);
                // The device template counts per floor are moved from the new station's default
                // sheet to oldFloor before its graphic is moved there.
                if (oldFloor != newControlStation.DefaultParentFloor)
                {
                    MoveControlStationCount(newControlStation, newControlStation.DefaultParentFloor, oldFloor);
                    oldFloor.MoveGraphicalitem(newControlStation.DefaultAssignedGraphicalObject);
                }
                
                var data = new GraphicalControlStationShapeDataProvider(parentControlStation);
                // i + 1 is the device's index in the original gang and matches its key in image;
                // the first pass, i = 0, places the device that was at index 1.
                IShapeData shapeData = data.GetRelativeShapeData(area, image, anchorPoint, i + 1);
                shapeData.RotationAngle = currentGraphicalShapeData.RotationAngle;

                // Reuses the graphic the new station already has, otherwise adds one to the area,
                // so a graphic exists before DrawingData is set.
                if (!(newControlStation.DefaultAssignedGraphicalObject is GraphicalControlStation graphicalControlStationToUpdate))
                {
                    graphicalControlStationToUpdate = area.AddGraphicalControlStation(newControlStation);
                }
                graphicalControlStationToUpdate.DrawingData = shapeData;
                graphicalControlStationToUpdate.UpdateReferenceTextDrawingData(null);

                // Runs after the device has moved and the graphic is placed, so connections are
                // recalculated for the station's new membership.
                Belridor.Gulliver.CoreInfrastructure.Singleton<GraphicalDeviceConnectionDataManager>.Instance.RecalculateConnectionRepresentative(newControlStation);
                graphicalControlStationToUpdate.AddOrRemoveReferenceNote();
            }

            // Runs once after the loop, when all new stations exist.
            graphicalControlStation.UpdateAllCrossSheetReferences();
        }

        /// <summary>
        /// Moves one usage count from the old sheet's id to the new one, only when the sheets
        /// differ and the device has a template; a missing sheet gives a null id.
        /// </summary>
        private void UpdateMovingDeviceCountForFloor(IDeviceTemplateUser movedDevice, GraphicalSheet oldFloor, GraphicalSheet newFloor)
        {
            if (oldFloor != newFloor)
            {
                if (movedDevice.AssociatedTemplate != null)
                {
                    uint? oldFloorId = oldFloor?.Id ?? null;
                    uint? newFloorId = newFloor?.Id ?? null;
                    movedDevice.AssociatedTemplate.TemplateUsersCountOnFloors.Move(oldFloorId, newFloorId);
                }
            }
        }

        /// <summary>
        /// Applies the per-floor count move to every device currently in the station.
        /// </summary>
        private void MoveControlStationCount(ControlStation movedDevice, GraphicalSheet oldFloor, GraphicalSheet newFloor)
        {
            foreach (var device in movedDevice.ObservableControlStationDevices)
            {
                UpdateMovingDeviceCountForFloor(device, oldFloor, newFloor);
            }
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "UngangGraphicalControlStationCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target };
            }
        }
    }
}
