/*
 * Describes a floor-plan report page size read from the reference database and derives the layout
 * of its title block and floor-plan area. Page dimensions are stored scaled by PixelsPerInch, so
 * all sizes here are in pixels. The title-block thicknesses are fixed inch values, with one set
 * for Letter and another for every other page type. The floor-plan container's size and origin are
 * computed from these, and the PDF variants convert pixels to points at 72 per inch. Pages are
 * loaded one at a time by Fetch or all at once by FetchAll, and each goes into the shared
 * reference cache by id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	using Infrastructure.DatabaseFramework;
	using Infrastructure.I18N;
	using Infrastructure.myBelridorService;
	using Belridor.PCDesigner.DatabaseAccessServices;
	using Belridor.Gulliver.Infrastructure;

	public class FloorPlanReportPageInfo : ReferenceInfoObjectBase
	{
		public FloorPlanReportPageType FloorPlanReportPageType { get; private set; }
		public double PixelsPerInch { get; private set; }
		public double Width { get; private set; }
		public double Height { get; private set; }
		public double MaxFloorPlanWidth { get; private set; }
		public double MaxFloorPlanHeight { get; private set; }
		public double TitleBlockContentWidth { get; private set; }
		public double TitleBlockHeaderHeight
		{
			get
			{
				// Letter pages use smaller inch values than other page types, here and in the
				// following title-block and border sizes; each value is multiplied by
				// PixelsPerInch to give pixels.
				return (FloorPlanReportPageType == FloorPlanReportPageType.Letter ? 0.3 : 0.5) * PixelsPerInch;
			}
		}
		public double TitleBlockLogoHeight
		{
			get
			{
				return (FloorPlanReportPageType == FloorPlanReportPageType.Letter ? 0.45 : 1.25) * PixelsPerInch;
			}
		}
		public double TitleBlockBorderThickness
		{
			get
			{
				return (FloorPlanReportPageType == FloorPlanReportPageType.Letter ? 0.02 : 0.0625) * PixelsPerInch;
			}
		}
		public double TitleBlockFrameThickness
		{
			get
			{
				return (FloorPlanReportPageType == FloorPlanReportPageType.Letter ? 0.42 : 0.75) * PixelsPerInch;
			}
		}
		public double PageBorderThickness
		{
			get
			{
				return (FloorPlanReportPageType == FloorPlanReportPageType.Letter ? 0.005 : 0.0105) * PixelsPerInch;
			}
		}
		public double LegendBorderThickness
		{
			get
			{
				return (FloorPlanReportPageType == FloorPlanReportPageType.Letter ? 0.03 : 0.0625) * PixelsPerInch;
			}
		}
		/// <summary>
		/// With Letter at 96 pixels per inch, frame 40.32 plus border 1.92 gives 42.24 pixels,
		/// which GetPDFUnits turns into 31.68 points; the Y origin uses the same sum.
		/// </summary>
		public double FloorPlanContainerPDFOriginX
		{
			get
			{
				return GetPDFUnits(TitleBlockFrameThickness + TitleBlockBorderThickness);
			}
		}
		public double FloorPlanContainerPDFOriginY
		{
			get
			{
				return GetPDFUnits(TitleBlockFrameThickness + TitleBlockBorderThickness);
			}
		}

		public double FloorPlanContainerPDFWidth
		{
			get
			{
				return GetPDFUnits(FloorPlanContainerWidth);
			}
		}

		public double FloorPlanContainerPDFHeight
		{
			get
			{
				return GetPDFUnits(FloorPlanContainerHeight);
			}
		}

		/// <summary>
		/// Subtracts two frame thicknesses, three border thicknesses and the title block content
		/// width from the page width.
		/// </summary>
		public double FloorPlanContainerWidth
		{
			get
			{
				return Width - TitleBlockFrameThickness - TitleBlockBorderThickness - TitleBlockBorderThickness - TitleBlockContentWidth - TitleBlockBorderThickness - TitleBlockFrameThickness;
			}
		}

		/// <summary>
		/// Subtracts two frames and two borders; no title block content is subtracted vertically.
		/// </summary>
		public double FloorPlanContainerHeight
		{
			get
			{
				return Height - TitleBlockFrameThickness - TitleBlockBorderThickness - TitleBlockBorderThickness - TitleBlockFrameThickness;
			}
		}

		private FloorPlanReportPageInfo() : base(ReferenceInfoObjectType.FloorPlanReportPageInfo) { }

		/// <summary>
		/// PixelsPerInch is read first because every dimension after it is scaled by it. The page
		/// type is the row's id cast to FloorPlanReportPageType, so ids have to match that enum's
		/// values.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("FloorPlanReportPageInfoID");
			this.FloorPlanReportPageType = (FloorPlanReportPageType)Id;
			PixelsPerInch = reader.GetDouble("PixelsPerInch");
			Width = reader.GetDouble("Width") * PixelsPerInch;
			Height = reader.GetDouble("Height") * PixelsPerInch;
			MaxFloorPlanWidth = reader.GetDouble("MaxFloorPlanWidth") * PixelsPerInch;
			MaxFloorPlanHeight = reader.GetDouble("MaxFloorPlanHeight") * PixelsPerInch;
			TitleBlockContentWidth = reader.GetDouble("TitleBlockContentWidth") * PixelsPerInch;
		}

		/// <summary>
		/// Filled once by the first FetchAll call that completes and never reloaded, even if that
		/// call found no rows.
		/// </summary>
		private static List<FloorPlanReportPageInfo> floorPlanReportPageInfoList;
		/// <summary>
		/// Passes the open reader to Fetch, so each uncached page is initialized from the current
		/// row without a second query; pages already in the cache are reused as they are.
		/// </summary>
		public static ReadOnlyCollection<FloorPlanReportPageInfo> FetchAll()
		{
			if (floorPlanReportPageInfoList == null)
			{
				List<FloorPlanReportPageInfo> pages = new List<FloorPlanReportPageInfo>();

				using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_FloorPlanReportPageInfoAll", true))
				{
					IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						FloorPlanReportPageInfo page = Fetch(reader.GetNotNullUInt32("FloorPlanReportPageInfoID"), reader);
						if (page != null)
						{
							pages.Add(page);
						}
					}
				}
				floorPlanReportPageInfoList = pages;
			}
			return floorPlanReportPageInfoList.AsReadOnly();
		}

		public static FloorPlanReportPageInfo Fetch(uint id)
		{
			return Fetch(id, null);
		}
		/// <summary>
		/// Looks in the cache first. On a miss it loads either by its own query or from the given
		/// reader's current row, and it returns null without caching when no id was set.
		/// </summary>
		private static FloorPlanReportPageInfo Fetch(uint id, IBelridorDataReader reader)
		{
			FloorPlanReportPageInfo retVal = (FloorPlanReportPageInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.FloorPlanReportPageInfo, id);
			if (retVal == null)
			{
				retVal = new FloorPlanReportPageInfo();
				if (reader == null)
				{
					retVal.DBFetch(id);
				}
				else
				{
					retVal.InitializeFromDatabase(reader);
				}

				if (!retVal.HasValidId)
				{
					retVal = null;
				}
				else
				{
					ReferenceInfoObjectCache.GetCache().Cache.Add(retVal);
				}
			}
			return retVal;
		}

		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_FloorPlanReportPageInfo", true))
			{
				provider.Add("@FloorPlanReportPageInfoID", id);

				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// Converts pixels to points at 72 per inch; for example, 192 pixels at 96 pixels per inch
		/// gives 144 points.
		/// </summary>
		private double GetPDFUnits(double pixelUnits)
		{
			return (pixelUnits * 72) / PixelsPerInch;
		}
	}
}
