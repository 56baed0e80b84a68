/*
 * Orders RFIs by RFIType and then by SortOrder within a type, matching the grouping the RFI view
 * uses; the non-generic Compare serves ListCollectionView.CustomSort.
 */
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi
{
    public class RFISort : IComparer, IComparer<RFI>
    {
        public int Compare(object x, object y)
        {
            RFI rfiX = x as RFI;
            RFI rfiY = y as RFI;
            return Compare(rfiX, rfiY);

        }

        public int Compare(RFI rfiX, RFI rfiY)
        {
            // Type decides first: a lower-type RFI with SortOrder 5 precedes a higher-type one
            // with SortOrder 1; an equal type and SortOrder return 0.
            if (rfiX.RFIType < rfiY.RFIType)
            {
                return -1;
            }
            if (rfiX.RFIType > rfiY.RFIType)
            {
                return 1;
            }
            if (rfiX.SortOrder < rfiY.SortOrder)
            {
                return -1;
            }
            if (rfiX.SortOrder > rfiY.SortOrder)
            {
                return 1;
            }
            return 0;
        }
    }
}
