/*
 * Extends IncomingCommandType with a test for whether a command is one of the wholehouse panel
 * responses handled for VerifyAndSetLowEndTrim.
 */
using System;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public static class IncomingCommandTypeExtensionMethods
    {
        /// <summary>
        /// To checks weather incoming command type is for Perform VerifyAndSetLowEndTrim
        /// </summary>
        /// <returns>True for VerifyAndSetLowEndTrim command messages, otherwise false.</returns>
        public static bool IsIncomingCommandTypeForVerifyAndSetLowEndTrim(this IncomingCommandType incomingCommandType)
        {
            // Builds a fresh six-element array on every call and runs a linear Contains over it.
            // The set covers the LED and incandescent max nits, min nits and low-end trim
            // responses; any other command type gives false.
            return new IncomingCommandType[] {IncomingCommandType.ProvideTheLEDMaxNitsFromWholehousePanelResponse,
                                              IncomingCommandType.ProvideTheLEDMinNitsFromWholehousePanelResponse,
                                              IncomingCommandType.ProvideTheIncandMaxNitsFromWholehousePanelResponse,
                                              IncomingCommandType.ProvideTheIncandMinNitsFromWholehousePanelResponse,
                                              IncomingCommandType.ProvideTheLEDLowEndTrimFromWholehousePanelResponse,
                                              IncomingCommandType.ProvideTheIncandLowEndTrimFromWholehousePanelResponse}.Contains(incomingCommandType);
        }
    }
}
