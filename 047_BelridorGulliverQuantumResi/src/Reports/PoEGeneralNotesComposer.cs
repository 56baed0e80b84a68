/*
 * Builds the general-notes title block for PoE drawings as a DXF page component. ComposeComponent
 * fills four indexed text placeholders: the header from the arguments, a localized general-notes
 * title, three numbered note lines, and a wire-legend title. All localized text is uppercased in
 * the report culture. The placeholders are handed to DxfDrawFactory, which returns the "TitleBlock
 * GeneralNotes" block from the "PoEReport" catalog for the given page model.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DomainObjects = Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Stateless composer; every call reads its texts fresh from the resource manager and builds a
    /// new placeholder list.
    /// </summary>
    public class PoEGeneralNotesComposer
    {
        /// <summary>
        /// Catalog key source.
        /// </summary>
        private const string CatalogKeySource = "PoEReport";

        /// <summary>
        /// The title block for PoE AGL drawing.
        /// </summary>
        private const string TitleBlockGeneralNotes = "TitleBlock GeneralNotes";
        /// <summary>
        ///  The report header for poE GN
        /// </summary>
        private const string ReportHeader = "{POE}";
        /// <summary>
        /// General notes
        /// </summary>
        private const string GeneralNotes = "{GENERAL NOTES}";
        /// <summary>
        /// Wire Legend
        /// </summary>
        private const string WireLegend = "{LEGEND}";

        /// <summary>
        /// GeneralNotesPlaceHolder
        /// </summary>
        private const string GeneralNotesPlaceHolder = "{gn}";
        /// <summary>
        /// LeftMarginConstant
        /// </summary>
        private const string LeftMarginConstant = "    ";

        /// <summary>
        /// Method for composing the PoE AGL block.
        /// </summary>
        /// <param name="args">Dxf Note Arguments.</param>
        /// <returns>Composed component.</returns>
        public OneLineDrawLibrary.Interfaces.IDxfPageComponent ComposeComponent(DxfNoteArgs args)
        {

            // Get a handle to the draw factory
            var drawFactory = DxfDrawFactory.GetInstance();

            // build our list of placements
            var tbTemplatePlacements = new List<OneLineTextReplacementPlaceHolder>();


            // TB DRAWING TEXT
            // add the report header
            tbTemplatePlacements.Add(new OneLineTextReplacementPlaceHolder(0, ReportHeader, args.Header));
            // general notes
            tbTemplatePlacements.Add(new OneLineTextReplacementPlaceHolder(1, GeneralNotes,
                VisualIdManager.GetManager().GetString(I18NStringKey.GTXT_ReportWatermark_GeneralNotes,
                                        DomainObjects.Reports.ReportUtilities.ReportCultureInfo).ToUpper(DomainObjects.Reports.ReportUtilities.ReportCultureInfo)
                ));
            // The three note lines are gathered into one string that replaces the single "{gn}"
            // placeholder.
            StringBuilder text = new StringBuilder();
            // Each line is a number, a dot, four spaces, then the note uppercased with the report
            // culture, for example "1.    " followed by the note text. Casing follows the report
            // culture's rules, not the current culture's.
            text.AppendLine($"1.{LeftMarginConstant}{VisualIdManager.GetManager().GetString(I18NStringKey.GTXT_PoEGNLine1, DomainObjects.Reports.ReportUtilities.ReportCultureInfo).ToUpper(DomainObjects.Reports.ReportUtilities.ReportCultureInfo)}");
            // The extra newline after each AppendLine leaves a blank line between notes. The third
            // line ends with a single newline and no blank line.
            text.Append(Environment.NewLine);
            text.AppendLine($"2.{LeftMarginConstant}{VisualIdManager.GetManager().GetString(I18NStringKey.GTXT_PoEGNLine2, DomainObjects.Reports.ReportUtilities.ReportCultureInfo).ToUpper(DomainObjects.Reports.ReportUtilities.ReportCultureInfo)}");
            text.Append(Environment.NewLine);
            text.AppendLine($"3.{LeftMarginConstant}{VisualIdManager.GetManager().GetString(I18NStringKey.GTXT_PoEGNLine3, DomainObjects.Reports.ReportUtilities.ReportCultureInfo).ToUpper(DomainObjects.Reports.ReportUtilities.ReportCultureInfo)}");


            // Placeholder indices run 0 to 3 in the order the texts are added. Index 2 carries the
            // whole numbered block.
            tbTemplatePlacements.Add(new OneLineTextReplacementPlaceHolder(2, GeneralNotesPlaceHolder, text.ToString()));
            // wirelegend
            tbTemplatePlacements.Add(new OneLineTextReplacementPlaceHolder(3, WireLegend,
                VisualIdManager.GetManager().GetString(I18NStringKey.GTXT_WireLegend,
                            DomainObjects.Reports.ReportUtilities.ReportCultureInfo).ToUpper(DomainObjects.Reports.ReportUtilities.ReportCultureInfo)));

            // The block is looked up by catalog source and block name. The placeholder texts are
            // applied to it for args.PageModel.
            return drawFactory.GetDxfBlock(CatalogKeySource,
                                           TitleBlockGeneralNotes,
                                           args.PageModel,
                                           tbTemplatePlacements);
        }
    }
}
