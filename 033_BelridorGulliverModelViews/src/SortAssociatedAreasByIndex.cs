/*
 * Non-generic comparer that orders AreaModelView objects by ascending Index. It never returns 0,
 * so areas with equal indices are not treated as equal.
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
            else
            {
                return 1;
            }
            
        }
    }
}
