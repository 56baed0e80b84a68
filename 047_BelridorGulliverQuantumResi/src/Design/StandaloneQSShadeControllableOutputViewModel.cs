/*
 * Tells the shade output and power settings panel of a standalone QS design which options to
 * offer, by overriding the capability flags inherited from ShadeControllableOutputViewModel. Every
 * override returns a constant and holds no state, so an instance always reports the same options
 * whatever shade or area is selected. Fabric, top treatment and power supply are offered, and the
 * power supply device can be customized. Power type, side channel, mount type and window count are
 * not offered.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View Model class for shade controllable output for standalone QS design.
    /// </summary>
    public class StandaloneQSShadeControllableOutputViewModel:ShadeControllableOutputViewModel
    {
        #region --Shade Controllable Output Options--
        /// <summary>
        /// Whether the power type is supported.
        /// </summary>
        public override bool IsPowerTypeSupported
        {
            // Constant false: power type is never offered here, even though the power supply
            // section below is.
            get { return false; }
        }

        /// <summary>
        /// Indicates whether Fabric selection is supported.
        /// </summary>
        public override bool IsFabricSelectionSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether Top treatment is supported.
        /// </summary>
        public override bool IsTopTreatmentSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether side-channel is supported.
        /// </summary>
        public override bool IsSideChannelSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether power supply is supported.
        /// </summary>
        public override bool IsPowerSupplyDeviceCustomizable
        {
            // Both this flag and IsPowerSupplySupported return true. The section is shown and its
            // device can be changed; neither depends on the other.
            get { return true; }
        }

        /// <summary>
        /// Indicates whether the power supply section should be available in the panel.
        /// </summary>
        public override bool IsPowerSupplySupported
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether the mount type is supported.
        /// </summary>
        public override bool IsMountTypeSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the Window Count is supported.
        /// </summary>
        public override bool IsWindowCountSupported
        {
            // Constant false, like side channel and mount type, so this design turns off every
            // window-layout option of the base view model.
            get { return false; }
        }
        #endregion
    }
}
