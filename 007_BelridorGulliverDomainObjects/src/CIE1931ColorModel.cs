/*
 * Holds a CIE 1931 x, y pair that views can bind to and rejects points outside the colour space.
 * Both coordinates start as int.MinValue, meaning not set, so IsValidColor becomes true only once
 * both hold values. Every write path first clamps values with AdjustCIEColorValue and then checks
 * the pair with ValidateColorValues: the constructor, each property setter and UpdateCIE1931XY.
 * The check throws PreValidationException before anything is stored, and setters and
 * UpdateCIE1931XY raise PropertyChanged for what they write and for IsValidColor.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class CIE1931ColorModel : INotifyPropertyChanged
    {
        public const double MaxCIEColorXYValue = 1.0;
        public const double MinCIEColorXYValue = 0.0;
        /// <summary>
        /// Out-of-range inputs are pulled to these just-inside values, because 0 and 1 themselves
        /// fail the strict range check.
        /// </summary>
        public const double MinCIEDefaultResetValue = 0.0001;
        public const double MaxCIEDefaultResetValue = 0.9999;
        private double cie1931X = int.MinValue;
        private double cie1931Y = int.MinValue;

        public CIE1931ColorModel()
        {
        }

        /// <summary>
        /// Stores the pair without raising PropertyChanged, and throws if the clamped pair is not a
        /// valid colour.
        /// </summary>
        public CIE1931ColorModel(double cie1931X, double cie1931Y)
        {
            cie1931X = AdjustCIEColorValue(cie1931X);
            cie1931Y = AdjustCIEColorValue(cie1931Y);
            ValidateColorValues(cie1931X, cie1931Y);
            this.cie1931X = cie1931X;
            this.cie1931Y = cie1931Y;
        }

        public bool IsValidColor
        {
            get
            {
                return ((this.CIE1931X != int.MinValue) && (this.CIE1931Y != int.MinValue));
            }
        }

        /// <summary>
        /// value of x of a point on the CIE1931 color space
        /// </summary>
        public double CIE1931X
        {
            get
            {
                return this.cie1931X;
            }
            set
            {
                // Besides real changes, assigning the x of the default CCT value always goes
                // through, so it is revalidated and notified even when unchanged.
                if ((value != this.cie1931X) || (value == ColorConversion.GetXYFromCCT(ColorModel.DefaultCCTValue)[0]))
                {
                    double cieValue = AdjustCIEColorValue(value);
                    // The new x is checked against the current y, and while y is still
                    // int.MinValue the check does nothing.
                    ValidateColorValues(cieValue, this.cie1931Y);
                    this.cie1931X = cieValue;
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("IsValidColor");
                }
            }
        }

        /// <summary>
        /// value of y of a point on the CIE1931 color space
        /// </summary>
        public double CIE1931Y
        {
            get
            {
                return this.cie1931Y;
            }
            set
            {
                if ((value != this.cie1931Y) || (value == ColorConversion.GetXYFromCCT(ColorModel.DefaultCCTValue)[1]))
                {
                    double cieValue = AdjustCIEColorValue(value);
                    // The new y is checked against the current x, so order matters only once both
                    // are set.
                    ValidateColorValues(this.cie1931X, cieValue);
                    this.cie1931Y = cieValue;
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("IsValidColor");
                }
            }
        }

        #region Methods

        private void ValidateColorValues(double x, double y)
        {
            bool isValidXRange = false;
            bool isValidYRange = false;
            // Validation applies only when both values are set, so the first coordinate of a new
            // colour is accepted on its own.
            if (x != int.MinValue && y != int.MinValue)
            {
                // Bounds are exclusive, and since every stored or incoming value has been clamped,
                // only NaN can fail here.
                if (MaxCIEColorXYValue > x && x > MinCIEColorXYValue)
                {
                    isValidXRange = true;
                }
                if (MaxCIEColorXYValue > y && y > MinCIEColorXYValue)
                {
                    isValidYRange = true;
                }
                if (!(isValidXRange && isValidYRange))
                {
                    throw new PreValidationException(I18NStringKey.TYPE_VALID_XY_VALUE_SPACE_RANGE0_SPACE_1_PERIOD);
                }

                // The point must also map to a hue from 0 to 359.99 and a saturation from 0 to 1,
                // both rounded to two decimals, or the warm-dim invalid error is raised.
                double[] colorComponents = ColorConversion.GetHueSaturationFromxy(x, y);
                double hue = Math.Round(colorComponents[0], 2);
                double saturation = Math.Round(colorComponents[1], 2);
                if ((hue < 0 || hue > 359.99) || (saturation < 0 || saturation > 1))
                {
                    throw new PreValidationException(I18NStringKey.WARMDIM_CIE1931X_CIE1931Y_INVALID);
                }
            }
        }

        private double AdjustCIEColorValue(double cieColorVal)
        {
            // For example, -0.2 becomes 0.0001, 1.5 becomes 0.9999, 0.45 is unchanged, and
            // int.MinValue passes through as the unset marker.
            if (cieColorVal == int.MinValue)
            {
                return cieColorVal;
            }
            if (cieColorVal <= MinCIEColorXYValue)
            {
                return MinCIEDefaultResetValue;
            }
            if (cieColorVal >= MaxCIEColorXYValue)
            {
                return MaxCIEDefaultResetValue;
            }
            return cieColorVal;
        }

        #endregion Methods

        #region PropertyChanged EventHandling

        // Raise the PropertyChanged event for the property specified
        private void OnPropertyChanged(string propertyName)
        {
            // Raises nothing when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Public event for notifying observers of changes to CIE1931ColorModelcolor
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion PropertyChanged EventHandling
        public override bool Equals(object value)
        {
            if (value is CIE1931ColorModel colorModel)
            {
                // Compares both coordinates exactly. GetHashCode sums the two coordinate hashes,
                // so equal models hash alike.
                return (CIE1931X == colorModel.CIE1931X) && (CIE1931Y == colorModel.CIE1931Y);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.CIE1931X.GetHashCode() + this.CIE1931Y.GetHashCode();
        }

        public void UpdateCIE1931XY(double targetCIE1931X, double targetCIE1931Y)
        {
            targetCIE1931X = AdjustCIEColorValue(targetCIE1931X);
            targetCIE1931Y = AdjustCIEColorValue(targetCIE1931Y);
            // Both values are validated together before either is stored, so a failure leaves the
            // model unchanged. Unlike the setters, an unchanged coordinate raises no notification,
            // but IsValidColor is always raised.
            ValidateColorValues(targetCIE1931X, targetCIE1931Y);
            if (this.cie1931X != targetCIE1931X)
            {
                this.cie1931X = targetCIE1931X;
                OnPropertyChanged("CIE1931X");
            }
            if (this.cie1931Y != targetCIE1931Y)
            {
                this.cie1931Y = targetCIE1931Y;
                OnPropertyChanged("CIE1931Y");
            }
            OnPropertyChanged("IsValidColor");
        }
    }
}
