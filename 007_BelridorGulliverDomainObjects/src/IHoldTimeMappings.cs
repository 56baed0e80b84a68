/*
 * Holds two float-keyed maps to untyped values, HoldTimeMappingHWI and HoldTimeMappingHWQS; float
 * keys need exact matches when looked up.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    interface IHoldTimeMappings
    {
        Dictionary<float, object> HoldTimeMappingHWI
        {
            get;
        }
        Dictionary<float, object> HoldTimeMappingHWQS
        {
            get;
        }
    }
}
