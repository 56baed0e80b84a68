/*
 * A power supply item with a description, a non-emergency check and one settable flag,
 * IsPoweringTelneriaELIConnectedToEmergencyPanel.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineLightingInterfacePowerSupply : IOneLineItem
    {
        string Description { get; }

        bool IsNonEmergency { get; }
        bool IsPoweringTelneriaELIConnectedToEmergencyPanel{get;set;}
    }
}
