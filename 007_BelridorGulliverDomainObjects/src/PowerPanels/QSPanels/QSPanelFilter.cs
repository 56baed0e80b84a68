/*
 * Decides which power panel types and panel model rows a user can pick, based on the available
 * breaker type and feed type combinations and on the project's most common and alternate voltages
 * and amperages. Panel rows are DataRows read through the column-name constants. Voltage support
 * is looked up in ModelInfoController's VoltageInfos by the row's voltage-list id, cast to uint.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.PowerPanels.QSPanels
{
    public static class QSPanelFilter
    {
        public const string BreakerSizeColumn = "BreakerSize";
        public const string PanelBreakerTypeColumn = "PanelBreakerType";
        public const string FeedTypeColumn = "FeedType";
        public const string VoltageListSupportedColumn = "VOLTAGELISTSUPPORTED";

        /// <summary>
        /// QSPDNQ120240SP is dropped only when the list holds exactly one entry and that entry is a
        /// circuit breaker with hybrid feed. With two entries, or with one entry of any other kind,
        /// the input comes back unchanged. The filter is a deferred Where.
        /// </summary>
        public static IEnumerable<AthenaDinPanelType> GetFilteredPanelTypes(IEnumerable<AthenaDinPanelType> listOfPanelTypes, IList<BreakerSizeBreakerTypeAndFeedType> AvailableBreakerSize)
        {
            if (AvailableBreakerSize.Count == 1 && AvailableBreakerSize.Any(x => x.PanelBreakerType == PanelBreakerType.Circuit_Breaker && x.PanelFeedType == PowerPanelFeedType.Hybrid))
            {
                return listOfPanelTypes.Where(x => !x.Equals(AthenaDinPanelType.QSPDNQ120240SP));
            }
            return listOfPanelTypes;
        }

        /// <summary>
        /// True for a hybrid-feed panel whose voltage list has the most common voltage but not the
        /// alternate one. Also true for a single-feed panel whose breaker size and voltage list
        /// match either the most common or the alternate pair. Demo mode with all voltages set
        /// passes any hybrid or single-feed panel, and other feed types never pass. Example: with
        /// 120 V and 20 A most common, a single-feed row with BreakerSize 20 whose list contains
        /// 120 gives true. A hybrid row listing both 120 and 277, with 277 alternate, gives false
        /// outside demo mode.
        /// </summary>
        public static bool CanSelectPanel(DataRow panelModel, int mostCommonVoltage, int alternateVoltage, int mostCommonAmperage, int alternateAmperage)
        {
            return (panelModel.Field<int>(FeedTypeColumn) == (int)PowerPanelFeedType.Hybrid &&
                (ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(VoltageListSupportedColumn)].Select(v => (int)v).Contains(mostCommonVoltage) &&
                !ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(VoltageListSupportedColumn)].Select(v => (int)v).Contains(alternateVoltage) || (Project.IsAllVoltagesSetForDemoMode()))
                || ((panelModel.Field<int>(BreakerSizeColumn) == mostCommonAmperage &&
                ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(VoltageListSupportedColumn)].Select(v => (int)v).Contains(mostCommonVoltage)
                || Project.IsAllVoltagesSetForDemoMode()
                || (panelModel.Field<int>(BreakerSizeColumn) == alternateAmperage &&
                ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(VoltageListSupportedColumn)].Select(v => (int)v).Contains(alternateVoltage)
                || Project.IsAllVoltagesSetForDemoMode())) &&
                panelModel.Field<int>(FeedTypeColumn) == (int)PowerPanelFeedType.Single));
        }
    }
}
