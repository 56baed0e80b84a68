/*
 * Wraps a network device block of one NetworkType so that it can be measured and drawn in the
 * control-intent report. Its size is found at construction by composing the block on a scratch
 * page model and measuring that page. The composition is delegated to
 * NetworkDevicesCompositionLogic, which receives this decorator. It has no insertion point or
 * decorated item of its own, and those members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;

using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class NetworkDeviceDecorator : IControlIntentItemDecorator, IControlIntentDecorator
    {
        /// <summary>
        /// Set once by CalculateBounds during construction and never recomputed.
        /// </summary>
        private Bounds bound;
        private IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
        private NetworkType networkType = NetworkType.Repeater;
        private IDxfConfigurationProvider dxfConfigurationProvider;

        public NetworkDeviceDecorator(NetworkType networkType, IDxfConfigurationProvider dxfConfigurationProvider)
        {
            this.dxfConfigurationProvider = dxfConfigurationProvider;
            this.networkType = networkType;
            // Set to an empty dictionary before CalculateBounds, which composes the block, so
            // AttributeData is not null during that composition.
            AttributeData = new Dictionary<string, Point>();
            CalculateBounds();
        }

        public IControlIntentItem ObjectToDecorate => throw new NotSupportedException();

        public System.Windows.Point InsertionPoint
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Bounds Bound
        {
            get
            {
                return bound;
            }
        }

        public IDictionary<string, System.Windows.Point> AttributeData
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds a new composition logic on each call, so every call yields a new component for
        /// the given model.
        /// </summary>
        public IDxfPageComponent ComposeComponent(IDxfPageModel model)
        {
            return new NetworkDevicesCompositionLogic(this, networkType, dxfConfigurationProvider).GetBaseComponent(model);
        }

        internal void FillBlockAttributes(Dictionary<string, Point> attributes)
        {
            AttributeData = attributes;
        }

        private void CalculateBounds()
        {
            // A separate page model is used only for measuring: the size comes from the actually
            // composed contents, and no real page is touched.
            IDxfPageModel pageModel = dxfDraw.CreatePageModel();
            IDxfPageComponent pageComponent = ComposeComponent(pageModel);
            dxfDraw.AddPageComponentToPage(pageModel, pageComponent, null);
            Bounds bounds = dxfDraw.GetBoundsOfContentsOfPage(pageModel);
            bound = bounds;
        }

        private void ComposeComponentFromSubComponents(IDxfPageComponent baseComponent, System.Collections.Generic.IList<ComponentLocation> subComponents)
        {
            foreach (ComponentLocation sub in subComponents)
            {
                dxfDraw.InsertComponentInComponent(sub.OneLineItemDxfBlockComponent, baseComponent, sub.Location, null);
            }
        }
    }
}
