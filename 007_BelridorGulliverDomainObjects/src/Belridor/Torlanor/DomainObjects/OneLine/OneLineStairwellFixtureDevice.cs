/*
 * Wraps a stairwell fixture device whose parent must be a control station. It takes its model
 * number and description from the device and its display name from the station, always marks
 * itself as RF, and gathers its connected sensors into distinct groups.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineStairwellFixtureDevice : OneLineDevice, IOneLineStairwellFixtureDevice
    {
        #region Public Properties

        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }
        public bool HasRF { get; private set; }
        #endregion Public Properties

        #region Constructors
        /// <summary>
        /// Always placed at position 0 as the only device on its link.
        /// </summary>
        public OneLineStairwellFixtureDevice(DomainDeviceBase csd, OneLineItemType itemType, IOneLineLink link) :
            base(itemType, 0, DevicePositionOnLink.OnlyDeviceOnLink, csd, link)
        {
            // Throws ArgumentNullException both when the parent is null and when it is some type
            // other than ControlStation.
            if (csd.BelridorParent is not ControlStation controlStation)
                throw new ArgumentNullException("controlStation");

            ModelNumber = csd.BelridorModelNumber;
            Description = csd.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            DisplayName = controlStation.DisplayName;
            // Set to true for every stairwell fixture, whatever the device.
            HasRF = true;
            ReadOnlyCollection<SensorBase> sensors = OneLineSensorHelper.GetSensorConnectedToDevice(csd);
            // The helper groups the connected sensors into lists and is given this item and the
            // device along with them.
            Sensors = OneLineSensorHelper.GetDistinctSensorList(sensors, this, csd);
        }

        #endregion Constructors
    }
}
