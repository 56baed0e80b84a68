/*
 * Written here (not in the first commit): what a configuration upload applied on a processor, as the
 * activate screen hands it to ActivateProcessorEventLogger: the match status of each network setting,
 * by name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ProcessorApplySettingStatus
    {
        public IDictionary<string, NetworkSettingsStatus> SettingStatuses { get; set; }
    }
}
