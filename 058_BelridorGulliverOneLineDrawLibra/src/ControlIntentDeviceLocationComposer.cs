/*
 * Places device blocks on an area page. Each DeviceControlIntentDecorator builds its own block
 * component against the page model, and that block is inserted at the decorator's absolute
 * insertion point, with no offset from the parent area added here.
 */
using System.Collections.Generic;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This class is used to draw a particular deviceinstance on the area page.
    /// </summary>
    public class ControlIntentDeviceLocationComposer : IControlIntentComposer
    {        
        #region Methods
        /// <summary>
        /// This API is used to compose the dxfblock to draw a particular device on the area.
        /// </summary>
        /// <param name="deviceControlIntentDecorator">an device instance representation with its insertion point</param>
        /// <param name="model">Area page model</param>
        public void Compose(IControlIntentDecorator deviceControlIntentDecorator, IDxfPageModel model)
        {
            // Any decorator that is not a DeviceControlIntentDecorator makes this cast throw.
            DeviceControlIntentDecorator deviceToDraw = (DeviceControlIntentDecorator)deviceControlIntentDecorator;
            IDxfPageComponent dxfComponent = deviceToDraw.ComposeComponent(model);
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(dxfComponent, model, deviceToDraw.AbsoluteInsertionPoint);
        }

        /// <summary>
        /// Compose
        /// </summary>
        /// <param name="deviceControlIntentDecorators"></param>
        /// <param name="model"></param>
        public void Compose(IEnumerable<IControlIntentDecorator> deviceControlIntentDecorators, IDxfPageModel model)
        {
            // Devices are placed in list order, with no cancellation check of their own.
            foreach (IControlIntentDecorator deviceControlIntentDecorator in deviceControlIntentDecorators)
            {
                Compose(deviceControlIntentDecorator, model);
            }
        }
        #endregion
    }
}
