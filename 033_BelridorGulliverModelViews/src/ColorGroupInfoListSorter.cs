/*
 * Orders colour groups ascending by SortOrder by returning the difference of the two values, so a
 * lower SortOrder sorts first.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class ColorGroupInfoListSorter : IComparer<ColorGroupInfo>
    {

        public int Compare(ColorGroupInfo colorGroup1, ColorGroupInfo colorGroup2)
        {
            return (int)(colorGroup1.SortOrder - colorGroup2.SortOrder);
        }
    }
}
