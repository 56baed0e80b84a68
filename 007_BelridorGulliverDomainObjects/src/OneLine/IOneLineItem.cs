/*
 * The base contract for everything drawn on a one-line report. It covers type, ID, model and
 * display data, hidden counts, power supply assignment, parent links, and report attributes and
 * voltage.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineItem
    {
        OneLineItemType OneLineItemType { get; }

        uint ID { get; }

        string ModelNumber { get; }

        string CustomButtonKitModelNumber { get; }

        string ModelAppearanceValue { get; }

        string DisplayName { get; }

        string DeviceNumber { get; set; }

        int HiddenRFSensorCount { get; set; }

        int HiddenBallastLoadsCount { get; set; }

        int ConnectedToLoadWire { get; set; }  // used to represent TT wire(Programing Panel)

        bool IsPowerSupplyDevice { get; }

        bool IsAssignedToPowerSupply { get; }

        bool DoesComeBeforePowerSupply { get; }

        bool IsNeedToCompose { get; }

        bool IsNeedSingleColumn { get; }        //Used to indicate whether the Device need single column for split voltage.

        IOneLineItem Parent { get; }

        IOneLineItem PowerSupplyAssignedTo { get; set; }

        IOneLinePowerSupplyOutput PowerSupplyOutputAssignedTo { get; set; }

        /// <summary>
        /// Has a setter, so options are replaced as a whole read-only collection.
        /// </summary>
        ReadOnlyCollection<IOneLineAvailableOptions> AvailableOptions { get; set; }

        bool IsSecondDeviceOnShadePowerLink { get; set; }

        bool IsFirstNonDefaultDeviceOnShadePowerLink { get; set; }

        bool IsTakingpowerFromProcessor { get; set; }

        /// <summary>
        /// Point here is the WindowsBase type, so each string key maps to a pair of double X and Y
        /// values.
        /// </summary>
        IDictionary<string, Point> AttributeData { get; set; }

        bool IsItemHasReference { get; set; }

        string Voltage { get;}   // to display in reports

    }
}
