/*
 * Builds one printable package from every report option visible in the package, with this document
 * first as the title and table-of-contents page. CreateDocumentInternal walks the options, gives
 * each section a localized title for its header and contents entry, and collects the documents.
 * GetReportPaginator then wraps them in one MultipleReportPaginator and numbers pages across all
 * sections. Only after that does it add the contents list to this document. The footer reads the
 * total page count stored during numbering, and GetHeaderVisual resets the header typeface and
 * size fields that section headers also use.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using System.Windows.Xps.Packaging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using PrintPageNumberUserOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PrintPageNumberUserOptions;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	/// <summary>
	/// Acts both as the package container and as its first printed document; the list of documents
	/// always holds this instance at index 0, which the empty check and the contents filter rely
	/// on.
	/// </summary>
	public class ReportPackageReportDocument : FlowReportDocumentBase
	{
		#region Constructor

		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="printCoverPage">whether to print cover page</param>
		/// <param name="isPartOfReportPackage">whether the report is part of a report package</param>
		/// <param name="reportTemplates">report templates</param>
		public ReportPackageReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
			: base(printCoverPage, isPartOfReportPackage, reportTemplates)
		{
			// The cover page title is the localized package name, formatted in the report culture
			// with the base-class cover typeface and size fields.
			CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ReportPackage, ReportUtilities.ReportCultureInfo),
													ReportUtilities.ReportCultureInfo,
													CurrentCultureFlowDirection,
													coverPageHeaderHeadingTypeface,
													coverPageHeaderFontSize,
													Brushes.Black,
													1.0);
		}
		#endregion

		#region Properties

		/// <summary>
		/// belows logic is to compare between previous and current page height and calls back whenever the page size changed as the layout progress only with Flow Document. 
		/// This is required to handle Before-OneLine Report adjustment
		/// </summary>
		public Action<string> OnReportLayoutStarting { get; set; }

		/// <summary>
		/// Table of content margin in the report package
		/// </summary>
		private Thickness tableOfContentMargin = new Thickness(0.0, 20.0, 0.0, 0.0);

		/// <summary>
		/// Contains the list of all ReportOptions to be included in the ReportPackage
		/// This will include all options that have been checked by the user and are visible
		/// </summary>
		private readonly List<ReportType> reportTypeList = [];

		/// <summary>
		/// The table of contents block last added to this document's flow content
		/// </summary>
		private Block tableOfContentBlock;

		#endregion

		#region Methods

		/// <summary>
		/// Creates the list of documents of the report package:
		///		1. This document (title and table of contents)
		///		2. The sections that are enabled
		/// </summary>
		/// <returns></returns>
		public IList<ReportDocumentBase> CreateDocumentInternal(bool isBeforeOneLine)
		{
			// Project MV
			ProjectModelView project = ProjectModelView.GetInstance;
			
			// Initializations
			IList<ReportDocumentBase> documents = [];

			// Add this to the document by default
			documents.Add(this);

			// Each call builds the section list afresh
			reportTypeList.Clear();

			// Iterate through all the visible options and get the content to be added
			foreach (var option in ReportOption.GetAllOptions(false))
			{
				// Get the ReportDocumentBase to add to the report package
				ReportDocumentBase tempReportType = null;
				// Types that match no branch below keep this initial string.Empty, so their
				// contents entry and header carry no title.
				string section = string.Empty;

				// Sections are added only when isBeforeOneLine is true; with false, no option
				// passes and the result holds only this document. A type already in reportTypeList
				// is skipped. That field is cleared at the start of each call, so a second call
				// on the same instance returns the same sections again.
				if (isBeforeOneLine && option.IsReportVisibleInReportPackage && !reportTypeList.Exists(reportT => reportT == option.ReportType))
				{
					// Get the localized string name of the report
					if (option.ReportType == ReportType.ProjectInformation) { section = languageManager.GetString(I18NStringKey.ProjectOverview, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.BillOfMaterial) { Singleton<BOMReportDataSyncManager>.Instance.InitializeAreaGroups(); section = languageManager.GetString(I18NStringKey.BillOfMaterial, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.LoadSchedule) { section = languageManager.GetString(I18NStringKey.LoadSchedule, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.ShadeSchedule) { section = languageManager.GetString(I18NStringKey.ShadeSchedule, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.Engraving) { section = languageManager.GetString(I18NStringKey.EngravingReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.SequenceOfOperations) { section = languageManager.GetString(I18NStringKey.SequenceOfOperations, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.BallastLinkSchedule) { section = languageManager.GetString(I18NStringKey.BallastLinkSchedule_title, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.PanelSchedule) { section = languageManager.GetString(I18NStringKey.PanelSchedule, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.OneLine) { section = languageManager.GetString(I18NStringKey.ReportOneLine, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.RFIReport) { section = languageManagerUI.GetString(I18NStringKey.RFIReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.Integration)
					{
						// The integration section merges several templates into one document
						// rather than using the single template tied to its report type.
						ReportTemplateModelView integrationAndOthersReportTemplate = project.GetReportTemplate(ReportFunctionType.IntegrationReport);
						ReportTemplateModelView remoteSupportReportTemplate_header = project.GetReportTemplate(ReportFunctionType.RemoteSupportReport_Header);
						ReportTemplateModelView querySendIntegCodeRemoteRepTemplate = project.GetReportTemplate(ReportFunctionType.QuerySendIntegCodeRemoteReport);
						ReportTemplateModelView querySendIntegCodeFloorControllerRepTemplate = project.GetReportTemplate(ReportFunctionType.QuerySendIntegCodeFloorControllerReport);
						ReportTemplateModelView remoteSupportReportTemplate_footer = project.GetReportTemplate(ReportFunctionType.RemoteSupportReport_Footer);
						ReportTemplateModelView groupsAssemblyReport = project.GetReportTemplate(ReportFunctionType.GroupsAssemblyReport);
						ReportTemplateModelView ioOrgReport = project.GetReportTemplate(ReportFunctionType.IOOrgReport);
						ReportTemplateModelView ioPlowReport = project.GetReportTemplate(ReportFunctionType.IOPlowReport);
						ReportTemplateModelView portMatrixReport = project.GetReportTemplate(ReportFunctionType.PortMatrixReport);
						ReportTemplateModelView integrationSummaryReport = project.GetReportTemplate(ReportFunctionType.IntegrationSummaryReport);

						// Only these three templates are required; the others go into the list
						// even when null. If a required one is missing, tempReportType stays null,
						// so the generic lookup below builds the document from the type's own
						// function type and section keeps its initial value.
						if (integrationAndOthersReportTemplate != null && remoteSupportReportTemplate_header != null && querySendIntegCodeFloorControllerRepTemplate != null)
						{
							List<ReportTemplateModelView> rptList = 
								[
									integrationAndOthersReportTemplate,
									remoteSupportReportTemplate_header,
									querySendIntegCodeRemoteRepTemplate,
									querySendIntegCodeFloorControllerRepTemplate,
									remoteSupportReportTemplate_footer,
									groupsAssemblyReport,
									ioOrgReport,
									ioPlowReport,
									portMatrixReport,
									integrationSummaryReport
								];

							// Adds the SeeToPlow template except for RadioRa3 products, and the
							// HWQS matrix template below except for QuantumResi or RadioRa3
							// products, each after the ten fixed templates.
							if (!GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
							{
								ReportTemplateModelView seeToPlowReport = project.GetReportTemplate(ReportFunctionType.SeeToPlowReport);
								rptList.Add(seeToPlowReport);
							}

							if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
							{
								ReportTemplateModelView hwqsMatrixReport = project.GetReportTemplate(ReportFunctionType.HWQSMatrixReport);
								rptList.Add(hwqsMatrixReport);
							}

							// The spread turns the list into the params array GetDocument takes,
							// keeping the order built above.
							tempReportType = ReportType.Integration.GetDocument(false, true, [.. rptList]);

							section = languageManager.GetString(I18NStringKey.IntegrationReportName, ReportUtilities.ReportCultureInfo);
						}
					}
					else if (option.ReportType == ReportType.Wiring) { section = languageManager.GetString(I18NStringKey.WiringReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.DMXChannel) { section = languageManager.GetString(I18NStringKey.DeviceChannelReportTitle, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.DeviceInstallation) { section = languageManager.GetString(I18NStringKey.DeviceInstallation, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.BACnet) { section = languageManager.GetString(I18NStringKey.LnetReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.PreStartupChecklist) { section = languageManager.GetString(I18NStringKey.PreStartupChecklist, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.LoadWiring) { section = languageManager.GetString(I18NStringKey.LoadWiringReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.LoopLayout) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HardwareReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.DMXSchedule) { section = languageManager.GetString(I18NStringKey.DMXScheduleReport, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.ControlIntent) { section = languageManager.GetString(I18NStringKey.ControlIntent, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.KeypadProgramming) { section = languageManager.GetString(I18NStringKey.KeypadProgramming, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.GraphicalAreaTemplates) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_GraphicalAreaTemplate_Title, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.FixtureAssumptions) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssumptionsReportTitle, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.ShadeDriveLayout) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeDriveLayout, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.SpecSheetsCover) { Singleton<BOMReportDataSyncManager>.Instance.InitializeAreaGroups(); section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_SpecSheets_Title, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.Riser) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_Riser_Title, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.PoEConnectionReport) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_POE_Title, ReportUtilities.ReportCultureInfo); }
					else if (option.ReportType == ReportType.DevicesReport) { section = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PrintReportTitle_DeviceIds, ReportUtilities.ReportCultureInfo); }
					
					// Get the document based on the report name
					if (tempReportType == null)
					{
						// Reached for every type except an integration section built above; the
						// template comes from the type's own function type.
						var reportTemplate = project.GetReportTemplate(option.ReportType.ReportFunctionType);

						tempReportType = option.ReportType.GetDocument(false, true, reportTemplate);
					}

					// Add Content to the document for the report package
					if (tempReportType != null)
					{
						// The type is recorded only when a document was created, so a type whose
						// document came back null is not blocked on a later call.
						tempReportType.NameInTOC = section;
						reportTypeList.Add(option.ReportType);
						// Generate the header with the localized section name
						tempReportType.HeaderText = new FormattedText(section, System.Globalization.CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1.0);

						// Sections are appended in the order ReportOption.GetAllOptions yields
						// them, which also fixes their order in the page numbering and the
						// contents.
						documents.Add(tempReportType); 
					}
				}
			}

			return documents;
		}

		/// <summary>
		/// Gets the report paginator
		/// </summary>
		/// <returns></returns>
		public override Paginator GetReportPaginator()
		{
			// The list always comes from CreateDocumentInternal(true), so this document is first
			// and the enabled sections follow.
			IList<ReportDocumentBase> documents = GetReportDocumentsBeforeOneLine();

			// Get the Report Paginators to create the MultipleReportPaginator object
			MultipleReportPaginator packagePaginator = new(documents, OnReportLayoutStarting);

			// Check if the document is empty
			this.IsEmpty = !packagePaginator.ReportPaginators.Any(paginator => !paginator.Document.Equals(this));

			// Runs after IsEmpty is set, which is true only when every paginator belongs to this
			// document, meaning no section was added. It runs before the contents are built, so
			// each document already holds its starting page number when the list box takes it as
			// an item.
			UpdatePageCount(packagePaginator);

			// Create the Table of content
			CreateTableOfContent(documents);

			return packagePaginator;
		}

		private IList<ReportDocumentBase> GetReportDocumentsBeforeOneLine()
		{
			return CreateDocumentInternal(true);
		}

        private void UpdatePageCount(MultipleReportPaginator packagePaginator)
        {
            // Pages are numbered continuously: with page counts 2, 5 and 3, the documents start at
            // pages 1, 3 and 8, and pageNo ends at 11.
            int pageNo = 1;
            foreach (var paginator in packagePaginator.ReportPaginators)
            {
                paginator.Document.StartingPageNumberInReportPackage = pageNo;
                pageNo = pageNo + paginator.PageCount;
                // The same project preference is read for every paginator; page numbers print only
                // when it equals PrintPageNumber.
                paginator.Document.PrintPageNumbers = (PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", PreferenceTypes.Project) == PrintPageNumberUserOptions.Print;
            }

            // A second pass is needed because the total is known only after every count has been
            // added; in the example above each document gets 11 - 1 = 10.
            foreach (var paginator in packagePaginator.ReportPaginators)
            {
                paginator.Document.TotalPageCountInReport = pageNo - 1;
            }
        }

        /// <summary>
        /// Create the table of content 
        /// </summary>
        /// <param name="documents">contains the section document which is visbile in report package</param>
        private void CreateTableOfContent(IList<ReportDocumentBase> documents)
		{
			// Initialization
			IList<ReportDocumentBase> includeDocuments = [];

			// Gets the non-empty documents 
			var nonEmptyDocuments = documents.Where(doc => !doc.IsEmpty);

			// enumerate all non-empty documents with index and compare with the collection index to add to the list
			foreach (var d in nonEmptyDocuments)
			{
				// Index 0 is this document, so the title page never lists itself even when it is
				// not empty.
				if (documents.IndexOf(d) > 0)
				{
					includeDocuments.Add(d);
				}
			}

			// The content width is the page width minus both margins, for example 816 - 48 - 48 =
			// 720.
			ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

			// The items are the section documents themselves; the DataTemplate resource decides
			// which of their properties are shown.
			var tocListBox = new ListBox()
			{
				FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
				FontSize = ReportUtility.GetFontSize("ReportFooterFontStyle"),
				ItemsSource = includeDocuments,
				BorderBrush = null,
				Margin = tableOfContentMargin,
				ItemTemplate = ReportUtility.GetResource<DataTemplate>("TemplateForTOCListBoxItem")
			};

			// The list box goes in as one block at the end of this document's flow content, after
			// the paginator was already created and counted.
			if (tableOfContentBlock != null)
			{
				ReportDocument.FlowDocument.Blocks.Remove(tableOfContentBlock);
			}
			tableOfContentBlock = ReportUtility.CreateDataBlock(tocListBox);
			ReportDocument.FlowDocument.Blocks.Add(tableOfContentBlock);
		}

		/// <summary>
		/// Returns the drawing visual for the bottom of each page.
		/// </summary>
		/// <param name="pageNumber">the page number</param>
		/// <returns>drawing visual</returns>
		public override DrawingVisual GetPageBottomMarginVisual(int pageNumber)
		{
			// The footer uses TotalPageCountInReport, which is set only by UpdatePageCount, so
			// totals are complete only once GetReportPaginator has run.
			var reportFooterGen = GetFooterGenerator();
			reportFooterGen.PrintPageNumbers = GetPageNumberPreference();

			// Send false for parts like sections and content since they haven't been computed yet
			// Also, the footer will not have any sections even if they are available
			return reportFooterGen.GetPageBottomMarginVisual(pageNumber, this.TotalPageCountInReport,
				 false, true, this.DisplaySize);
		}

		/// <summary>
		/// Gets the header visual
		/// </summary>
		/// <returns></returns>
		public override DrawingVisual GetHeaderVisual()
		{
			// Report Package Page Headers
			headerHeadingTypeface = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"), FontStyles.Normal, ReportUtility.GetFontWeight("LargerBoldFontStyle"), FontStretches.Normal);
			// This overwrites the shared typeface and size fields. CreateDocumentInternal also
			// uses them for section header text, so section headers created after this call get
			// these values.
			headerFontSize = ReportUtility.GetFontSize("ReportPackageHeaderFontStyle");

			FormattedText reportPackageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ReportPackage, ReportUtilities.ReportCultureInfo),
																	  ReportUtilities.ReportCultureInfo,
																	  this.CurrentCultureFlowDirection,
																	  headerHeadingTypeface,
																	  headerFontSize,
																	  Brushes.Black,
																	  1.0);

			// The rule below spans the same content width as the table of contents.
			double contentWidth = PageSize.Width - LeftMargin - RightMargin;

			DrawingVisual drawingVisual = new DrawingVisual();
			using (var drawingContext = drawingVisual.RenderOpen())
			{
				var bomHeaderBrush = ReportUtility.GetResource<Brush>("BOMReportHeaderBrush");
				Pen pen = new Pen(System.Windows.Media.Brushes.Black, 1.0);
				drawingContext.DrawLine(pen, new Point(pen.Thickness / 2.0, pen.Thickness / 2.0), new Point(pen.Thickness / 2.0, pen.Thickness / 2.0));
				// The title sits headerTextPadding in from the top-left corner.
				drawingContext.DrawText(reportPackageHeaderText, new Point(headerTextPadding, headerTextPadding));
				// The rule lies one padding below the text: with padding 5 and font size 20 it
				// runs at y = 5 * 2 + 20 = 30, from x = 0 to the content width.
				drawingContext.DrawLine(pen, new Point(0, headerTextPadding * 2 + headerFontSize), new Point(contentWidth, headerTextPadding * 2 + headerFontSize));
			}

			return drawingVisual;
		}

		#endregion
	}


}
