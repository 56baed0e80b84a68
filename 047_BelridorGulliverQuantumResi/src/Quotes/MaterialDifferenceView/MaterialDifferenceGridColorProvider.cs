/*
 * Gives the material-difference grid its fixed header, border and row brushes, and picks each
 * row's background from how its target quantity compares with its source quantity. Rows with equal
 * quantities alternate between grey and white by row index.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView
{
    public static class MaterialDifferenceGridColorProvider
    {
        #region Brush Properties
        public static Brush HeaderColorBrush { get; private set; } = new SolidColorBrush(Color.FromRgb(116, 116, 116));
        public static Brush HeaderForegroundBrush { get; private set; } = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        public static Brush BorderBrush { get; private set; } = new SolidColorBrush(Color.FromRgb(204, 204, 204));
        public static Brush IncreaseQuantityColorBrush { get; private set; } = new SolidColorBrush(Color.FromArgb(154, 191, 214, 188));
        public static Brush DecreaseQuantityColorBrush { get; private set; } = new SolidColorBrush(Color.FromArgb(154, 252, 186, 172));
        public static Brush EqualQuantityGreyBrush { get; private set; } = new SolidColorBrush(Color.FromRgb(231, 231, 231));
        public static Brush EqualQuantityWhiteBrush { get; private set; } = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        #endregion


        #region Public Methods
        /// <summary>
        /// A target below the source gives IncreaseQuantityColorBrush, and a target above the
        /// source gives DecreaseQuantityColorBrush. Only equal quantities fall through to the
        /// striped brushes.
        /// </summary>
        public static Brush GetRowColorBrush(MaterialDifference materialDifference, int rowIndex)
        {
            Brush rowBrush = null;
            if (materialDifference.TargetQuantity < materialDifference.SourceQuantity)
            {
                rowBrush = IncreaseQuantityColorBrush;
            }
            else if (materialDifference.TargetQuantity > materialDifference.SourceQuantity)
            {
                rowBrush = DecreaseQuantityColorBrush;
            }
            else
            {
                // Odd indices are grey and even ones white. A negative index such as -1 gives -1 %
                // 2 = -1, so it is also grey.
                if (rowIndex % 2 != 0)
                {
                    rowBrush = EqualQuantityGreyBrush;
                }
                else if (rowIndex % 2 == 0)
                {
                    rowBrush = EqualQuantityWhiteBrush;
                }
            }
            return rowBrush;
        }
        #endregion
    }
}
