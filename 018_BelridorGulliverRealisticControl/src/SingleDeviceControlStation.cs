/*
 * Presents one device model together with a colour selection as an IDeviceModel, so the
 * single-device list box and the engraving converter can treat it like any control station device.
 * Most colour properties ask the model's faceplate system for the value that matches ColorInfo,
 * and are recomputed on every read. These reads need ModelInfo.ControlStationDeviceInfo and its
 * FaceplateSystemInfo to be present. An optional domain device and power panel solution travel
 * with the model.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;

    public class SingleDeviceControlStation : IDeviceModel
    {
        public SingleDeviceControlStation(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            this.ModelInfo = modelInfo;
            this.ColorInfo = colorInfo;
        }

        public SingleDeviceControlStation(ModelInfo modelInfo, ColorInfo colorInfo, PowerPanelModelSolution powerPanelModelSolution)
        {
            this.ModelInfo = modelInfo;
            this.ColorInfo = colorInfo;
            this.PowerPanelModelSolution = powerPanelModelSolution;
        }

        public SingleDeviceControlStation(ModelInfo modelInfo, ColorInfo colorInfo, PowerPanelModelSolution powerPanelModelSolution, DomainDeviceBase device)
            : this(modelInfo, colorInfo, powerPanelModelSolution)
        {
            this.Device = device;
        }

        /// <summary>
        /// Fetches the model's front image and converts it on every read; nothing is cached.
        /// </summary>
        public ImageSource Image => this.ModelInfo.GetImage(ImageType.FrontImage).ConvertDrawingImageToMediaImage();

        public ModelInfo ModelInfo { get; set; }

        public DomainDeviceBase Device { get; set; }

        public ColorInfo ColorInfo { get; set; }

        public PowerPanelModelSolution PowerPanelModelSolution { get; set; }

        /// <summary>
        /// A supplied domain device's appearance takes precedence over the model's. The engraving
        /// converter compares this value against the button kit appearance.
        /// </summary>
        public System.Enum ModelAppearance
        {
            get
            {
                if (this.Device is not null)
                {
                    return (System.Enum)this.Device.ModelAppearance;
                }
                else
                {
                    return (System.Enum)this.ModelInfo.ModelAppearance;
                }
            }
        }

        /// <summary>
        /// Reading AsList always throws.
        /// </summary>
        public IList<IDeviceModel> AsList => throw new System.NotImplementedException();

        /// <summary>
        /// Only a model whose control station type is GRAFIKEYE_CONTROL reports shade groups,
        /// fetched by model id. Every other model, including one with no control station info,
        /// reports 0.
        /// </summary>
        public int ShadeGroupCount
        {
            get
            {
                if (this.ModelInfo.ControlStationDeviceInfo is not null && this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GRAFIKEYE_CONTROL)
                {
                    var grafikEyeFilterInfo = GrafikEyeFilterInfo.Fetch(this.ModelInfo.Id);
                    return grafikEyeFilterInfo.NumberOfShadeGroups;
                }

                return 0;
            }
        }

        public ColorInfo ButtonColor
        {
            get => this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(this.ColorInfo);
        }

        public ColorInfo StripeColor
        {
            get => this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetStripeColor(this.ColorInfo);
        }

        public ColorInfo ThermostatSensorColor
        {
            get => this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetThermostatSensorColor(this.ColorInfo);
        }

        public ColorInfo ButtonEngravingTextColor
        {
            get => this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonEngravingTextColor(this.ColorInfo);
        }

        public ColorInfo DeviceColor
        {
            get => this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(this.ColorInfo);
        }

        public ColorFinish ColorFinish
        {
            get => this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(this.ColorInfo);
        }
    }
}
