/*
 * Holds mutable state for the Oblania cable popup: its cable data, a callback that receives a
 * double, and a flag saying whether the popup is open.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using Belridor.Gulliver.DomainObjects;
    using System;

    /// <summary>
    /// It is used to encapsulate data of Oblania Cable popup.
    /// </summary>
    public class OblaniaCablePopupParameters
    {
        /// <summary>
        /// Gets or sets the oblania cable data.
        /// </summary>
        public OblaniaCableData OblaniaCableData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the popup callback in which we need to write the calculation of GTO Load.
        /// </summary>
        public Action<double> PopupCallback
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Oblania Cable Popup is opened or not.
        /// </summary>
        public bool IsPopupOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Reset popup parameters.
        /// </summary>
        public void Reset()
        {
            // Only the open flag is cleared. OblaniaCableData and PopupCallback keep their values,
            // so a later open sees the previous data and callback unless the caller replaces them.
            this.IsPopupOpen = false;
        }
    }
}
