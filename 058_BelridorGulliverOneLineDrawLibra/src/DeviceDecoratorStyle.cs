/*
 * Holds the DXF layer settings for each kind of text label drawn beside a device, plus whether
 * name and location are drawn together. A new style has every label layer on and combines name and
 * location. The static factory instead turns each layer on or off from the riser report option
 * flags.
 */
using System.Drawing;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class DeviceDecoratorStyle
    {
        /// <summary>
        /// Layer names written into the DXF; each style property below is created with one of them.
        /// </summary>
        private const string ModelNumberLayer = "Belridor_Part_Number";
        private const string DeviceNameLayer = "Belridor - Device_Name";
        private const string DeviceLocationLayer = "Belridor_Location";
        private const string QuantityLayer = "Belridor_Quantity";
        private const string DeviceDescriptionLayer = "Belridor_Device_Description";
        private const string DeviceFunctionLayer = "Belridor_Device_Function";
        private const string FaceplateDescriptionLayer = "Belridor_Faceplate_Description";

        public DeviceDecoratorStyle()
        {
            this.ModelNumberStyle = new DxfLayerInfo(ModelNumberLayer);
            this.NameStyle = new DxfLayerInfo(DeviceNameLayer);
            this.LocationStyle = new DxfLayerInfo(DeviceLocationLayer);
            this.QuantityStyle = new DxfLayerInfo(QuantityLayer);
            this.DescriptionStyle = new DxfLayerInfo(DeviceDescriptionLayer);
            this.FunctionStyle = new DxfLayerInfo(DeviceFunctionLayer);
            this.FaceplateStyle = new DxfLayerInfo(FaceplateDescriptionLayer);
            this.ShouldCombineNameAndLocation = true;
        }

        public DxfLayerInfo ModelNumberStyle { get; set; }

        public DxfLayerInfo NameStyle { get; set; }

        public DxfLayerInfo LocationStyle { get; set; }

        public DxfLayerInfo QuantityStyle { get; set; }

        public DxfLayerInfo DescriptionStyle { get; set; }

        public DxfLayerInfo FunctionStyle { get; set; }

        public DxfLayerInfo FaceplateStyle { get; set; }

        /// <summary>
        /// This class never sets it, so it stays null unless a caller assigns it.
        /// </summary>
        public DxfLayerInfo WiringLayer { get; set; }

        public bool ShouldCombineNameAndLocation { get; set; }

        public static DeviceDecoratorStyle GetStyleForRiserOptions(PreferenceEnumerations.RiserReportOptions currentBooleanOptions)
        {
            DeviceDecoratorStyle deviceStyle = new DeviceDecoratorStyle();

            // Each option counts only when its flag bits are all set in the mask; other bits don't
            // affect it.
            bool showModelNumber = (currentBooleanOptions & PreferenceEnumerations.RiserReportOptions.ShowDeviceModelNumber) == PreferenceEnumerations.RiserReportOptions.ShowDeviceModelNumber;
            // Part numbers are drawn in red when shown.
            deviceStyle.ModelNumberStyle = new DxfLayerInfo(ModelNumberLayer) { IsEnabled = showModelNumber, LayerColor = System.Drawing.ColorTranslator.FromHtml("#FF0000") };

            bool showParameter = (currentBooleanOptions & PreferenceEnumerations.RiserReportOptions.ShowDeviceName) == PreferenceEnumerations.RiserReportOptions.ShowDeviceName;
            deviceStyle.NameStyle = new DxfLayerInfo(DeviceNameLayer) { IsEnabled = showParameter };

            bool showLocation = (currentBooleanOptions & PreferenceEnumerations.RiserReportOptions.ShowDeviceLocation) == PreferenceEnumerations.RiserReportOptions.ShowDeviceLocation;
            deviceStyle.LocationStyle = new DxfLayerInfo(DeviceLocationLayer) { IsEnabled = showLocation };

            // Quantity and faceplate labels are always hidden in riser output, whatever options
            // are set.
            deviceStyle.QuantityStyle = new DxfLayerInfo(QuantityLayer) { IsEnabled = false };

            bool showDescription = (currentBooleanOptions & PreferenceEnumerations.RiserReportOptions.ShowDeviceDescription) == PreferenceEnumerations.RiserReportOptions.ShowDeviceDescription;
            deviceStyle.DescriptionStyle = new DxfLayerInfo(DeviceDescriptionLayer) { IsEnabled = showDescription };

            bool showFunction = (currentBooleanOptions & PreferenceEnumerations.RiserReportOptions.ShowDeviceFunction) == PreferenceEnumerations.RiserReportOptions.ShowDeviceFunction;
            deviceStyle.FunctionStyle = new DxfLayerInfo(DeviceFunctionLayer) { IsEnabled = showFunction };

            deviceStyle.FaceplateStyle = new DxfLayerInfo(FaceplateDescriptionLayer) { IsEnabled = false };

            // Name and location are combined only when both are shown; showing just one turns
            // combining off.
            deviceStyle.ShouldCombineNameAndLocation = showParameter && showLocation;

            return deviceStyle;
        }
    }
}
