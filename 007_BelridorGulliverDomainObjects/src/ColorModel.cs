/*
 * Keeps one fixture colour in four linked forms: colour temperature (cctColor), CIE 1931 xy
 * (cie1931Color), hue/saturation and a WPF display colour, with int.MinValue marking a form as
 * unset. Setting the temperature clears xy to int.MinValue and derives hue/saturation and RGB from
 * it. An xy change, whether from replacing CIE1931Color or reported through that object's X/Y
 * change events, derives hue/saturation and RGB and clears the temperature. Setting hue/saturation
 * clears the temperature, pushes xy into the CIE object and derives RGB. Dispose detaches the
 * handler from the current CIE object.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class ColorModel : INotifyPropertyChanging, INotifyPropertyChanged, IDisposable
    {
        #region Constants

        // Factor for converting a 0..1 color component to a byte.
        private const int RGBConversionFactor = 255;
        /// <summary>
        /// Default temperatures, chosen between by DefaultCCTValue from the configured product
        /// type.
        /// </summary>
        public const short DefaultHWQSCCTValue = 3000;
        public const short DefaultQuantumCCTValue = 4000;
        /// <summary>
        /// Bounds used by the parameterless constructor chain, so ColorModel(int) and the other
        /// chained constructors accept only 1400..10000.
        /// </summary>
        public const short MaximumAllowCCTValue = 10000;
        public const short MinimumAllowCCTValue = 1400;
        public const int AutoVibrancyDefaultValue = 1;
        #endregion

        public const short InvalidCCTValue = -1;
        public const double MaxHueValue = 359.99;
        public const double MinHueValue = 0;
        public const double MaxSaturationValue = 1;
        public const double MinSaturationValue = 0.01;

        #region private members

        /// <summary>
        /// Replaced by reference through CIE1931Color and subscribed to, so X/Y edits made directly
        /// on the held object still update the other forms.
        /// </summary>
        private CIE1931ColorModel cie1931Color;
        /// <summary>
        /// Replaced with a new instance on every recalculation and never subscribed to, so changing
        /// Hue or Saturation on the held object does not update xy, temperature or RGB; assign a
        /// new HueSaturationColor instead.
        /// </summary>
        private HueSaturationColor hueSaturationColor;
        /// <summary>
        /// Derived only; assigning RGBColor stores it without converting back to the other forms.
        /// </summary>
        private System.Windows.Media.Color rgbColor;

        /// <summary>
        /// CCTColor attra property
        /// </summary>
        private int cctColor;

        /// <summary>
        ///  Indicates when color picker in white tuning mode
        /// </summary>
        private bool isWhiteTuning;

        #endregion

        #region constructor

        /// <summary>
        /// Creates an instance of <see cref="ColorModel"/> with all default values.
        /// </summary>
        public ColorModel(ControlType controlType = ControlType.Undefined, int HighEnd = MaximumAllowCCTValue, int LowEnd = MinimumAllowCCTValue)
        {
            // The white-tuning flag must be known before CCTColor is first set, because it changes
            // which value the setter treats as its default.
            IsWhiteTuning = false;
            // Starts unset, so IsValidColor depends only on the CIE object until a temperature is
            // given.
            this.cctColor = int.MinValue;
            this.cie1931Color = new CIE1931ColorModel();
            this.cie1931Color.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Cie1931Color_PropertyChanged);
            this.hueSaturationColor = new HueSaturationColor();
            this.rgbColor = new System.Windows.Media.Color();
            // The range must be in place before a chained constructor sets CCTColor, which
            // validates against it.
            this.MaximumCCTValue = HighEnd;
            this.MinimumCCTValue = LowEnd;
            if (controlType.IsWhiteTuneSmartLamp())
            {
                this.IsWhiteTuning = true;
            }
        }

        /// <summary>
        /// Creates a color object with the CIE 1931 color value.
        /// </summary>
        /// <param name="cie1931Color">The CIE 1931 color value.</param>
        public ColorModel(CIE1931ColorModel cie1931Color) : this()
        {
            // Assigning through the property detaches the initial CIE object and, when both
            // coordinates are set, derives hue/saturation and RGB and clears the temperature.
            this.CIE1931Color = cie1931Color;
        }

        /// <summary>
        /// Creates a color object with two parameters value specified.
        /// </summary>
        /// <param name="cie1931x">The CIE 1931 x color value.</param>
        /// <param name="cie1931y">The CIE 1931 y color value.</param>
        public ColorModel(double cie1931x, double cie1931y) : this()
        {
            this.CIE1931Color = new CIE1931ColorModel(cie1931x, cie1931y);
        }

        /// <summary>
        /// Creates a color object with the color temperature color value.
        /// </summary>
        /// <param name="colorTemperature">The color temperature color value.</param>
        public ColorModel(int colorTemperature) : this()
        {
            // An out-of-range temperature throws ArgumentException from here, as the setter
            // validates against the default range.
            this.CCTColor = colorTemperature;
        }

        /// <summary>
        /// Creates a color object with the three parameters specified.
        /// </summary>
        /// <param name="cctColor">The color temperature color value.</param>
        /// <param name="cie1931x">The CIE 1931 x color value.</param>
        /// <param name="cie1931y">The CIE 1931 y color value.</param>
        public ColorModel(int cctColor, double cie1931x, double cie1931y) : this(cie1931x, cie1931y)
        {
            // xy is applied first by the chained constructor and the temperature second; setting
            // it clears xy to int.MinValue, so the temperature wins when both are given.
            this.CCTColor = cctColor;
        }

        #endregion

        #region properties

        /// <summary>
        /// CIE 1931 color value accessor and mutator.
        /// </summary>
        public CIE1931ColorModel CIE1931Color
        {
            get
            {
                return this.cie1931Color;
            }

            set
            {
                // Skips when the value compares equal to the current object, so the handler is not
                // attached twice.
                if (value != this.cie1931Color)
                {
                    if (this.cie1931Color != null)
                    {
                        // Detach from the outgoing object so its later edits no longer drive this
                        // model.
                        this.cie1931Color.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Cie1931Color_PropertyChanged);
                    }

                    this.cie1931Color = value;
                    // A null value skips the recalculation but is still reported as a change.
                    if (this.cie1931Color != null)
                    {
                        this.cie1931Color.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Cie1931Color_PropertyChanged);

                        OnCIE1931ColorUpdated();
                    }

                    OnPropertyChanged("CIE1931Color");
                }
            }
        }

        /// <summary>
        /// Hue Saturation color value accessor and mutator.
        /// </summary>
        public HueSaturationColor HueSaturationColor
        {
            get
            {
                return this.hueSaturationColor;
            }
            set
            {
                // HueSaturationColor defines Equals but no == operator, so this compares
                // references and an equal but new instance still triggers recalculation.
                if (value != this.hueSaturationColor)
                {
                    this.hueSaturationColor = value;

                    OnPropertyChanged("HueSaturationColor");

                    // Listeners hear HueSaturationColor before the dependent temperature, xy and
                    // RGB updates are made.
                    OnHueSaturationUpdated();
                }
            }
        }

        /// <summary>
        /// RGB Color value accessor and mutator.
        /// </summary>
        public System.Windows.Media.Color RGBColor
        {
            get
            {
                return this.rgbColor;
            }
            set
            {
                // Color compares channel values, so assigning identical channels raises nothing.
                if (value != this.rgbColor)
                {
                    this.rgbColor = value;

                    OnPropertyChanged("RGBColor");
                }
            }
        }


        /// <summary>
        /// Gets whether the color object is valid and has a valid color for display. 
        /// This field is mainly used by categorized queries to determine which color panel should display the target image.
        /// </summary>
        public bool IsValidColor
        {
            get
            {
                // True when a temperature is set or the CIE object reports a valid colour;
                // hue/saturation and RGB are not consulted.
                return this.CCTColor != int.MinValue || this.CIE1931Color.IsValidColor;
            }
        }

        /// <summary>
        /// CCT color value accessor and mutator.
        /// </summary>
        public int CCTColor
        {
            get
            {
                return this.cctColor;
            }
            set
            {
                // The default is re-applied even when equal to the stored value, so assigning it
                // always re-raises the events and re-derives the other forms; in white-tuning mode
                // that value is MinimumCCTValue instead.
                int defaultCCTValue = DefaultCCTValue;

                if (IsWhiteTuning)
                    defaultCCTValue = MinimumCCTValue;

                if (value != this.cctColor || value == defaultCCTValue)
                {
                    var args = new BelridorPropertyChangingEventArgs("CCTColor", this.cctColor, value);
                    // Raised with old and new values before rounding and the range check, so
                    // listeners see the change even when the value is then rejected.
                    OnPropertyChanging(args);

                    // Rounds to the nearest multiple of ten with Math.Round's to-even midpoints:
                    // 2745 gives 274.5, rounded to 274, so 2740; 2755 gives 275.5, rounded to 276,
                    // so 2760.
                    int rangedValue = (int)Math.Round(((double)value / 10)) * 10;

                    // int.MinValue clears the temperature without a range check; OnCCTColorUpdated
                    // then leaves the other forms unchanged.
                    if (value == int.MinValue)
                    {
                        this.cctColor = value;
                    }
                    else
                    {
                        // Checks the rounded value, so with 1400..10000 the value 1395 becomes
                        // 1400 and is accepted while 1394 becomes 1390 and throws; a rejected
                        // value leaves cctColor and the other forms as they were.
                        if (IsValidCCTValue(rangedValue, MinimumCCTValue, MaximumCCTValue))
                        {
                            this.cctColor = rangedValue;
                        }
                        else
                        {
                            throw new System.ArgumentException(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DataCCTColorValueError, MinimumCCTValue, MaximumCCTValue));
                        }
                    }

                    // Must run after cctColor is stored, because it reads CCTColor to derive the
                    // other forms.
                    OnCCTColorUpdated();

                    OnPropertyChanged("CCTColor");
                }
            }
        }

        public static int DefaultCCTValue
        {
            get
            {
                // Read from configuration on every call, so it follows the current product type.
                return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? DefaultHWQSCCTValue : DefaultQuantumCCTValue;
            }
        }

        public static int DefaultCIE1931XValue
        {
            get
            {
                // Converts the default temperature to xy, takes x at index 0 and turns it into the
                // integer form used for storage.
                return Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.GetCIE1931DatabaseFriendlyValue(ColorConversion.GetXYFromCCT(DefaultCCTValue)[0]);
            }
        }

        public static int DefaultCIE1931YValue
        {
            get
            {
                return Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.GetCIE1931DatabaseFriendlyValue(ColorConversion.GetXYFromCCT(DefaultCCTValue)[1]);
            }
        }
        public static int VibrancyValueForDefaultColor
        {
            get
            {
                return ColorConversion.GetVibrancyForOptimalCRIFromCCT(DefaultCCTValue);
            }
        }


        
        /// <summary>
        /// MaximumCCTValue and MinimumCCTValue bound the CCTColor setter inclusively; changing them
        /// later does not revalidate the stored temperature.
        /// </summary>
        public int MaximumCCTValue
        {
            get;
            set;
        }

        public bool IsWhiteTuning
        {
            get
            {
                return isWhiteTuning;
            }
            set
            {
                // Only raises IsWhiteTuning and does not re-derive the colour; it changes which
                // value the CCTColor setter treats as its default.
                isWhiteTuning = value;
                OnPropertyChanged("IsWhiteTuning");
            }
        }

        public int MinimumCCTValue
        {
            get;
            set;
        }



        #endregion

        #region event handlers

        #region model change

        /// <summary>
        /// Handles edits made directly on the held CIE object; only CIE1931X and CIE1931Y changes
        /// re-derive, and the coordinate name is then forwarded as this model's own change.
        /// </summary>
        void Cie1931Color_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CIE1931X" || e.PropertyName == "CIE1931Y")
            {
                OnCIE1931ColorUpdated();

                OnPropertyChanged(e.PropertyName);
            }
        }

        private void OnCIE1931ColorUpdated()
        {
            // Skips entirely while either coordinate is int.MinValue, which is what
            // OnCCTColorUpdated writes, so clearing xy after a temperature change cannot in turn
            // clear the temperature.
            if (this.CIE1931Color.CIE1931X != int.MinValue && this.CIE1931Color.CIE1931Y != int.MinValue)
            {
                double[] hueSatValues = ColorConversion.GetHueSaturationFromxy(this.CIE1931Color.CIE1931X, this.CIE1931Color.CIE1931Y);

                // Writes the field, not the property, so OnHueSaturationUpdated does not push xy
                // back into the CIE object.
                this.hueSaturationColor = new HueSaturationColor
                {
                    Hue = hueSatValues[0],
                    Saturation = hueSatValues[1]
                };

                double[] rgbColorArray = ColorConversion.GetRGBFromHueSaturationValue(this.HueSaturationColor.Hue, this.HueSaturationColor.Saturation, 1);

                // Each 0..1 component is scaled and truncated by the byte cast: 0.5 gives 127.5,
                // stored as 127; 1 gives 255.
                this.rgbColor = System.Windows.Media.Color.FromRgb((byte)(rgbColorArray[0] * RGBConversionFactor),
                                                            (byte)(rgbColorArray[1] * RGBConversionFactor),
                                                            (byte)(rgbColorArray[2] * RGBConversionFactor));

                // xy now defines the colour, so the temperature is marked unset.
                this.cctColor = int.MinValue;

                OnPropertyChanged("HueSaturationColor");
                OnPropertyChanged("RGBColor");
                OnPropertyChanged("CCTColor");
            }
        }

        private void OnHueSaturationUpdated()
        {
            // Brightness is fixed at 1 for both the xy and the RGB conversion.
            double[] xyColors = ColorConversion.GetXYFromHueSaturationValue(this.HueSaturationColor.Hue, this.HueSaturationColor.Saturation, 1);
            // The temperature is cleared first, and reported only if one was set.
            if (this.CCTColor != int.MinValue)
            {
                this.cctColor = int.MinValue;
                OnPropertyChanged("CCTColor");
            }

            // If the CIE object reports this as a CIE1931X or CIE1931Y change,
            // Cie1931Color_PropertyChanged runs OnCIE1931ColorUpdated, which replaces
            // hueSaturationColor with values derived back from xy.
            this.CIE1931Color.UpdateCIE1931XY(xyColors[0], xyColors[1]);

            double[] rgbColorArray = ColorConversion.GetRGBFromHueSaturationValue(this.HueSaturationColor.Hue, this.HueSaturationColor.Saturation, 1);

            this.rgbColor = System.Windows.Media.Color.FromRgb((byte)(rgbColorArray[0] * RGBConversionFactor),
                                                        (byte)(rgbColorArray[1] * RGBConversionFactor),
                                                        (byte)(rgbColorArray[2] * RGBConversionFactor));

            OnPropertyChanged("RGBColor");
        }

        private void OnCCTColorUpdated()
        {
            // A cleared temperature leaves xy, hue/saturation and RGB as they were.
            if (this.CCTColor != int.MinValue)
            {
                // xy is cleared to int.MinValue first; the guard in OnCIE1931ColorUpdated keeps
                // any resulting change event from clearing the temperature.
                this.CIE1931Color.UpdateCIE1931XY(int.MinValue, int.MinValue);
                double[] hueSatValues = ColorConversion.GetHueSaturationFromCCT(CCTColor);

                this.hueSaturationColor = new HueSaturationColor
                {
                    Hue = hueSatValues[0],
                    Saturation = hueSatValues[1]
                };

                double[] rgbColorArray = ColorConversion.GetRGBFromHueSaturationValue(this.HueSaturationColor.Hue, this.HueSaturationColor.Saturation, 1);

                this.rgbColor = System.Windows.Media.Color.FromRgb((byte)(rgbColorArray[0] * RGBConversionFactor),
                                                            (byte)(rgbColorArray[1] * RGBConversionFactor),
                                                            (byte)(rgbColorArray[2] * RGBConversionFactor));

                // CCTColor itself is reported afterwards by the setter.
                OnPropertyChanged("HueSaturationColor");
                OnPropertyChanged("RGBColor");
            }
        }

        #endregion

        #endregion

        #region methods

        #region init

        /// <summary>
        /// Creates a color value object with the inputs specified.
        /// Note that: only one of the colors will be used to initialize the color value object.
        /// The color temperature will be the first option to use; the CIE 1931 x and y will be
        /// the second option to use.
        /// </summary>
        /// <param name="cct">The color temperature.</param>
        /// <param name="cie1931x">The CIE 1931 x color value.</param>
        /// <param name="cie1931y">The CIE 1931 y color value.</param>
        /// <returns>The <see cref="ColorModel"/> object initialized using the parameters.</returns>
        public static ColorModel Create(int cct, double cie1931x, double cie1931y)
        {
            ColorModel colorObject = new ColorModel();

            // Temperature takes priority; xy is used only when the temperature is int.MinValue and
            // both coordinates are set, and with neither the unset default model is returned.
            if (cct != int.MinValue)
            {
                colorObject.CCTColor = cct;
            }
            else if (cie1931x != int.MinValue && cie1931y != int.MinValue)
            {
                // Uses UpdateCIE1931XY rather than the property, so hue/saturation and RGB follow
                // only through the CIE object's X/Y change events.
                colorObject.CIE1931Color.UpdateCIE1931XY(cie1931x, cie1931y);
            }

            return colorObject;
        }

        public static bool IsValidCCTValue(int cctValue, int minValue, int maxValue)
        {
            // Inclusive bounds: with 1400..10000 both 1400 and 10000 pass; int.MinValue always
            // passes as the unset marker.
            return (cctValue >= minValue && cctValue <= maxValue) || cctValue == int.MinValue;
        }

        public static bool IsCCTOnly(int cctValue, int vibrancy)
        {
            // True for a set temperature paired with an unset vibrancy.
            return cctValue != int.MinValue && vibrancy == int.MinValue;
        }

        public static bool IsValidColorValuesForColorSwatch(int cctValue, double cie9131x, double cie9131y)
        {
            // True only when the temperature and both coordinates are all set; no range is
            // checked.
            return cctValue != int.MinValue && cie9131x != int.MinValue && cie9131y != int.MinValue;
        }
        #endregion

        #region dispose

        public void Dispose()
        {
            // Detaches only from the current CIE object; objects replaced earlier were already
            // detached in the CIE1931Color setter.
            if (this.cie1931Color != null)
            {
                this.cie1931Color.PropertyChanged -= Cie1931Color_PropertyChanged;
            }
        }
        #endregion

        #endregion

        #region notify

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate if a listener
            // unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Takes the custom args so listeners receive the old and new values along with the
        /// property name.
        /// </summary>
        protected void OnPropertyChanging(BelridorPropertyChangingEventArgs eventArgs)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
        #endregion

    }
}
