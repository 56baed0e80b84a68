/*
 * Read-only display wrapper around one layer setting of a content template. It exposes the
 * intensity, the CIE 1931 colour coordinates, the colour temperature (CCT), the warm-dim curve and
 * the natural-show object. From the nullable parameters it builds presence flags, a localized
 * colour text and a swatch brush.
 */
using System;
using System.Text;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CuratedContentLibrary;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ContentLayerSettingViewModel : ViewModelBase
    {
        private readonly DomainObjects.CuratedContentLibrary.ContentLayerSetting layerSettings;
        public ContentLayerSettingViewModel(DomainObjects.CuratedContentLibrary.ContentLayerSetting layerSetting)
        {
            this.layerSettings = layerSetting;
        }
        
        public ZoneLayerType LayerType
        {
            get
            {
                return this.layerSettings.ZoneLayerType;
            }
        }

        public string LayerName
        {
            get
            {
                // The display name comes from BelridorEnum's value string for the layer type.
                return BelridorEnum.GetValueString(this.LayerType);
            }
        }

        public int IntensityLevel
        {
            get { return this.layerSettings.IntensityLevel; }
        }

        public int? CIE1931X
        {
            get { return this.layerSettings.CIE1931X; }
        }

        public int? CIE1931Y
        {
            get { return this.layerSettings.CIE1931Y; }
        }

        public int? CCTValue
        {
            get { return this.layerSettings.CCTValue; }
        }

        public int? WarmDimCurveId
        {
            get { return this.layerSettings.WarmDimCurveId; }
        }

        public int? NaturalShowObjectId
        {
            get { return this.layerSettings.NaturalShowObjectId; }
        }

        public bool HasColor
        {
            // Colour needs both coordinates. A setting with only x or only y counts as having no
            // colour.
            get { return this.CIE1931X != null && this.CIE1931Y != null; }
        }

        public string ColorDisplay
        {
            get
            {
                if (!this.HasColor)
                {
                    return string.Empty;
                }

                // The stored parameter values are converted to CIE coordinates and rounded to four
                // decimals, then passed as x and y into the localized format string.
                var x = Math.Round(Utilities.ConvertFromAssignmentCommandParameterValueToCIE(this.CIE1931X.Value), 4);
                var y = Math.Round(Utilities.ConvertFromAssignmentCommandParameterValueToCIE(this.CIE1931Y.Value), 4);

                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._33178, x, y );
            }
        }

        public bool HasCCT
        {
            get { return this.CCTValue != null;  }
        }

        public bool HasWarmDim
        {
            get { return this.WarmDimCurveId != null; }
        }

        public bool HasNaturalShow
        {
            get { return this.NaturalShowObjectId != null; }
        }

        public bool HasSwatch
        {
            get
            {
                // HasSwatch can be true while SwatchBrush is null, when the CCT value is invalid
                // and no colour is set.
                return this.HasCCT || this.HasColor;
            }
        }

        public Brush SwatchBrush
        {
            get
            {
                // A valid CCT takes precedence over xy colour. An invalid CCT falls through to the
                // colour branch.
                if (this.HasCCT && ColorModel.IsValidCCTValue(this.CCTValue.Value, ColorModel.MinimumAllowCCTValue, ColorModel.MaximumAllowCCTValue))
                {
                    // The ColorModel is disposed once its RGB colour is read. The brush keeps the
                    // Color struct value it was given.
                    using (var colorModel = new DomainObjects.ColorModel(this.CCTValue.Value))
                    {
                        return new SolidColorBrush(colorModel.RGBColor);
                    }
                }
                
                if (this.HasColor)
                {
                    // The same parameter-to-CIE conversion as ColorDisplay, but without rounding.
                    using (var colorModel = new ColorModel(
                        Utilities.ConvertFromAssignmentCommandParameterValueToCIE(this.CIE1931X.Value),
                        Utilities.ConvertFromAssignmentCommandParameterValueToCIE(this.CIE1931Y.Value)))
                    {
                        return new SolidColorBrush(colorModel.RGBColor);
                    }
                }

                // Return null if there are no usable color or CCT parameters.
                return null;
            }
        }
    }
}
