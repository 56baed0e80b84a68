/*
 * Splits an enclosure by giving each of its devices a new enclosure of its own in the same area,
 * with the area's template applied to each. When the original enclosure is drawn as a
 * GraphicalEnclosure, each new enclosure also gets a graphic on the same floor, placed at the
 * matching anchor point of the enclosure's canvas image. If there is no anchor, the graphic copies
 * the original shape, and cross-sheet references of the old graphic are refreshed at the end.
 * Targets that are not enclosures are ignored.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveAllDevicesOutOfEnclosureCommand : CommandBase
    {
        #region private class members
        /// <summary>
        /// Kept typed as ProjectDomainObjectBase so ExecuteDo can check at run time whether it is
        /// an Enclosure.
        /// </summary>
        private ProjectDomainObjectBase targetParent;
        #endregion 

        #region Constructor

        internal MoveAllDevicesOutOfEnclosureCommand(ProjectDomainObjectBase parent)
        : base(parent)
        {
            this.targetParent = parent;
        }
        #endregion Constructor

        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            if (this.targetParent is Enclosure)
            {
                var enclosure = (Enclosure)this.targetParent;
                var area = (Area)enclosure.GetAncestorObject(ObjectType.Area);
                // The graphical path runs only when the enclosure's default graphic is a
                // GraphicalEnclosure; otherwise the devices are split off without drawing
                // anything.
                if (enclosure.DefaultAssignedGraphicalObject is GraphicalEnclosure)
                {
                    var floor = enclosure.DefaultParentFloor;
                    var shapeData = (enclosure.DefaultAssignedGraphicalObject as GraphicalEnclosure).DrawingData;
                    CanvasImage canvas = enclosure.GetCanvasImage();
                    var deviceCount = 0;
                    Point? topLeftPoint;
                    // The top-left point is moved back by half the canvas size, so adding an
                    // anchor point gives a floor position; example: top-left (100,200) on a 40x60
                    // canvas gives (80,170).
                    topLeftPoint = shapeData.GetLeftTopPoint();
                    if (topLeftPoint is not null)
                    {
                        topLeftPoint = new Point(topLeftPoint.Value.X - canvas.Width / 2d,
                            topLeftPoint.Value.Y - canvas.Height / 2d);
                    }

                    // The devices are snapshotted with ToList before the loop moves each one into
                    // a new enclosure.
                    var enclosureDevices = ((Enclosure)this.targetParent).GetEnclosureDevices().ToList();
                    foreach (var enclosureDevice in enclosureDevices)
                    {
                        // Each device gets position 1 because it becomes the only device in its
                        // new enclosure.
                        enclosureDevice.Position = 1;
                        var newEnclosure = area.AddNewEnclosure(enclosureDevice);
                        var gfx = floor.AddNewGraphicalObject(GraphicalItemType.Enclosure, newEnclosure) as GraphicalEnclosure;

                        area.AssignTemplate(newEnclosure.ModelInfo, newEnclosure);

                        // deviceCount pairs the n-th device with the n-th anchor; with origin
                        // (80,170) and anchor (10,5), the device is placed at (90,175), centred
                        // and rotated like the original shape.
                        if(topLeftPoint is not null && canvas.AnchorPoints.Count > deviceCount)
                        {
                            gfx.DrawingData = new SinglePointData(new Point(topLeftPoint.Value.X + canvas.AnchorPoints[deviceCount].X, topLeftPoint.Value.Y + canvas.AnchorPoints[deviceCount].Y), System.Drawing.ContentAlignment.MiddleCenter);
                            gfx.DrawingData.RotationAngle = shapeData.RotationAngle;
                        }
                        else
                        {
                            // Devices without a matching anchor, or with no top-left point, get a
                            // copy of the original drawing data.
                            gfx.DrawingData = shapeData.Clone();
                        }

                        // The reference text is repositioned after the drawing data is set, so it
                        // follows the new placement.
                        gfx.UpdateReferenceTextDrawingData();
                        deviceCount++;
                    }

                    // References are refreshed once after all devices are moved, on the original
                    // enclosure's graphic.
                    this.targetParent.DefaultAssignedGraphicalObject.UpdateAllCrossSheetReferences();
                }
                else
                {

                    // Without a GraphicalEnclosure, the same split happens, but only in the model.
                    var enclosureDevices = ((Enclosure)this.targetParent).GetEnclosureDevices().ToList();
                    foreach (var enclosureDevice in enclosureDevices)
                    {
                        enclosureDevice.Position = 1;
                        var newEnclosure = area.AddNewEnclosure(enclosureDevice);
                        area.AssignTemplate(newEnclosure.ModelInfo, newEnclosure);
                    }
                }
            }
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MoveAllDevicesOutOfEnclosureCommand";
        }
        
        public override object[] CommandParameters
        {
            get { return new object[] { Target }; }
        }
        
        #endregion CommandBase Implementation
    }
}
