/*
 * Gathers the text substitutions for one page of the control-intent report. While laying out the
 * page, callers add area and annotation decorators to its lists and fill FloorColumnMapping. Once
 * the total page count is known they call FillFooter. FillFooter writes every title-block
 * placeholder into TextReplacementContext with overwrite on, so a second call refreshes the values
 * instead of adding duplicates. Labels come from the localization manager in the report culture
 * and are upper-cased, project details are upper-cased and clipped to a fixed width, and page
 * numbering follows a stored user preference.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Represents one line draw page.
    /// </summary>
    public class ControlIntentPage : IControlIntentPage, IControlIntentItem, ITextReplacementContextAware
    {
        /// <summary>
        /// Mapping for the Floor Names against columns on the page.
        /// </summary>
        private IDictionary<int, IControlIntentItem> columnToFloorMapping;

        /// <summary>
        /// Maximum number of columns on the page.
        /// </summary>
        private const int maxNumberOfColumns = 3;

        /// <summary>
        /// Report header place holder.
        /// </summary>
        private const string reportHeader = "{CONTROL INTENT}";

        /// <summary>
        /// Floor Name place holder.
        /// </summary>
        private const string floorName = "{{FLOOR PLAN NAME{0}}}";

        /// <summary>
        /// General notes place holder.
        /// </summary>
        private const string generalNotes = "{GENERAL NOTES}";

        /// <summary>
        /// D11 Value
        /// </summary>
        private const string generalNotesPlaceHolder1 = "{D11}";

        /// <summary>
        /// D12 value
        /// </summary>
        private const string generalNotesPlaceHolder2 = "{D12}";

        /// <summary>
        /// D13 value
        /// </summary>
        private const string generalNotesPlaceHolder3 = "{D13}";

        /// <summary>
        /// D10 value
        /// </summary>
        private const string generalNotesPlaceHolder4 = "{D10}";

        /// <summary>
        /// D9 value
        /// </summary>
        private const string generalNotesPlaceHolder5 = "{D9}";

        /// <summary>
        /// D2 value
        /// </summary>
        private const string projectNamePlaceHolder = "{D2}";

        /// <summary>
        /// Location value
        /// </summary>
        private const string locationPlaceHolder = "{D3}";

        /// <summary>
        /// D4 value
        /// </summary>
        private const string projectNumberPlaceHolder = "{D4}";

        /// <summary>
        /// D5 value
        /// </summary>
        private const string createdByPlaceHolder = "{D5}";

        /// <summary>
        /// D6 value
        /// </summary>
        private const string fileNamePlaceHolder = "{D6}";

        /// <summary>
        /// D7 vslue
        /// </summary>
        private const string documentRevisionPlaceHolder = "{D7}";

        /// <summary>
        /// D8 value
        /// </summary>
        private const string pagePlaceHolder = "{D8}";

        /// <summary>
        /// Project name.
        /// </summary>
        private const string projectName = "{PROJECT NAME}";

        /// <summary>
        /// City, State
        /// </summary>
        private const string cityState = "{CITY, STATE}";

        /// <summary>
        /// Project number
        /// </summary>
        private const string projectNumber = "{PROJECT NUMBER}";

        /// <summary>
        /// Created by
        /// </summary>
        private const string createdBy = "{AUTHOR NAME}";

        /// <summary>
        /// File name
        /// </summary>
        private const string fileName = "{FILE NAME}";

        /// <summary>
        /// Document revision
        /// </summary>
        private const string documentRevision = "{REV}";

        /// <summary>
        /// date
        /// </summary>
        private const string date = "{DATE}";

        /// <summary>
        /// Page Infromation.
        /// </summary>
        private const string pageInfo = "{pageInfo}";

        /// <summary>
        /// Date format.
        /// </summary>
        private const string dateFormat = "MMMM dd, yyyy";

        /// <summary>
        /// Address
        /// </summary>
        private const string address = "{address}";

        /// <summary>
        /// Not For construction string.
        /// </summary>
        private const string notForContruction = "{NFC}";

        /// <summary>
        /// Release text place holder.
        /// </summary>
        private const string releaseText = "{Release Text}";

        /// <summary>
        /// Available width for the title block texts.
        /// </summary>
        private const double availableFileNameWidth = 17.5;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentPage"/> class.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        public ControlIntentPage(int pageNumber)
        {
            // The number is fixed at construction. The breaker passes a running count, so
            // numbering continues after pages from earlier reports.
            this.PageNumber = pageNumber;
            // All three lists start empty, so the breaker can add to them at once and FillFooter
            // can search the replacement list with no null checks.
            this.TextReplacementContext = new List<OneLineTextReplacementPlaceHolder>();
            this.ChildAreas = new List<AreaControlIntentDecorator>();
            this.ChildAnnotations = new List<PageAnnotationDecorator>();
        }

        #region Properties

        /// <summary>
        /// Gets flloor coumn mapping.
        /// </summary>
        public IDictionary<int, IControlIntentItem> FloorColumnMapping
        {
            get
            {
                // The mapping is created on first access, so a page that never gets a floor still
                // returns an empty mapping, and FillFooter then clears all three floor-name
                // placeholders.
                if (this.columnToFloorMapping == null)
                {
                    this.columnToFloorMapping = new Dictionary<int, IControlIntentItem>();
                }

                return this.columnToFloorMapping;
            }
        }

        /// <summary>
        /// Gets the text replacement context.
        /// </summary>
        /// <value>The text replacement context.</value>
        public IList<OneLineTextReplacementPlaceHolder> TextReplacementContext
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Adds the text replacement.
        /// </summary>
        /// <param name="key">Key to be added.</param>
        /// <param name="value">Value to be associated with the key.</param>
        public void AddTextReplacement(string key, string value)
        {
            // Overwrite is off, so the first value stored for a key wins.
            this.AddTextReplacement(key, value, false);
        }

        /// <summary>
        /// Adds the text replacement.
        /// </summary>
        /// <param name="key">Key to be added.</param>
        /// <param name="value">Value to be associated with the key.</param>
        /// <param name="overwrite">overwrite value for key.</param>
        public void AddTextReplacement(string key, string value, bool overwrite)
        {
            // Keys are compared exactly, so a key that differs in case or braces gets a new entry.
            // A miss returns the default placeholder value, which the check below recognizes.
            var attribute = this.TextReplacementContext.FirstOrDefault(k => k.TextPlaceHolder.Equals(key));
            if (!attribute.Equals(default(OneLineTextReplacementPlaceHolder)))
            {
                // A key already present never gets a second entry, and without overwrite its first
                // value stays.
                if (overwrite)
                {
                    int position = this.TextReplacementContext.IndexOf(attribute);
                    attribute.TextToReplace = value;
                    this.TextReplacementContext[position] = attribute;
                }
            }
            else
            {
                // The new entry's index is the current count, so indices run 0, 1, 2 in insertion
                // order.
                attribute = new OneLineTextReplacementPlaceHolder(this.TextReplacementContext.Count, key, value);
                this.TextReplacementContext.Add(attribute);
            }
        }

        #endregion

        /// <summary>
        /// Gets the page number.
        /// </summary>
        /// <value>The page number.</value>
        public int PageNumber { get; private set; }

        /// <summary>
        /// Gets the child areas.
        /// </summary>
        /// <value>The child areas.</value>
        public IList<AreaControlIntentDecorator> ChildAreas { get; private set; }

        /// <summary>
        /// Gets or sets the child annotations.
        /// </summary>
        public IList<PageAnnotationDecorator> ChildAnnotations { get; private set; }

        /// <summary>
        /// Fills the footer.
        /// </summary>
        /// <param name="pageCount">Total page count.</param>
        /// <param name="isPartOfReportPackage">True if report is part of package</param>
        public void FillFooter(int pageCount, bool isPartOfReportPackage)
        {
            // The project singleton supplies the name, author, file name and revision used below;
            // location and project number come from DSizeDrawingHelper instead.
            ProjectModelView projectModelView = ProjectModelView.GetInstance;

            // The localized report header is measured in the default font. Its width is subtracted
            // from PageProperties.TitleWidth to give the room allowed for each floor label below.
            string report = Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                VisualIdAssociations.CONTROL_INTENT_SPECIFICATIONS_HEADER, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo);
            double widthNeeded = DxfDrawFactory.GetInstance().GetBoundsOfText(report, PageProperties.DefaultFont).Width;

            // Every key in FillFooter is written with overwrite on, so calling it again replaces
            // earlier values.
            this.AddTextReplacement(ControlIntentPage.reportHeader, report, true);
            // There is one floor-name placeholder per column. The doubled braces in the format
            // become literal braces, so for indx 1 the key is {FLOOR PLAN NAME1}.
            for (int indx = 0; indx < ControlIntentPage.maxNumberOfColumns; indx++)
            {
                var key = string.Format(ControlIntentPage.floorName, indx);
                // A column with no floor keeps this empty string, which blanks out its
                // placeholder.
                string value = string.Empty;
                if (this.FloorColumnMapping.ContainsKey(indx))
                {
                    // The value is cast to FloorControlIntentItem because the breaker stores only
                    // floors in this mapping. The label is trimmed by DxfReportUtility to the
                    // width left after the header.
                    value = DxfReportUtility.GetLeftTrimmedText(((FloorControlIntentItem)this.FloorColumnMapping[indx]).Label,
                                                                PageProperties.TitleWidth - widthNeeded, int.MaxValue);
                }

                this.AddTextReplacement(key, value, true);
            }

            // The general-notes heading and the {D9} to {D13} placeholders each receive a fixed
            // localized text, upper-cased in the report culture.
            this.AddTextReplacement(ControlIntentPage.generalNotes, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                VisualIdAssociations.GENERAL_NOTES, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.generalNotesPlaceHolder1, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.ALL_AREAS_MUST_MEET_ALL_LOCAL_CODES_AND_ORDINANCES, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.generalNotesPlaceHolder2, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.EQUIPMENT_LOADS_AVAILABLE, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.generalNotesPlaceHolder3, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.CALL_US_TO_ASSIST_ESTIMATOR, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.generalNotesPlaceHolder4, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.PAGE_DETAIL, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.generalNotesPlaceHolder5, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.PAGE_PLAN, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);

            // {D2} to {D7} receive the localized captions for the title-block fields whose values
            // are filled just below.
            this.AddTextReplacement(ControlIntentPage.projectNamePlaceHolder, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.PROJECT_NAME, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.locationPlaceHolder, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.LOCATION, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.projectNumberPlaceHolder, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.PROJECT_NUMBER, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.createdByPlaceHolder, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.CREATED_BY, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.fileNamePlaceHolder, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.FILE_NAME_COLUMN_BXF_MENU, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            this.AddTextReplacement(ControlIntentPage.documentRevisionPlaceHolder, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.REV, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);

            // Project values pass through GetTrimmedAndUperText, so a missing value becomes an
            // empty string and a long value is clipped to availableFileNameWidth.
            this.AddTextReplacement(ControlIntentPage.projectName, this.GetTrimmedAndUperText(projectModelView.Name), true);
            this.AddTextReplacement(ControlIntentPage.cityState, this.GetTrimmedAndUperText(DSizeDrawingHelper.GetLocation()), true);
            this.AddTextReplacement(ControlIntentPage.projectNumber, this.GetTrimmedAndUperText(DSizeDrawingHelper.GetProjectNumber()), true);
            this.AddTextReplacement(ControlIntentPage.createdBy, this.GetTrimmedAndUperText(projectModelView.CreatedBy), true);
            this.AddTextReplacement(ControlIntentPage.fileName, this.GetTrimmedAndUperText(projectModelView.CurrentFileName), true);
            this.AddTextReplacement(ControlIntentPage.documentRevision, this.GetTrimmedAndUperText(projectModelView.DocumentRevision), true);
            // The date is taken when FillFooter runs, written with the month name in the report
            // culture and upper-cased.
            this.AddTextReplacement(ControlIntentPage.date, DateTime.Now.ToString(ControlIntentPage.dateFormat, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            // The address placeholder gets a localized caption here, not a project value.
            this.AddTextReplacement(ControlIntentPage.address, VisualIdManager.GetManager().GetString(VisualIdAssociations.ADDRESS_COLUMN_PRINT_LIST_ITEM_REPORT, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);
            // The not-for-construction stamp is a localized label like the captions above.
            this.AddTextReplacement(ControlIntentPage.notForContruction, Infrastructure.I18N.VisualIdManager.GetManager().GetString(
                      VisualIdAssociations.NOT_FOR_CONSTRUCTION, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo), true);

#pragma warning disable GUL005 // Improperly formatted user-facing string used in the UI Layer

            // The release text is a localized format whose argument is the application version
            // joined directly to the instance suffix.
            string releaseText = VisualIdManager.GetManager().GetString(VisualIdAssociations.DATE_RELEASE_TEXT, ReportUtilities.ReportCultureInfo, GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix());
            this.AddTextReplacement(ControlIntentPage.releaseText, releaseText, true);
#pragma warning restore  GUL005 // Improperly formatted user-facing string used in the UI Layer

            // The stored preference is cast straight to the enum. Any option other than
            // Print clears both page placeholders in the else branch.
            if ((DomainObjects.Preferences.PreferenceEnumerations.PrintPageNumberUserOptions)PreferenceManager.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions") == DomainObjects.Preferences.PreferenceEnumerations.PrintPageNumberUserOptions.Print)
            {
                // The page caption gets a leading bar separator before the localized word.
                this.AddTextReplacement(ControlIntentPage.pagePlaceHolder, string.Format("| {0}", VisualIdManager.GetManager().GetString(VisualIdAssociations.PAGE_COLUMN_FOR_SPECIFICATION, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo)), true);
                // Inside a report package only this page's own number is printed. A standalone
                // report instead fills a localized format with this page's number and pageCount,
                // which the breaker passes as a total that includes earlier pages.
                if (isPartOfReportPackage)
                {
                    this.AddTextReplacement(ControlIntentPage.pageInfo, this.PageNumber.ToString(), true);
                }
                else
                {
                    this.AddTextReplacement(ControlIntentPage.pageInfo, VisualIdManager.GetManager().GetString(VisualIdAssociations.NO_OF_PAGES_COLUMN_FOR_SPECIFICATION, ReportUtilities.ReportCultureInfo, this.PageNumber.ToString(), pageCount.ToString()), true);
                }
            }
            else
            {
                // Both placeholders are set to empty rather than skipped, so any earlier value and
                // the raw placeholder text are replaced.
                this.AddTextReplacement(ControlIntentPage.pagePlaceHolder, string.Empty, true);
                this.AddTextReplacement(ControlIntentPage.pageInfo, string.Empty, true);
            }
        }

        /// <summary>
        /// Gets the trimmed and upercase text.
        /// </summary>
        /// <param name="originalText">Text which needs to be trimmed or made upercase.</param>
        /// <returns>Trimmed and upper case string.</returns>
        private string GetTrimmedAndUperText(string originalText)
        {
            // Null and empty both become an empty string before trimming. Upper-casing here uses
            // the invariant culture, unlike the labels above, which use the report culture. The
            // same availableFileNameWidth limit applies to every project field, not only the file
            // name.
            return DSizeDrawingHelper.GetTrimmedText(
                string.IsNullOrEmpty(originalText) ? string.Empty : originalText.ToUpperInvariant(),
                ControlIntentPage.availableFileNameWidth);
        }
    }
}
