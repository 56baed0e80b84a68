/*
 * Non-generic comparer that orders AreaModelView objects by ascending Index. It returns 0
 * for areas with equal indices.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Belridor.Gulliver.ModelViews
{
    class SortAssociatedAreasByIndex: IComparer
    {
        public int Compare(object x,object y)
        {
            var areaX = (AreaModelView)x;
            var areaY = (AreaModelView)y;
            if (areaX.Index < areaY.Index)
            {
                return -1;
            }
            else if (areaX.Index > areaY.Index)
            {
                return 1;
            }
            return 0;
            
        }
    }
}
