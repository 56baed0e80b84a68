/*
 * Exposes one CMYK color table row to the UI, passing the name, row number and cyan, magenta,
 * yellow and key values straight through to the domain row. Red, green and blue are read from the
 * domain row, but each RGB setter sends all three channels through SetFromRedGreenBlue, keeping
 * the two it does not change at their current values. When the domain row reports a CMYK change,
 * the handler at the end raises notifications for the RGB properties and Color, so bindings on
 * either color model stay current.
 */
using Belridor.Gulliver.DomainObjects;
using System.ComponentModel;
using System.Windows.Media;

namespace Belridor.Gulliver.ModelViews
{
    /// <remarks>By defintion, a Model View is "wrapping" its Model</remarks>
    public class CyanMagentaYellowKeyColorTableRowModelView : DomainObjectModelViewBase, IParentModelViewType<CyanMagentaYellowKeyColorTableModelView, CyanMagentaYellowKeyColorTable>
    {
        internal CyanMagentaYellowKeyColorTableRow CyanMagentaYellowKeyColorTableRow => (CyanMagentaYellowKeyColorTableRow)DomainObject;

        #region Model to ModelView pass through
        public string ColorName
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.ColorName;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.ColorName = value;
            }
        }
        public int RowNumber
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.RowNumber;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.RowNumber = value;
            }
        }
        public byte CyanValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.CyanValue;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.CyanValue = value;
            }
        }
        public byte MagentaValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.MagentaValue;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.MagentaValue = value;
            }
        }
        public byte YellowValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.YellowValue;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.YellowValue = value;
            }

        }
        public byte KeyValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.KeyValue;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.KeyValue = value;
            }
        }
        public byte RedValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.RedValue;
            }
            set
            {
                // Example: with green 10 and blue 20, setting red to 200 calls
                // SetFromRedGreenBlue(200, 10, 20).
                this.CyanMagentaYellowKeyColorTableRow.SetFromRedGreenBlue(value, this.CyanMagentaYellowKeyColorTableRow.GreenValue, this.CyanMagentaYellowKeyColorTableRow.BlueValue);
            }
        }
        public byte GreenValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.GreenValue;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.SetFromRedGreenBlue(this.CyanMagentaYellowKeyColorTableRow.RedValue, value, this.CyanMagentaYellowKeyColorTableRow.BlueValue);
            }
        }
        public byte BlueValue
        {
            get
            {
                return this.CyanMagentaYellowKeyColorTableRow.BlueValue;
            }
            set
            {
                this.CyanMagentaYellowKeyColorTableRow.SetFromRedGreenBlue(this.CyanMagentaYellowKeyColorTableRow.RedValue, this.CyanMagentaYellowKeyColorTableRow.GreenValue, value);
            }
        }
        #endregion

        #region Logic properties

        /// <summary>
        /// Get the color of the row in RGB value.
        /// </summary>
        public Color Color
        {
            get
            {
                // Built fresh on each read from the current RGB values and always fully opaque. It
                // has no setter, so its change notices come only from the handler below.
                return new Color()
                {
                    R = this.RedValue,
                    G = this.GreenValue,
                    B = this.BlueValue,
                    A = 255
                };
            }
        }

        #endregion

        #region Set Functions
        /// <summary>
        /// Sets all three channels in one call, unlike the single-channel setters, which each
        /// re-read the other two.
        /// </summary>
        public void SetFromRedGreenBlue(byte redValue, byte greenValue, byte blueValue)
        {
            this.CyanMagentaYellowKeyColorTableRow.SetFromRedGreenBlue(redValue, greenValue, blueValue);
        }
        #endregion

        #region Overrides

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, and the switch only adds notices for derived
            // properties. Cyan raises Red, magenta raises Green, yellow raises Blue, and key
            // raises all three; every case also raises Color. Other property names add nothing.
            base.DomainObject_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(CyanValue) :
                    OnPropertyChanged(nameof(RedValue));
                    OnPropertyChanged(nameof(Color));
                    break;
                case nameof(MagentaValue) :
                    OnPropertyChanged(nameof(GreenValue));
                    OnPropertyChanged(nameof(Color));
                    break;
                case nameof(YellowValue) :
                    OnPropertyChanged(nameof(BlueValue));
                    OnPropertyChanged(nameof(Color));
                    break;
                case nameof(KeyValue) :
                    OnPropertyChanged(nameof(RedValue));
                    OnPropertyChanged(nameof(GreenValue));
                    OnPropertyChanged(nameof(BlueValue));
                    OnPropertyChanged(nameof(Color));
                    break;
            }

        }
        #endregion
    }
}
