/*
 * Flag set of functions enabled on a server, each non-zero bit tagged with display text; None is 0
 * and has no display text.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents the various function enabled for a Quantum server
    /// </summary>
    [Flags]
    public enum QuantumFunctionType
    {
        None = 0b00,
        [I18NInformationAttribute(ResourceConstants.FLOOR_PLAN)]
        FloorPlan = 0b01,
        [I18NInformationAttribute(ResourceConstants.BACNET_INTEGRATION)]
        BACnetIntegration = 0b10,
        [I18NInformationAttribute(ResourceConstants.GREEN_GLANCE)]
        GreenGlance = 0b100,
        [I18NInformationAttribute(ResourceConstants.ADVANCED_SEQUENCING)]
        AdvancedSequencing = 0b1000,
        /// <summary>
        /// Bit 0b10000, value 16, is unused, so MobileControl is 32; FloorPlan | MobileControl
        /// gives 33.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.MOBILE_CONTROL)]
        MobileControl = 0b100000,
        [I18NInformationAttribute(ResourceConstants.HOTSOS_INTEGRATION)]
        HotSOSIntegration = 0b1000000,
    }
}
