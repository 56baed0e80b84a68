/*
 * Static layout helpers that turn page cell indexes and one-line device models into drawing
 * coordinates and wire lengths, and fill a report page's footer placeholders. Cell positions are
 * offsets from a fixed bottom-left point chosen by page size. The device row sits at that point,
 * and load rows are stacked above it. Load and sensor connection offsets are chosen by source and
 * destination item type from OneLineDrawingConstants, and GetHorizontalLoadWireFactor returns how
 * many length units a wire runs sideways before it reaches its load. FillFooter registers
 * placeholder-to-text replacements on the page and hands width-based trimming and the project
 * number lookup to DSizeDrawingHelper. The class holds no fields, so its methods can be called in
 * any order.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Every result is computed from the arguments, OneLineDrawingConstants, and the configuration,
    /// user and string-manager singletons that FillFooter reads.
    /// </summary>
    public static class LetterSizeDrawingHelper
    {
        /// <summary>
        /// Gets the physical point for graphic eye load connection.
        /// </summary>
        /// <param name="loadConnection">The load connection.</param>
        /// <returns></returns>
        public static double GetGraphicEyeLoadConnectionPointX(int loadConnection)
        {
            // Load connections are numbered from 1. Connection 1 lands on
            // GraphicEyeFirstLoadConnectionPointX and each later one is one SpaceBetweenTwoLoads
            // further, so connection 3 sits two spacings out and 0 would land one spacing before
            // the first.
            return OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointX + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (loadConnection - 1));
        }

        /// <summary>
        /// Gets the physical point for esn load connection.
        /// </summary>
        /// <param name="loadConnection">The load connection.</param>
        /// <returns></returns>
        public static double GetESNLoadConnectionPointX(int loadConnection)
        {
            // Uses the same first point and spacing as GetGraphicEyeLoadConnectionPointX, so both
            // return the same X for the same connection number.
            return OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointX + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (loadConnection - 1));
        }        

        /// <summary>
        /// Gets the physical point for load cell.
        /// </summary>
        /// <param name="pageCellRowIndex">Index of the page cell row.</param>
        /// <param name="pageCellColumnIndex">Index of the page cell column.</param>
        /// <param name="pageSizeType">Defines bottom left cell Points</param>
        /// <returns></returns>
        public static Point GetPhysicalPointForLoadCell(int pageCellRowIndex, int pageCellColumnIndex, PageSizeType pageSizeType)
        {
            // D-size pages have their own bottom-left cell origin; every other PageSizeType shares
            // the default one.
            var bottomLeftPointX = (pageSizeType == PageSizeType.D) ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
            var bottomLeftPointY = (pageSizeType == PageSizeType.D) ? OneLineDrawingConstants.DPageBottomLeftCellPointY : OneLineDrawingConstants.BottomLeftCellPointY;

            // X steps one CellWidth per column. Y starts above the device cell height and adds one
            // CellHeight plus one MarginBetweenRows for each row counted as
            // NumberOfRowsToPlotDevice - row - 1. Row 0 therefore gets the largest offset and the
            // last row sits right on the device cell; with four rows, row 1 would take two heights
            // and two margins.
            var point = new Point()
            {
                X = bottomLeftPointX + (pageCellColumnIndex * OneLineDrawingConstants.CellWidth),
                Y = bottomLeftPointY + OneLineDrawingConstants.DeviceCellHeight + (OneLineDrawingConstants.NumberOfRowsToPlotDevice - pageCellRowIndex - 1) * OneLineDrawingConstants.CellHeight +
                     ((OneLineDrawingConstants.NumberOfRowsToPlotDevice - pageCellRowIndex - 1) * OneLineDrawingConstants.MarginBetweenRows)
            };

            return point;
        }

        /// <summary>
        /// Gets the physical point for device cell.
        /// </summary>
        /// <param name="pageCellRowIndex">Index of the page cell row.</param>
        /// <param name="pageCellColumnIndex">Index of the page cell column.</param>
        /// <param name="pageSizeType">Defines bottom left cell Points in DPageBottomLeftCellPoint</param>
        /// <returns></returns>
        public static Point GetPhysicalPointForDeviceCell(int pageCellRowIndex, int pageCellColumnIndex, PageSizeType pageSizeType)
        {
            // Device cells ignore the row index: they always sit on the bottom-left Y, and only
            // the column moves X by CellWidth.
            var bottomLeftPointX = (pageSizeType == PageSizeType.D) ? OneLineDrawingConstants.DPageBottomLeftCellPointX : OneLineDrawingConstants.BottomLeftCellPointX;
            var bottomLeftPointY = (pageSizeType == PageSizeType.D) ? OneLineDrawingConstants.DPageBottomLeftCellPointY : OneLineDrawingConstants.BottomLeftCellPointY;

            var point = new Point()
            {
                X = bottomLeftPointX + (pageCellColumnIndex * OneLineDrawingConstants.CellWidth),
                Y = bottomLeftPointY
            };

            return point;
        }

        /// <summary>
        /// Gets the physical point for cell.
        /// </summary>
        /// <param name="pageCellRowIndex">Index of the page cell row.</param>
        /// <param name="pageCellColumnIndex">Index of the page cell column.</param>
        /// <param name="pageSizeType">Defines bottom left cell Points</param>
        /// <returns></returns>
        public static Point GetPhysicalPointForCell(int pageCellRowIndex, int pageCellColumnIndex, PageSizeType pageSizeType)
        {
            var point = new Point();

            // Only the row equal to DeviceRowIndex uses the device layout; every other row index,
            // including out-of-range ones, is placed as a load row.
            if (pageCellRowIndex == OneLineDrawingConstants.DeviceRowIndex)
            {
                point = GetPhysicalPointForDeviceCell(pageCellRowIndex, pageCellColumnIndex, pageSizeType);
            }
            else
            {
                point = GetPhysicalPointForLoadCell(pageCellRowIndex, pageCellColumnIndex, pageSizeType);
            }

            return point;
        }

        /// <summary>
        /// Registers placeholder replacements on the page: page numbers, trimmed project fields,
        /// today's date, localized labels and the project number. The page must implement
        /// ITextReplacementContextAware, or the cast below throws. The revision, the {D3} and {D5}
        /// labels and the project number become empty strings unless
        /// IsQuantumOrStandAloneOrMyRoomProduct returns true for the configured product type.
        /// </summary>
        public static void FillFooter(IPage reportPage, int pageCount, int pageNumber, ProjectModelView projectModelView, 
                                        int wiringPageNumber, PageSizeType pageSizeType, bool isPartOfReportPackage)
        {
            var view = (ITextReplacementContextAware)reportPage;

            // {y} receives the total page count and {x}, set below, the current page number.
            view.AddTextReplacement("{y}", pageCount.ToString());
            view.AddTextReplacement("{author name}", GetTrimmedText(projectModelView.CreatedBy,
                OneLineDrawingConstants.MaestroDimmerHorizontalLoadFactor));
            view.AddTextReplacement("{x}", pageNumber.ToString());

            view.AddTextReplacement("{project name}", GetTrimmedText(projectModelView.Name,
                OneLineDrawingConstants.AvailableProjectNameWidth));

            view.AddTextReplacement("{file name}", GetTrimmedText(projectModelView.CurrentFileName,
                OneLineDrawingConstants.AvailableFileNameWidth));

            // Uses the local clock and the report culture, so the month name follows the report
            // language; the pattern gives the full month name and a two-digit day.
            view.AddTextReplacement("{date}", DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo));

            // The integer literal 20 binds this call to the private character-count GetTrimmedText
            // overload, not the width-based public one; the limit of 35 for the location below
            // does the same.
            var docRev = (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()) ?
                GetTrimmedText(projectModelView.DocumentRevision, 20) : string.Empty;
            view.AddTextReplacement("{docrev}", docRev);

            // {city, state} receives the text built by GetLocation, cut to 35 characters.
            view.AddTextReplacement("{city, state}", GetTrimmedText(GetLocation(projectModelView), 35));

            // Written untrimmed. SelectedState is read here and in GetLocation without a null
            // check, so the project needs a selected state object.
            view.AddTextReplacement("{state}", projectModelView.SelectedState.DisplayName);

            // {D1} to {D7} are labels looked up in the report culture; {D3} and {D5} stay blank
            // for product types that the product check rejects.
            view.AddTextReplacement("{D1}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_REIF_A_FIELD_MAP_KEY, ReportUtilities.ReportCultureInfo));
            view.AddTextReplacement("{D2}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_REIF_A_FIELD_MODEL_NUMBER, ReportUtilities.ReportCultureInfo));

            var modelNo = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? VisualIdManager.GetManager().GetString(I18NStringKey.SHT_REIF_A_FIELD_UNIT_NUMBER,
                                ReportUtilities.ReportCultureInfo) : string.Empty;
            view.AddTextReplacement("{D3}", modelNo);
            view.AddTextReplacement("{D4}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_DECORATOR_KEYPAD_COLOR,
                                ReportUtilities.ReportCultureInfo));

            var bottomRep = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? VisualIdManager.GetManager().GetString(I18NStringKey.SHT_REIF_A_FIELD_DECORATOR_STYLE,
                                ReportUtilities.ReportCultureInfo) : string.Empty;
            view.AddTextReplacement("{D5}", bottomRep);
            view.AddTextReplacement("{D6}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_REIF_A_LABEL_REVISION,
                                ReportUtilities.ReportCultureInfo));
            view.AddTextReplacement("{D7}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_REIF_A_FIELD_PART_NUMBER,
                                ReportUtilities.ReportCultureInfo));

            view.AddTextReplacement("{One-Line}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_MYRIA_TITLE_NAME, ReportUtilities.ReportCultureInfo));
            // The application name is upper-cased with the invariant culture, so the result does
            // not depend on the machine's culture.
            view.AddTextReplacement("{NFC}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_GULLIVER_NAME, ReportUtilities.ReportCultureInfo).ToUpperInvariant());

            // The release text formats the application assembly version with the instance suffix
            // appended. The next line adds the current file name in parentheses, trimmed to the
            // project-name width.
            var releaseTextFormat = VisualIdManager.GetManager().GetString(I18NStringKey.TXT_RELEASE_VERSION_TEXT,
                ReportUtilities.ReportCultureInfo, new object[]
                {GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix()});

            view.AddTextReplacement("{Release Text}",  string.Format("{0} ({1})", releaseTextFormat, 
                                GetTrimmedText(projectModelView.CurrentFileName, OneLineDrawingConstants.AvailableProjectNameWidth)));

            view.AddTextReplacement("{of}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_GENERAL_OF_TXT, ReportUtilities.ReportCultureInfo));
            
            view.AddTextReplacement("{Warning}", VisualIdManager.GetManager().GetString(I18NStringKey.FTRTXT_THIS_PAGE, 
                                                                                        ReportUtilities.ReportCultureInfo));
            // The address line depends on the signed-in user: when IsOnlyLSIChannel is true the
            // SHT_LSI_ADDRESS text is used, otherwise the SHT_BOTTOM_TITLE_TXT text.
            if (UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel())
            {
                view.AddTextReplacement("{address}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_LSI_ADDRESS, ReportUtilities.ReportCultureInfo));
            }
            else
            {
                view.AddTextReplacement("{address}", VisualIdManager.GetManager().GetString(I18NStringKey.SHT_BOTTOM_TITLE_TXT, ReportUtilities.ReportCultureInfo));
            }

            // The project number comes from DSizeDrawingHelper only for accepted product types;
            // otherwise an empty string is trimmed and written.
            var prNum = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? DSizeDrawingHelper.GetProjectNumber() : string.Empty;

            // D-size templates use the {Project Number} placeholder with the D-size width limit,
            // while all other page sizes use {pnum} with the letter-size limit.
            var key = pageSizeType == PageSizeType.D ? "{Project Number}" : "{pnum}";
            var projNumWidth = pageSizeType == PageSizeType.D ? OneLineDrawingConstants.AvailableDSizeProjectNumberWidth : OneLineDrawingConstants.AvailableLetterSizeProjectNumberWidth;
            view.AddTextReplacement(key, GetTrimmedText(prNum, projNumWidth));

        }

        /// <summary>
        /// Convenience overload that passes 0 as the wiring page number.
        /// </summary>
        public static void FillFooter(IPage reportPage, int pageCount, int pageNumber, ProjectModelView projectModelView, PageSizeType pageSizeType, bool isPartOfReportPackage)
        {
            FillFooter(reportPage, pageCount, pageNumber, projectModelView, 0, pageSizeType, isPartOfReportPackage);
        }

        /// <summary>
        /// Width-based trimming is handed to DSizeDrawingHelper, so letter-size and D-size pages
        /// trim text the same way.
        /// </summary>
        public static string GetTrimmedText(string text, double availableWidth)
        {
            return DSizeDrawingHelper.GetTrimmedText(text, availableWidth);
        }

        /// <summary>
        /// Also handed to DSizeDrawingHelper; the character-count overload in this class is not
        /// involved.
        /// </summary>
        public static string GetLeftTrimmedText(string sourceText, double availableWidth)
        {
            return DSizeDrawingHelper.GetLeftTrimmedText(sourceText, availableWidth);
        }

        /// <summary>
        /// Builds the footer location. If the state display name is null or empty, the city is used
        /// alone. Otherwise city and state are combined through the localized TXT_CITY_STATE_FORMAT
        /// pattern, with the city as the first argument and the state as the second.
        /// </summary>
        private static string GetLocation(ProjectModelView projectModelView)
        {
            string location;
            if (string.IsNullOrEmpty(projectModelView.SelectedState.DisplayName))
            {
                location = projectModelView.SelectedCityName;
            }
            else
            {
                location = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TXT_CITY_STATE_FORMAT,
                    ReportUtilities.ReportCultureInfo, new object[]
                    { projectModelView.SelectedCityName, projectModelView.SelectedState.DisplayName });
            }
            return location;
        }
        
        /// <summary>
        /// Trims by character count rather than by width. Text whose length is at least maxChars is
        /// cut to maxChars - 3 characters, trailing whitespace is removed and " …" is appended.
        /// With maxChars 20, both a 20-character and a 25-character revision keep 17 characters and
        /// end at 19. Text must not be null, and a maxChars below 3 makes Substring throw.
        /// </summary>
        private static string GetTrimmedText(string text, int maxChars)
        {
            if (text.Length >= maxChars)
            {
                // leave space for multi-byte characters (possibly used in I18N files).
                return text.Substring(0, maxChars - 3).TrimEnd() + " …";
            }
            return text;
        }

        /// <summary>
        /// Decides whether a connection can be drawn upside-right by running three checks in order,
        /// each skipped once an earlier one fails: the column gap, the cells above the source in
        /// its column, and the cells along the destination row. The destination cell is expected to
        /// hold an item, because its type is read directly.
        /// </summary>
        public static bool CheckUpsideRightFeasiblity(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            bool upsideRight = true;

            // check destination point
            var destinationCellRowIndexInWholeConnectionSpace = connectionEndPointIndexes.DestinationCellRowIndexInPage + 
                                                                8 * connectionEndPointIndexes.DestinationCellSectionIndexInPage;
            IOneLineItem destinationItem = page.GetFirstOrDefaultOneLineItem(destinationCellRowIndexInWholeConnectionSpace, 
                                                                             connectionEndPointIndexes.DestinationCellColumnIndexInPage);

            // First connection-space row of the source's section; the upward scan below stops
            // there.
            var topRowIndicesInConnectionSpace = connectionEndPointIndexes.SourceCellSectionIndexInPage * 8;

            // source col and destination col not more than one col apart
            upsideRight = ((connectionEndPointIndexes.DestinationCellColumnIndexInPage - connectionEndPointIndexes.SourceCellColumnIndexInPage) <= 1);
            if (upsideRight)
            {
                // destination is a ballast interface or a power booster
                if (destinationItem.OneLineItemType == OneLineItemType.BallastInterface || destinationItem.OneLineItemType == OneLineItemType.PowerBooster)
                {
                    if (connectionEndPointIndexes.DestinationCellColumnIndexInPage != connectionEndPointIndexes.SourceCellColumnIndexInPage)
                    {
                        upsideRight = false;
                    }
                }
            }

            // check source + connection space
            for (int destinationRow = topRowIndicesInConnectionSpace + connectionEndPointIndexes.SourceCellRowIndexInPage - 1;
                upsideRight && destinationRow >= topRowIndicesInConnectionSpace; destinationRow--)
            {
                IOneLineItem oneLineItem = page.GetFirstOrDefaultOneLineItem(destinationRow, connectionEndPointIndexes.SourceCellColumnIndexInPage);
                // An empty cell is treated as holding the item above it when that item is a sensor
                // of type WirelessSensorOccupancyVacantState; row 0 has no row above it and is not
                // checked this way.
                if (oneLineItem == null && destinationRow > 0)
                {
                    //if the cell is empty then check for a wireless sensor on the row above it
                    IOneLineItem oneLineItemUpInRow = page.GetFirstOrDefaultOneLineItem(destinationRow - 1, connectionEndPointIndexes.SourceCellColumnIndexInPage);
                    if (oneLineItemUpInRow != null && oneLineItemUpInRow.OneLineItemType == OneLineItemType.Sensor &&
                        oneLineItemUpInRow.GetObjectOfType<IOneLineSensor>().SensorType == SensorTypes.WirelessSensorOccupancyVacantState)
                    {
                        oneLineItem = oneLineItemUpInRow;
                    }
                }
                IOneLinePowerBooster booster =  oneLineItem.GetObjectOfType<IOneLinePowerBooster>();
                IOneLineBallastInterface ballastInterface = oneLineItem.GetObjectOfType<IOneLineBallastInterface>();
                // Any item other than a power booster or a ballast interface found here blocks the
                // route, but only when the source and destination columns differ.
                if (oneLineItem != null && booster == null && ballastInterface == null && connectionEndPointIndexes.SourceCellColumnIndexInPage != connectionEndPointIndexes.DestinationCellColumnIndexInPage)
                {
                    upsideRight = false;
                }
            }

            // check device real estate
            for (int checkColumnIndex = connectionEndPointIndexes.SourceCellColumnIndexInPage + 1;
                upsideRight &&
                checkColumnIndex <= connectionEndPointIndexes.DestinationCellColumnIndexInPage;
                checkColumnIndex++)
            {
                IOneLineItem oneLineItem = page.GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.DestinationCellRowIndexInPage, checkColumnIndex);
                if (oneLineItem != null && checkColumnIndex != connectionEndPointIndexes.DestinationCellColumnIndexInPage)
                {
                    upsideRight = false;
                }
            }
            return upsideRight;
        }

        /// <summary>
        /// Returns a vertical connection factor chosen by the source and destination types, using
        /// constants for zones and fixed literals for sensors; every other pairing returns 0.
        /// </summary>
        public static double GetLoadConnectionPointY(IOneLineItem sourceItem, IOneLineItem destinationItem)
        {
            double factor = 0;

            if (sourceItem.OneLineItemType == OneLineItemType.GRAFIKEye)
            {
                if (destinationItem.OneLineItemType == OneLineItemType.Zone)
                {
                    factor = OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointY;
                }
                else if (destinationItem.OneLineItemType == OneLineItemType.Sensor)
                {
                    factor = 1.1136;
                }
            }
            else if (sourceItem.OneLineItemType == OneLineItemType.DRPO)
            {
                if (destinationItem.OneLineItemType == OneLineItemType.Sensor)
                    factor = 1.1;
            }
            else if (sourceItem.OneLineItemType == OneLineItemType.ESN)
            {
                if (destinationItem.OneLineItemType == OneLineItemType.Zone)
                {
                    factor = OneLineDrawingConstants.ESNFirstLoadConnectionPointY;
                }
                else if (destinationItem.OneLineItemType == OneLineItemType.Sensor)
                {
                    GetHorizontalLoadWireFactor(destinationItem, sourceItem);
                    factor = 1;
                }
            }
            return factor;
        }

        /// <summary>
        /// Counts loads from 1 using FirstLoadConnectionPointX as the base rather than the
        /// GrafikEye constant. One load returns the base itself, and each extra load adds
        /// SpaceBetweenTwoLoads.
        /// </summary>
        public static double GetLoadConnectionPointDeltaX(double noOfLoads)
        {
            return OneLineDrawingConstants.FirstLoadConnectionPointX + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (noOfLoads - 1));
        }

        /// <summary>
        /// Chooses the X offset for a connection number by item type. GrafikEye and ControlStation
        /// items use the GrafikEye helper, and DRPO and ESN items use the ESN helper. A Sensor gets
        /// a fixed literal whatever noOfLoads is, and any other type returns 0.
        /// </summary>
        public static double GetLoadConnectionPointDeltaX(IOneLineItem oneLineItem, int noOfLoads)
        {
            double factor = 0;

            if (oneLineItem.OneLineItemType == OneLineItemType.GRAFIKEye || oneLineItem.OneLineItemType == OneLineItemType.ControlStation)
            {
                factor = GetGraphicEyeLoadConnectionPointX(noOfLoads);
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.DRPO)
            {
                factor = GetESNLoadConnectionPointX(noOfLoads);
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.ESN)
            {
                factor = GetESNLoadConnectionPointX(noOfLoads);
            }

            if (oneLineItem.OneLineItemType == OneLineItemType.Sensor)
            {
                factor = 1.3922;
            }

            return factor;
        }

        /// <summary>
        /// Adds the two points component-wise, turning a zone's offset from the connection point
        /// into a page position: (1, 2) plus (3, 4) gives (4, 6).
        /// </summary>
        public static Point GetInsertionPointForZone(Point relativeLeftBottomPoint, Point pageReferenceConnectionPoint)
        {
            return new Point()
            {
                X = relativeLeftBottomPoint.X + pageReferenceConnectionPoint.X,
                Y = relativeLeftBottomPoint.Y + pageReferenceConnectionPoint.Y
            };
        }

        /// <summary>
        /// X offset of a sensor on a control station keypad: the gang insertion X, plus the
        /// first-keypad X for the insert or non-insert layout, plus one keypad spacing per gang
        /// position, plus one load spacing per sensor after the first. sensorSequenceNumber is
        /// unsigned and expected to start at 1; at 0 the subtraction wraps to uint.MaxValue instead
        /// of going negative.
        /// </summary>
        internal static double GetSensorDeltaXForControlStation(byte gangPosition, uint sensorSequenceNumber, bool isInsert)
        {
            double factor = 0.0;
            // The two branches differ only in which first-keypad insertion constant they add.
            if (isInsert)
            {
                factor = OneLineDrawingConstants.KeypadGangInsertionPoint.X + OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X
                        + OneLineDrawingConstants.SpaceBetweenTwoKeyPads * gangPosition + OneLineDrawingConstants.SpaceBetweenTwoLoads * (sensorSequenceNumber - 1);
            }
            else
            {
                factor = OneLineDrawingConstants.KeypadGangInsertionPoint.X + OneLineDrawingConstants.FirstKeypadInsertionPointForNonInsert.X
                        + OneLineDrawingConstants.SpaceBetweenTwoKeyPads * gangPosition + OneLineDrawingConstants.SpaceBetweenTwoLoads * (sensorSequenceNumber - 1);
            }
            return factor;
        }

        /// <summary>
        /// Point is a struct, so only the copy is shifted along Y by verticalDistance, and
        /// prevPoint itself stays unchanged.
        /// </summary>
        public static Point GetNextVerticalPoint(Point prevPoint, double verticalDistance)
        {
            Point nextPoint = prevPoint;
            nextPoint.Y += verticalDistance;

            return nextPoint;
        }

        /// <summary>
        /// Unlike GetNextVerticalPoint, the distance becomes the absolute X rather than being added
        /// to prevPoint.X; only Y is carried over, so (5, 2) with 3 gives (3, 2).
        /// </summary>
        public static Point GetNextHorizontalPoint(Point prevPoint, double horizontalDistance)
        {
            Point nextPoint = new Point()
            {
                X = horizontalDistance,
                Y = prevPoint.Y
            };

            return nextPoint;
        }

        /// <summary>
        /// DRPO, GrafikEye and ControlStation sources share the GrafikEye vertical constant, ESN
        /// sources use their own, and every other source type returns 0.
        /// </summary>
        public static double GetLoadConnectionPointDeltaY(IOneLineItem sourceDevice)
        {
            double verticalFactor = 0;
            switch (sourceDevice.OneLineItemType)
            {
                case OneLineItemType.DRPO:
                case OneLineItemType.GRAFIKEye:
                case OneLineItemType.ControlStation:
                    {
                        verticalFactor = OneLineDrawingConstants.GraphicEyeFirstLoadConnectionPointY;
                        break;
                    }
                case OneLineItemType.ESN:
                    {
                        verticalFactor = OneLineDrawingConstants.ESNFirstLoadConnectionPointY;
                        break;
                    }
            }

            return verticalFactor;
        }

        /// <summary>
        /// Returns how many length units a load wire runs sideways from its source to the
        /// destination load. Shade power panel supplies are measured by walking their outputs and
        /// return early. Every other case is picked by destination type in the switch, and types
        /// with no case keep the default.
        /// </summary>
        public static double GetHorizontalLoadWireFactor(IOneLineItem destinationLoad, IOneLineItem sourceItem)
        {
            double horizontalLengthUnitCovered = 1; // 1 LengthUnit = 0.25 inch; 4 LengthUnit = 1inch

            if (sourceItem.OneLineItemType == OneLineItemType.ShadePowerPanelPowerSupply)
            {
                // && binds tighter than ||, so the output walk runs when the destination is a
                // control station with a device powered by this supply, or when the destination
                // itself is assigned to this supply; otherwise the switch below handles it.
                if (destinationLoad.OneLineItemType == OneLineItemType.ControlStation &&
                    ((IOneLineControlStation)destinationLoad).ControlStationDevices.Any(device => device.PowerSupplyAssignedTo == sourceItem) ||
                    destinationLoad.PowerSupplyAssignedTo == sourceItem)
                {
                    // Outputs are walked in order, and each one before the destination adds width:
                    // a full output adds its item count and a compact one adds one unit. For
                    // example, a full output of 3 items, then a compact one, then a full output
                    // holding the destination at index 2 give 1 + 3 + 1 + 2 = 7.
                    foreach (IOneLinePowerSupplyOutput item in ((IOneLineShadePowerPanel)sourceItem).OneLinePowerSupplyOutputs)
                    {
                        // An output counts as full when, ignoring shades, it holds an item that is
                        // not a control station, or a control station that is a single T-tap
                        // device, has more than one device, or has a first device with sensors.
                        if (item.OneLinePowerDrawingItems.Where(item1 => !(item1.OneLineItemType == OneLineItemType.Shade)).
                            Any(item1 => !(item1 is IOneLineControlStation) || (((IOneLineControlStation)item1).IsSingleTTapDevice
                                || ((IOneLineControlStation)item1).ControlStationDevices.Count > 1 || ((IOneLineControlStation)item1).ControlStationDevices[0].Sensors.Count > 0)))
                        {
                            if (item.OneLinePowerDrawingItems.Contains(destinationLoad))
                            {
                                // The destination's position within its output is added, so a
                                // destination at index 0 adds nothing.
                                horizontalLengthUnitCovered += item.OneLinePowerDrawingItems.IndexOf(destinationLoad);
                                break;
                            }
                            else
                            {
                                horizontalLengthUnitCovered += item.OneLinePowerDrawingItems.Count;
                            }
                        }
                        else if (item.OneLinePowerDrawingItems.Count > 0)
                        {
                            // In a compact output the destination ends the walk without adding
                            // anything; empty outputs are skipped entirely.
                            if (item.OneLinePowerDrawingItems.Contains(destinationLoad))
                            {
                                break;
                            }
                            else
                            {
                                horizontalLengthUnitCovered++;
                            }
                        }
                    }
                    // Returned even when no output held the destination, in which case every
                    // output has been counted.
                    return horizontalLengthUnitCovered;
                }
            }

            switch (destinationLoad.OneLineItemType)
            {
                case OneLineItemType.SensorZone:
                    {
                        // A sensor zone is measured by the load wire of its parent zone.
                        horizontalLengthUnitCovered = (destinationLoad.Parent as IOneLineZone).ConnectedToLoadWire;
                        break;
                    }
                case OneLineItemType.Zone:
                    {
                        // Zones under the listed power supply and power pack parents all use the
                        // fixed PowPakPlugInHorizontalFactor instead of their own load wire.
                        if (destinationLoad.Parent.OneLineItemType == OneLineItemType.LightingSystemPlugInPowerSupply || destinationLoad.Parent.OneLineItemType == OneLineItemType.LightingSystemPowerSupply
                            || destinationLoad.Parent.OneLineItemType == OneLineItemType.LightingSystemPowerSupplyDRPO || destinationLoad.Parent.OneLineItemType == OneLineItemType.LightingSystemPowerSupplyEFCOB
                            || destinationLoad.Parent.OneLineItemType == OneLineItemType.NXFSuppliedByPowPakPlugin || destinationLoad.Parent.OneLineItemType == OneLineItemType.MultiFlourLchPowerPack ||
                            destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakControllerSystem || destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInController)
                        {
                            horizontalLengthUnitCovered = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                        }
                        else
                        {
                            IOneLineZone oneLineZone = destinationLoad as IOneLineZone;
                            horizontalLengthUnitCovered = oneLineZone.ConnectedToLoadWire;
                            // With a standalone dimmer or switch source, a zone on a control
                            // station device is placed by gang: gang 2 gives 2 ×
                            // ControlStationDeviceHorizontalLoadFactor + 1, while gang 0 keeps the
                            // zone's load wire.
                            if (LetterSizeConnectionHelper.IsStandaloneDimmerOrSwitch(sourceItem) && oneLineZone.Parent is IOneLineControlStationDevice)
                            {
                                var controlStationDevice = oneLineZone.Parent as IOneLineControlStationDevice;
                                var gangPosition = controlStationDevice.GangPosition;
                                if (gangPosition > 0)
                                {
                                    horizontalLengthUnitCovered = gangPosition * OneLineDrawingConstants.ControlStationDeviceHorizontalLoadFactor + 1;
                                }
                            }

                        }
                        break;
                    }
                case OneLineItemType.PowerBooster:
                    {
                        // A power booster is measured by its parent zone, with the same gang
                        // override as a zone when the source is a standalone dimmer or switch.
                        IOneLineZone parentZone = ((IOneLinePowerBooster)destinationLoad).ParentZone;
                        horizontalLengthUnitCovered = parentZone.ConnectedToLoadWire;
                        if (LetterSizeConnectionHelper.IsStandaloneDimmerOrSwitch(sourceItem))
                        {
                            var controlStationDevice = parentZone.Parent as IOneLineControlStationDevice;
                            var gangPosition = controlStationDevice.GangPosition;
                            if (gangPosition > 0)
                            {
                                horizontalLengthUnitCovered = gangPosition * OneLineDrawingConstants.ControlStationDeviceHorizontalLoadFactor + 1;
                            }
                        }
                        break;
                    }
                case OneLineItemType.Sensor:
                    {
                        IOneLineSensor oneLineSensor = destinationLoad as IOneLineSensor;

                        // Sensors fed by an EmergencyLightingInterfaceSensor source keep the
                        // default of 1.
                        if (sourceItem.OneLineItemType != OneLineItemType.EmergencyLightingInterfaceSensor)
                        {
                            // A wired sensor on a control station device is placed by gang and
                            // sequence: gang 2 with sequence 1 gives 2 ×
                            // GapBetweenControlStationDevice + 1. DevicesConnectedTo must hold at
                            // least one entry.
                            if (oneLineSensor.DevicesConnectedTo[0] is IOneLineControlStationDevice && !oneLineSensor.IsWireLess)
                            {
                                horizontalLengthUnitCovered = (oneLineSensor.DevicesConnectedTo[0] as IOneLineControlStationDevice).GangPosition * OneLineDrawingConstants.GapBetweenControlStationDevice + oneLineSensor.SensorSequenceNumber;
                            }
                            else if (sourceItem is IOneLineGrafikEye)
                            {
                                // Under a GrafikEye source a wireless sensor takes 1 unit and a
                                // wired one takes 0.
                                if (oneLineSensor.IsWireLess)
                                {
                                    horizontalLengthUnitCovered = 1;
                                }
                                else
                                    horizontalLengthUnitCovered = 0;
                            }
                            else if (oneLineSensor.IsWireLess)
                            {
                                // Other wireless sensors use the fixed single-sensor wire, and
                                // other wired ones use their own load wire.
                                horizontalLengthUnitCovered = OneLineDrawingConstants.SingleSensorConnectionLoadWire;
                            }
                            else
                            {
                                horizontalLengthUnitCovered = oneLineSensor.ConnectedToLoadWire;
                            }
                        }
                        break;
                    }
                case OneLineItemType.EmergencyLightingInterface:
                case OneLineItemType.EmergencyDriver:
                case OneLineItemType.EmergencyKeypad:
                    {
                        // Emergency items take no horizontal run under a GrafikEye source; source
                        // types not listed in this case keep the default of 1.
                        if (sourceItem is IOneLineGrafikEye)
                        {
                            horizontalLengthUnitCovered = 0;
                        }
                        else if (sourceItem.OneLineItemType == OneLineItemType.ESN)
                        {
                            // Sensors is read as a collection of groups. The emergency item goes
                            // one wire past the last sensor of the last group, so a last sensor on
                            // wire 3 gives 4, and an ESN without sensors gives 1.
                            IOneLineESN esn = sourceItem as IOneLineESN;
                            int value = 0;
                            if (esn.Sensors.Count > 0)
                            {
                                value = esn.Sensors.Last().Last().ConnectedToLoadWire;
                            }
                            horizontalLengthUnitCovered = value + 1;
                        }
                        else if (sourceItem.OneLineItemType == OneLineItemType.ESNZeroToTenSwitched)
                        {
                            // Same rule as the ESN branch, read through
                            // IOneLineESNZeroToTenSwitched.
                            IOneLineESNZeroToTenSwitched esn = sourceItem as IOneLineESNZeroToTenSwitched;
                            int value = 0;
                            if (esn.Sensors.Count > 0)
                            {
                                value = esn.Sensors.Last().Last().ConnectedToLoadWire;
                            }
                            horizontalLengthUnitCovered = value + 1;
                        }
                        break;
                    }
                case OneLineItemType.BallastInterface:
                    {
                        // The supply check looks at different ancestor levels. Lighting system
                        // supplies and MultiFlourLchPowerPack are tested three parents up, while
                        // NXFSuppliedByPowPakPlugin, PowPakControllerSystem and
                        // PowPakPlugInController are tested on the direct parent. Any match uses
                        // PowPakPlugInHorizontalFactor.
                        if (destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.LightingSystemPlugInPowerSupply
                            || destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.LightingSystemPowerSupply
                            || destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.LightingSystemPowerSupplyDRPO
                            || destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.LightingSystemPowerSupplyEFCOB
                            || destinationLoad.Parent.OneLineItemType == OneLineItemType.NXFSuppliedByPowPakPlugin
                            || destinationLoad.Parent.Parent.Parent.OneLineItemType == OneLineItemType.MultiFlourLchPowerPack
                            || destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakControllerSystem
                            || destinationLoad.Parent.OneLineItemType == OneLineItemType.PowPakPlugInController)
                        {
                            horizontalLengthUnitCovered = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                        }
                        else
                        {
                            // Otherwise the ballast interface takes the load wire of its
                            // grandparent, which must be an IOneLineZone for the cast to succeed.
                            horizontalLengthUnitCovered = ((IOneLineZone)((IOneLineBallastInterface)destinationLoad).Parent.Parent).ConnectedToLoadWire;
                        }
                        break;
                    }
                case OneLineItemType.Shade:
                    {
                        IOneLineShade shade = destinationLoad as IOneLineShade;
                        // Shades are spaced by sequence number, unless their parent is a plug-in
                        // power supply, which uses one fixed connection wire.
                        horizontalLengthUnitCovered = shade.SequenceNumber;
                        if (shade.Parent is IOneLinePlugInPowerSupply)
                        {
                            horizontalLengthUnitCovered = OneLineDrawingConstants.PlugInPowerSupplyConnectionLoadWire;
                        }
                        break;
                    }
                case OneLineItemType.ShadeComponent:
                    {
                        // Shade components and ESN setup kits both use their own
                        // ConnectedToLoadWire.
                        horizontalLengthUnitCovered = (destinationLoad as IConnectableOneLineItem).ConnectedToLoadWire;
                        break;
                    }
                case OneLineItemType.ESNSetupKit:
                    {
                        horizontalLengthUnitCovered = (destinationLoad as Belridor.Gulliver.DomainObjects.OneLine.Interfaces.IOnelineESNSetupKit).ConnectedToLoadWire;
                        break;

                    }
                case OneLineItemType.RemoteDimmer5A:
                case OneLineItemType.RemoteDimmer10A:
                case OneLineItemType.RemoteDimmer15A:
                    {
                        // Remote dimmers add HorizontalFactorForRemoteDimmers to a gang offset:
                        // gang 3 gives 3 × ControlStationDeviceHorizontalLoadFactor plus that
                        // factor, and gang 0 gives the factor alone. The parent must be a control
                        // station device.
                        int gangPosition = (destinationLoad.Parent as IOneLineControlStationDevice).GangPosition;
                        if (gangPosition > 0)
                        {
                            horizontalLengthUnitCovered = gangPosition * OneLineDrawingConstants.ControlStationDeviceHorizontalLoadFactor + OneLineDrawingConstants.HorizontalFactorForRemoteDimmers;
                        }
                        else
                        {
                            horizontalLengthUnitCovered = gangPosition + OneLineDrawingConstants.HorizontalFactorForRemoteDimmers;
                        }
                        break;
                    }
            }
            // Destination types with no case, such as ControlStation, return the default of 1.
            return horizontalLengthUnitCovered;
        }
    }
}
