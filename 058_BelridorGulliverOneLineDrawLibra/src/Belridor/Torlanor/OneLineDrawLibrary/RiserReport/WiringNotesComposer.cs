/*
 * Stacks a wiring section top-down in one container: an underlined legend heading, one block for
 * each enabled legend type, an underlined notes heading, then one block for each enabled notes
 * type. The flags given at construction decide which block names the two selector methods return.
 * ComposeComponent walks those names and passes each to the language lookup, which appends the
 * reader culture name and retries with en-US when that fails. Each insertion returns the next
 * Point, one item height plus a fixed margin lower, so the Y coordinate only falls as content is
 * added.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Globalization;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
/// <summary>
/// Wiring Notes Composer
/// </summary>
public class WiringNotesComposer
{
    /// <summary>
    /// Catalog source used both when measuring a block and when building its reference, so both
    /// operations look in the same catalog.
    /// </summary>
    private const string CatalogKeySource = "ControlIntentSource";
    private const string WiringNotesBlock = "WiringNotes";
    private const double HeadingTextHeight = 0.15;
    private const double TextHeight = 0.084;
    /// <summary>
    /// Vertical gap added after every heading and after every inserted block.
    /// </summary>
    private const double MarginWithinSubComponents = 0.2;

    // Block names for wiring legend
    private const string QSLinkWiringLegendBlock = "WiringLegend QSLink";
    private const string ThermostatLinkWiringLegendBlock = "WiringLegend ThermostatLink";
    private const string OblaniaLinkWiringLegendBlock = "WiringLegend OblaniaNet";
    private const string PanelLinkWiringLegendBlock = "WiringLegend PanelLink";
    private const string CCXLinkWiringLegendBlock = "WiringLegend CCX";
    private const string GeneralWiringLegendBlock = "WiringLegend";

    // Block names for wiring notes
    private const string QSLinkWiringNotesBlock = "WiringNotes QSLink";
    private const string PanelLinkWiringNotesBlock = "WiringNotes PanelLink";
    private const string QuantumNetworkWiringNotesBlock = "WiringNotes QuantumNetwork";
    private const string ConceptDrawingWiringNotesBlock = "WiringNotes ConceptDrawing";
    private const string PlaceHolderLinkWiringNotesBlock = "WiringNotes PlaceHolderLink";
    /// <summary>
    /// Unlike the other notes blocks, this name has no "WiringNotes" prefix; the culture suffix is
    /// still appended to it like any other.
    /// </summary>
    private const string LEDCompatibilityNotesBlock = "Riser_LED_Note";
    private const string MyRoomPlusLinkWiringNotesBlock = "WiringNotes MyRoomPlusLink";
    private const string MyRoomPrimeLinkWiringNotesBlock = "WiringNotes MyRoomPrimeLink";
    private const string EcosystemLinkWiringNotesBlock = "WiringNotes EcosystemLink";
    private const string T_SeriesLinkWiringNotesBlock = "WiringNotes T_SeriesLink";
    private const string AthenaQSLinkWiringNotesBlock = "WiringNotes A_QSLink";
    private const string POEWiringNotesBlock = "WiringNotes EthernetLink";
    private const string CCXWiringNotesBlock = "WiringNotes CCXLink";
    private const string GuestRoomControlsProviderBlock = "GuestRoomControlsProvider";


    // Used as fallback culture name
    private const string Default_Culture_Name = "en-US";
    /// <summary>
    /// Flag set read by both block-name selectors on every ComposeComponent call; it is only
    /// assigned in the constructor.
    /// </summary>
    private WiringNotesTypes wiringNotesTypes;
    /// <summary>
    /// Drawing helper obtained once from the factory and used for all text drawing, measuring and
    /// block insertion in this class.
    /// </summary>
    private IDxfDraw dxfDrawUtility = DxfDrawFactory.GetInstance();

    /// <summary>
    /// Wiring Notes Composer
    /// </summary>
    /// <param name="wiringNotesTypes"></param>
    public WiringNotesComposer(WiringNotesTypes wiringNotesTypes)
    {
        this.wiringNotesTypes = wiringNotesTypes;
    }

    /// <summary>
    /// Composes the Dxf Wiring Notes Component
    /// </summary>
    /// <param name="model">Dxf Page Model</param>
    /// <returns>Dxf Wiring Notes Component</returns>
    public IDxfPageComponent ComposeComponent(IDxfPageModel model)
    {
        // Every heading and block below is inserted into this one container, which is what the
        // caller receives.
        IDxfPageComponent wiringNotesContainer = dxfDrawUtility.GetContainerDxfPageComponent(WiringNotesBlock, model, true);

        // Starts at the container origin (0,0); content grows downward as Y becomes more negative.
        Point insertionPoint = new Point();
        CultureInfo readerCulture = ReportUtilities.ReportCultureInfo;
        
        // Draw Wiring Legend Text
        string wiringLegend = GetUnderLinedText(VisualIdManager.GetManager().GetString(I18NStringKey.WIRING_LEGEND, readerCulture));
        
        // Insert Wiring Legend Text Heading
        this.dxfDrawUtility.DrawText(wiringLegend, wiringNotesContainer, insertionPoint, PageProperties.DefaultFont, HeadingTextHeight);
        // Moves down by the measured heading height and then by the margin, so the first legend
        // block starts below the heading. Example: if the heading measured 0.15 high, Y becomes
        // -0.15 - 0.2 = -0.35.
        insertionPoint.Y -= this.dxfDrawUtility.GetBoundsOfText(wiringLegend, PageProperties.DefaultFont, HeadingTextHeight).Height;
        insertionPoint.Y -= MarginWithinSubComponents;

        // Insert Wiring Legend elements based on component selection
        foreach (var blockNameInReposrt in GetBlockNamesForWiringLegend())
        {
            // Point is a value type, so the new position must be taken from the return value. Only
            // the key is used here; the placeholder lists stored as values are not read by this
            // loop.
            insertionPoint = this.InsertLanguageDependentComponentInContainer(wiringNotesContainer, model, blockNameInReposrt.Key, insertionPoint);
        }

        // Draw Wiring Notes Text
        string wiringNotes = GetUnderLinedText(VisualIdManager.GetManager().GetString(I18NStringKey.WIRING_NOTES, readerCulture));

        // Insert Wiring Notes Text Heading
        this.dxfDrawUtility.DrawText(wiringNotes, wiringNotesContainer, insertionPoint, PageProperties.DefaultFont, HeadingTextHeight);
        // The notes heading starts where the last legend block left off, so the notes always sit
        // below the whole legend.
        insertionPoint.Y -= this.dxfDrawUtility.GetBoundsOfText(wiringNotes, PageProperties.DefaultFont, HeadingTextHeight).Height;
        insertionPoint.Y -= MarginWithinSubComponents;

        // Insert Wiring Notes elements based on component selection
        foreach (var blockNameInReposrt in GetBlockNamesForWiringNotes())
        {
            // If no notes flags are set this loop does nothing, and only the notes heading follows
            // the legend.
            insertionPoint = this.InsertLanguageDependentComponentInContainer(wiringNotesContainer, model, blockNameInReposrt.Key, insertionPoint);
        }

        return wiringNotesContainer;
    }

    // Load and Insert block based on language culture
    private Point InsertLanguageDependentComponentInContainer(IDxfPageComponent componentContainer, IDxfPageModel model, string blockNameInReport, Point insertionPoint)
    {
        // Example: with reader culture fr-FR, "WiringLegend QSLink" becomes "WiringLegend
        // QSLink_fr-FR".
        string blockName = $"{blockNameInReport}_{ReportUtilities.ReportCultureInfo.Name}";

        try
        {
            insertionPoint = InsertComponentInContainer(componentContainer, model, blockName, blockNameInReport, insertionPoint);
        }

        // If the block for Reader Language culture is not found, fallback to en-US default
        catch (NullReferenceException)
        {
            // A NullReferenceException is taken to mean the culture-specific block is absent, so
            // the en-US name is tried once, and any exception from that second attempt reaches the
            // caller. When the reader culture is already en-US, the same name is simply tried
            // again.
            blockName = $"{blockNameInReport}_{Default_Culture_Name}";
            insertionPoint = InsertComponentInContainer(componentContainer, model, blockName, blockNameInReport, insertionPoint);
        }

        return insertionPoint;
    }

    // Load and Insert block in the report
    private Point InsertComponentInContainer(IDxfPageComponent componentContainer, IDxfPageModel model, string blockName, string blockNameInReport, Point insertionPoint)
    {
        // Height comes from the catalog block definition rather than from the placed reference,
        // and only that height is used to advance the position.
        Bounds bounds = dxfDrawUtility.GetBoundsOfDxfBlock(CatalogKeySource, blockName);

        IDxfPageComponent blockReference = dxfDrawUtility.GetDxfBlockReference(
            model,
            new ReportBlockInfo(blockName, CatalogKeySource),
            blockNameInReport, false, null);

        dxfDrawUtility.InsertComponentInComponent(blockReference, componentContainer, insertionPoint, null);

        // Example: starting from Y = -0.35, a block 1.0 high leaves the next item at -0.35 - 1.0 -
        // 0.2 = -1.55.
        insertionPoint.Y -= bounds.Height;
        insertionPoint.Y -= MarginWithinSubComponents;
        return insertionPoint;
    }

    // Wrap text inside {\L | }, which is prefix and suffix to make it underlined
    private string GetUnderLinedText(string text)
    {
        return "{\\L" + text + "}";
    }

    
    /// <summary>
    /// The general legend block is always added, so the legend is never empty. The QS legend block
    /// is added once if any of QSLink, MyRoomPlus or MyRoomPrime is set. Each name can be added at
    /// most once here, which matters because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<string, List<OneLineTextReplacementPlaceHolder>> GetBlockNamesForWiringLegend()
    {
        Dictionary<string, List<OneLineTextReplacementPlaceHolder>> blockNames = new Dictionary<string, List<OneLineTextReplacementPlaceHolder>>();


        // A single "{Link Text}" placeholder with empty replacement text, shared by the QS,
        // general and PanelLink legend entries.
        OneLineTextReplacementPlaceHolder linkText = new OneLineTextReplacementPlaceHolder(0, "{Link Text}", string.Empty);
        if (wiringNotesTypes.HasFlag(WiringNotesTypes.QSLink) ||
            wiringNotesTypes.HasFlag(WiringNotesTypes.MyRoomPlus) ||
            wiringNotesTypes.HasFlag(WiringNotesTypes.MyRoomPrime))
        {
            List<OneLineTextReplacementPlaceHolder> overrideTextReplacements = new List<OneLineTextReplacementPlaceHolder>{ linkText };
            blockNames.Add(QSLinkWiringLegendBlock, overrideTextReplacements);
        }

        blockNames.Add(GeneralWiringLegendBlock, new List<OneLineTextReplacementPlaceHolder> { linkText });

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.ThermostatLink))
        {
            blockNames.Add(ThermostatLinkWiringLegendBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.CCX))
        {
            blockNames.Add(CCXLinkWiringLegendBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.Oblania))
        {
            blockNames.Add(OblaniaLinkWiringLegendBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.PanelLink))
        {
            List<OneLineTextReplacementPlaceHolder> overrideTextReplacements = new List<OneLineTextReplacementPlaceHolder>{ linkText };
            blockNames.Add(PanelLinkWiringLegendBlock, overrideTextReplacements);
        }

        return blockNames;
    }

    /// <summary>
    /// Adds one notes block per set flag, each with an empty placeholder list. CCX and PanelLink
    /// contribute both a legend block and a notes block, while QSLink, MyRoomPlus and MyRoomPrime
    /// each add their own notes block on top of the shared QS legend block.
    /// </summary>
    private Dictionary<string, List<OneLineTextReplacementPlaceHolder>> GetBlockNamesForWiringNotes()
    {
        Dictionary<string, List<OneLineTextReplacementPlaceHolder>> blockNames = new Dictionary<string, List<OneLineTextReplacementPlaceHolder>>();

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.AthenaQS))
        {
            blockNames.Add(AthenaQSLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.CCX))
        {
            blockNames.Add(CCXWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.POE))
        {
            blockNames.Add(POEWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.QSLink))
        {
            blockNames.Add(QSLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.PanelLink))
        {
            blockNames.Add(PanelLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.QuantumNetwork))
        {
            blockNames.Add(QuantumNetworkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.MyRoomPrime))
        {
            blockNames.Add(MyRoomPrimeLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.MyRoomPlus))
        {
            blockNames.Add(MyRoomPlusLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.GuestRoomControlsProvider))
        {
            blockNames.Add(GuestRoomControlsProviderBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.EcosystemLoop))
        {
            blockNames.Add(EcosystemLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.T_SeriesLoop))
        {
            blockNames.Add(T_SeriesLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.PlaceHolderLinks))
        {
            blockNames.Add(PlaceHolderLinkWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.ConceptDrawing))
        {
            blockNames.Add(ConceptDrawingWiringNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        if (wiringNotesTypes.HasFlag(WiringNotesTypes.LEDCompatibilityNote))
        {
            blockNames.Add(LEDCompatibilityNotesBlock, new List<OneLineTextReplacementPlaceHolder>());
        }

        return blockNames;
    }
}//class ends
