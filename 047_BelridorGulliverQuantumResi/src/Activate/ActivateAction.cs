/*
 * Defines the fixed set of activation choices as static instances with integer codes. Each
 * instance carries a localized-label key, and some carry the product types they apply to. Because
 * the constructor is private, these static fields are the only instances. The Description override
 * swaps in a different label for code 2 when the NewCcaCcxDeviceActivationScreen feature flag is on.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Configuration = Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public sealed class ActivateAction : SelectorAction
    {
        /// <summary>
        /// Code 2 is shared by ActivateDevices and the Description check, so both must keep using
        /// this constant.
        /// </summary>
        private const int DevicesOrQSDevices = 2;

        [I18NInformation(I18NStringKey.DS946_Processors)] public static ActivateAction ActivateProcessors = new ActivateAction(1);

        [I18NInformation(I18NStringKey.DS7574_Load_Devices)] public static ActivateAction ActivateDevices = new ActivateAction(DevicesOrQSDevices);

        /// <summary>
        /// Ballasts and shade devices are limited to the four listed product types, and daylighting
        /// below is limited to two of them.
        /// </summary>
        [I18NInformation(I18NStringKey.DS16781_Ballasts)]
        [ValidProductTypes(ProductTypes = new[] { Configuration.ProductType.Illumination, Configuration.ProductType.Quantum, Configuration.ProductType.Lumina, Configuration.ProductType.Quasar })]
        public static ActivateAction ActivateBallasts = new ActivateAction(3);

        [I18NInformation(I18NStringKey.DS20822_Quantum_Shades_and_Adapters)]
        [ValidProductTypes(ProductTypes = new[] { Configuration.ProductType.Illumination, Configuration.ProductType.Quantum, Configuration.ProductType.Lumina, Configuration.ProductType.Quasar })]
        public static ActivateAction ActivateQSMDevices = new ActivateAction(4);

        [I18NInformation(I18NStringKey.DS421_Daylighting)] [ValidProductTypes(ProductTypes = new[] { Configuration.ProductType.Illumination, Configuration.ProductType.Lumina })]
        public static ActivateAction Daylighting = new ActivateAction(5);

        [I18NInformation(I18NStringKey.DS33526_Oblania_Devices)] public static ActivateAction ActivateOblaniaDevices = new ActivateAction(6);

        [I18NInformation(I18NStringKey.DS35601_CCA_And_CCX_Devices)] public static ActivateAction ActivateCcaAndCcxDevices = new ActivateAction(7);

        /// <summary>
        /// Returns false for null, and true only when the action equals ActivateOblaniaDevices or
        /// ActivateCcaAndCcxDevices.
        /// </summary>
        public static bool IsActivateOblaniaOrActivateCcaAndCcxDevicesAction(ActivateAction action) => action != null && (action.Equals(ActivateOblaniaDevices) || action.Equals(ActivateCcaAndCcxDevices));

        /// <summary>
        /// Private, so no codes beyond the ones declared here can be created.
        /// </summary>
        private ActivateAction(int code) : base(code)
        {
        }

        public override string Description
        {
            get
            {
                string text;
                // Only code 2 can get the alternate label. For example, ActivateProcessors (code
                // 1) always falls through to base.Description.
                if (Code == DevicesOrQSDevices)
                {
                    // The flag is read on every get, so the label follows the flag's current state
                    // rather than its state at startup.
                    if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NewCcaCcxDeviceActivationScreen))
                    {
                        text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DS10629_Devices_QSDevices);
                    }
                    else
                    {
                        text = base.Description;
                    }
                }
                else
                {
                    text = base.Description;
                }

                return text;
            }
        }
    }
}
