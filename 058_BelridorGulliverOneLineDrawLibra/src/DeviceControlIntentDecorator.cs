/*
 * Wraps one device or equipment item of the report so the room layout can place it and draw it.
 * Its size is measured once in the constructor, by composing the device into a throwaway DXF page
 * and reading the bounds of that page's contents. The room decorator moves it by setting the
 * parent insertion point, and the absolute position combines that point with the device's own
 * offset.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class DeviceControlIntentDecorator : IControlIntentItemDecorator, IControlIntentDecorator
    {
        private Bounds bound;
        private Point parentInsertionPoint;
        private Point insertionPoint;
        private IModelNumberToBlockNameMapper modelNumberToBlockNameMapper;
        private IDxfConfigurationProvider dxfConfigurationProvider;

        public DeviceControlIntentDecorator(DeviceLocationControlIntentItem objectToDecorate, IModelNumberToBlockNameMapper blockNameMapper, IDxfConfigurationProvider dxfConfigurationProvider, DeviceDecoratorStyle deviceDecoratorStyle = null)
        {
            this.ObjectToDecorate = objectToDecorate;
            this.modelNumberToBlockNameMapper = blockNameMapper;
            this.dxfConfigurationProvider = dxfConfigurationProvider;
            // When no style is given, all label layers stay enabled, as in a new
            // DeviceDecoratorStyle.
            this.DeviceDecoratorStyle = deviceDecoratorStyle ?? new DeviceDecoratorStyle();
            this.AttributeData = new Dictionary<string, Point>();
            // Must run last, because composing the device reads the mapper, the configuration
            // provider and the style assigned above.
            this.CalculateBounds();
        }

        public IControlIntentItem ObjectToDecorate { get; private set; }

        public Point InsertionPoint
        {
            get
            {
                return this.insertionPoint;
            }

            set
            {
                if (this.insertionPoint != value)
                {
                    this.insertionPoint = value;
                }
            }
        }

        public Bounds Bound
        {
            get
            {
                return this.bound;
            }
        }

        public Point ParentInsertionPoint
        {
            get
            {
                return this.parentInsertionPoint;
            }

            set
            {
                if (this.parentInsertionPoint != value)
                {
                    this.parentInsertionPoint = value;
                }
            }
        }

        public Point AbsoluteInsertionPoint
        {
            get
            {
                // Parent plus own offset, lowered by the device height: parent (10, 100), offset
                // (2, -5) and height 8 give (12, 87).
                return new Point(this.ParentInsertionPoint.X + this.InsertionPoint.X, this.ParentInsertionPoint.Y + this.InsertionPoint.Y - Bound.Height);
            }
        }

        public DeviceDecoratorStyle DeviceDecoratorStyle { get; set; }

        public IDictionary<string, Point> AttributeData { get; private set; }

        public IDxfPageComponent ComposeComponent(IDxfPageModel model)
        {
            // A new composition object is built on every call, so each page model gets its own
            // component.
            return new DeviceLocationIntentCompositionLogic(this, this.modelNumberToBlockNameMapper, this.dxfConfigurationProvider).GetBaseComponent(model);
        }

        public void ResetInsertionPoint(Point point)
        {
            // Only the parent anchor changes; the device's own offset stays as the layout set it.
            this.ParentInsertionPoint = point;
        }

        internal void FillBlockAttributes(Dictionary<string, Point> attributes)
        {
            // Stores the given dictionary itself, replacing the empty one created in the
            // constructor.
            this.AttributeData = attributes;
        }

        private void CalculateBounds()
        {
            var drawer = DxfDrawFactory.GetInstance();
            var pageModel = drawer.CreatePageModel();
            var pageComponent = this.ComposeComponent(pageModel);
            drawer.AddPageComponentToPage(pageModel, pageComponent, null);
            var bounds = drawer.GetBoundsOfContentsOfPage(pageModel);
            this.bound = bounds;
        }
    }
}
