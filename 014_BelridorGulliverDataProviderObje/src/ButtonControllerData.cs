/*
 * Describes a keypad controller to the data provider: its component number, the ID of its parent's
 * communications master device, its model info ID, its multi-tap time, a fixed
 * wake-up-and-activate flag and its Xid. The component number and model come from the controller's
 * KeypadControllerInfo, while the master device is reached through the controller's parent. Each
 * property reads the wrapped controller on every access.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper around KeypadController that only exposes the specific properties needed for data provider.
    /// </summary>
    public class ButtonControllerData : DataObjectBase
    {
        #region Private Data Members

        /// <summary>
        /// Set by the as cast in the constructor and cleared on disposal. It is null if the wrapped
        /// object is not a KeypadController.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.KeypadController keypadController;
        #endregion

        #region Constructors

        /// <summary>
        /// Construct a ButtonControllerData around passed keypad controller object.
        /// </summary>
        /// <param name="domainObject">the keypad controller object to wrap</param>
        public ButtonControllerData(IDomainObject domainObject)
            : base(domainObject)
        {
            keypadController = domainObject as Belridor.Gulliver.DomainObjects.KeypadController;
        }
        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the component number.
        /// </summary>
        /// <value>
        /// The component number.
        /// </value>
        public long DeviceComponentNumber
        {
            // Comes from the controller's KeypadControllerInfo, not from the controller object
            // itself.
            get { return keypadController.KeypadControllerInfo.ComponentNumber; }
        }

        /// <summary>
        /// Gets the comp component number.
        /// </summary>
        /// <value>
        /// The comp component number.
        /// </value>
        public long CommunicationsMasterComponentNumber
        {
            // Reads the same KeypadControllerInfo.ComponentNumber as DeviceComponentNumber, so
            // both always report the same value.
            get { return keypadController.KeypadControllerInfo.ComponentNumber; }
        }

        /// <summary>
        /// Gets the component station communication master.
        /// </summary>
        /// <value>
        /// The component station communication master.
        /// </value>
        public long CommunicationsMasterDeviceID
        {
            get
            {
                // The parent is cast explicitly to DomainDeviceBase, so a parent of another type
                // throws InvalidCastException. The value reported is the Id of that parent's
                // CommunicationsMasterDevice, not the controller's own ID.
                return ((DomainDeviceBase)keypadController.BelridorParent).CommunicationsMasterDevice.Id;
            }
        }

        /// <summary>
        /// Gets the model information id.
        /// </summary>
        /// <value>
        /// The model information id.
        /// </value>
        public long ModelInfoID
        {
            // The model is reached through KeypadControllerInfo.ModelInfo, and only its Id is
            // sent.
            get { return keypadController.KeypadControllerInfo.ModelInfo.Id; }
        }

        /// <summary>
        /// Gets the Multitap Time value
        /// </summary>
        /// <value>
        /// The Multitap Time value
        /// </value>
        public long MultiTapTime
        {
            // Passed through unchanged with no unit conversion.
            get { return keypadController.MultiTapTime; }
        }

        /// <summary>
        /// Gets the WakeUpAndActivate value
        /// </summary>
        /// <value>
        /// The WakeUpAndActivate value
        /// </value>
        public long WakeUpAndActivate
        {
            // Always 1, since Convert.ToUInt32(true) is 1. Nothing on the controller affects this
            // value.
            get { return Convert.ToUInt32(true); }
        }

        /// <summary>
        /// Gets the Xid or UUID.
        /// </summary>
        public string Xid
        {
            // Passed straight through from the controller.
            get => keypadController.Xid;
        }

        #endregion

        #region IDisposable Overrides
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> if we want to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Clears the controller reference; later property reads dereference null.
                    keypadController = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
