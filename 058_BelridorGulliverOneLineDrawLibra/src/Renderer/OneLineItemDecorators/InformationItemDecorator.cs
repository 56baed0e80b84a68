/*
 * Positions one information item on a drawing page and fills that item's text placeholders with
 * localized, upper-cased wording. FillInsertionPointOfOneLineItem takes the bottom-left corner of
 * the item's cell. On D-size pages it shifts that corner by an amount that depends on the item
 * type; on other page sizes it moves most item types to one fixed point.
 * FillTextReplacementContext reads the current project and the licensing flags and registers one
 * replacement per placeholder through AddTextReplacement. Optional sections get empty text when
 * their feature is absent, and a D-size page forces the first four wiring-note sections on. The
 * two methods share only PageSizeType and OneLineItemType from the base decorator, so they can be
 * called in either order.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Decorator class for Information Item
    /// </summary>
    public class InformationItemDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Constructor which calls the base constructor
        /// </summary>
        /// <param name="objToDecorate"></param>
        /// <param name="pageSizeType"></param>
        public InformationItemDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
            : base(objToDecorate, pageSizeType)
        {
        }

        /// <summary>
        /// function to calculate the start point of the cell based on pages
        /// </summary>
        /// <param name="bottmLeftCornerOfCell"></param>
        /// <param name="pageNumber"></param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // System.Windows.Point is a struct, so tempPoint is a copy. Adjusting it never changes
            // the caller's point; the result reaches the decorator only through the InsertionPoint
            // assignment at the end.
            Point tempPoint = bottmLeftCornerOfCell;
            // D-size pages keep the position relative to the cell and nudge it. Every other page
            // size either leaves the cell corner as it is or replaces it outright with a fixed
            // page position.
            switch (PageSizeType)
            {
                case PageSizeType.D:
                    // Offsets are subtracted from Y and added to X, so on D-size pages these items
                    // move down and to the right of the cell corner by fixed amounts.
                    switch (OneLineItemType)
                    {
                        // Both types move down by half a unit. For example, a corner at (2, 10)
                        // becomes (2, 9.5).
                        case OneLineItemType.OCER:
                        case OneLineItemType.OCNR:
                            tempPoint.Y -= 0.5;
                            break;
                        // These three types move down by a smaller step. For example, a corner at
                        // (2, 10) becomes (2, 9.8).
                        case OneLineItemType.MCER:
                        case OneLineItemType.MCNR:
                        case OneLineItemType.PIRNR:
                            tempPoint.Y -= 0.2;
                            break;
                        // The downward offset comes from the note-to-contractor D-size constant,
                        // not from a literal as in the cases above.
                        case OneLineItemType.NTC:
                            tempPoint.Y -= OneLineDrawingConstants.NoteToContractorDSizeInsertionPoint.Y;
                            break;
                        // These two types use the same downward offset as NTC and also shift 0.1
                        // to the right. For example, (2, 10) becomes (2.1, 10 minus that
                        // constant's Y).
                        case OneLineItemType.MLL:
                        case OneLineItemType.IS:
                            tempPoint.Y -= OneLineDrawingConstants.NoteToContractorDSizeInsertionPoint.Y;
                            tempPoint.X += 0.1;
                            break;
                        // The horizontal shift is taken from the X of one constant and the
                        // vertical drop from a separate scalar factor, so the two directions can
                        // be tuned on their own.
                        case OneLineItemType.WG:
                            tempPoint.X += OneLineDrawingConstants.WireGaugeDSizeHorizontalInsertionFactor.X;
                            tempPoint.Y -= OneLineDrawingConstants.WireGaugeDSizeInsertionFactor;
                            break;
                        // Any other type on a D-size page, WL among them, is placed exactly at the
                        // cell corner.
                        default:
                            break;
                    }
                    break;
                default:
                    // On non-D pages the listed types ignore the cell corner completely and all
                    // share one fixed insertion point. IS, OCNR and any unlisted type fall to the
                    // default and keep the cell corner unchanged.
                    switch (OneLineItemType)
                    {
                        case OneLineItemType.NTC:
                        case OneLineItemType.OCER:
                        case OneLineItemType.MCER:
                        case OneLineItemType.MCNR:
                        case OneLineItemType.PIRNR:
                        case OneLineItemType.MLL:
                        case OneLineItemType.WL:
                        case OneLineItemType.WG:
                            tempPoint = OneLineDrawingConstants.InformationItemInsertionPoint;
                            break;
                        default:
                            break;
                    }
                    break;
            }
            // InsertionPoint and PageNumber are set on every path. Page number is taken as given,
            // whatever the page size or item type.
            InsertionPoint = tempPoint;
            PageNumber = pageNumber;
        }

        /// <summary>
        /// function to fill replacement text
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // The project is fetched once and read for root-area links, country, phase and the LED
            // load flag in the sections below.
            Project project = Project.Fetch();

            #region Notes on Wiring

            // The wiring-notes caption is registered whatever the project contains. The trailing
            // newline separates it from the first optional heading.
            AddTextReplacement("{Notes on Wiring}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteOnWiringReportCaption, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);

            // Section 1 appears when the project has a control link, when its root area has any
            // UCV link, or on any D-size page. The same D-size test in sections 2 to 4 means a
            // D-size sheet always prints all four of those sections.
            if (QuantumLicenseManager.Instance.IsProjectContainsQSControlLink || project.GetRootAreaParent().GetLinks(Gulliver.InfoObjects.ModelInfo.LinkType.UCV).Any() || PageSizeType == PageSizeType.D)
            {
                AddTextReplacement("{H1}", VisualIdManager.GetManager().GetString(I18NStringKey.HighText, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
                // The body has two lines. The first is the low-voltage text. The second depends on
                // the project's country: if its Id is in the EN-standards list, the CurrentBelow
                // string is used, otherwise VoltageBelow. The double newline at the end leaves a
                // blank line before the next heading.
                AddTextReplacement("{T1}", VisualIdManager.GetManager().GetString(I18NStringKey.LowVoltage, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine + VisualIdManager.GetManager().GetString((LocationCountryWithENStandardsHelper.Instance.CountryListForENStandards.Contains(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id) ? I18NStringKey.CurrentBelow :
                    I18NStringKey.VoltageBelow), ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine + System.Environment.NewLine);
            }
            else
            {
                // When the section does not apply, both the heading and body placeholders are
                // still registered, but with empty text rather than being skipped.
                AddTextReplacement("{H1}", string.Empty);
                AddTextReplacement("{T1}", string.Empty);
            }

            // Section 2 depends only on the power-panel link flag or a D-size page; project links
            // are not consulted here.
            if (QuantumLicenseManager.Instance.IsProjectContainsPowerPanelLink || PageSizeType == PageSizeType.D)
            {
                AddTextReplacement("{H2}", VisualIdManager.GetManager().GetString(I18NStringKey.HighPowerText, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
                AddTextReplacement("{T2}", VisualIdManager.GetManager().GetString(I18NStringKey.LowPowerText, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine + System.Environment.NewLine);
            }
            else
            {
                AddTextReplacement("{H2}", string.Empty);
                AddTextReplacement("{T2}", string.Empty);
            }

            // Section 3 is shown when at least one eco loop is counted, or on a D-size page. This
            // branch is also the only place the wire gauge and loop-length table placeholders
            // receive text.
            if (QuantumLicenseManager.Instance.EcoLoopsCount > 0 || PageSizeType == PageSizeType.D)
            {

                AddTextReplacement("{H3}", VisualIdManager.GetManager().GetString(I18NStringKey.EcoText, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
                AddTextReplacement("{T3}", VisualIdManager.GetManager().GetString(I18NStringKey.LowVoltageSpecifiedByBelridor, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine + System.Environment.NewLine);

                // The table has a gauge heading, a maximum-loop-length heading and four rows each
                // of gauge and length, fetched in parallel pairs from WireGauge1–4 and
                // MaxLoopLength1–4. In the else branch these ten placeholders get no replacement
                // at all, not even empty text.
                AddTextReplacement("{Wire Gauge}", VisualIdManager.GetManager().GetString(I18NStringKey.WireGaugeText, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{Max Loop Length}", VisualIdManager.GetManager().GetString(I18NStringKey.MaxLoopLength, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{WG1}", VisualIdManager.GetManager().GetString(I18NStringKey.WireGauge1, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{WG2}", VisualIdManager.GetManager().GetString(I18NStringKey.WireGauge2, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{WG3}", VisualIdManager.GetManager().GetString(I18NStringKey.WireGauge3, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{WG4}", VisualIdManager.GetManager().GetString(I18NStringKey.WireGauge4, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{MLL1}", VisualIdManager.GetManager().GetString(I18NStringKey.MaxLoopLength1, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{MLL2}", VisualIdManager.GetManager().GetString(I18NStringKey.MaxLoopLength2, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{MLL3}", VisualIdManager.GetManager().GetString(I18NStringKey.MaxLoopLength3, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{MLL4}", VisualIdManager.GetManager().GetString(I18NStringKey.MaxLoopLength4, ReportUtilities.ReportCultureInfo).ToUpper());
            }
            else
            {
                // Only the section heading and body are blanked here; the table placeholders
                // registered above stay unregistered on this path.
                AddTextReplacement("{H3}", string.Empty);
                AddTextReplacement("{T3}", string.Empty);
            }

            // Section 4 follows the same pattern as section 3, keyed on a non-zero T-series loop
            // count or a D-size page.
            if (QuantumLicenseManager.Instance.TSeriesLoopsCount > 0 || PageSizeType == PageSizeType.D)
            {

                AddTextReplacement("{H4}", VisualIdManager.GetManager().GetString(I18NStringKey.TSeries, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
                AddTextReplacement("{T4}", VisualIdManager.GetManager().GetString(I18NStringKey.TSeriesTextForDriversLuminaires, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine + System.Environment.NewLine);
            }
            else
            {
                AddTextReplacement("{H4}", string.Empty);
                AddTextReplacement("{T4}", string.Empty);
            }

            // Sections 5 and 6 are not forced on by D-size pages; they depend only on their own
            // project condition. Their bodies end with a single newline, unlike the double newline
            // used for sections 1 to 4.
            if (QuantumLicenseManager.Instance.IsProjectContainsLEDZeroToTenElecOffLoad)
            {
                AddTextReplacement("{H5}", VisualIdManager.GetManager().GetString(I18NStringKey.DALIAllowedInPS1, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
                AddTextReplacement("{T5}", VisualIdManager.GetManager().GetString(I18NStringKey.DALILoadLenght, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
            }
            else
            {
                AddTextReplacement("{H5}", string.Empty);
                AddTextReplacement("{T5}", string.Empty);
            }

            // Section 6 is decided by a project-wide helper query, not by the licensing flags used
            // for the other sections.
            if (OneLineUtils.IsProjectContainsLUTELILegacyPanelConnection())
            {
                AddTextReplacement("{H6}", VisualIdManager.GetManager().GetString(I18NStringKey.ELVSwitchPanels, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
                AddTextReplacement("{T6}", VisualIdManager.GetManager().GetString(I18NStringKey.ELVSwitchPanelsText, ReportUtilities.ReportCultureInfo).ToUpper() + System.Environment.NewLine);
            }
            else
            {
                AddTextReplacement("{H6}", string.Empty);
                AddTextReplacement("{T6}", string.Empty);
            }

            // The note to contractor has three outcomes. In submittal phase with a QS link, the
            // full section-L notes are used. Otherwise, if there is a non-eco or non-DALI LED
            // load, a short LED note is used. Otherwise none of the note-to-contractor
            // placeholders are registered.
            if (project.ProjectPhase == ProjectPhaseType.Submittal && QuantumLicenseManager.Instance.IsProjectContainsQSLink)
            {
                AddTextReplacement("{Note to Contractor}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorReportCaption, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{SL1}", VisualIdManager.GetManager().GetString(I18NStringKey.SectionLNotes, ReportUtilities.ReportCultureInfo).ToUpper());
                // In this branch {NC Para2} always gets the text for systems without a Q
                // processor. The processor-specific text goes into separate placeholder families
                // below.
                AddTextReplacement("{NC Para2}", VisualIdManager.GetManager().GetString(I18NStringKey.NotesToContractorWithoutQSystem, ReportUtilities.ReportCultureInfo).ToUpper());

                // The two processor blocks are independent, so a project with both processors
                // fills both families. Neither block has an else branch, so the placeholders of an
                // absent processor stay unregistered.
                if (QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor)
                {
                    AddTextReplacement("{QSystem}", VisualIdManager.GetManager().GetString(I18NStringKey.QSystem, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QSL2}", VisualIdManager.GetManager().GetString(I18NStringKey.SectionLQSNotes, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QNC Para1}", VisualIdManager.GetManager().GetString(I18NStringKey.NotesToContractorForQSystem, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QNC H1}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorHeading, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QNC P1}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph1, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QNC P2}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph2, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QNC P3}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph3, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{QNC P4}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph4, ReportUtilities.ReportCultureInfo).ToUpper());
                }
                // This block reuses the heading and paragraph 1 and 2 keys from the block above.
                // It uses its own keys for the system name, the first paragraph and paragraphs 3
                // and 4.
                if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
                {
                    AddTextReplacement("{ASystem}", VisualIdManager.GetManager().GetString(I18NStringKey.ATHenaSystem_FrenchTranslation, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{ANC Para1}", VisualIdManager.GetManager().GetString(I18NStringKey.ATHNotesToContractor_FrenchTranslation, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{ANC H1}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorHeading, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{ANC P1}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph1, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{ANC P2}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph2, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{ANC P3}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph3_FrenchTranslation, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{ANC P4}", VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorParagraph4_FrenchTranslation, ReportUtilities.ReportCultureInfo).ToUpper());
                }
                // With the LED load, notes 4 and 5 fill paragraphs 3 and 4. Without it, note 5
                // moves up into paragraph 3 and paragraph 4 is blanked, so there is no empty
                // paragraph between them.
                if (project.HasNonEcoOrNonDaliLEDLoad)
                {
                    AddTextReplacement("{NC Para3}", VisualIdManager.GetManager().GetString(I18NStringKey.SectionLNotes4, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{NC Para4}", VisualIdManager.GetManager().GetString(I18NStringKey.SectionLNotes5, ReportUtilities.ReportCultureInfo).ToUpper());
                }
                else
                {
                    AddTextReplacement("{NC Para3}", VisualIdManager.GetManager().GetString(I18NStringKey.SectionLNotes5, ReportUtilities.ReportCultureInfo).ToUpper());
                    AddTextReplacement("{NC Para4}", string.Empty);
                }
            }
            else if (project.HasNonEcoOrNonDaliLEDLoad)
            {
                // The LED-only note fills the caption and {NC Para1} and blanks every other NC
                // placeholder. {SL1} and the processor families are not registered on this path.
                AddTextReplacement("{Note to Contractor}", VisualIdManager.GetManager().GetString(I18NStringKey.LEDNoteOnWiring, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{NC Para1}", VisualIdManager.GetManager().GetString(I18NStringKey.SectionLNotes4, ReportUtilities.ReportCultureInfo).ToUpper());
                AddTextReplacement("{NC H1}", string.Empty);
                AddTextReplacement("{NC P1}", string.Empty);
                AddTextReplacement("{NC P2}", string.Empty);
                AddTextReplacement("{NC P3}", string.Empty);
                AddTextReplacement("{NC P4}", string.Empty);
                AddTextReplacement("{NC Para2}", string.Empty);
                AddTextReplacement("{NC Para3}", string.Empty);
                AddTextReplacement("{NC Para4}", string.Empty);
            }
            #endregion

            // Everything from here to the end is registered unconditionally for glossary, device
            // and legend items. Each string is looked up in the report culture and upper-cased,
            // apart from the exception at {WL24}.
            AddTextReplacement("{PR Notes}", VisualIdManager.GetManager().GetString(I18NStringKey.PanelReportTitle, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Devices PS}", VisualIdManager.GetManager().GetString(I18NStringKey.DevicesPSPOE, ReportUtilities.ReportCultureInfo).ToUpper());
            // {PS} and {PS3} further down both resolve to the same PowerSupplyText string.
            AddTextReplacement("{PS}", VisualIdManager.GetManager().GetString(I18NStringKey.PowerSupplyText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Plug}", VisualIdManager.GetManager().GetString(I18NStringKey.Plug, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{JBox}", VisualIdManager.GetManager().GetString(I18NStringKey.JBox, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN1}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN1, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN2}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN2, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN3}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN3, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN4}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN4, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN5}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN5, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN6}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN6, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESN7}", VisualIdManager.GetManager().GetString(I18NStringKey.ESN7, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{MQSES}", VisualIdManager.GetManager().GetString(I18NStringKey.MQSES, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{MQSEA}", VisualIdManager.GetManager().GetString(I18NStringKey.MQSEA, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESND}", VisualIdManager.GetManager().GetString(I18NStringKey.ESND, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESNE}", VisualIdManager.GetManager().GetString(I18NStringKey.ESNE, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSMG}", VisualIdManager.GetManager().GetString(I18NStringKey.QSMG, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LQSE}", VisualIdManager.GetManager().GetString(I18NStringKey.LQSE, ReportUtilities.ReportCultureInfo).ToUpper());
            // {QSG} is registered again further down with the Glossary string; the effect of
            // registering a key twice is determined by AddTextReplacement.
            AddTextReplacement("{QSG}", VisualIdManager.GetManager().GetString(I18NStringKey.QSG, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QST}", VisualIdManager.GetManager().GetString(I18NStringKey.QST, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QP2}", VisualIdManager.GetManager().GetString(I18NStringKey.QP2, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QP3}", VisualIdManager.GetManager().GetString(I18NStringKey.QP3, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Keypad}", VisualIdManager.GetManager().GetString(I18NStringKey.KeypadText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSW}", VisualIdManager.GetManager().GetString(I18NStringKey.QSW, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSS}", VisualIdManager.GetManager().GetString(I18NStringKey.QSS, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{GTS}", VisualIdManager.GetManager().GetString(I18NStringKey.GTS, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSIR}", VisualIdManager.GetManager().GetString(I18NStringKey.QSIR, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WICI}", VisualIdManager.GetManager().GetString(I18NStringKey.WICI, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{NWK}", VisualIdManager.GetManager().GetString(I18NStringKey.NWK, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{DMX}", VisualIdManager.GetManager().GetString(I18NStringKey.DMX, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESNI}", VisualIdManager.GetManager().GetString(I18NStringKey.ESNI, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSCCI}", VisualIdManager.GetManager().GetString(I18NStringKey.QSCCI, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{PRT}", VisualIdManager.GetManager().GetString(I18NStringKey.PSTimer, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{GCU}", VisualIdManager.GetManager().GetString(I18NStringKey.GCU, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LDS}", VisualIdManager.GetManager().GetString(I18NStringKey.LightDimmerSwitch, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LIR}", VisualIdManager.GetManager().GetString(I18NStringKey.LIR, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Pico}", VisualIdManager.GetManager().GetString(I18NStringKey.Pico, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{CCBRL}", VisualIdManager.GetManager().GetString(I18NStringKey.CCBRL, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LOS}", VisualIdManager.GetManager().GetString(I18NStringKey.LOS, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{HighBay}", VisualIdManager.GetManager().GetString(I18NStringKey.HighBay, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Devices PD}", VisualIdManager.GetManager().GetString(I18NStringKey.DevicesPdOneLineTitle, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Sensor}", VisualIdManager.GetManager().GetString(I18NStringKey.SensorText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{each}", VisualIdManager.GetManager().GetString(I18NStringKey.EachText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{link}", VisualIdManager.GetManager().GetString(I18NStringKey.Link, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{links}", VisualIdManager.GetManager().GetString(I18NStringKey.LinkS, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{D8}", VisualIdManager.GetManager().GetString(I18NStringKey.D8, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Devices}", VisualIdManager.GetManager().GetString(I18NStringKey.DEVICES, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LPS}", VisualIdManager.GetManager().GetString(I18NStringKey.LPS, ReportUtilities.ReportCultureInfo).ToUpper());
            // The placeholder key here includes the parentheses as part of its text.
            AddTextReplacement("{(PDU)}", VisualIdManager.GetManager().GetString(I18NStringKey.PDU, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSG}", VisualIdManager.GetManager().GetString(I18NStringKey.Glossary, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LESN1}", VisualIdManager.GetManager().GetString(I18NStringKey.LESN_1, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LESN2}", VisualIdManager.GetManager().GetString(I18NStringKey.LESN_2, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LESN3}", VisualIdManager.GetManager().GetString(I18NStringKey.LESN_3, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LESN4}", VisualIdManager.GetManager().GetString(I18NStringKey.LESN_4, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LESN5}", VisualIdManager.GetManager().GetString(I18NStringKey.LESN_5, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{LESN6}", VisualIdManager.GetManager().GetString(I18NStringKey.LESN_6, ReportUtilities.ReportCultureInfo).ToUpper());
            // These are registered in the order PS1, PS3, PS2. Each key is independent, so the
            // order does not change what any placeholder receives.
            AddTextReplacement("{PS1}", VisualIdManager.GetManager().GetString(I18NStringKey.PowerSupply, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{PS3}", VisualIdManager.GetManager().GetString(I18NStringKey.PowerSupplyText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{PS2}", VisualIdManager.GetManager().GetString(I18NStringKey.PowerSupplyS, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Hub1}", VisualIdManager.GetManager().GetString(I18NStringKey.Hub, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{Hub Text}", VisualIdManager.GetManager().GetString(I18NStringKey.HubText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{PD}", VisualIdManager.GetManager().GetString(I18NStringKey.PowerDistancing, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ST}", VisualIdManager.GetManager().GetString(I18NStringKey.ShortText, ReportUtilities.ReportCultureInfo).ToUpper());
            // The {QSM1}–{QSM8} placeholders map onto the QSM2_n strings with the same number,
            // except {QSM4}.
            AddTextReplacement("{QSM1}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_1, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM2}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_2, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM3}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_3, ReportUtilities.ReportCultureInfo).ToUpper());
            // {QSM4} takes the Relay string instead of a QSM2_4 entry.
            AddTextReplacement("{QSM4}", VisualIdManager.GetManager().GetString(I18NStringKey.Relay, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM5}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_5, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM6}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_6, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM7}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_7, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM8}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2_8, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{IO1}", VisualIdManager.GetManager().GetString(I18NStringKey.IO1, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{IO2}", VisualIdManager.GetManager().GetString(I18NStringKey.IO2, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{IO3}", VisualIdManager.GetManager().GetString(I18NStringKey.IO3, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{ESNIO}", VisualIdManager.GetManager().GetString(I18NStringKey.ESNIO, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{QSM2 Text}", VisualIdManager.GetManager().GetString(I18NStringKey.QSM2Text, ReportUtilities.ReportCultureInfo).ToUpper());
            // Wire legend entries {WL1}–{WL25} and {WL28} mostly map to WL_n strings with the same
            // number; the exceptions are noted where they occur.
            AddTextReplacement("{WL1}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_1, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL2}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_2, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL3}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_3, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL4}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_4, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL5}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_5, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL6}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_6, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL7}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_7, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL8}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_8, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL9}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_9, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL10}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_10, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL11}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_11, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL12}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_12, ReportUtilities.ReportCultureInfo).ToUpper());
            // {WL13} reuses EcoText, the same string used for the section 3 heading, and {WL14}
            // repeats the WL_1 text used for {WL1}.
            AddTextReplacement("{WL13}", VisualIdManager.GetManager().GetString(I18NStringKey.EcoText, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL14}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_1, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL15}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_15, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL16}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_16, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL17}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_17, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL18}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_18, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL19}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_19, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL20}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_20, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL21}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_21, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL22}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_22, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL23}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_23, ReportUtilities.ReportCultureInfo).ToUpper());
            // {WL24} joins two strings with no separator and is the only replacement in this
            // method that is not upper-cased, so it keeps the casing of the localized resources.
            AddTextReplacement("{WL24}", VisualIdManager.GetManager().GetString(I18NStringKey.WL_24, ReportUtilities.ReportCultureInfo) + VisualIdManager.GetManager().GetString(I18NStringKey.WL_24_TwentyFour, ReportUtilities.ReportCultureInfo));
            // The legend numbering jumps from 25 to 28; no {WL26} or {WL27} placeholder is
            // registered by this method.
            AddTextReplacement("{WL25}", VisualIdManager.GetManager().GetString(I18NStringKey.WireLegend25, ReportUtilities.ReportCultureInfo).ToUpper());
            AddTextReplacement("{WL28}", VisualIdManager.GetManager().GetString(I18NStringKey.WireLegend28, ReportUtilities.ReportCultureInfo).ToUpper());
            // The legend heading is registered last, but because each replacement is keyed, the
            // position of this call has no effect on the result.
            AddTextReplacement("{Wire Legend}", VisualIdManager.GetManager().GetString(I18NStringKey.WireLegendText, ReportUtilities.ReportCultureInfo).ToUpper());
        }
    }
}
