/*
 * Represents one selectable color of a device model by pairing a ModelInfo with a ColorInfo. It
 * derives the button, stripe, engraving text, device and thermostat sensor colors, the finish and
 * the faceplate style by asking the model's faceplate system info about the current color. Setting
 * a new non-null color raises change notifications for the color and for the derived values that
 * depend on it, so bound swatches refresh together. AsList lets a single choice be passed to code
 * that expects a list of device models.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class ColorSelectionDeviceModel : ModelViewBase, IDeviceModel
    {
        public ModelInfo ModelInfo { get; private set; }
        private ColorInfo colorInfo;
        public ColorInfo ColorInfo
        {
            get
            {
                return this.colorInfo;
            }
            set
            {
                // Reference comparison skips re-raising notifications for the same instance. A
                // null value is ignored, so the previous color stays, and a null passed to the
                // constructor leaves the color null.
                if (this.colorInfo != value)
                {
                    if (value != null)
                    {
                        this.colorInfo = value;
                        this.OnPropertyChanged(nameof(this.ColorInfo));
                        this.OnPropertyChanged(nameof(this.ButtonColor));
                        this.OnPropertyChanged(nameof(this.StripeColor));
                        this.OnPropertyChanged(nameof(this.ThermostatSensorColor));
                        this.OnPropertyChanged(nameof(this.ButtonEngravingTextColor));
                        this.OnPropertyChanged(nameof(this.DeviceColor));
                        this.OnPropertyChanged(nameof(this.ColorFinish));
                        this.OnPropertyChanged(nameof(this.FaceplateStyle));
                    }
                }
            }
        }

        public Enum ModelAppearance
        {
            get
            {
                return (Enum)this.ModelInfo.ModelAppearance;
            }
        }

        public IList<IDeviceModel> AsList
        {
            get
            {
                // A new one-element list is built on every read, so changing the returned list
                // never affects this object.
                IList<IDeviceModel> thisAsList = new List<IDeviceModel>() { this };
                return thisAsList;
            }
        }

        public ColorInfo ButtonColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(this.ColorInfo);
            }
        }

        public ColorInfo StripeColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetStripeColor(this.ColorInfo);
            }
        }

        public ColorInfo ThermostatSensorColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetThermostatSensorColor(this.ColorInfo);
            }
        }

        public ColorInfo ButtonEngravingTextColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonEngravingTextColor(this.ColorInfo);
            }
        }

        public ColorInfo DeviceColor
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(this.ColorInfo, true);
            }
        }

        public ColorFinish ColorFinish
        {
            get
            {
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(this.colorInfo);
            }
        }

        public FaceplateSystem FaceplateStyle
        {
            get
            {
                // Defaults to the model's own faceplate system. If the color belongs to a color
                // group whose faceplate system reports a ColorGrade finish for this color, that
                // group's faceplate system is used instead. When GetColorGroupInfo or its
                // FaceplateSystemInfo is null, the null-conditional comparison is false and the
                // default is kept.
                FaceplateSystem faceplateStyle = this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem;
                var colourInfo = this.ModelInfo.GetColorGroupInfo(this.ColorInfo);
                // For color group
                if (colourInfo?.FaceplateSystemInfo?.GetColorFinish(this.ColorInfo) == ColorFinish.ColorGrade)
                {
                    faceplateStyle = colourInfo.FaceplateSystemInfo.FaceplateSystem;
                }
                return faceplateStyle;
            }
        }

        public ColorSelectionDeviceModel(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            this.ModelInfo = modelInfo;
            // Assigned through the property, so a null color is skipped and change notifications
            // fire. ModelInfo is set first, so any listener reading derived colors already has it.
            this.ColorInfo = colorInfo;
        }
    }
}
