/*
 * Holds the report's layout settings, read once from the floor-plan shape configuration manager
 * when the class is first used, and keeps a running offset for each level so that connection lines
 * drawn on the same page do not overlap. Callers take an offset for each line with
 * GetConnectionMarginAtLevelForPage and must call ResetConnectionMarginForPage before starting a
 * new page, or the offsets keep growing from where the previous page stopped.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
	public static class PoEReportConfigurationData
	{
		static PoEReportConfigurationData()
		{
			var poEReportConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.PoEReportConfiguration;

			PanelConfiguration = poEReportConfig.PanelConfiguration;
			ProcConfiguration = poEReportConfig.PowerDrawingProcConfiguration;
			FloorConfiguration = poEReportConfig.FloorConfiguration;

			ConnectionLineConfiguration = poEReportConfig.ConnectionLineConfiguration;
			DeviceLabelMargin = poEReportConfig.DeviceLabelMargin;
			PageFooterFontConfiguration = poEReportConfig.PageFooterFontConfiguration;
			CrossPageConnectionConfiguration = poEReportConfig.CrossPageConnectionConfiguration;
			LevelConnectionMarginMap = new Dictionary<uint, double>();
		}

		public static PanelConfiguration PanelConfiguration { get; private set; }
		public static PowerDrawingProcConfiguration ProcConfiguration { get; private set; }
		public static FloorConfiguration FloorConfiguration { get; private set; }

		public static LineConfiguration ConnectionLineConfiguration { get; private set; }
		public static Thickness DeviceLabelMargin { get; private set;}
		public static Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration PageFooterFontConfiguration { get; private set;}
		public static CrossPageConnectionConfiguration CrossPageConnectionConfiguration { get; private set; }

		/// <summary>
		/// Keyed by level; each value is the offset the next connection line at that level will get
		/// on the current page.
		/// </summary>
		private static Dictionary<uint, double> LevelConnectionMarginMap;

		/// <summary>
		/// Returns the current offset for the level, then advances it by
		/// PanelConfiguration.ConnectionMargin, so every call uses up one slot. With a margin of 4,
		/// the first three calls for level 2 return 0, 4 and 8. An unseen level starts at 0.
		/// </summary>
		public  static double GetConnectionMarginAtLevelForPage(uint level)
		{
			if (!LevelConnectionMarginMap.ContainsKey(level))
			{
				LevelConnectionMarginMap[level] = (double)0;
			}

			var marginForLevel = LevelConnectionMarginMap[level];

			// Add margin for next connection at the level
			LevelConnectionMarginMap[level] += PanelConfiguration.ConnectionMargin;

			return marginForLevel;
		}

		public static void ResetConnectionMarginForPage()
		{
			LevelConnectionMarginMap.Clear();
		}
	}
}
