/*
 * Builds the bill-of-materials report, either as paged content or as CSV rows. GetColumnAccessors
 * must run before WriteReport: it reads the user's column preference flags and the template's
 * group-by value, picks the columns, and sets the reportColumns, showCsv and showProjectTotal
 * fields that later steps read. For non-PDF output, WriteReport generates the project data,
 * flattens and filters the BoM items, and passes each group through ShowGroupByData and
 * DrawReportMap. For paged output it then adds totals, lead times or a cost disclaimer, and custom
 * notes. For some products it appends a tag or group header line, and in every case it finishes in
 * the base WriteReport.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	using Belridor.Gulliver;
	using Belridor.Gulliver.CoreInfrastructure;
	using Belridor.Gulliver.DomainObjects;
	using Belridor.Gulliver.DomainObjects.Preferences;
	using Belridor.Gulliver.DomainObjects.Reports;
	using Belridor.Gulliver.FeatureFlagServiceProvider;
	using Belridor.Gulliver.Infrastructure.Configuration;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.Infrastructure.ReportingFramework;
	using Belridor.Gulliver.Infrastructure.Utilities;
	using Belridor.Gulliver.InfoObjects.ModelInfo;
	using Belridor.Gulliver.InfoObjects.ReferenceInfo;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.UIFramework.WpfCore.Events;
	using Belridor.Gulliver.UIFramework.WpfCore.Utils;

	/// <summary>
	/// BOM Report Document
	/// </summary>
	public class BOMReportDocument : FlowReportDocumentBase
	{
		/// <summary>
		/// Bit flags from the user preference. The column builders test each flag with &amp;
		/// against a BomReportColumns member.
		/// </summary>
		private BomReportColumns reportColumns;

		/// <summary>
		/// Set only by AddPriceColumns, when pricing is enabled and ExtendedTotal is chosen.
		/// WriteReport reads it to decide whether the project total is shown and what it passes to
		/// AddCustomNotes.
		/// </summary>
		private bool showProjectTotal = false;

		/// <summary>
		/// Set to true when GetColumnAccessors is called for CSV. WriteReport, ShowGroupByData and
		/// DrawReportMap read it to skip page layout, totals and notes.
		/// </summary>
		private bool showCsv = false;

		// QTT tag line format with three tag values followed by a line break
		const string QTT_TAG = "Belridor Designer Tag,{0},{1},{2}{3}";

		// BoM Group header format to display Product Code, Quantity & Group in BoM CSV file
		const string GROUP_HEADER = "Product Code,Quantity,Group{0}";


		/// <summary>
		/// Initializes a new instance of the BOMReportDocument class.
		/// </summary>
		/// <param name="printCoverPage">A value indictating if regular single workspace report needs to be generated with a cover sheet</param>
		/// <param name="isPartOfReportPackage">Parameter to let the base Report document know that this document is being created as a part of a report package that includes multiple reports that needs to be merged</param>
		/// <param name="reportTemplates">One or more report templates used by the BOM report</param>
		public BOMReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates) : base(printCoverPage, isPartOfReportPackage, reportTemplates)
		{
			// The cover page uses coverPageHeaderFontSize, while SetPageProperties builds the
			// running header with headerFontSize.
			this.CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ReportBOM, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.headerHeadingTypeface, this.coverPageHeaderFontSize, Brushes.Black, 1);
		}

		/// <summary>
		/// Gets a value indicating whether pricing is enabled.
		/// </summary>
		private bool IsPricingEnabled
		{
			get
			{
				// The flag is read on every access, so each check sees its current value.
				return FeatureFlagType.LiaPricingUpdates.IsFeatureFlagEnabled();
			}
		}

		/// <summary>
		/// Gets a value indicating whether lead time is enabled.
		/// </summary>
		private bool IsLeadTimeEnabled
		{
			get
			{
				return FeatureFlagType.ShowLeadTime.IsFeatureFlagEnabled();
			}
		}

		/// <summary>
		/// Adds the price headers.
		/// </summary>
		/// <param name="columnAccessors">Column assessor.</param>
		/// <param name="bomGroupByParameter">BoM GroupBy parameter.</param>
		private void AddPriceColumns(IList<IReportColumnAccessor> columnAccessors, ReportGroupBy bomGroupByParameter)
		{
			// With pricing off, no price columns are added and showProjectTotal keeps its value.
			if (this.IsPricingEnabled)
			{
				if ((this.reportColumns & BomReportColumns.Price) == BomReportColumns.Price)
				{
					columnAccessors.Add(new BOMUnitPriceAccessor());
					// Grouping by room area shows the per-room total cost; any other grouping
					// shows the cost across all rooms, matching the quantity column chosen in
					// GetColumnAccessors.
					if (bomGroupByParameter == ReportGroupBy.Area)
					{
						columnAccessors.Add(new BOMTotalCostAccessor());
					}
					else
					{
						columnAccessors.Add(new BOMTotalCostForAllRoomsAccessor());
					}
				}

				// ExtendedTotal adds no column of its own; it only turns on the project total in
				// WriteReport.
				if ((this.reportColumns & BomReportColumns.ExtendedTotal) == BomReportColumns.ExtendedTotal)
				{
					this.showProjectTotal = true;
				}
			}
		}

		/// <summary>
		/// Returns all the column accessors
		/// </summary>
		/// <param name="writeTo">Write To parameter</param>
		/// <returns>The column accessors</returns>
		protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
		{
			IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>();
			// Must be assigned before AddPriceColumns and the flag tests below, since they all
			// read reportColumns.
			this.reportColumns = (BomReportColumns)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "ShowBOMReportColumnsOptions", PreferenceTypes.UserScope);
			// Enum.Parse throws if the first template's GroupBy string is not a ReportGroupBy
			// member name.
			ReportGroupBy bomGroupByParameter = (ReportGroupBy)Enum.Parse(typeof(ReportGroupBy), this.ReportTemplates[0].GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value);
			if (writeTo == WriteTo.Csv)
			{
				this.showCsv = true;
				SetColumnAccessorsForExportToCsv(writeTo, columnAccessors, bomGroupByParameter);
			}
			else
			{
				// The category column is added only for products other than QuantumResi or
				// RadioRa3; for those products ShowGroupByData also skips category grouping.
				if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == false)
				{
					columnAccessors.Add(new BOMControlCategoryTypeAccessor());
				}

				if ((this.reportColumns & BomReportColumns.Image) == BomReportColumns.Image)
				{
					columnAccessors.Add(new BOMIconAccessor());
				}

				// The model column is always added; FillColumnDictionary relies on finding a
				// BOMModelAccessor.
				columnAccessors.Add(new BOMModelAccessor());

				if ((this.reportColumns & BomReportColumns.Description) == BomReportColumns.Description)
				{
					columnAccessors.Add(new BOMDesciptionAccessor());
				}

				if ((this.reportColumns & BomReportColumns.Quantity) == BomReportColumns.Quantity)
				{
					// Room-area grouping shows per-room quantity; other groupings show the total
					// quantity across rooms.
					if (bomGroupByParameter == ReportGroupBy.Area)
					{
						columnAccessors.Add(new BOMQuantityAccessor());
					}
					else
					{
						columnAccessors.Add(new BOMTotalQuantityAccessor());
					}
				}
				AddPriceColumns(columnAccessors, bomGroupByParameter);
				if (IsLeadTimeEnabled)
				{
					columnAccessors.Add(new BOMLeadTimeAccessor());
				}
			}

			return columnAccessors;
		}

		/// <summary>
		/// Writes the report using all the report items in the project
		/// </summary>
		/// <param name="columnAccessors">A collectuion of column accessors to access data that needs to be written out as part of this report</param>
		/// <param name="reportWriter">The writer that sits between the report and the actual implementation of the report output writing</param>
		/// <returns>The object that represents the generated report</returns>
		protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
		{
			// The CSV writer gets UTF-8 encoding before anything is written.
			if (reportWriter is CsvWriter)
			{
				(reportWriter as CsvWriter).FileEncoding = Encoding.UTF8;
			}

			// Each ThrowIfCancellationRequested call below aborts the build by throwing
			// OperationCanceledException once cancellation is requested.
			CancellationToken token = Singleton<ReportCancellationTokenProvider>.Instance.Token;
			// For PDF, all content building here is skipped and only base.WriteReport runs.
			if (reportWriter.Type != WriteTo.Pdf)
			{
				UICommunicationEventArgs eventArgs = new(UICommunicationType.BOMReportRefreshed);
				Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
				bool isHomeworksOrRadiora2 = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();
				ProjectReportData projectReportInfo;

				// Only active area groups are processed in the report
				if (isHomeworksOrRadiora2)
				{
					token.ThrowIfCancellationRequested();
					// For these products, only active area groups are handed to GenerateReport;
					// other products pass null with the first argument true.
					projectReportInfo = this.ReportTemplates[0].GenerateReport(false, true, Project.Fetch().ObservableAreaGroups.
					Where(areaGroup => areaGroup.IsActive).ToList());
					token.ThrowIfCancellationRequested();
				}
				else
				{
					projectReportInfo = this.ReportTemplates[0].GenerateReport(true, true, null);
				}

				var bomGroupByParameter = (ReportGroupBy)Enum.Parse(typeof(ReportGroupBy), this.ReportTemplates[0].GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value);
				// IsEmpty starts true and is cleared by the first group that has items; it gates
				// the notes and the tag line below.
				this.IsEmpty = true;
				token.ThrowIfCancellationRequested();
				// Collects BoM items from every group, in group order. After syncing, this list is
				// the filter and ordering reference for the per-group loop.
				List<ProjectReportItem> allReportItemsToDisplay = projectReportInfo.GetGroupsKey().SelectMany(groupKey => projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.BoM)).ToList();
				token.ThrowIfCancellationRequested();

				// Sync and filter the report data on the UI thread
				if (isHomeworksOrRadiora2)
				{
					// The lambda reassigns the captured list, so later code uses the synced and
					// filtered result.
					UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => allReportItemsToDisplay = Singleton<BOMReportDataSyncManager>.Instance.SyncAndFilterReportData(allReportItemsToDisplay));
				}

				bool isAnyItemCustomEngraved = false;
				bool isCostDisclaimerAdded = false;
				foreach (object groupKey in projectReportInfo.GetGroupsKey())
				{
					token.ThrowIfCancellationRequested();
					ProjectReportItemGroup projectReportItemGroup = projectReportInfo.GetItemGroup(groupKey);
					// Keeps only items still present in the filtered list, in their order there.
					// For example, group items [A, B, C] with a filtered list [C, A] give [C, A].
					// Contains and IndexOf are linear, so cost grows with the square of the item
					// count.
					List<ProjectReportItem> reportItems = projectReportItemGroup.GetReportItems(ReportItemType.BoM)
						.Where(allReportItemsToDisplay.Contains)
						.OrderBy(item => allReportItemsToDisplay.IndexOf(item)).ToList();
					isAnyItemCustomEngraved = reportItems.Any(reportItem => reportItem.IsFaceplateEngraved || reportItem.ModelInfo?.Is4ButtonEngravable == true);
					// ShowGroupByData writes or draws the group's rows before this check. For
					// categorised products it returns true only when there is at least one item;
					// otherwise it returns true for any non-null list, even an empty one.
					bool showDataForGroup = this.ShowGroupByData(reportItems, groupKey, columnAccessors, bomGroupByParameter, reportWriter);
					if (reportItems.Count > 0 && this.IsEmpty)
					{
						this.IsEmpty = false;
					}

					if (showDataForGroup && !this.showCsv)
					{
						token.ThrowIfCancellationRequested();
						foreach (ProjectReportItem item in reportItems)
						{
							token.ThrowIfCancellationRequested();
							// SubTotal uses the per-room quantity, and TotalForAllRooms uses the
							// project-wide quantity. For example, cost 10 with quantity 2 and a
							// total of 5 across all rooms adds 20 and 50.
							projectReportItemGroup.SubTotal.Add(item.ItemCost * item.Quantity);
							projectReportItemGroup.TotalForAllRooms.Add(item.ItemCost * item.TotalQuantityForAllRooms);
							projectReportInfo.ProjectTotal.Add(projectReportItemGroup.TotalForAllRooms);
						}

						if (this.IsPricingEnabled || this.IsLeadTimeEnabled)
						{
							token.ThrowIfCancellationRequested();
							LeadTimeData leadTimeData = null;
							if (this.IsLeadTimeEnabled)
							{
								leadTimeData = this.CreateLeadTimeData(reportItems);
							}

							// leadTimeData stays null when lead time is off. The project total is
							// shown only when pricing is enabled and ExtendedTotal was chosen.
							ReportDocument.AddTotalCostHWQS(new TotalCostLeadTimeDataHelper(projectReportInfo.ProjectTotal, leadTimeData, this.IsPricingEnabled && this.showProjectTotal), isAnyItemCustomEngraved);
						}
						else
						{
							token.ThrowIfCancellationRequested();
							// The disclaimer path records that it ran, which changes the flag
							// passed to AddCustomNotes.
							this.AddCostDisclaimerHeight(27.8, isAnyItemCustomEngraved);
							isCostDisclaimerAdded = true;
						}
					}
				}

				if (!this.IsEmpty)
				{
					string bomCustomNotes = (string)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "BOMCustomNotes", PreferenceTypes.UserScope);
					if (!showCsv && !string.IsNullOrEmpty(bomCustomNotes))
					{
						// The second argument is true only when no disclaimer was added and the
						// project total is shown.
						ReportDocument.AddCustomNotes(bomCustomNotes, !isCostDisclaimerAdded && this.showProjectTotal, false);
					}

					// This line is appended whether or not the output is CSV. With the
					// QttTagModifications quote value it writes "Product Code,Quantity,Group" and
					// a newline; otherwise it writes the tag line with three phase-based values.
					if (GulliverConfiguration.Instance.ProductType.IsQTTTAGorGroupHeadersRequiredInBOM())
					{
						var createQuoteValue = FeatureFlagType.CreateQuote.GetFeatureFlagEnumValue<CreateQuoteValue>();
						if (createQuoteValue == CreateQuoteValue.QttTagModifications)
						{
							reportWriter.AppendData(string.Format(GROUP_HEADER, Environment.NewLine), true);
						}
						else
						{
							string[] qttTagValues = ProjectPhaseType.GetQttTagValueBasedOnPhaseType(ProjectModelView.GetInstance.ProjectPhase);
							// Indexes 0 to 2, so the phase lookup must return at least three
							// values or an IndexOutOfRangeException is thrown.
							reportWriter.AppendData(string.Format(QTT_TAG, qttTagValues[0], qttTagValues[1], qttTagValues[2], Environment.NewLine), true);
						}
					}
				}
			}

			return base.WriteReport(columnAccessors, reportWriter);
		}

		/// <summary>
		/// Calculate the GroupHeader
		/// </summary>
		/// <param name="bomGroupByParameter">BoM Group by parameter</param>
		/// <param name="groupKey">Group key for which group header and item needs to be calculated</param>
		/// <param name="groupHeader">Group header sets the group header value</param>
		/// <param name="isCsvReport">Bool if the report is csv</param>
		internal void CalculateGroupHeader(ReportGroupBy bomGroupByParameter, object groupKey, ref string groupHeader, bool isCsvReport)
		{
			// The localized ungrouped label is used both for items outside any area and as the
			// fallback header under SpecificationType grouping.
			string ungroupedArea = VisualIdManager.GetManager().GetString(I18NStringKey.DeviceList_UngroupedAreas, ReportUtilities.ReportCultureInfo);
			if (bomGroupByParameter.IsGroupByArea())
			{
				// A key equal to ReportItemType.BoM marks items not placed in any area.
				if (groupKey.Equals(ReportItemType.BoM))
				{
					groupHeader = ungroupedArea;
				}
				else
				{
					if (groupKey is Area)
					{
						groupHeader = ((Area)groupKey).ReportName;
					}
					else if (groupKey is AreaGroup)
					{
						groupHeader = ((AreaGroup)groupKey).Name;
					}
					else
					{
						// Any key that is not an Area or AreaGroup is cast to
						// AssignableObjectBase; any other type throws InvalidCastException.
						groupHeader = ((AssignableObjectBase)groupKey).Path.FullPathWithoutRootArea;
					}
				}
			}
			else
			{
				// Outside area grouping, a header is filled only for CSV with the group column,
				// under SpecificationType grouping, and only while it is still empty.
				if (this.IsGroupHeaderColumnSupported(isCsvReport) && bomGroupByParameter == ReportGroupBy.SpecificationType && string.IsNullOrEmpty(groupHeader))
				{
					groupHeader = ungroupedArea;
				}
			}
		}

		/// <summary>
		/// Gets the Line Item Group Details
		/// </summary>
		/// <param name="groupHeader">the Group header text</param>
		/// <param name="showReportHeader">show report header as boolean parameter</param>
		/// <param name="categoryAndItemMap">category and Map collection</param>
		/// <param name="isCsvReport">Bool if the report is csv</param>
		internal void CalculateLineItemGroupDetails(string groupHeader, ref bool showReportHeader, IGrouping<ReportControlCategoryTypeOptions, ProjectReportItem> categoryAndItemMap, bool isCsvReport)
		{
			if (this.IsGroupHeaderColumnSupported(isCsvReport))
			{
				// Stores the header on each item so BOMGroupAccessor can emit it per row. This
				// changes the shared ProjectReportItem objects and suppresses the separate header
				// row.
				categoryAndItemMap.ToList().ForEach(item => item.Group = groupHeader);
				showReportHeader = false;
			}
		}

		/// <summary>
		/// Sets the column accessors for export to CSV
		/// </summary>
		/// <param name="writeTo">Write To parameter</param>
		/// <param name="columnAccessors">Column accessors</param>
		/// <param name="bomGroupByParameter">BoM GroupBy parameter</param>
		internal void SetColumnAccessorsForExportToCsv(WriteTo writeTo, IList<IReportColumnAccessor> columnAccessors, ReportGroupBy bomGroupByParameter)
		{
			// Every CSV export starts with the model and total quantity columns.
			columnAccessors.Add(new BOMModelAccessor());
			columnAccessors.Add(new BOMTotalQuantityAccessor());
			if (this.IsGroupHeaderColumnSupported(true))
			{
				// With the group column the CSV has exactly three columns, matching GROUP_HEADER;
				// pricing and lead time are left out.
				columnAccessors.Add(new BOMGroupAccessor());
			}
			else
			{
				this.AddPriceColumns(columnAccessors, bomGroupByParameter);
				if (this.IsLeadTimeEnabled)
				{
					// The lead time column is given the output type here, unlike in the paged
					// path.
					columnAccessors.Add(new BOMLeadTimeAccessor(writeTo));
				}
			}
		}

		/// <summary>
		/// Determines if group header column is supported
		/// </summary>
		/// <param name="isCsvReport">Boolean to determine if the report is csv</param>
		/// <returns>boolean value of the IsGroupHeaderColumnSupported</returns>
		private bool IsGroupHeaderColumnSupported(bool isCsvReport)
		{
			// All three conditions must hold, so paged output never gets the group column.
			return GulliverConfiguration.Instance.ProductType.IsQTTTAGorGroupHeadersRequiredInBOM() && FeatureFlagType.CreateQuote.GetFeatureFlagEnumValue<CreateQuoteValue>() == CreateQuoteValue.QttTagModifications && isCsvReport;
		}

		/// <summary>
		/// Adds the cost disclaimer height footer height
		/// </summary>
		/// <param name="height">Height to add on</param>
		/// <param name="isAnyItemCustomEngraved">Is any item custom engraved to notify</param>
		private void AddCostDisclaimerHeight(double height, bool isAnyItemCustomEngraved)
		{
			// The header height is measured from a newly built header visual on each call.
			double headerHeight = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;
			if (isAnyItemCustomEngraved)
			{
				// The engraving note adds another 27.8, so 27.8 becomes 55.6.
				height += 27.8;
			}

			// Space left = page height − footer − header − top and bottom margins − 36 −
			// RunningHeight. For example, 1056 − 54 − 40 − 48 − 48 − 36 − 800 leaves 30, so a need
			// of 55.6 forces a page break first.
			if (((this.PageSize.Height - this.footerHeight) - headerHeight - this.TopMargin - this.BottomMargin - 36d - ReportDocument.RunningHeight) < height)
			{
				ReportDocument.InsertPageBreak();
			}

			ReportDocument.AddDisclaimer();
			if (isAnyItemCustomEngraved)
			{
				ReportDocument.AddNoteMessageForCustomEngraving();
			}

			// RunningHeight is advanced only after the content is added, so the next space check
			// sees it.
			ReportDocument.RunningHeight += height;
		}

		/// <summary>
		/// Writes report grouped by area and Room
		/// </summary>
		/// <param name="reportItems">_reportItems value</param>
		/// <param name="groupKey">GroupKey value</param>
		/// <param name="columnAccessors">ColumnAccessors value</param>
		/// <param name="bomGroupByParameter">BomGroupByParameter value</param>
		/// <param name="reportWriter">ReportWriter value</param>
		/// <returns>Returns true if show GroupBy Data</returns>
		private bool ShowGroupByData(List<ProjectReportItem> reportItems, object groupKey, IList<IReportColumnAccessor> columnAccessors, ReportGroupBy bomGroupByParameter, IReportWriter reportWriter)
		{
			// Only the first category map shows the report header; CalculateLineItemGroupDetails
			// can clear it even earlier for CSV.
			bool showReportHeader = true;
			bool fillReport = false;
			string groupHeader = string.Empty;
			if (reportItems != null)
			{
				double headerHeight = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;
				if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == false)
				{
					// GroupBy keeps the order in which categories first appear, and each category
					// is drawn with its own vertical header height.
					foreach (IGrouping<ReportControlCategoryTypeOptions, ProjectReportItem> categoryAndItemMap in reportItems.GroupBy(item => item.ReportControlCategoryTypeOption))
					{
						string controlCategoryDescription = categoryAndItemMap.Key.GetDescription(ReportUtilities.ReportCultureInfo);
						double heightHeader = ReportDocument.GetVerticalHeaderHeight(controlCategoryDescription);
						this.CalculateGroupHeader(bomGroupByParameter, groupKey, ref groupHeader, this.showCsv);
						this.CalculateLineItemGroupDetails(groupHeader, ref showReportHeader, categoryAndItemMap, this.showCsv);
						this.DrawReportMap(categoryAndItemMap.ToList(), groupHeader, columnAccessors, heightHeader, bomGroupByParameter, showReportHeader, headerHeight, reportWriter, controlCategoryDescription);
						showReportHeader = false;
						fillReport = true;
					}
				}
				else
				{
					// QuantumResi and RadioRa3 draw all items as one map, with no category header
					// and zero header height.
					this.DrawReportMap(reportItems, groupHeader, columnAccessors, 0, bomGroupByParameter, showReportHeader, headerHeight, reportWriter, string.Empty);
					fillReport = true;
				}
			}

			return fillReport;
		}

		/// <summary>
		/// Draws the Report Map
		/// </summary>
		/// <param name="reportItems">Report items for each Boom report category and modelno</param>
		/// <param name="header">Boom group header</param>
		/// <param name="columnAccessors">Collection of column accessors for the BOM report</param>
		/// <param name="heightHeader">Prefilled heights</param>
		/// <param name="groupByReport">Default group by</param>
		/// <param name="showHeader">Bool to determine if header should be shown</param>
		/// <param name="headerHeight">Height of header</param>
		/// <param name="reportWriter">The writer that sits between the report and the actual implementation of the report output writing</param>
		/// <param name="controlCategoryDescription">the control cagetory description for the boom report</param>
		private void DrawReportMap(List<ProjectReportItem> reportItems, string header, IList<IReportColumnAccessor> columnAccessors, double heightHeader, ReportGroupBy groupByReport, bool showHeader, double headerHeight, IReportWriter reportWriter, string controlCategoryDescription)
		{
			IList<IReportColumnAccessor> columns = columnAccessors;
			// Column widths are recomputed on every call and published to ReportDocument before
			// any rows are added.
			this.FillColumnDictionary(columns);
			ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
			if (this.showCsv)
			{
				// CSV output writes the table directly through the writer, with no page
				// measurements.
				reportWriter.DrawTable(reportItems, columns, header, showHeader);
			}
			else
			{
				// The usable height per page excludes footer, header, both margins and a fixed 36.
				double height = this.PageSize.Height - this.footerHeight - headerHeight - this.TopMargin - this.BottomMargin - 36d;
				if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == false)
				{
					ReportDocument.RowSpanCalc = true;
					// The first accessor is passed as the column the group rows are tied to.
					ReportDocument.AddRowsInGroup(reportItems, columns, header, height, heightHeader, controlCategoryDescription, columns[0], groupByReport, showHeader);
				}
				else
				{
					ReportDocument.AddRowsInGroup(reportItems, columns, string.Empty, height, 0, true, true, false, true);
				}
			}
		}

		/// <summary>
		/// Sets up the Page details
		/// </summary>
		public override void SetPageProperties()
		{
			base.SetPageProperties();
			this.HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ReportBOM, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, Brushes.Black, 1);
			// Footer height is three lines of footer font size plus 10; a font size of 8 gives 54.
			// AddCostDisclaimerHeight and DrawReportMap read it after this runs.
			this.footerHeight = (this.footerFontSize + 10) * 3;
		}

		/// <summary>
		/// Creates the Lead time data from product
		/// </summary>
		/// <param name="reportItems">Items from the report</param>
		/// <returns>Lead time Data</returns>
		private LeadTimeData CreateLeadTimeData(List<ProjectReportItem> reportItems)
		{
			List<int> leadTimes = new List<int>();
			if (reportItems != null)
			{
				// Only distinct lead times are kept; for example, [2, 4, 2] becomes [2, 4]. A null
				// list gives an empty LeadTimeData.
				leadTimes = reportItems.Select(reportItem => reportItem.LeadTime).Distinct().ToList();
			}

			return new LeadTimeData(leadTimes);
		}

		/// <summary>
		/// Filling the column width dictionary
		/// </summary>
		/// <param name="columnAccessors">current column accessors</param>
		protected override void FillColumnDictionary(IList<IReportColumnAccessor> columnAccessors)
		{
			List<string> autoAndStarColumnNames = new List<string>();
			double sum = 0;
			// A reused dictionary is cleared so columns from an earlier call do not remain.
			if (this.ColumnsNameWidthDictionary == null)
			{
				this.ColumnsNameWidthDictionary = new ThreadSafeDictionary<string, double>();
			}
			else
			{
				this.ColumnsNameWidthDictionary.Clear();
			}

			foreach (var item in columnAccessors)
			{
				GridLength width = item.GetColumnWidth(null);
				// Auto and star columns get a placeholder width of 0 and share the leftover width
				// later; fixed widths are stored and summed.
				if (width.IsAuto || width.IsStar)
				{
					if (!this.ColumnsNameWidthDictionary.ContainsKey(item.Name))
					{
						this.ColumnsNameWidthDictionary.Add(item.Name, 0);
					}

					autoAndStarColumnNames.Add(item.Name);
				}
				else
				{
					// The category column's fixed width counts toward the sum but is not stored in
					// the dictionary.
					if (!(item is BOMControlCategoryTypeAccessor))
					{
						if (!this.ColumnsNameWidthDictionary.ContainsKey(item.Name))
						{
							this.ColumnsNameWidthDictionary.Add(item.Name, width.Value);
						}
					}

					sum += width.Value;
				}
			}

			// With two or more flexible columns, the model column is pinned to 180 and removed
			// from the flexible list. First() finds it because both column paths always add
			// BOMModelAccessor.
			if (autoAndStarColumnNames.Count > 1)
			{
				var column = columnAccessors.OfType<BOMModelAccessor>().First();
				column.ColumnWidth = new GridLength(180d);
				this.ColumnsNameWidthDictionary[column.Name] = 180d;
				sum += 180d;
				autoAndStarColumnNames.Remove(column.Name);
			}

			// The leftover width is split evenly. For example, 816 − 48 − 48 − 300 = 420 shared by
			// two columns gives 210 each; a single flexible column takes all 420.
			var widthForRemainingColumns = this.PageSize.Width - this.LeftMargin - this.RightMargin - sum;
			foreach (var item in autoAndStarColumnNames)
			{
				this.ColumnsNameWidthDictionary[item] = (widthForRemainingColumns / autoAndStarColumnNames.Count);
			}
		}

		/// <summary>
		/// Returns the header text
		/// </summary>
		/// <returns>Headder DrawVisual Text bounding box and space</returns>
		public override DrawingVisual GetHeaderVisual()
		{
			DrawingVisual visual = new DrawingVisual();
			using (DrawingContext dc = visual.RenderOpen())
			{
				Pen headerLinePen = this.GetHeaderLinePen();
				dc.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
				// The header text is offset by headerTextPadding from the top-left corner.
				dc.DrawText(this.HeaderText, new Point(headerTextPadding, headerTextPadding));
				// The rule under the title spans the content width, at half the pen thickness plus
				// text height plus twice the padding, minus 7. Its bounds set the header height
				// used by ShowGroupByData and AddCostDisclaimerHeight.
				dc.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, (headerLinePen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7), new Point((headerLinePen.Thickness / 2) + this.PageSize.Width - this.RightMargin - this.LeftMargin, (headerLinePen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7));
			}

			return visual;
		}

		/// <summary>
		/// Adds Oqt, Csv and Myprojects to whatever formats the base allows.
		/// </summary>
		public override ExportTo ExportFormats => base.ExportFormats | ExportTo.Oqt | ExportTo.Csv | ExportTo.Myprojects;
	}
}
