/*
 * Paints a realistic picture of a module onto the Device rectangle from the ModelInfo set in
 * ESNModel. The change callback passes the model to GetResourceName. That method branches on the
 * enclosure device type and then, through one helper per family, on the device class number or the
 * model appearance, and returns a brush key or an empty string. A non-empty key is fetched with
 * FindResource and becomes the Device fill; otherwise the previous picture stays.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticQSNE-DAL.xaml
	/// </summary>	
	public partial class RealisticQSDAL : RealisticControlBase
	{
        /// <summary>
        /// Identifies the ESNModel dependency property.
        /// </summary>
        public static readonly DependencyProperty ESNModelProperty = DependencyProperty.Register("ESNModel", typeof(ModelInfo), typeof(RealisticQSDAL), new UIPropertyMetadata(ESN_ModelChanged));

        /// <summary>
        /// Relative path of the resource dictionary handed to the base constructor; the brush keys
        /// chosen below are looked up from this control.
        /// </summary>
        private const string ResourceDictionaryName = "QSNE-2DAL/QSNE-2DALResources.xaml";

        /// <summary>
        /// These device class numbers are compared with EnclosureDeviceInfo.DeviceClassType cast to
        /// int, so the helpers can tell apart models that share one enclosure device type.
        /// </summary>
        private const int DeviceClassQsn4P20D = 154403073;
        private const int DeviceClassLqse4P20D = 154468609;
        private const int DeviceClassEsnEco = 154009857;
        private const int DeviceClassLqseEco = 154075393;
        private const int DeviceClassEsn0To10DaliDim = 153616641;
        private const int DeviceClassEsn0To10Dali2Dim = 153747713;


        /// <summary>
        /// Default Constructor
        /// </summary>
        public RealisticQSDAL() : base(ResourceDictionaryName)
		{
            this.InitializeComponent();			
		}

        public ModelInfo ESNModel
        {
            get { return (ModelInfo)GetValue(ESNModelProperty); }
            set { SetValue(ESNModelProperty, value); }
        }

        private static void ESN_ModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // A null value, or anything that is not a ModelInfo, becomes null here and is ignored.
            // A model without EnclosureDeviceInfo is ignored too, since every helper reads it.
            ModelInfo model = args.NewValue as ModelInfo;
            if (model == null || model.EnclosureDeviceInfo == null)
                return;
            string resourceName = GetResourceName(model);
            // An unlisted enclosure type, or a DPM model whose class or appearance has no picture,
            // gives an empty key; returning here keeps the previous fill instead of clearing it.
            if (string.IsNullOrEmpty(resourceName))
                return;
            RealisticQSDAL esnControl = (RealisticQSDAL)obj;
            // FindResource throws when the key cannot be found, and the direct cast throws when
            // the resource is not a DrawingBrush, so every key returned by the helpers needs a
            // matching DrawingBrush entry.
            esnControl.Device.Fill = (DrawingBrush)esnControl.FindResource(resourceName);
        }

        private static string GetResourceName(ModelInfo modelInfo)
        {
            // ESN_Motor always gets a fixed key, other listed types go to a helper, and unlisted
            // types fall through to an empty string. For example, ESN_ECO with a device class
            // equal to DeviceClassLqseEco goes to GetResourceNameForEsnEcoNonUS and comes back as
            // LQSE_HDC_BRUSH.
            switch (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
            {
                case EnclosureDeviceType.NDS_AC:
                    return GetResourceNameForQSDFC(modelInfo);
                case EnclosureDeviceType.ESN_HWQS_0To10:
                    return GetResourceNameForEsn0To10NonUS(modelInfo);
                case EnclosureDeviceType.ESN_Switch:
                case EnclosureDeviceType.NDS_BLE:
                    return GetResourceNameForESNSwitchDRPMSwitch(modelInfo);
                case EnclosureDeviceType.ESN_Motor:
                    return "ESN_Motor_DrawingBrush";
                case EnclosureDeviceType.eSN_Eco:
                    return GetResourceNameForEsnEcoNonUS(modelInfo);
                case EnclosureDeviceType.DPMShade_20A:
                case EnclosureDeviceType.DPMShade_Fan:
                    return GetResourceNameForDPM20A(modelInfo);   
                case EnclosureDeviceType.DPMShade_PWM:
                    return GetResourceNameForDPMPWM(modelInfo);

            }
            return string.Empty;
        }

        /// <summary>
        /// Only the two class numbers below have a picture; any other class gives an empty key, so
        /// the caller leaves the fill unchanged.
        /// </summary>
        private static string GetResourceNameForDPMPWM(ModelInfo modelInfo)
        {
            if ((int)modelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClassQsn4P20D)
                return "QSN-4P20-D-Brush";    
            if ((int)modelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClassLqse4P20D)
                return "LQSE-4P20-D-Brush";     
            return string.Empty;
        }

        private static string GetResourceNameForDPM20A(ModelInfo modelInfo)
        {
            // Equals matches only when ModelAppearance holds this same enum member. Any appearance
            // other than these three gives an empty key.
            if (ModelAppearanceType.ESNPanels.QSS_4D_Shade.Equals(modelInfo.ModelAppearance))
                return "QSN-4T20-D-Brush";               
            if (ModelAppearanceType.ESNPanels.QSS_Fan.Equals(modelInfo.ModelAppearance))
                return "QSN-4S20-D-Brush";
            if (ModelAppearanceType.DPMKits.SSK_4D_Shade.Equals(modelInfo.ModelAppearance))
                return "LQSE-4T20-120-D-Brush";
            return string.Empty;
        }

        private static string GetResourceNameForEsnEcoNonUS(ModelInfo modelInfo)
        {
            if ((int)modelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClassEsnEco)
                return "QsnDinEcoSystemEsn-BRUSH";
            if ((int)modelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClassLqseEco)
                return "LQSE_HDC_BRUSH";
            return "ESN_ECO_DrawingBrush";
        }

        private static string GetResourceNameForEsn0To10NonUS(ModelInfo modelInfo)
        {
            if (ModelAppearanceType.ESNPanels.QSS_0To10VInter.Equals(modelInfo.ModelAppearance))
                return "ESN_0-10V_International_DrawingBrush";
            return "ESN_0-10V_DrawingBrush";
        }

        private static string GetResourceNameForESNSwitchDRPMSwitch(ModelInfo modelInfo)
        {
            // The checks run in order and the first matching appearance wins; any appearance not
            // listed gets the generic switch brush.
            if (ModelAppearanceType.DPMKits.SSK_4A_DRPM.Equals(modelInfo.ModelAppearance))
                return "ESN_Switch4S1-D_DrawingBrush";
            if (ModelAppearanceType.DPMKits.SSK_3A_DRPM.Equals(modelInfo.ModelAppearance))
                return "ESN_Switch3S1-D_DrawingBrush";
            if (ModelAppearanceType.DPMKits.SSK_2A_DRPM.Equals(modelInfo.ModelAppearance))
                return "ESN_Switch2S1-D_DrawingBrush";
            if (ModelAppearanceType.DPMKits.SSK_1A.Equals(modelInfo.ModelAppearance))
                return "ESN_Switch1A_DrawingBrush";
            if (ModelAppearanceType.DPMKits.SSK_8AN.Equals(modelInfo.ModelAppearance))
            {
                return "ESN_Switching8A_DrawingBrush";
            }
            if (ModelAppearanceType.DPMKits.SSK_Quantum_Switch.Equals(modelInfo.ModelAppearance))
            {
                return "ESN_Quantum_Switch_DrawingBrush";
            }
            return "ESN_Switch_DrawingBrush";
        }

        private static string GetResourceNameForQSDFC(ModelInfo modelInfo)
        {
            // The device class is checked before the appearance, so a unit with either Dali class
            // number gets the international brush even when its appearance is one of the SSK kits
            // below.
            if ((int)modelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClassEsn0To10DaliDim ||
                 (int)modelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClassEsn0To10Dali2Dim)
            {
                return "InternationalUniversalEsnDali-BRUSH";
            }
            if (ModelAppearanceType.DPMKits.SSK_1D.Equals(modelInfo.ModelAppearance))
            {
                return "LQSE_1DAL_Brush";
            }
            if (ModelAppearanceType.DPMKits.SSK_1DS.Equals(modelInfo.ModelAppearance))
            {
                return "LQSE2-1DALUNV-D-BRUSH";
            }
            if (ModelAppearanceType.DPMKits.SSK_2DS.Equals(modelInfo.ModelAppearance))
            {
                return "LQSE2-2DALUNV-D-BRUSH";
            }
            return "ESN_Dali_DrawingBrush";
        }
	}
}
