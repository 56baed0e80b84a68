/*
 * Classifies press-and-hold actions: CycleDim, Raise and Lower count as hold-to-dim, and every
 * other action type, including any added later, does not.
 */
using System;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public static class HeldButtonActionTypeExtensions
    {
        public static Boolean IsHoldToDimAction(this HeldButtonActionType buttonType)
        {
            switch (buttonType)
            {
                case HeldButtonActionType.CycleDim:
                case HeldButtonActionType.Raise:
                case HeldButtonActionType.Lower:
                    return true;
                default:
                    return false;
            }
        }
    }
}
