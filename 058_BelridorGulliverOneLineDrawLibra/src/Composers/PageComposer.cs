/*
 * Builds one drawing page model by choosing a title block from the product type, the user's
 * channels and the page size, then adding warning blocks, the composed devices, the connection
 * lines with their page references and wire legends, and finally the dashed area and device-group
 * boxes. ComposePage runs this sequence in a fixed order. Device blocks come from
 * ComponentComposer through InsertComponentInPage. Every connection goes through DrawConnection,
 * which turns its reference type and wire legend into named block insertions before drawing its
 * polyline. Two thread-static collections are reset whenever page 0 is composed, an instance
 * dictionary stops a reference block being inserted twice at one point, and the cancellation token
 * is checked between phases.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// An instance keeps its cancellation token and its record of inserted reference blocks across
    /// every page it composes. The device-to-page mapping and the placed-device list are shared by
    /// every instance running on the same thread.
    /// </summary>
    [BelridorLogging]
    internal class PageComposer : IPageComposer
    {
        private const string ImportBlockLayer = "Belridor";
        /// <summary>
        /// Names of blocks looked up in the block source passed to InsertBlock ("Source" throughout
        /// this class); each must match a block name in that source exactly. DrawConnection picks
        /// among them by the connection's reference type and wire legend type.
        /// </summary>
        private const string QSLinkBlock = "WireType QS Link 3#18";
        private const string PoweredQSLinkBlock = "WireType QS Link 4#18";
        private const string EcoSystemDiamondBlock = "WireTypeBlock EcoSys";
        private const string DaliDiamondBlock = "WireTypeBlock num7";
        private const string EthernetNetworkHubReferenceRight = "Ethernet Network Hub Reference Right";
        private const string LoadToNextPageImportBlock = "LoadTypeBlock ToPage";
        private const string SensorToNextPageImportBlock = "SensorBlock topage";
        private const string SensorToNextPageImportBlockMultiLine = "SensorBlock ToPage MultiLine";
        private const string ArrowFromPrevPage = "Arrow FromPage";
        private const string ArrowFromPrevPageImportBlock = "ArrowFromPageUp";
        private const string ArrowFromPageUpLSize = "ArrowFromPageUpLSize";
        private const string ArrowFromPageUpLSizePowered = "ArrowFromPageUpLSizePowered";
        private const string ArrowBlock = "ArrowBlock";
        private const string ArrowFromPrevPageWithTextAtBottom = "Arrow FromPage with text at bottom";
        private const string QSLinkToNextPage = "Arrow ToPage";
        private const string QSLinkToNextPageImportBlock = "ArrowToPageUp";
        private const string TriacLoadToNextPageImportBlock = "WireTypeBlock 2-12awg";
        private const string PowerPanelDescription = "PowerPanelDescription";
        private const string WirelessSensorOffPage = "TextBlock Wireless Sensor off page";
        private const string LoadTypetextblock = "LoadType Text Block";
        private const string TwoLineTextBlock = "Two line small text block";
        private const string ReferenceNumberBlock = "Reference Number";
        private const string TLinkReferenceBlock = "TTap_Horizontal";
        private const string LoopNumber = "Loop Number";
        private const string LoopNumberVertical = "Loop Num Vertical";
        private const string SourceInformationBlock = "TextBlock Wireless Sensor on page";
        private const string WiredLegendDumbbellBlock = "2#18";
        private const string WireTypeBlockEcoSystem = "WireTypeBlock EcoSys";
        private const string PoweredWiredLegend = "WireTypeBlock GRXcbl346 3#18";
        private const string TextToReplace = "{Text}";
        private const string TextBlockSingleLine = "TextBlock Single line";
        private const string TextBlockOneLine = "One Line Text Block";
        private const string TextBlock = "TextBlock";
        private const string SensorInputNumberBLock = "Sensor Input Number";
        private const string TTapLegend = "TTapLegend";
        private const string TTapLegendLeft = "TTapLegendLeft";
        private const string WithPower = "WithPower";
        private const string TTapLegendWithPower = "TTap Legend with power";
        private const string PalladiomIntSingleGangTTap = "PdmTTapLegendLeft1";
        private const string BallastLoadToNextPage = "Ballast Load Next Page";
        /// <summary>
        /// Offsets in drawing units, added to or subtracted from connection points to place
        /// reference text, numbers and info blocks beside a line end; for example
        /// ToPageInfoInsertionXFactor puts to-page text 0.05 to the right of the end point.
        /// </summary>
        private const double ProcessorInsertionPointFactorX = 0.4;
        private const double ProcessorInsertionPointFactorY = 0.45;
        private const double ReferenceInsertionPointXFactor = 0.2;
        private const double PageInfoInsertionXFactor = 0.4;
        private const double ToPageInfoInsertionXFactor = 0.05;
        private const double DeviceAwareBlockHorizontalOffset = 0.8;
        private const double DeviceAwareBlockWithRFHorizontalOffset = 0.98;
        private const double DeviceAwareBlockVerticalOffsetForCSD = 0.1;
        private const double DeviceAwareBlockVerticalOffset = 0.06;
        private const double PageInfoInsertionYFactor = 0.25;
        /// <summary>
        /// Cast to I18NStringKey to look up the localised text for the spare-loop diamond drawn on
        /// EcosystemCableLoad connections.
        /// </summary>
        private const int SpareEcosystemLoop = 23670;
        private const int PreventiveMainentanceVisit = 2253;
        private const int FirstColumnIndex = 0;
        private const int FirstRowIndex = 0;
        private const uint softwareMaintenanceModelInfoId = 2638u;
        /// <summary>
        /// Extra rightward shift of the T-tap legend for a single-gang Architrave control station:
        /// 0.135 when its keypad is dual-column and 0.1 otherwise, as chosen in
        /// GetHorizontalFactorForIntPalladiom.
        /// </summary>
        private const double PalladiomIntHorizontalOffset = 0.135;
        private const double PalladiomHorizontalOffset = 0.1;
        /// <summary>
        /// Set once by the constructor and polled between phases and once per section or grid cell,
        /// so a cancelled run stops with an OperationCanceledException instead of returning a
        /// model.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Maps a reference block name to every point where DrawConnection has inserted it. The
        /// dictionary lives as long as the instance, so one block name at one exact point is drawn
        /// only once across all pages this instance composes. The Point lists held as values are
        /// ordinary lists.
        /// </summary>
        private ConcurrentDictionary<string, List<Point>> addedBlocks = new ConcurrentDictionary<string, List<Point>>();

        //The sensors are internally connect with multiple Qsm. So, soting those sensors in device to page mapping with specific page number can cause cable label issues.
        //Hence thread static variable(Unique for each threads for DoC) added to handle the same.
        [ThreadStatic]
        private static IDictionary<uint, int> deviceToPageMapping;

        /// <summary>
        /// Like the mapping above, this list belongs to the current thread and is emptied when page
        /// 0 is composed. The property below creates it on first use because a [ThreadStatic] field
        /// starts out null on every thread.
        /// </summary>
        [ThreadStatic]
        private static IList<IOneLineItem> placedDevices;

        /// <summary>
        /// Only stores the token; addedBlocks starts empty for each new instance, so block
        /// de-duplication begins fresh with every composer.
        /// </summary>
        internal PageComposer(CancellationToken token)
        {
            cancellationToken = token;
        }

        /// <summary>
        /// The passed pageNumber, not page.PageNumber, decides when per-thread state is reset;
        /// page.PageNumber only goes to the title block. Steps run in order: title block model,
        /// page-0 reset and third-party warning, unpowered-device warning, not-for-construction
        /// stamp, devices, connections, area boxes, then device-group containers.
        /// </summary>
        public IDxfPageModel ComposePage(IPage page, PageSizeType pageSizeType, bool addMultipleModels,
            int pageNumber, IEnumerable<IOneLineItem> oneLineItems)
        {
            string pageBlockName;
            IDxfPageModel newModel;
            // When this product-type test passes, title blocks come from the "Source" library;
            // otherwise they come from "Source_OneLine_Latest". In both branches a D-size page
            // gets a large title block, and every other page size gets the 85x11 layout.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // Users whose channels are only LSI get their own D-size title block; their non-D
                // layout is the same 85x11 block as for everyone else.
                if (UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel())
                {
                    pageBlockName = (pageSizeType == PageSizeType.D) ? "TitleBlock_LSI D Size" : "PageLayout 85x11";
                }
                else
                {
                    pageBlockName = (pageSizeType == PageSizeType.D) ? "TitleBlock D-Size" : "PageLayout 85x11";
                }

                // The title block's placeholders are filled from the page's text replacement
                // context, and addMultipleModels is passed through unchanged to the model factory.
                newModel = DrawUtility.GetDxfPageModel("Source",
                    pageBlockName, page.TextReplacementContext, page.PageNumber, addMultipleModels);
            }
            else
            {
                pageBlockName = (pageSizeType == PageSizeType.D)
                ? "TitleBlock D-Size Residential" : "PageLayout 85x11";
                newModel = DrawUtility.GetDxfPageModel("Source_OneLine_Latest",
                    pageBlockName, page.TextReplacementContext, page.PageNumber, addMultipleModels);
            } 

            // Fetched once per page; here it is only read for the bid or design phase test that
            // controls the not-for-construction stamp.
            Project project = Project.Fetch();
            // Page 0 marks the start of a run on this thread. Clearing the thread-static mapping
            // and list removes what an earlier run left behind, while later pages of the same run
            // keep what earlier pages added.
            if (pageNumber == 0)
            {
                DeviceToPageMapping.Clear();
                PlacedDevices.Clear();
                cancellationToken.ThrowIfCancellationRequested();
                // The third-party sensor warning goes only on the first page, only on D-size
                // pages, and only when some item has a third-party sensor on a contact closure
                // interface; it sits at a fixed D-size point.
                if (pageSizeType == PageSizeType.D && OneLineUtils.HasThirdPartySensorOnContactClosureInterface(oneLineItems))
                {
                    //Warning Block Insert case
                    Point warningMessageInsertionPoint = OneLineDrawingConstants.DPageThirdPartySensorInsertionPoint;
                    DrawUtility.InsertBlock(newModel, "Source", "Third Party Warning",
                        warningMessageInsertionPoint, page.TextReplacementContext);
                }
            }

            // At most one unpowered-device warning per page: the loop breaks after the first link
            // that has a shade not assigned to a power supply, an over-limit power supply, or a
            // device with no power supply.
            foreach (IOneLineLink l_links in page.OnelineLinks)
            {
                if (!l_links.IsAllShadeAssignedToPowerSupply || l_links.IsAnyPowerSupplyExceededLimit ||
                    l_links.ContainsDeviceNotAssignedToPowerSupply)
                {
                    // A-size pages use one fixed warning point and every other size uses the
                    // D-size point; both page size values are compared as integers.
                    Point warningMessageInsertionPoint = (int)page.PageSizeType == (int)PageSizeType.A
                        ? OneLineDrawingConstants.WarningMessageInsertionPoint : OneLineDrawingConstants.DPageWarningMessageInsertionPoint;
                    DrawUtility.InsertBlock(newModel, "Source", "Warning Unpowered Devices",
                        warningMessageInsertionPoint, page.TextReplacementContext);
                    break;
                }
            }

            // The not-for-construction stamp needs both the product-type test and a project phase
            // that is bid or design; its point depends on whether the page is A-size.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && project.ProjectPhase.IsBidOrDesignPhase)
            {
                Point insertionPoint = (int)page.PageSizeType == (int)PageSizeType.A ? OneLineDrawingConstants.NotForConstructionMessageASize :
                    OneLineDrawingConstants.NotForConstructionMessageDSize;
                DrawUtility.InsertBlock(newModel, "Source", "TextBlock Not For Construction", insertionPoint, page.TextReplacementContext);
            }

            // Devices are appended to the model before connection lines, area boxes and container
            // boxes, which are added afterwards in that order.
            cancellationToken.ThrowIfCancellationRequested(); 
            ComposeOneLineItemsOfPage(page, newModel, pageSizeType);
            AddConnectingLinks(page, newModel);
            AddMutliplierAreaBox(page, newModel);
            AddOnelineContainers(page, newModel);
            cancellationToken.ThrowIfCancellationRequested();

            return newModel;
        }

        /// <summary>
        /// Draws every device-group container of every section as a dashed rectangle starting at
        /// its bottom-left point. The dash pattern { 0.1, -0.05 } follows the DXF convention of
        /// positive dash and negative gap lengths, giving 0.1-long dashes with 0.05 gaps. The
        /// container label is drawn above the top edge using the default font.
        /// </summary>
        public void AddOnelineContainers(IPage page, IDxfPageModel model)
        {
            foreach (var item in page.Sections.Values)
            {
                foreach (var devicecontainer in item.OnelineDeviceGroupContainers.Values)
                {

                    //Draw Dash Rectangle.
                    DrawUtility.DrawRectangle(new Rect(devicecontainer.BottomLeftPoint, new Size(devicecontainer.Width, devicecontainer.Height)), model,
                        LineType.Dashed, null, new double[] { 0.1, -0.05 });

                    //Draw the Container Label above the container rectangle
                    Bounds headerTextBounds = DrawUtility.GetBoundsOfText(devicecontainer.ContainerLabel, PageProperties.DefaultFont);
                    // If the label is wider than the box it starts at the box's left edge;
                    // otherwise it is right-aligned to the box. Example: box at X 2, width 3,
                    // label width 1.2 gives X = 2 + 3 - 1.2 = 3.8. In both cases Y is bottom +
                    // height + label height + HeaderPadding.
                    Point headerInsertionLocation =
                        (devicecontainer.Width < headerTextBounds.Width)
                        ? new Point(devicecontainer.BottomLeftPoint.X, devicecontainer.BottomLeftPoint.Y + devicecontainer.Height + headerTextBounds.Height +
                        devicecontainer.HeaderPadding)
                        : new Point(devicecontainer.BottomLeftPoint.X + devicecontainer.Width - headerTextBounds.Width,
                        devicecontainer.BottomLeftPoint.Y + devicecontainer.Height + headerTextBounds.Height + devicecontainer.HeaderPadding);
                    // Only a label wider than its box is trimmed from the right to the box width;
                    // a label that fits is drawn whole.
                    string labelToInsert = (devicecontainer.Width < headerTextBounds.Width)
                        ? DxfReportUtility.GetRightTrimmedText(devicecontainer.ContainerLabel, devicecontainer.Width, Int32.MaxValue, null)
                        : devicecontainer.ContainerLabel;
                    DrawUtility.DrawText(labelToInsert, model, headerInsertionLocation, PageProperties.DefaultFont);

                }
            }
        }

        /// <summary>
        /// Draws one dashed box per area-level container in each section, labelled with the
        /// container label followed by the localised multiplier text. Box width is the container
        /// width. Box height is the section height minus the tallest multiplier header in that
        /// section minus half the margin between sections; for example section height 5.0, header
        /// 0.3 and margin 0.2 give 5.0 - 0.3 - 0.1 = 4.6.
        /// </summary>
        private void AddMutliplierAreaBox(IPage page, IDxfPageModel model)
        {
            foreach (PageSection section in page.Sections.Values)
            {
                foreach (AreaLevelContainer areaLevelContainer in section.OnelineItemsGroupContainer)
                {
                    Size onelineContainerSize = Size.Empty;
                    _ = PageProperties.DefaultBoldFont;
                    // DXF multiline text treats a backslash as the start of a formatting code, so
                    // each backslash in the label is doubled to make it print literally.
                    string txtToreplaced = areaLevelContainer.ContainerLabel.Replace("\\", "\\\\");
                    // The localised area text is formatted with the container's AreaMultiplier and
                    // joined to the label with one space.
                    string multiplierText = VisualIdManager.GetManager().GetString(I18NStringKey.One_Line_Area_Name_Text, areaLevelContainer.AreaMultiplier);
                    string textToDraw = String.Format("{0} {1}", txtToreplaced, multiplierText);
                    // The bounds are measured with the same font and width limit later used to
                    // draw the text, so the height used for placement matches the drawn text.
                    Bounds headerTextBounds = DrawUtility.GetBoundsOfText(textToDraw, PageProperties.DefaultFont, Double.NaN, areaLevelContainer.Width);
                    onelineContainerSize = new Size(areaLevelContainer.Width, section.SectionHeight - section.GetMaxHeightOfMultiplierHeaderText() - OneLineDrawingConstants.MarginBetweenSections / 2);
                    DrawUtility.DrawRectangle(new Rect(areaLevelContainer.BottomLeftPoint, onelineContainerSize), model, LineType.Dashed, null);

                    // The text's insertion point is one text height above the box's top edge, at
                    // the box's left edge.
                    Point headerInsertionLocation =
                       new Point(areaLevelContainer.BottomLeftPoint.X, areaLevelContainer.BottomLeftPoint.Y + onelineContainerSize.Height + headerTextBounds.Height);

                    DrawUtility.DrawText(textToDraw, model, headerInsertionLocation,
    PageProperties.DefaultFont, Double.NaN, areaLevelContainer.Width);

                }
            }
        }
        /// <summary>
        /// Every access goes back to DxfDrawFactory.GetInstance(); the class keeps no drawing
        /// object of its own. The property is static so the static helpers can use it too.
        /// </summary>
        protected static IDxfDraw DrawUtility
        {
            get
            {
                return DxfDrawFactory.GetInstance();
            }
        }

        /// <summary>
        /// Maintains a mapping of device serial number to page number. Returns a new one 
        /// if it is null.
        /// </summary>
        /// <remarks>
        /// Property so that it can be mocked. Ideally this would be injected.
        /// </remarks>
        public static IDictionary<uint, int> DeviceToPageMapping
        {
            get
            {
                // The field is per thread, so the first access on each thread creates that
                // thread's dictionary; later accesses on the same thread return the same object.
                if (deviceToPageMapping == null)
                {
                    deviceToPageMapping = new Dictionary<uint, int>();
                }
                return deviceToPageMapping;
            }
        }

        /// <summary>
        /// Keeps track of devices that have been placed. Returns a new one 
        /// if it is null.
        /// </summary>
        /// <remarks>
        /// Property so that it can be mocked. Ideally this would be injected.
        /// </remarks>
        public static IList<IOneLineItem> PlacedDevices
        {
            get
            {
                // Created lazily for the same reason as the mapping: a [ThreadStatic] field is
                // null on every thread until that thread assigns it.
                if (placedDevices == null)
                {
                    placedDevices = new List<IOneLineItem>();
                }
                return placedDevices;
            }
        }
        /// <summary>
        /// Returns the position where the dxf block should be inserted
        /// </summary>
        /// <param name="oneLineItem" > OneLineItem on the page</param>
        /// <returns></returns>
        private Point GetInsertLocationForBlock(IOneLineItem oneLineItem)
        {
            // Used for non-D pages. It takes the InsertionPoint from the item's
            // IPhysicalPosistionAware view; D-size pages call the decorator's own
            // GetInsertLocationForBlock instead.
            return oneLineItem.GetObjectOfType<IPhysicalPosistionAware>().InsertionPoint;
        }

        /// <summary>
        /// Connections are drawn in the order page.Connections yields them. Because addedBlocks
        /// keeps only the first insertion at a given point, that order decides which connection's
        /// text fills a shared reference block.
        /// </summary>
        private void AddConnectingLinks(IPage page, IDxfPageModel model)
        {
            foreach (IConnectionLine connection in page.Connections)
            {
                DrawConnection(connection, page.PageSizeType, model);
            }
        }

        /// <summary>
        /// Only connections that are also IPhysicalPointsDecorator are drawn; any other connection
        /// is passed over. Work runs in three stages: a reference-type switch that either inserts
        /// its own blocks or picks one block name and point for the de-duplicated insertion; an
        /// optional description block and wire legend; and finally the polyline through every
        /// point.
        /// </summary>
        private void DrawConnection(IConnectionLine connection, PageSizeType pageSizeType, IDxfPageModel model)
        {
            IPhysicalPointsDecorator onelineConnectionLine = connection as IPhysicalPointsDecorator;
            if (onelineConnectionLine != null)
            {
                // For To Page Connections insert "to page" reference block with connection target loop Number
                Point connectionEndPoint = onelineConnectionLine.Points[onelineConnectionLine.Points.Count() - 1];
                string blockNameToInsert = string.Empty;
                Point locationToInsert = new Point();

                // Cases that leave blockNameToInsert empty draw all their blocks inside the case
                // and skip the de-duplicated insertion below. These are PowerSupplyToPage,
                // StandAlonePS, both triac cases, EcosystemCableLoad, PMVLoad, LoopReferences,
                // OccupancySensorToPage, TTap and HiddenRF, plus any type with no case here.
                switch (onelineConnectionLine.PageReferenceType)
                {
                    case(ReferenceType.LoadToPage):
                        blockNameToInsert = LoadToNextPageImportBlock;
                        locationToInsert = connectionEndPoint;
                        break;
                    case(ReferenceType.SensorToPage):
                        blockNameToInsert = SensorToNextPageImportBlock;
                        locationToInsert = connectionEndPoint;
                        break;
                    case(ReferenceType.SensorToPageMultiLine):
                        blockNameToInsert = SensorToNextPageImportBlockMultiLine;
                        locationToInsert = connectionEndPoint;
                        break;
                    case(ReferenceType.FromPage):
                    case (ReferenceType.FromPageMultiOutput):
                    case (ReferenceType.FromPageHidden):
                        // Block choice for from-page arrows: a hidden-ballast source wins first,
                        // then the hidden reference type. After that, A-size pages choose the
                        // powered or unpowered L-size arrow through IsDevicePowered, and other
                        // sizes use the up arrow.
                        if (connection.FromSource.OneLineItemType == OneLineItemType.HiddenBallastConnection)
                        {
                            blockNameToInsert = ArrowFromPrevPageWithTextAtBottom;
                        }
                        else if(onelineConnectionLine.PageReferenceType == ReferenceType.FromPageHidden)
                        {
                            blockNameToInsert = ArrowFromPrevPage;
                        }
                        else
                        {
                            if (pageSizeType == PageSizeType.A)
                            {
                                if (IsDevicePowered(connection))
                                {
                                    blockNameToInsert = ArrowFromPageUpLSizePowered;
                                }
                                else
                                {
                                    blockNameToInsert = ArrowFromPageUpLSize;
                                }
                            }
                            else
                            {
                                blockNameToInsert = ArrowFromPrevPageImportBlock;
                            }
                        }
                        // On D-size pages the arrow sits on the first point; on other sizes it
                        // moves left by FromConnectionStartX. Y always stays that of the first
                        // point.
                        double horizontalOffset = pageSizeType == PageSizeType.D ? 0 : OneLineDrawingConstants.FromConnectionStartX;
                        locationToInsert = new Point(onelineConnectionLine.Points[0].X - horizontalOffset, onelineConnectionLine.Points[0].Y);
                        // Multi-output adds blocks that use group replacement contexts 3 and 4,
                        // plus 5 for device destinations, so GroupTextReplacementContexts must
                        // have those entries. With ReferenceBlockOffest r and arrow at (X, Y):
                        // one-line text at (X-2r, Y+0.45), reference number at (X-r, Y), two-line
                        // text at (X-2r, Y-0.25).
                        if (onelineConnectionLine.PageReferenceType == ReferenceType.FromPageMultiOutput)
                        {
                            Point referenceTextLocation = new Point(locationToInsert.X - OneLineDrawingConstants.ReferenceBlockOffest * 2,
                                locationToInsert.Y + ProcessorInsertionPointFactorY);
                            DrawUtility.InsertBlock(model, "Source", TextBlockOneLine, referenceTextLocation, connection.GroupTextReplacementContexts[3]);

                            Point referenceNumberLocation = new Point(locationToInsert.X - OneLineDrawingConstants.ReferenceBlockOffest,
                                locationToInsert.Y);
                            DrawUtility.InsertBlock(model, "Source", ReferenceNumberBlock, referenceNumberLocation, connection.GroupTextReplacementContexts[4]);
                            if (connection.ToDestination is IOneLineDevice)
                            {
                                Point textLocation = new Point(locationToInsert.X - 2 * OneLineDrawingConstants.ReferenceBlockOffest,
                                   locationToInsert.Y - PageInfoInsertionYFactor);
                                DrawUtility.InsertBlock(model, "Source", TwoLineTextBlock, textLocation, connection.GroupTextReplacementContexts[5]);
                            }
                        }
                        break;
                    case(ReferenceType.ToPage):
                    case(ReferenceType.ToPageMultiOutput):
                    case(ReferenceType.ToPageHidden):
                        // A hidden to-page reference uses the plain to-page arrow; the other two
                        // to-page types use the up arrow. All three are placed at the line's end
                        // point.
                        if (onelineConnectionLine.PageReferenceType == ReferenceType.ToPageHidden)
                        {
                            blockNameToInsert = QSLinkToNextPage;
                        }
                        else
                        {
                            blockNameToInsert = QSLinkToNextPageImportBlock;
                        }

                        locationToInsert = connectionEndPoint;
                        // Multi-output places the reference number at X+0.2 on the end point's Y
                        // in both branches. For the listed processor enclosures the one-line text
                        // goes to X+0.05+0.4 = X+0.45, raised by
                        // HorizontalOffsetBetweenPowerSupplyAndToNextPage. Otherwise it goes to
                        // X+0.05, 0.25 lower; for example end (10, 4) gives number (10.2, 4) and
                        // text (10.05, 3.75).
                        if (onelineConnectionLine.PageReferenceType == ReferenceType.ToPageMultiOutput)
                        {
                            IOneLineProcessor sourceProcessor = connection.FromSource as IOneLineProcessor;
                            if (sourceProcessor != null && (sourceProcessor.EnclosureType == EnclosureType.Quantum
                                || sourceProcessor.EnclosureType == EnclosureType.QuantumAccessPoint ||
                                sourceProcessor.EnclosureType.IsPhoenixLightingHub()
                                || OneLineUtils.IsHomeworksWiredProc(sourceProcessor)))
                            {
                                Point textLocation = new Point(locationToInsert.X + ToPageInfoInsertionXFactor + ProcessorInsertionPointFactorX,
                                    locationToInsert.Y + OneLineDrawingConstants.HorizontalOffsetBetweenPowerSupplyAndToNextPage);
                                Point referenceNumberLocation = new Point(locationToInsert.X +
                                ReferenceInsertionPointXFactor, connectionEndPoint.Y);
                                DrawUtility.InsertBlock(model, "Source", ReferenceNumberBlock, referenceNumberLocation, connection.GroupTextReplacementContexts[1]);
                                DrawUtility.InsertBlock(model, "Source", TextBlockOneLine, textLocation, connection.GroupTextReplacementContexts[2]);
                            }
                            else
                            {
                                Point textLocation = new Point(locationToInsert.X + ToPageInfoInsertionXFactor,
                                   locationToInsert.Y - PageInfoInsertionYFactor);
                                Point referenceNumberLocation = new Point(locationToInsert.X +
                                ReferenceInsertionPointXFactor, connectionEndPoint.Y);
                                DrawUtility.InsertBlock(model, "Source", ReferenceNumberBlock, referenceNumberLocation, connection.GroupTextReplacementContexts[1]);
                                DrawUtility.InsertBlock(model, "Source", TextBlockOneLine, textLocation, connection.GroupTextReplacementContexts[2]);
                            }
                        }
                        break;
                    case(ReferenceType.PowerSupplyToPage):
                        // Worked example with end point (10, 5): the end point moves to (10.2, 5)
                        // for the reference number, the link block goes at (9.98, 5), and the
                        // three-line text at (10.425, 5.2).
                        connectionEndPoint.X += ReferenceInsertionPointXFactor; 
                        Point arrowHiddenToLocation = new Point(connectionEndPoint.X, connectionEndPoint.Y);
                        DrawUtility.InsertBlock(model, "Source", ReferenceNumberBlock, arrowHiddenToLocation, connection.GroupTextReplacementContexts[1]);
                        Point textHiddenToLocation = new Point(connectionEndPoint.X - 0.22, connectionEndPoint.Y);
                        IList<OneLineTextReplacementPlaceHolder> textReplacement = new List<OneLineTextReplacementPlaceHolder>();
                        // "Link ##" is replaced with an empty string, so the powered link block
                        // shows no link number; it uses this local list rather than the
                        // connection's context.
                        textReplacement.Add(new OneLineTextReplacementPlaceHolder(textReplacement.Count, "Link ##", string.Empty));
                        DrawUtility.InsertBlock(model, "Source", PoweredQSLinkBlock, textHiddenToLocation, textReplacement);
                        locationToInsert = new Point(arrowHiddenToLocation.X + 0.225, arrowHiddenToLocation.Y + ReferenceInsertionPointXFactor);
                        DrawUtility.InsertBlock(model, "Source", "Three line big text block", locationToInsert, connection.GroupTextReplacementContexts[2]);
                        break;
                    case(ReferenceType.StandAlonePS):
                        // Anchored on the first point. With ReferenceBlockOffest r: fixed-width
                        // text at (X-2r, Y+PowerSupplyTextYInsertionFactor) from context 3,
                        // reference number at (X-r, Y) from context 1, and one-line text at (X-2r,
                        // Y-0.25) from context 4.
                        locationToInsert = new Point(onelineConnectionLine.Points[0].X, onelineConnectionLine.Points[0].Y);
                        Point referenceTextLocation1 = new Point(locationToInsert.X - OneLineDrawingConstants.ReferenceBlockOffest * 2,
                            locationToInsert.Y + OneLineDrawingConstants.PowerSupplyTextYInsertionFactor);
                        DrawUtility.InsertBlock(model, "Source", "Text Block fixed width bottom left", referenceTextLocation1, connection.GroupTextReplacementContexts[3]);

                        Point referenceNumberLocation1 = new Point(locationToInsert.X - OneLineDrawingConstants.ReferenceBlockOffest,
                            locationToInsert.Y);
                        DrawUtility.InsertBlock(model, "Source", ReferenceNumberBlock, referenceNumberLocation1, connection.GroupTextReplacementContexts[1]);

                        Point textLocation1 = new Point(locationToInsert.X - 2 * OneLineDrawingConstants.ReferenceBlockOffest,
                           locationToInsert.Y - PageInfoInsertionYFactor);
                        DrawUtility.InsertBlock(model, "Source", TextBlockOneLine, textLocation1, connection.GroupTextReplacementContexts[4]);
                        break;
                    case(ReferenceType.TriacLoadToPage):
                        // Triac to-page uses the last point and a fresh list that blanks "To Page
                        // ###", so the connection's own replacement context is not applied to this
                        // arrow.
                        IList<OneLineTextReplacementPlaceHolder> textReplacement1 = new List<OneLineTextReplacementPlaceHolder>();
                        textReplacement1.Add(new OneLineTextReplacementPlaceHolder(textReplacement1.Count, "To Page ###", string.Empty));
                        DrawUtility.InsertBlock(model, "Source", QSLinkToNextPageImportBlock, onelineConnectionLine.Points.Last(), textReplacement1);
                        break;
                    case(ReferenceType.TriacLoadFromPage):
                        IList<OneLineTextReplacementPlaceHolder> textReplacement2 = new List<OneLineTextReplacementPlaceHolder>();
                        textReplacement2.Add(new OneLineTextReplacementPlaceHolder(textReplacement2.Count, "From Page ###", string.Empty));
                        // The -0.3 and the D-size +0.3 cancel out, so D-size pages place the arrow
                        // on the first point and other sizes 0.3 to its left; for example first X
                        // 4.0 gives 4.0 on D and 3.7 elsewhere.
                        double triacFromPageOffset = pageSizeType == PageSizeType.D ? (double)0.3 : 0;
                        Point textLocation2 = new Point(onelineConnectionLine.Points[0].X - (double)0.3 + triacFromPageOffset,
                            onelineConnectionLine.Points[0].Y);
                        DrawUtility.InsertBlock(model, "Source", ArrowFromPrevPageImportBlock, textLocation2, textReplacement2);
                        break;
                    case(ReferenceType.SrcInfo):
                        // Source info starts at the first point and shifts right 0.8 and up 0.06;
                        // for example (2, 3) becomes (2.8, 3.06). The other-source case below
                        // shifts 0.98 and 0.1 instead.
                        blockNameToInsert = SourceInformationBlock;
                        locationToInsert = onelineConnectionLine.Points.First();
                        locationToInsert.X += DeviceAwareBlockHorizontalOffset;
                        locationToInsert.Y += DeviceAwareBlockVerticalOffset;
                        break;
                    case(ReferenceType.OtherSrcInfo):
                        blockNameToInsert = SourceInformationBlock;
                        locationToInsert = onelineConnectionLine.Points.First();
                        locationToInsert.X += DeviceAwareBlockWithRFHorizontalOffset;
                        locationToInsert.Y += DeviceAwareBlockVerticalOffsetForCSD;
                        break;
                    
                    case(ReferenceType.WiredLegend):
                        // The powered legend replaces the plain one when the destination is the
                        // first non-default or the second device on a shade power link. Either
                        // legend sits 0.05 right of the first point.
                        blockNameToInsert = WiredLegendDumbbellBlock;
                        if (connection.ToDestination.IsFirstNonDefaultDeviceOnShadePowerLink || connection.ToDestination.IsSecondDeviceOnShadePowerLink)
                        {
                            blockNameToInsert = PoweredWiredLegend;
                        }
                        locationToInsert = onelineConnectionLine.Points[0];
                        locationToInsert.X += ToPageInfoInsertionXFactor;
                        break;
                  
                    case(ReferenceType.EcosystemCableLoad):
                        
                        // The hub reference sits on the last point using context 1. The spare-loop
                        // diamond sits 0.06 to its left and carries localised text in a fresh
                        // "{Text}" list.
                        Point ecosystemLegendLocation = onelineConnectionLine.Points.Last();
                        DrawUtility.InsertBlock(model, "Source", EthernetNetworkHubReferenceRight, ecosystemLegendLocation, connection.GroupTextReplacementContexts[1]);
                        IList<OneLineTextReplacementPlaceHolder> spareEcosystemLoopText = new List<OneLineTextReplacementPlaceHolder>();
                        spareEcosystemLoopText.Add(new OneLineTextReplacementPlaceHolder(spareEcosystemLoopText.Count, "{Text}", VisualIdManager.GetManager().GetString((I18NStringKey)SpareEcosystemLoop, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo)));
                        DrawUtility.InsertBlock(model, "Source", EcoSystemDiamondBlock, new Point(ecosystemLegendLocation.X - DeviceAwareBlockVerticalOffset, ecosystemLegendLocation.Y), spareEcosystemLoopText);
                        break;
                    case(ReferenceType.PMVLoad):
                        // "{P}" is added to the connection's own context with its reference number
                        // before any block goes in, so the connection must implement
                        // ITextReplacementContextAware. From first point (X, Y): number (X-0.2,
                        // Y), one-line text (X-0.4, Y+0.5), two-line text (X-0.4, Y-0.3), diamond
                        // (X+0.08, Y) reusing context 1.
                        Point pmvLocation = onelineConnectionLine.Points.First(); 
                        (connection as ITextReplacementContextAware).AddTextReplacement("{P}", connection.ReferenceNumber.ToString());
                        DrawUtility.InsertBlock(model, "Source", ReferenceNumberBlock, new Point(pmvLocation.X - ReferenceInsertionPointXFactor, pmvLocation.Y), connection.GroupTextReplacementContexts[1]);
                        DrawUtility.InsertBlock(model, "Source", TextBlockOneLine, new Point(pmvLocation.X - 0.4, pmvLocation.Y + 0.5), connection.GroupTextReplacementContexts[2]);
                        DrawUtility.InsertBlock(model, "Source", TwoLineTextBlock, new Point(pmvLocation.X - 0.4, pmvLocation.Y - 0.3), connection.GroupTextReplacementContexts[3]);
                        DrawUtility.InsertBlock(model, "Source", EcoSystemDiamondBlock, new Point(pmvLocation.X + 0.08, pmvLocation.Y), connection.GroupTextReplacementContexts[1]);
                        break;
                    case (ReferenceType.TLink):
                        blockNameToInsert = TLinkReferenceBlock;
                        locationToInsert = onelineConnectionLine.Points.First();
                        break;
                    case(ReferenceType.LoopReferences):
                        Point loopReferenceLocation = onelineConnectionLine.Points.Last();
                        IList<OneLineTextReplacementPlaceHolder> textToReplace = new List<OneLineTextReplacementPlaceHolder>();
                        string loopReferenceInStringFormat = string.Empty;
                        // The source must be a processor whose EcosystemLoops has an entry for
                        // this connection's ReferenceNumber; that loop's hidden ballast count
                        // decides which text is built.
                        IOneLineProcessor srcProcessor = connection.FromSource as IOneLineProcessor;
                        if ((srcProcessor.EcosystemLoops[connection.ReferenceNumber]).HiddenBallastLoadsCount > 0)
                        {
                            // With hidden ballast loads the text is the localised ballast count
                            // followed by one of two localised strings, chosen by the same
                            // product-type test that ComposePage uses.
                            I18NStringKey loopReferenceKeyStroke = ProductTypeExtensionMethods.IsQuantumOrStandAloneOrMyRoomProduct(GulliverConfiguration.Instance.ProductType) ? I18NStringKey.Software_Maintenance_03 : I18NStringKey.Four_Line_big_Text_Block;
                            loopReferenceInStringFormat = String.Format("{0} {1}", 
                                VisualIdManager.GetManager().GetString(I18NStringKey.Ballast_Loads_Count, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, (srcProcessor.EcosystemLoops[connection.ReferenceNumber]).HiddenBallastLoadsCount),
                                VisualIdManager.GetManager().GetString(loopReferenceKeyStroke, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
                        }
                        else
                        {
                            // With no hidden ballast loads the message is formatted with the
                            // number 64 and the localised word for "Or".
                            loopReferenceInStringFormat = VisualIdManager.GetManager().GetString(I18NStringKey.Each_of_64_address_in_the_loop_75milliAmps_Max, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, 64, VisualIdManager.GetManager().GetString(I18NStringKey.Or, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
                        }
                        textToReplace.Add(new OneLineTextReplacementPlaceHolder(textToReplace.Count, "{Text}", loopReferenceInStringFormat));
                        // One replacement list feeds all three blocks: the single-line text at
                        // (X-0.2, Y-0.2) and both the arrow and the diamond at (X-0.06, Y),
                        // relative to the last point.
                        DrawUtility.InsertBlock(model, "Source", TextBlockSingleLine, new Point(loopReferenceLocation.X - ReferenceInsertionPointXFactor, loopReferenceLocation.Y - ReferenceInsertionPointXFactor), textToReplace);
                        DrawUtility.InsertBlock(model, "Source", ArrowBlock, new Point(loopReferenceLocation.X - DeviceAwareBlockVerticalOffset, loopReferenceLocation.Y), textToReplace);
                        DrawUtility.InsertBlock(model, "Source", EcoSystemDiamondBlock, new Point(loopReferenceLocation.X - DeviceAwareBlockVerticalOffset, loopReferenceLocation.Y), textToReplace);
                        break;
                    case(ReferenceType.OccupancySensorToPage):
                        Point sensorInputReferenceLocation = new Point();
                        var oneLineSensor = connection.ToDestination as OneLineSensor;
                        var controlStation = connection.ToDestination as OneLineControlStation;
                        IList<OneLineTextReplacementPlaceHolder> textToReplaceOnSensorInput = new List<OneLineTextReplacementPlaceHolder>();
                        // For a sensor destination the input number goes on the second-to-last
                        // point, shifted 0.03 right and 0.05 down; for example 5 points use index
                        // 3. Pico control stations are handled by GetSensorInputReferenceForPicos.
                        if (oneLineSensor != null)
                        {
                            textToReplaceOnSensorInput.Add(new OneLineTextReplacementPlaceHolder(textToReplaceOnSensorInput.Count,
                                "Text Line 1", oneLineSensor.InputNumber));
                            var size = onelineConnectionLine.Points.Count - 2;
                            sensorInputReferenceLocation = onelineConnectionLine.Points[size]; 
                            sensorInputReferenceLocation = new Point(sensorInputReferenceLocation.X + 0.03,
                                sensorInputReferenceLocation.Y - ToPageInfoInsertionXFactor);
                        }
                        else if (controlStation != null && controlStation.IsPico)
                        {
                            sensorInputReferenceLocation = GetSensorInputReferenceForPicos(connection, onelineConnectionLine, sensorInputReferenceLocation, controlStation, textToReplaceOnSensorInput);
                        }
                        DrawUtility.InsertBlock(model, "Source", SensorInputNumberBLock, sensorInputReferenceLocation, textToReplaceOnSensorInput);
                        break;
                    case(ReferenceType.TTap):
                        // The legend point depends on the destination type and the block name on
                        // power flow and gang position; "{T-Tap}" is always replaced with the text
                        // "T-Tap".
                        Point ttapLegendRelativeInsertionPoint = GetInsertionPointForTTapLegend(connection, onelineConnectionLine);
                        IList<OneLineTextReplacementPlaceHolder> textReplacementOnTTapblock = new List<OneLineTextReplacementPlaceHolder>();
                        textReplacementOnTTapblock.Add(new OneLineTextReplacementPlaceHolder(textReplacementOnTTapblock.Count,
                            "{T-Tap}", "T-Tap"));
                        string blockNameToInsertTTapLegend = GetDXFBlockNameForSingleTTap(connection);
                        DrawUtility.InsertBlock(model, "Source", blockNameToInsertTTapLegend, ttapLegendRelativeInsertionPoint, textReplacementOnTTapblock);
                        break;
                    case(ReferenceType.HiddenRF):
                        var hiddenRFReferenceNumberInsertionPoint = GetInsertionPointForHiddenRFInputText(connection, onelineConnectionLine);
                        IList<OneLineTextReplacementPlaceHolder> textReplacementOnHiddenRFBlock = new List<OneLineTextReplacementPlaceHolder>();
                        // The helper's source-specific point is moved a further 1.0 to the right
                        // before the text block goes in.
                        hiddenRFReferenceNumberInsertionPoint.X += 1.0;
                        // Sources that are a control station or a standalone power pack on a
                        // wireless link use the hidden RF sensor count text; every other source
                        // uses the wireless-input quantity text. Both are formatted with the
                        // source's HiddenRFSensorCount.
                        if (connection.FromSource is IOneLineControlStation &&
                            (connection.FromSource as IOneLineControlStation).Link.LinkType.IsWirelessLinkConnection())
                        {
                            textReplacementOnHiddenRFBlock.Add(new OneLineTextReplacementPlaceHolder(textReplacementOnHiddenRFBlock.Count,
                              "To ## Wireless Inputs", VisualIdManager.GetManager().GetString(I18NStringKey.Hidden_RF_Sensor_Count, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, connection.FromSource.HiddenRFSensorCount)));
                        }
                        else if (connection.FromSource is IOneLineStandalonePowerPack &&
                           (connection.FromSource as IOneLineStandalonePowerPack).Link.LinkType.IsWirelessLinkConnection())
                        {
                            textReplacementOnHiddenRFBlock.Add(new OneLineTextReplacementPlaceHolder(textReplacementOnHiddenRFBlock.Count,
                              "To ## Wireless Inputs", VisualIdManager.GetManager().GetString(I18NStringKey.Hidden_RF_Sensor_Count, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, connection.FromSource.HiddenRFSensorCount)));
                        }
                        else
                        {
                            textReplacementOnHiddenRFBlock.Add(new OneLineTextReplacementPlaceHolder(textReplacementOnHiddenRFBlock.Count,
                                "To ## Wireless Inputs", VisualIdManager.GetManager().GetString(I18NStringKey.To_Qty_Wireless_Inputs, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, connection.FromSource.HiddenRFSensorCount)));
                        }
  
                        DrawUtility.InsertBlock(model, "Source", TextBlock,
                           hiddenRFReferenceNumberInsertionPoint, textReplacementOnHiddenRFBlock);
                        break;
                    case(ReferenceType.BallastLoadToPage):
                        blockNameToInsert = BallastLoadToNextPage;
                        locationToInsert = connectionEndPoint;
                        break;
                }

                // De-duplication for the single block chosen by the switch. A name seen for the
                // first time is recorded with its point. A name already seen is skipped only if
                // the exact point is already listed; WPF Point equality compares X and Y exactly,
                // so points that differ by any rounding count as new. An empty name always skips
                // the insertion.
                bool blockAlreadyPresent = false;
                if (!string.IsNullOrEmpty(blockNameToInsert))
                {
                    if (addedBlocks.ContainsKey(blockNameToInsert))
                    {
                        if (addedBlocks[blockNameToInsert].Contains(locationToInsert))
                        {
                            blockAlreadyPresent = true;
                        }
                        else
                        {
                            addedBlocks[blockNameToInsert].Add(locationToInsert);
                        }
                    }
                    else
                    {
                        addedBlocks.TryAdd(blockNameToInsert, new List<Point> { locationToInsert });
                    }
                }
                else
                {
                    blockAlreadyPresent = true;
                }

                if (!blockAlreadyPresent)
                {
                    // This shared insertion fills the block from the connection's main
                    // TextReplacementContext, unlike the case-specific blocks above, which use
                    // group contexts or local lists.
                    DrawUtility.InsertBlock(model, "Source", blockNameToInsert,
                        locationToInsert, connection.TextReplacementContext);
                }
                // A description block reuses the name left by the switch, except that
                // ToDeviceOnPage descriptions use the off-page wireless sensor text. It is
                // inserted at the description's own location and is never de-duplicated.
                if (onelineConnectionLine.ConnectionLineDescription != null)
                {
                    if (onelineConnectionLine.ConnectionLineDescription.ConnectionLineDescriptionType ==
                        ConnectionLineDescriptionType.ToDeviceOnPage)
                    {
                        blockNameToInsert = WirelessSensorOffPage;
                    }
                    DrawUtility.InsertBlock(model, "Source", blockNameToInsert,
                        onelineConnectionLine.ConnectionLineDescription.Location, connection.TextReplacementContext);
                }
                // The wire legend block is picked by legend type. Text replacements are added to
                // the connection's own context before the block is inserted at the legend's
                // location, so they also affect any later block drawn from that context.
                if (onelineConnectionLine.WireLegend != null)
                {
                    switch (onelineConnectionLine.WireLegend.WireLegendType)
                    {
                        case(WireLegendType.QSLink):
                            blockNameToInsert = QSLinkBlock;
                            break;
                        case(WireLegendType.PoweredLink):
                            blockNameToInsert = PoweredQSLinkBlock;
                            break;
                        case(WireLegendType.EcoSystemLoad):
                            blockNameToInsert = WireTypeBlockEcoSystem;
                            break;
                        case(WireLegendType.DaliLoad):
                            blockNameToInsert = DaliDiamondBlock;
                            break;
                        case (WireLegendType.TriacLoad):
                            blockNameToInsert = TriacLoadToNextPageImportBlock;
                            break;
                        case (WireLegendType.PowerPanelLink):
                            blockNameToInsert = PowerPanelDescription;
                            break;
                    }
                    // Loop-number legends use the vertical block when the source is an
                    // IOneLineESN, and put the legend description into "{Eco Loop #}".
                    if (onelineConnectionLine.WireLegend.WireLegendType == WireLegendType.LoopNumber)
                    {
                        //compose loop number block
                        if (connection.FromSource is IOneLineESN)
                        {
                            blockNameToInsert = LoopNumberVertical;
                        }
                        else
                        {
                            blockNameToInsert = LoopNumber;
                        }

                        (connection as ITextReplacementContextAware).AddTextReplacement("{Eco Loop #}", onelineConnectionLine.WireLegend.Description, true);
                    }
                    else
                    {
                        (connection as ITextReplacementContextAware).AddTextReplacement("{Link}",
                            VisualIdManager.GetManager().GetString(I18NStringKey.Link, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo), true);
                         // For every other legend, "{Link}" gets the localised word for link, and
                         // "Link ##" gets an empty string when the legend has no description, or
                         // the source device's link number when it has one.
                         if(onelineConnectionLine.WireLegend != null && string.IsNullOrEmpty(onelineConnectionLine.WireLegend.Description))
                         {
                        (connection as ITextReplacementContextAware).AddTextReplacement("Link ##", string.Empty, true);
                         }
                         else{
                        (connection as ITextReplacementContextAware).AddTextReplacement("Link ##", (connection.FromSource as IOneLineDevice).Link.LinkNumber, true);
                         }
                    }

                    DrawUtility.InsertBlock(model, "Source", blockNameToInsert,
                        onelineConnectionLine.WireLegend.Location, connection.TextReplacementContext);
                }
                // The polyline is drawn last, through every point and with the connection's line
                // type, after all blocks for this connection.
                DrawUtility.DrawLines(onelineConnectionLine.Points, model, connection.LineType);
            }
        }
        /// <summary>
        /// Gets appropriate block name for the TTap connection based on Power flow.
        /// </summary>
        /// <param name="connection">Connection line info</param>
        /// <returns>Block name for TTap</returns>
        private string GetDXFBlockNameForSingleTTap(IConnectionLine connection)
        {
            // Non-control-station destinations get TTapLegend, or TTapLegendWithPower when
            // powered. Control stations rebuild the name from TTapLegendLeft plus a gang position,
            // then add the WithPower suffix when powered, so the first choice does not carry over.
            string blockName = TTapLegend;
            if (IsDevicePowered(connection))
            {
                blockName = TTapLegendWithPower;
            }

            if (connection.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
            {
                var oneLineControlStation = connection.ToDestination as IOneLineControlStation;
                if (oneLineControlStation != null)
                {
                    // Only the first device is tested as a slider; ControlStationDevices and
                    // ActiveControlStationDevices must both be non-empty.
                    var slider = oneLineControlStation.ControlStationDevices[0] as IOneLineSliderControlStationDevice;
                    
                    // The position is the 1-based index of the first active device among all
                    // devices. An inactive slider in the first slot adds its extra gangs: a slider
                    // taking 2 gangs at index 0 with the active device at index 1 gives 2 + (2 -
                    // 1) = 3, so the name is "TTapLegendLeft3".
                    int devicePosition = oneLineControlStation.ControlStationDevices.IndexOf(oneLineControlStation.ActiveControlStationDevices[0]) + 1;
                    if (slider != null && !slider.IsActive)
                    {
                        devicePosition += slider.NumberOfGangsTakenByQSSlider - 1;
                    }
                    if (oneLineControlStation.ActiveControlStationDevices[0].ControlStationDeviceType == ControlStationDeviceType.PdmIntSgσ)
                    {
                        blockName = GetPalladiomTTapBlockName(oneLineControlStation, devicePosition);
                    }
                    else
                    {
                        blockName = TTapLegendLeft + devicePosition.ToString();
                    }

                    // Appends the suffix to whichever name was built, for example
                    // "TTapLegendLeft2WithPower".
                    if (IsDevicePowered(connection))
                    {
                        blockName += WithPower;
                    }
                }
            }

            return blockName;
        }

        /// <summary>
        /// A single-device Architrave station gets its own single-gang legend; any other station
        /// falls back to TTapLegendLeft plus the gang number, for example "TTapLegendLeft2".
        /// </summary>
        private static string GetPalladiomTTapBlockName(IOneLineControlStation controlStation,
            int numberOfGang)
        {
            string blockName = string.Empty;
            if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Architrave && controlStation.ControlStationDevices.Count == 1)
            {
                blockName = PalladiomIntSingleGangTTap;
            }
            else
            {
                blockName = TTapLegendLeft + numberOfGang.ToString();
            }
            return blockName;
        }

        /// <summary>
        /// A destination counts as powered when its power flow is incoming or outgoing; any other
        /// direction, or a destination that is not an IOneLineDevice, gives false.
        /// </summary>
        private bool IsDevicePowered(IConnectionLine connection)
        {
            bool result = false;
            var device = connection.ToDestination as IOneLineDevice;
            if (device != null)
            {
                // Single T-tap devices are judged by their own power direction property instead of
                // the link power direction.
                if (device.IsSingleTTapDevice)
                {
                    result = device.PowerDirectionForSingleTTapDevice == PowerFlowDirection.Outgoing ||
                        device.PowerDirectionForSingleTTapDevice == PowerFlowDirection.Incoming;
                }
                else
                {
                    result = device.PowerDirectionInLink == PowerFlowDirection.Incoming ||
                        device.PowerDirectionInLink == PowerFlowDirection.Outgoing;
                }
            }
            return result;
        }

        private Point GetInsertionPointForTTapLegend(IConnectionLine connection, IPhysicalPointsDecorator physicalPointsDecorator)
        {
            // Only X changes: the last point moves right by a constant chosen from the destination
            // type, and Y stays on the line end. Types not listed use the default factor.
            var connectionEndPoint = physicalPointsDecorator.Points.Last();
            switch (connection.ToDestination.OneLineItemType)
            {
                case OneLineItemType.QSG:
                case OneLineItemType.SmartPowPak:
                case OneLineItemType.SmartPowPak2:
                case OneLineItemType.SmartPowPakDIN:
                case OneLineItemType.Homeworks_SPS:
                case OneLineItemType.QSGRJ:
                case OneLineItemType.HomeworksQSG:
                case OneLineItemType.SmartPowPakDali:
                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForSPS;
                    break;
                
                case OneLineItemType.PowerSupplyDIN:
                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForDINPowerSupply;
                    break;
                case OneLineItemType.PowerSupply:
                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForPowerSupply;
                    break;
                case OneLineItemType.ControlStation:
                    var oneLineControlStation = connection.ToDestination as IOneLineControlStation;
                    if (oneLineControlStation != null)
                    {
                        // The device at ToGanagedIndex decides which offset case applies, while
                        // devicePosition always comes from the first active device.
                        var oneLineControlStationDevice =
                            oneLineControlStation.ControlStationDevices[connection.ToGanagedIndex];

                        int devicePosition = oneLineControlStation.ControlStationDevices.
                                                 IndexOf(oneLineControlStation.ActiveControlStationDevices[0]) + 1;

                        switch (oneLineControlStationDevice.ControlStationDeviceType)
                        {
                            case ControlStationDeviceType.Switch:
                                // Position-based cases add the gang position times
                                // EmergencyLightingInterfaceFactorY; for example position 2 adds
                                // twice that factor to the slider factor.
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForSlider +
                                     (devicePosition * OneLineDrawingConstants.EmergencyLightingInterfaceFactorY);
                                break;
                            case ControlStationDeviceType.WCI:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForWCI;
                                break;
                            case ControlStationDeviceType.SignatureShowcase:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForSignature;
                                break;
                            case ControlStationDeviceType.InvertedAntelope:
                            case ControlStationDeviceType.Antelope:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForArchitrave;
                                break;
                            case ControlStationDeviceType.KeySwitch:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForKeyswitch;
                                break;
                            case ControlStationDeviceType.SeeTouch:
                                // SeeTouch stations with the Euro faceplate use a fixed offset;
                                // all others add the position-based shift, which also covers a
                                // null FaceplateSystemInfo.
                                if (oneLineControlStation.FaceplateSystemInfo != null && oneLineControlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.EuroSeeTouch)
                                {
                                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForEuroSeeTouch;
                                }
                                else
                                {

                                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForSeeTouchControlStation +
                                     (devicePosition * OneLineDrawingConstants.EmergencyLightingInterfaceFactorY);
                                }
                                break;
                            case ControlStationDeviceType.WirelessKey4Button:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForSeeTouchControlStation +
      (devicePosition * OneLineDrawingConstants.EmergencyLightingInterfaceFactorY);
                                break;
                            case ControlStationDeviceType.IREye:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForIREye;
                                break;
                            case ControlStationDeviceType.PdmIntSgσ:
                                // Adds the same position-based shift as SeeTouch, then the
                                // single-gang Architrave extra from
                                // GetHorizontalFactorForIntPalladiom.
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForSeeTouchControlStation +
 (devicePosition * OneLineDrawingConstants.EmergencyLightingInterfaceFactorY);
                                connectionEndPoint.X += GetHorizontalFactorForIntPalladiom(oneLineControlStation);
                                break;
                            case ControlStationDeviceType.PdmThermostatσ:
                                //Adding horizontal factor for Palladiom Thermostat control station
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForPalladiomThermostat;
                                break;
                            default:
                                connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForControlStation;
                                break;
                        }
                        

                    }
                    break;
                case OneLineItemType.ESN:
                case OneLineItemType.ESNDIN:
                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForESN;
                    break;
                case OneLineItemType.QSPowerSupply:
                    connectionEndPoint.X += OneLineDrawingConstants.TTapLegendHorizontalFactorForQSPowerSupply;
                    break;
                default:
                    connectionEndPoint.X += OneLineDrawingConstants.DefaultTTapLegendHorizontalFactorFor;
                    break;
            }
            return connectionEndPoint;
        }

        private double GetHorizontalFactorForIntPalladiom(IOneLineControlStation controlStation)
        {
            double ttapLegendHorizontalOffset = 0;
            // Returns 0 unless the station is Architrave with exactly one device. Unlike the
            // SeeTouch branch, this reads FaceplateSystemInfo without a null test, and the single
            // device must be a OneLineControlStationDevice.
            if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Architrave)
            {
                //Adding horizontal factor for Single Gang palladiom control station only
                if (controlStation.ControlStationDevices.Count == 1)
                {
                    if ((controlStation.ControlStationDevices[0] as  OneLineControlStationDevice).IsDualColumnPalladiomKeyPad)
                    { 
                        ttapLegendHorizontalOffset = PalladiomIntHorizontalOffset;
                    }
                    else
                    {
                        ttapLegendHorizontalOffset = PalladiomHorizontalOffset;
                    }
                }
           }
            return ttapLegendHorizontalOffset;
        }

        private Point GetInsertionPointForHiddenRFInputText(
            IConnectionLine connection,
            IPhysicalPointsDecorator physicalPointsDecorator)
        {
            // Starts from the first point and applies a per-source offset; source types not listed
            // return that point unchanged.
            var connectionEndPoint = physicalPointsDecorator.Points.First();
            switch (connection.FromSource.OneLineItemType)
            {
                case OneLineItemType.SmartPowPak:
                    connectionEndPoint.X = connectionEndPoint.X - OneLineDrawingConstants.RFReferenceQSMOffset.X;
                    connectionEndPoint.Y = connectionEndPoint.Y - OneLineDrawingConstants.RFReferenceQSMOffset.Y;
                    break;
                case OneLineItemType.QSG:
                    connectionEndPoint.X = connectionEndPoint.X + OneLineDrawingConstants.RFReferenceQSGOffset.X;
                    connectionEndPoint.Y = connectionEndPoint.Y + OneLineDrawingConstants.RFReferenceQSGOffset.Y;
                    break;
                case OneLineItemType.LightingInterfaceStairway:
                    connectionEndPoint.X = connectionEndPoint.X - OneLineDrawingConstants.RFReferenceStairwellOffset.X;
                    connectionEndPoint.Y = connectionEndPoint.Y + OneLineDrawingConstants.RFReferenceStairwellOffset.Y;
                    break;
                case OneLineItemType.ControlStation:
                    // Control stations move left by the fixed offset less 0.2 per device; for
                    // example 3 devices move X by -(offset - 0.6), and Y rises by the stairway Y
                    // offset.
                    connectionEndPoint.X -=
                        OneLineDrawingConstants.RFReferenceMaestroOffset -
                        ReferenceInsertionPointXFactor * (connection.FromSource as IOneLineControlStation).ControlStationDevices.Count;
                    connectionEndPoint.Y = connectionEndPoint.Y + OneLineDrawingConstants.RFReferenceStairwellOffset.Y;
                    break;
                case OneLineItemType.PS:
                case OneLineItemType.PSDIN:
                    connectionEndPoint.X = connectionEndPoint.X - OneLineDrawingConstants.PowPakHiddenRFOffset.X;
                    connectionEndPoint.Y = connectionEndPoint.Y - OneLineDrawingConstants.PowPakHiddenRFOffset.Y;
                    break;
                case OneLineItemType.AudioCueDevice:
                case OneLineItemType.OccupancySensorDevice:
                case OneLineItemType.DaylightingSensor:
                case OneLineItemType.PresenceSensor:
                case OneLineItemType.BulletProofOccupancySensor:
                case OneLineItemType.WallBoxOccupancySensor:
                case OneLineItemType.MultiTechCeilingOccupancySensor:
                case OneLineItemType.MultiTechWallOccupancySensor:
                    connectionEndPoint.X = connectionEndPoint.X - OneLineDrawingConstants.PowPakRefPoint.X;
                    connectionEndPoint.Y = connectionEndPoint.Y + OneLineDrawingConstants.PowPakRefPoint.Y;
                    break;
                case OneLineItemType.WirelessBridge:
                    connectionEndPoint.X = connectionEndPoint.X - OneLineDrawingConstants.IntegratedControlRefPoint.X;
                    connectionEndPoint.Y = connectionEndPoint.Y - OneLineDrawingConstants.IntegratedControlRefPoint.Y;
                    break;
            }
            return connectionEndPoint;
        }

        private static Point GetSensorInputReferenceForPicos(IConnectionLine connection,
            IPhysicalPointsDecorator physicalPointsDecorator, Point sensorInputReferenceLocation,
            OneLineControlStation controlStation, IList<OneLineTextReplacementPlaceHolder> textToReplaceOnSensorInput)
        {
            // The location passed in is discarded; the points list must have at least three
            // points, and the third-from-last point is the base.
            int size = physicalPointsDecorator.Points.Count - 3;
            sensorInputReferenceLocation = physicalPointsDecorator.Points[size];
            var inputNumber = new List<string>();
            string sensorLabel = string.Empty;
            // With several active devices, only the connection whose gang index equals the first
            // active device's index gets a label: every active device's input number joined with
            // commas (for example "3,4"), at base + (0.03, 0.0918). Other gangs add an empty label
            // at the unshifted base point.
            if (controlStation.ActiveControlStationDevices.Count > 1)
            {
                if (connection.ToGanagedIndex == controlStation.ControlStationDevices.IndexOf(controlStation.ActiveControlStationDevices[0]))
                {
                    foreach (var controlStationDevice in controlStation.ActiveControlStationDevices)
                    {
                        var device =
                            (OneLineControlStationDevice)controlStationDevice;
                        inputNumber.Add(device.OneLineSensor.InputNumber);
                    }
                    sensorInputReferenceLocation = new Point(sensorInputReferenceLocation.X + 0.03, sensorInputReferenceLocation.Y + 0.0918);
                    sensorLabel = string.Join(",", inputNumber.ToArray());
                }
            }
            else
            {
                // A single active device puts its input number at base + (0.03, -0.05), the same
                // shift used for plain sensors.
                sensorLabel = controlStation.ActiveControlStationDevices.First().OneLineSensor.InputNumber;
                sensorInputReferenceLocation = new Point(sensorInputReferenceLocation.X + 0.03, sensorInputReferenceLocation.Y - ToPageInfoInsertionXFactor);
            }
            textToReplaceOnSensorInput.Add(new OneLineTextReplacementPlaceHolder(textToReplaceOnSensorInput.Count,
                                "Text Line 1", sensorLabel.ToString()));
            return sensorInputReferenceLocation;
        }

        private void ComposeOneLineItemsOfPage(IPage page, IDxfPageModel model, PageSizeType pageSizeType)
        {
            // D-size pages walk sections, then columns, then rows 0 to 7 only, so content in
            // higher rows is never composed; other sizes walk every grid cell. Cancellation is
            // checked once per section or per cell.
            if (pageSizeType == PageSizeType.D)
            {
                foreach (var sectionDictionaryPair in page.Sections)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    PageSection section = sectionDictionaryPair.Value;
                    for (int columnIndex = 0; columnIndex < section.Columns.Count; columnIndex++)
                    {
                        Column column = section.Columns[columnIndex];
                        for (int rowIndex = 0; rowIndex < 8; rowIndex++)
                        {
                            List<PhysicalPositionAwareDecorator> colContent = column.GetColumnContent(rowIndex);
                            if (colContent != null)
                            {
                                foreach (PhysicalPositionAwareDecorator content in colContent)
                                {
                                    // Maestro items and items not flagged IsNeedToCompose are
                                    // skipped in both layouts.
                                    if (content.OneLineItemType != OneLineItemType.Maestro && content.IsNeedToCompose)
                                    {
                                        InsertComponentInPage(content, model, pageSizeType, content.GetInsertLocationForBlock());
                                    }
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                foreach (ICellContent gridContent in page.AllGridContents)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (gridContent != null)
                    {
                        foreach (IOneLineItem item in gridContent.Items)
                        {
                            if (item.OneLineItemType != OneLineItemType.Maestro && item.IsNeedToCompose)
                            {
                                InsertComponentInPage(item, model, pageSizeType, GetInsertLocationForBlock(item));
                            }

                        }
                    }
                }
            }
        }

        private void InsertComponentInPage(IOneLineItem oneLineItem, IDxfPageModel model, PageSizeType pageSizeType, Point insertionPoint)
        {
            // A new ComponentComposer is built for each item; its result is placed at the given
            // insertion point in the page model.
            var dxfPageComponent = (new ComponentComposer(oneLineItem, model, pageSizeType))
                                                  .ComposeComponent();
            if (dxfPageComponent != null)
            {
                DrawUtility.InsertComponentInPageModel(dxfPageComponent, model, insertionPoint);
            }
            else
            {
                // A null component does not stop the page; the item's place on the page stays
                // blank and a warning with the model is logged.
                Log.LogWarning("{Model}: expected ComposeComponent to return reference. The OneLineReport will have a component left incorrectly blank.", model.Model);
            }
        }

        /// <summary>
        /// Evaluated on each access, so every log call goes through the shared
        /// BelridorLogging&lt;PageComposer&gt;.Log instance.
        /// </summary>
        static ILogger<PageComposer> Log => BelridorLogging<PageComposer>.Log;
    }
}
