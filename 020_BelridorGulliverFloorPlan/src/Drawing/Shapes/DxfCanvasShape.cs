/*
 * Holds one exported drawing component together with its location, layer type and rotation angle
 * for placement on a canvas; the properties only store values.
 */
using System;
using System.Windows;

using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.FloorPlan.Export;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class DxfCanvasShape : IShape, IDisposable
    {
        private IDxfPageComponent pageComponent;

        private Point location;

        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        public IDxfPageComponent PageComponent
        {
            get { return pageComponent; }
            set { pageComponent = value; }
        }

        public DxfCanvasLayerType DxfCanvasLayerType { get; set; }

        public double RotationAngle { get; set; }

        #region Disposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here; Dispose still suppresses finalization, and subclasses can override
        /// this to release resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        { }

        #endregion
    }
}
