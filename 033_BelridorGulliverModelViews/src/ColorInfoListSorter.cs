/*
 * Orders colours ascending by SortOrder; sort orders 2 and 5 give -3, which places the first
 * colour earlier.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class ColorInfoListSorter : IComparer<ColorInfo>
    {
       public int Compare(ColorInfo color1, ColorInfo color2)
        {
            return (int)(color1.SortOrder - color2.SortOrder);
        }
    }
}
