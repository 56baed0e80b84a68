/*
 * A processor device with its links, ecosystem loops, sensors, emergency interfaces, network and
 * contained modules, plus power and panel facts. ProcessorCount and AssociatedNetwork are
 * settable, matching IOneLineDeviceReferenceItem.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineProcessor : IOneLineItem, IOneLineDevice
    {
        IList< IOneLineLink> Links { get; }

        OneLineRootAreaParent ProcessorSystem { get; }

        bool IsBacNetEnabled { get; }

        ReadOnlyCollection<IOneLineLoop> EcosystemLoops { get; }

        /// <summary>
        /// Nested three levels deep, unlike the two-level sensor lists elsewhere: the outer
        /// collection is read-only, while the middle and inner Lists are mutable.
        /// </summary>
        ReadOnlyCollection<List<List<IOneLineSensor>>> BallastZoneSensors { get; }

        IList<IOneLineEmergencyLightingInterface> EmergencyLightingInterfaceSensors { get; }
        IOneLineGulliverNetwork AssociatedNetwork { get; set; }
        int ProcessorCount { get; set; }
        bool ContainsDMX { get; }

        bool ContainsQSNetworkInterface { get; }

        /// <summary>
        /// This and CCXConnectables hold concrete classes rather than interfaces.
        /// </summary>
        ReadOnlyCollection<OneLineContactClosureInterface> DigitialIODevices { get; }

        ReadOnlyCollection<OneLineCCXConnectable> CCXConnectables { get; }

         int SwitchLegsCount { get; }

        /// <summary>
        /// Same type as IOneLinePanel.PanelSize, although a processor is not a panel.
        /// </summary>
        InfoObjects.ModelInfo.PowerPanelSize PanelSize { get; }

        bool IsPartOfContainer{get;}

        ModelInfo AssociatedPowerSupply { get; }

        bool IsPowerRequired { get; }

        bool IsRefereneceTextRequired { get; }

        // Added to incorporate POE injector kit requirement
        string POEInjectorModelNumber{get;}

        Infrastructure.DomainObjectFramework.DeviceClass DeviceClassType { get;  }
    }
}
