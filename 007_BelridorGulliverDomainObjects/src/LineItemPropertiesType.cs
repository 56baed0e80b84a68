using Belridor.Gulliver.Infrastructure;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration specifying the Line item Properties Type
    /// </summary>
    public enum LineItemPropertiesType
    {
        /// <summary>
        /// Unknown LineItem Properties Type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Belridor Model type
        /// </summary>
        BelridorModel = 0x01,

        /// <summary>
        /// Non Belridor Model type
        /// </summary>
        NonBelridorModel = 0x02,
        // members named by 009, written here; numbers not in the first commit
        SwitchLegLineItem = 3,
        Generic = 4,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Standard = 5,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        BasicLineItemProperties = 6,
        Selected = 7,
        // members named by 047, written here; numbers not in the first commit
        Device = 8
    }
}
