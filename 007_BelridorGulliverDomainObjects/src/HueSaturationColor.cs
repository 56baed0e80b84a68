/*
 * Holds a hue and saturation pair that raises PropertyChanged for each property only when its
 * value actually changes, through the notification inherited from ColorValueBase. Two instances
 * are equal when both doubles match exactly, and the hash code is built from the same two values
 * so equal instances hash alike.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Hue and Saturation color value.
    /// </summary>
    public class HueSaturationColor : ColorValueBase
    {
        #region members

        private double hue;
        private double saturation;

        #endregion

        #region properties

        /// <summary>
        /// Hue value accessor and mutator.
        /// </summary>
        public double Hue
        {
            get
            {
                return this.hue;
            }
            set
            {
                // Exact double comparison: any difference, however small, is stored and reported.
                if (value != this.hue)
                {
                    this.hue = value;

                    OnPropertyChanged("Hue");
                }
            }
        }

        /// <summary>
        /// Saturation value accessor and mutator.
        /// </summary>
        public double Saturation
        {
            get
            {
                return this.saturation;
            }
            set
            {
                if (value != this.saturation)
                {
                    this.saturation = value;

                    OnPropertyChanged("Saturation");
                }
            }
        }

        #endregion

        #region methods

        public override bool Equals(object value)
        {
            // Null or any other type yields false.
            HueSaturationColor valueObject = value as HueSaturationColor;

            if (valueObject != null)
            {
                return Hue == valueObject.Hue &&
                        Saturation == valueObject.Saturation;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Summing the two hashes keeps equal pairs on equal hash codes.
            return Hue.GetHashCode() + Saturation.GetHashCode();
        }

        #endregion
    }
}
