/*
 * A power booster item with a backbox size, parent zone, emergency check and two interface
 * voltages.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLinePowerBooster : IOneLineItem,IOneLineInterface
    {
        int BackboxSize { get; }
        IOneLineZone ParentZone { get; }
        bool IsEmergency { get; }

        /// <summary>
        /// Typed as System.Enum, so callers must test the concrete enum type before acting on it.
        /// </summary>
        System.Enum PowerInterfaceType { get; }

        bool IsBCIWBX{get;}

        bool IsPHPMLBX{get;}
    }
}
