/*
 * Builds one switch's entry for a floor: the panel label and location, device type, report page
 * number and the data for each port. The switch entry is created first and passed as the parent to
 * PoEPortDataGenerator, so each port can refer back to it. The parent floor must already be
 * attached to its page, because ReportPageNumber is read from parent.ParentPage.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;

using System.Linq;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{    
	public class PoEDeviceDataGenerator
	{
        public static IPoEDeviceData GeneratePoEDeviceData(IPoEFloorData parent, PoESwitch poeSwitch)
		{
			var deviceData = new PoEDeviceData(parent)
			{
				Id = poeSwitch.Id,
				Name = poeSwitch.Name,
				FullPath = DOPathSplitter.GetFullPathWithoutRootArea(poeSwitch)
			};
            var processorSystemName = string.Empty;

            // A system label is added only when there are several processor systems and the
            // switch's enclosure holds processors. It takes the system of the first processor, and
            // stays empty if that processor has no system.
            if (PoEReportDataHelper.ProcessorSystemCount > 1 && (poeSwitch.BelridorParent as Enclosure) is Enclosure enclosure && enclosure.GetChildProcessors().Any())
            {
                var processorSystem = enclosure.GetChildProcessors().FirstOrDefault().ProcessorSystemAssignedTo;
                processorSystemName = $"{(processorSystem != null ? $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id_3149_System)}: {processorSystem.Name}" : string.Empty)}";
            }

			// for backward compatibility - for one panel, label should not say panelname: , it should be as is
			if ((poeSwitch.ParentPanel.ObservablePoESwitches).Count > 1)
			{
                // When the panel holds more than one switch, the switch name is appended after
                // PathProvider.Separator to tell the switches apart, e.g. "Panel: P1", the
                // separator, then "Switch 2".
                deviceData.PanelName = $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DisplayName_Panel)}: {poeSwitch.BelridorParent.Name}{PathProvider.Separator}{poeSwitch.Name}";
				
			}
			else
			{
                deviceData.PanelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DisplayName_Panel) + ": " + poeSwitch.BelridorParent.Name;
			}

            if (!string.IsNullOrEmpty(processorSystemName))
            {
                // The system line is placed above the panel line.
                deviceData.PanelName = $"{processorSystemName}{System.Environment.NewLine}{deviceData.PanelName}";
            }

			deviceData.PanelId = poeSwitch.BelridorParent.Id;
			deviceData.PanelFullPath = 
				BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id_3027_Location) + ": " + DOPathSplitter.GetFullPathWithoutRootArea((ProjectDomainObjectBase)poeSwitch.BelridorParent);

            // An RxQPOE enclosure overrides the switch's own type.
            if (poeSwitch.ParentPanel.ModelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.RxQPOE)
            {
                deviceData.DeviceType = PoEDeviceType.Q_POE_EmergencySwitch;
            }
            else
            {
                deviceData.DeviceType = GetPoEDeviceType(poeSwitch.SwitchType);
            }

            deviceData.ReportPageNumber = parent.ParentPage.PageNumber;
			var portsData = new List<IPoEPortData>();
			foreach (var port in poeSwitch.GetPoEPorts())
			{
				portsData.Add(PoEPortDataGenerator.GeneratePortData(deviceData, port));
			}
			deviceData.Ports = portsData;

			// IsPowerRequired is set only when the parent is an Enclosure. Otherwise it keeps its
			// default value.
			if (poeSwitch.BelridorParent as Enclosure is Enclosure panel)
			{
				deviceData.IsPowerRequired = panel.IsPowerRequired;
			}

			return deviceData;
		}

        private static PoEDeviceType GetPoEDeviceType(SwitchType switchType)
        {
            switch (switchType)
            {
                case SwitchType.PoESwitch:
                    return PoEDeviceType.PoESwitch;
                case SwitchType.InputPoESwitch:
                    return PoEDeviceType.InputPOESwitch;
                case SwitchType.LTE:
                    return PoEDeviceType.LTEModem;
                case SwitchType.EmergencyPortsSwitch:
                    return PoEDeviceType.EmergencyPortsSwitch;
                // Any unlisted switch type is reported as None.
                default:
            		return PoEDeviceType.None;
            }
        }
	}
}
