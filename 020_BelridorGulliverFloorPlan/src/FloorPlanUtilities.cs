/*
 * Provides static helpers shared by the floor plan editor. They cover zoom stepping, picker option
 * lists, frozen default brushes, unit conversions between PDF points, canvas pixels and scaled
 * inches, file names for drawing export, collation of connection errors, and shade colours read
 * from the shape configuration singleton. Option lists and brushes are built lazily on first read
 * and then reused. The zoom stepping methods work on a private step list that is finer than the
 * ZoomLevelOptions list. Distances use the floor scale factor in both directions:
 * GetPointAtDistanceToReferencePoint divides a distance by 12 over the scale, and
 * GetDistanceBetweenPointsInInches multiplies by it.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.FloorPlan.Drawing;
#endregion

namespace Belridor.Gulliver.FloorPlan
{
    #region Class
    /// <summary>
    /// Floor Plan Utilities class
    /// </summary>
    public static class FloorPlanUtilities
    {
        #region Constants
        /// <summary>
        /// Canvas pixels per inch; also the target DPI when PDF points (72 per inch) are converted
        /// to canvas units.
        /// </summary>
        public const short BlankCanvasDPI = 96;
        /// <summary>
        /// Paper dimensions in inches; multiplied by BlankCanvasDPI to size a blank canvas, 34 × 96
        /// = 3264 wide and 22 × 96 = 2112 high, both within the range of short.
        /// </summary>
        public const short DSizePaperWidth = 34;
        public const short DSizePaperHeight = 22;
        /// <summary>
        /// Compared directly against a PDF media box width and height in
        /// IsPDFMediaBoxSmallerThanThreshold, with no unit conversion.
        /// </summary>
        public const double ANSIESizePaperWidthInPixels = 3168.0;
        public const double ANSIESizePaperHeightInPixels = 2448.0;
        #endregion


        #region Private Variables
        /// <summary>
        ///  To hold zoom levels, just for FP editor which is fixed no module level info needed
        /// </summary>
        private static IList<double> zoomLevelOptions;

        /// <summary>
        /// Backing fields for the lazily built option lists below; they stay null until their
        /// property is first read.
        /// </summary>
        private static IList<int> fontSizeOptions;
        private static IList<double> lineWeightOptions;
        private static IList<double> cloudStyleOptions;


        /// <summary>
        /// Ordered ascending, which GetNextZoomLevel and GetPreviousZoomLevel depend on because
        /// they scan with SkipWhile and TakeWhile; the first and last entries are the zoom bounds.
        /// </summary>
        private static List<double> zoomLevels = new List<double>() { 10,
                                                                     12.5,//Added for backward compatibility and smooth zoom in/out operations.
                                                                     25,
                                                                     33.3,//Added for backward compatibility and smooth zoom in/out operations.
                                                                     50,
                                                                     66.7,//Added for backward compatibility and smooth zoom in/out operations.
                                                                     75,
                                                                     88.6,//Added for backward compatibility and smooth zoom in/out operations.
                                                                     100,
                                                                     125,
                                                                     150,
                                                                     200,
                                                                     300,//Added for backward compatibility and smooth zoom in/out operations.
                                                                     400,
                                                                     600,//Added for backward compatibility and smooth zoom in/out operations.
                                                                     800,
                                                                     1200};

        /// <summary>
        /// Backing fields for lazily created brushes; each brush is frozen once created so it can
        /// be shared by every shape.
        /// </summary>
        private static Brush defaultColorOption;
        private static Brush defaultFillOption;
        private static IList<Brush> colorOptions;

        /// <summary>
        /// Built from the configuration singleton during type initialization, so a failure there
        /// surfaces as a TypeInitializationException on first use of any member of this class.
        /// </summary>
        public static Brush AreaTrackerFillBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.ColorName.TrackerRectangleFillColor);
        /// <summary>
        /// Zoom values here use the same percentage scale as the zoom lists, where 100 is full
        /// size.
        /// </summary>
        public static uint MaximumZoomLevelForConnection = 400;
        public static uint FullSizeZoomLevel = 100;
        public static int ConnectionSelectionPadding = 10;

        #endregion
        #region Public Methods

        /// <summary>
        /// This method make returns the dpi of the image by converting bytearray to memorystream of image and it closes the memory stream at the end.
        /// </summary>
        /// <param name="imageArray">A Byte[] array contains JPEG image.</param>
        /// <returns>Returns the DPI of JPEG image.</returns>
        public static int? GetDPIFromImage(byte[] imageArray)
        {
            // The stream stays open while the Bitmap reads it, and the using block disposes it
            // after the DPI has been taken.
            using (MemoryStream imageStream = new MemoryStream(imageArray))
            {
                // Throws ArgumentException when the bytes are not an image format GDI+ can decode;
                // no null is returned in that case.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageStream);
                // Only the horizontal resolution is read, and Convert.ToInt32 rounds it, e.g.
                // 299.9994 becomes 300.
                int dpi = Convert.ToInt32(bitmap.HorizontalResolution);
                bitmap.Dispose();
                return dpi;
            }
        }

        /// <summary>
        /// Returns image relative path from absolute path.
        /// Assumes image directory path in gulliver configuration as absolute path parent folder path.
        /// </summary>
        /// <param name="absolutePath">Absolute path for the image.</param>
        /// <returns>Relative path based on the one configured in gulliver.cfg file.</returns>
        public static string GetImageRelativePath(string absolutePath)
        {
            // The configured image directory plus one separator forms the prefix length to strip.
            string imageDirectory = GulliverConfiguration.Instance.ImageDirectory + Path.DirectorySeparatorChar;
            // Strips by character count only and does not check that absolutePath actually starts
            // with the image directory; a path shorter than the prefix makes Remove throw
            // ArgumentOutOfRangeException.
            return absolutePath.Remove(0, imageDirectory.Count());
        }

        /// <summary>
        /// This method calculate the position of device from the RC/Window that we have already stored. It calculate the X-cordinate and Y-cordinate using Math.Cos and Math.Sin method with values of RC/Window that returns distance between RC/Window and connected DEVICE and then add/subtract that value from floor X-cordinate and floor Y-cordinate.
        /// </summary>
        /// <param name="distance">Distance between RC/Window and DEVICE to find DEVICE location.</param>
        /// <param name="floorScaleFactor">Scale factor of a floor.</param>
        /// <param name="rotationAngle">Viewer angle of a floor.</param>
        /// <param name="referencePoint">Position of RC/Window.</param>
        /// <returns>Returns the point object which after calculating the position of DEVICE.</returns>
        public static Point GetPointAtDistanceToReferencePoint(double distance, double floorScaleFactor, double rotationAngle, Point referencePoint)
        {
            // rotationAngle is in degrees and is converted to radians here; an angle of 0 moves
            // purely along X.
            double changeInX = Math.Cos(rotationAngle * (Math.PI / 180)) * distance;
            double changeInY = Math.Sin(rotationAngle * (Math.PI / 180)) * distance;

            // Dividing by 12 / floorScaleFactor converts the distance into canvas units. Y is
            // subtracted because canvas Y grows downward, so a positive angle moves up on screen.
            // Example: distance 24, scale 1, angle 90 gives changeInY 24 and a point 2 units above
            // the reference.
            return new Point(referencePoint.X + (changeInX / (12.0 / floorScaleFactor)),
                referencePoint.Y - (changeInY / (12.0 / floorScaleFactor)));
        }

        /// <summary>
        /// This method calculates the canvas height
        /// </summary>
        /// <returns>Canvas Height </returns>
        private static short GetBlankCanvasPixelHeight()
        {
            // 96 × 22 = 2112 pixels.
            return (short)(BlankCanvasDPI * DSizePaperHeight);
        }

        /// <summary>
        /// Checks whether pdf media box size is smaller than anise E size paper.
        /// </summary>
        /// <param name="pdfMediaBox">Pdf media box in which floor plan is available.</param>
        /// <returns>True, if pdf media box size is smaller than anise E size paper; else false.</returns>
        public static bool IsPDFMediaBoxSmallerThanThreshold(Rect pdfMediaBox)
        {
            // True if either dimension falls short, e.g. a 3000 × 3000 box returns true because
            // its width is under 3168.
            return (ANSIESizePaperWidthInPixels > pdfMediaBox.Width || ANSIESizePaperHeightInPixels > pdfMediaBox.Height);
        }

        /// <summary>
        /// This method calculates the canvas width
        /// </summary>
        /// <returns>Canvas Width </returns>
        private static short GetBlankCanvasPixelWidth()
        {
            // 96 × 34 = 3264 pixels.
            return (short)(BlankCanvasDPI * DSizePaperWidth);
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// List of Zoom level options available
        /// </summary>
        public static IList<double> ZoomLevelOptions
        {
            get
            {
                if (zoomLevelOptions == null)
                {
                    // Coarser than the private zoomLevels step list; zoom in/out stepping can land
                    // on values such as 33.3 that are not in this list.
                    zoomLevelOptions = new List<double> { 10, 25, 50, 75, 100, 125, 150, 200, 400, 800, 1200 };
                }
                return zoomLevelOptions;
            }
        }

        /// <summary>
        /// List of Font size options available
        /// </summary>
        public static IList<int> FontSizeOptions
        {
            get
            {
                if (fontSizeOptions == null)
                {
                    // Returned as the same mutable list on every read, so any change made by a
                    // caller is seen by all later callers.
                    fontSizeOptions = new List<int> { 8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
                }
                return fontSizeOptions;
            }
        }

        /// <summary>
        /// Holds the default color options
        /// </summary>
        public static Brush DefaultColorOption
        {
            get
            {
                if (defaultColorOption == null)
                {
                    // Black, frozen so the shared instance can be used anywhere without being
                    // modified.
                    defaultColorOption = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    defaultColorOption.Freeze();
                }
                return defaultColorOption;
            }
        }

        /// <summary>
        /// Holds the default fill options
        /// </summary>
        public static Brush DefaultFillOption
        {
            get
            {
                if (defaultFillOption == null)
                {
                    // White, frozen for the same reason as DefaultColorOption.
                    defaultFillOption = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    defaultFillOption.Freeze();
                }
                return defaultFillOption;
            }
        }


        /// <summary>
        /// Holds the color options
        /// </summary>
        public static IList<Brush> ColorOptions
        {
            get
            {
                if (colorOptions == null)
                {
                    // The first two entries are the shared default fill and colour brushes, so the
                    // palette starts with white then black.
                    colorOptions = new List<Brush> { DefaultFillOption, DefaultColorOption, new SolidColorBrush(Color.FromRgb(192, 0, 0)), new SolidColorBrush(Color.FromRgb(255, 0, 0)), new SolidColorBrush(Color.FromRgb(255, 192, 0)),
                                                                       new SolidColorBrush(Color.FromRgb(255, 255, 0)),new SolidColorBrush(Color.FromRgb(146, 208,80)), new SolidColorBrush(Color.FromRgb(0,176,80)),
                                                                       new SolidColorBrush(Color.FromRgb(0, 176, 240)), new SolidColorBrush(Color.FromRgb(0, 112,192)),new SolidColorBrush(Color.FromRgb(0, 32, 96)),new SolidColorBrush(Color.FromRgb(112,48,160))};
                    // ToList makes a copy only to iterate; Freeze is applied to the brush objects
                    // themselves, so the palette entries stay frozen.
                    colorOptions.ToList().ForEach(color => color.Freeze());
                }
                return colorOptions;
            }
        }


        /// <summary>
        /// Holds the line weight options
        /// </summary>
        public static IList<double> LineWeightOptions
        {
            get
            {
                if (lineWeightOptions == null)
                {
                    // Line weights are whole values from 1 to 3.
                    lineWeightOptions = new List<double> { 1, 2, 3 };
                }
                return lineWeightOptions;
            }
        }

        /// <summary>
        /// Holds the cloud style options
        /// </summary>
        public static IList<double> CloudStyleOptions
        {
            get
            {
                if (cloudStyleOptions == null)
                {
                    // Listed in descending order, unlike the other option lists.
                    cloudStyleOptions = new List<double> { 3, 2, 1 };
                }
                return cloudStyleOptions;
            }
        }

        #endregion


        #region ZoomLevels


        /// <summary>
        /// This method will return the next zoom level option from the Zoom Level options avaialble in canvas. If the currentZoomLevel is greater than or equal to the maximum zoom level
        /// available then it returns the maximum zoom level  
        /// </summary>
        public static double GetNextZoomLevel(double currentZoomLevel)
        {
            double nextZoomLevel;

            // At or above the top step the result clamps to 1200 rather than moving past it.
            if (currentZoomLevel >= zoomLevels.Last())
                nextZoomLevel = zoomLevels.Last();
            else
                nextZoomLevel = zoomLevels.SkipWhile(p => p <= currentZoomLevel).First();

            return nextZoomLevel;
        }


        /// <summary>
        /// This method will return the previous zoom level option from the Zoom Level options avaialble in canvas. If the currentZoomLevel is less than or equal to the minimum zoom level
        /// available then it returns the minimum zoom level  
        /// </summary>
        public static double GetPreviousZoomLevel(double currentZoomLevel)
        {
            double nextZoomLevel;

            // At or below 10 the result clamps to the lowest step.
            if (currentZoomLevel <= zoomLevels.First())
                nextZoomLevel = zoomLevels.First();
            else
                nextZoomLevel = zoomLevels.TakeWhile(p => p < currentZoomLevel).Last();

            return nextZoomLevel;
        }

        /// <summary>
        /// This method will return the minimum zoom level available in canvas. 
        /// </summary>
        public static double GetMinimumZoomLevel()
        {
            return zoomLevels.First();
        }

        /// <summary>
        /// This method will return the maximum zoom level available in canvas.
        /// </summary>
        public static double GetMaximumZoomLevel()
        {
            return zoomLevels.Last();

        }

        #endregion


        #region Private Methods

        /// <summary>
        /// This method converts a unit from first dpi to second
        /// </summary>
        /// <param name="units">Units to Convert</param>
        /// <param name="fromDPI">DPI to Convert from</param>
        /// <param name="toDPI">DPI to Convert to</param>
        /// <returns>Converted Unit</returns>
        private static double GetDifferentDPIUnits(double units, double fromDPI, double toDPI)
        {
            // Divides before multiplying, so the value is first taken back to inches and then
            // scaled to the target DPI.
            return (units / fromDPI * toDPI);
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// This method converts a point unit to pixel unit
        /// </summary>
        /// <param name="units">Point Units to Convert</param>
        /// <returns>Pixel Unit</returns>
        public static double GetCanvasUnitsFromPDFUnits(double units)
        {
            // PDF units are points at 72 per inch, so 720 points become 720 / 72 × 96 = 960 canvas
            // pixels.
            return GetDifferentDPIUnits(units, 72, BlankCanvasDPI);

        }


        /// <summary>
        /// Collates error messages into one
        /// </summary>
        public static string GenerateErrorMessage(IDictionary<Enum, string> allConnectionFailureMessages)
        {
            // A null or empty dictionary falls through and yields an empty string.
            string connectionFailureMessage = string.Empty;

            if (allConnectionFailureMessages != null && allConnectionFailureMessages.Count > 0)
            {
                //First collate all the business rules error messages
                var businessRuleErrorMessages = from keyValue in allConnectionFailureMessages where keyValue.Key is BusinessRulesErrorCodeEnum select keyValue.Value;

                if (businessRuleErrorMessages.Count() > 0)
                {
                    // When any business rule errors are present, all of them are returned, one per
                    // line, and connection error codes are ignored.
                    connectionFailureMessage = string.Join(Environment.NewLine, businessRuleErrorMessages.ToArray());
                }

                else
                {
                    //Get the error message with highest priority
                    SortedList<short, string> prioritisedErrorMessages = new SortedList<short, string>();

                    // Only ConnectionErrorCode keys are ranked; other enum keys are skipped here.
                    foreach (Enum errorCode in allConnectionFailureMessages.Keys)
                    {
                        // Each priority becomes a SortedList key, so two codes with the same
                        // priority make Add throw ArgumentException.
                        if ((errorCode) is ConnectionErrorCode)
                            prioritisedErrorMessages.Add(((ConnectionErrorCode)errorCode).GetPriority(), allConnectionFailureMessages[errorCode]);
                    }

                    // SortedList orders keys ascending, so Last takes the message whose code has
                    // the largest priority number, e.g. priorities 1 and 5 return the priority 5
                    // message.
                    if (prioritisedErrorMessages.Count > 0)
                        connectionFailureMessage = prioritisedErrorMessages.Last().Value;
                    else
                        connectionFailureMessage = string.Join(Environment.NewLine, allConnectionFailureMessages.Values.ToArray());

                }
            }

            return connectionFailureMessage;
        }
        #endregion

        #region Dxf

        /// <summary>
        /// This method removes all the special characters/invalid characters from the passed name and returns valid  dxf filename
        /// </summary>
        /// <param name="name">Name of the shape from which invalid characters to be removed.</param>
        /// <returns>Returns</returns>
        public static string RemoveSpecialCharacterFromName(string name)
        {
            // Joins both invalid character sets into one string; duplicates between them do not
            // affect the character class.
            string invalidChars = string.Format("{0}{1}", new string(Path.GetInvalidFileNameChars()), new string(Path.GetInvalidPathChars()));
            // Regex.Escape escapes the characters that are special in a pattern before they are
            // placed inside the bracket class.
            Regex regex = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
            // Each invalid character is removed, not replaced, e.g. "Floor 1: Lobby" becomes
            // "Floor 1 Lobby"; a null name makes Replace throw ArgumentNullException.
            return regex.Replace(name, "");
        }

        /// <summary>
        /// This method returns valid  dxf filename based on floor name
        /// </summary>
        /// <param name="floorName"> Floor Name </param>
        /// <returns>valid dxf filename </returns>
        public static string GetValidDxfFileName(string floorName)
        {
            string fileName = RemoveSpecialCharacterFromName(floorName);
            // A name made entirely of invalid characters ends up empty, so a unique GUID-based
            // name is used instead.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = "Floor-" + Guid.NewGuid().ToString();
            }
            else
            {
                // Non-empty names get a trailing period, e.g. "Floor 1 Lobby."; the GUID fallback
                // name gets none.
                fileName += '.';
            }
            return fileName;
        }
        /// <summary>
        ///  This method returns the fcale factor of the floor.
        /// </summary>
        /// <param name="parentFloorPlan">Floor plan object.</param>
        /// <returns>Returns the double value of the scale factor of the floor.</returns>
        public static double GetFloorScaleFactor(GraphicalSheet parentFloorPlan)
        {
            return DomainObjectUtilities.GetFloorScaleFactor(parentFloorPlan);
        }

        /// <summary>
        /// This method return the distance between two points where 1 ft = 12 inches rounded to a whole number
        /// </summary>
        /// <param name="firstPoint">First point object.</param>
        /// <param name="secondPoint">Second point object.</param>
        /// <param name="floorPlanScaleFactor">Scale factor of the floorplan.</param>
        /// <returns>Returns double value stating the distance between two points</returns>
        public static double GetDistanceBetweenPointsInInches(Point firstPoint, Point secondPoint, double floorPlanScaleFactor)
        {
            // Converts the canvas distance back to inches, the reverse of
            // GetPointAtDistanceToReferencePoint, and rounds to a whole number with Math.Round's
            // default to-even rule. Example: 2 canvas units at scale 1 give 2 × 12 / 1 = 24.
            return Math.Round((DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(firstPoint, secondPoint) *
                       12.0 / floorPlanScaleFactor), 0);
        }

        #endregion

        #region ShadeColor

        /// <summary>
        /// This method returns the color brush for shade fixture
        /// </summary> 
        /// <param name="shadeFixture">Shade fixture which colour is to be returned</param> 
        /// <returns>Returns shade color</returns>
        public static Color GetShadeColor(this ShadeFixture shadeFixture)
        {
            // Non-user-defined or null fixtures keep the configured default shade colour.
            Color shadeColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShadeColorConfiguration.ColorName.FillColor;

            if(shadeFixture != null && shadeFixture.IsUserDefined)
            {
                // User-defined fixtures are coloured by their shade type and fabric.
                shadeColor = GetShadeColorForUserDefinedShadeFixture(shadeFixture.ShadeType,shadeFixture.Fabric);
            }

            return shadeColor;
        }

        /// <summary>
        /// Gets the shade color for user defined shade fixture
        /// </summary>
        /// <param name="shadeType">Shade type</param>
        /// <param name="fabricType">Fabric type</param>
        /// <returns>Shade colour</returns>
        public static Color GetShadeColorForUserDefinedShadeFixture(ShadeType shadeType, FabricType fabricType)
        {
            Color shadeColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShadeColorConfiguration.ColorName.FillColor;

            // Fabric only affects the colour when the shade type reports drawing support;
            // otherwise the default colour is returned.
            if (shadeType.IsDrawingSupported())
            {
                shadeColor = GetColorForDrawableShadeFixture(fabricType);
            }

            return shadeColor;
        }

        #endregion

        /// <summary>
        /// This method gets color for blackout/sheer roller shade fixture
        /// </summary>
        /// <param name="fabricType">Fabric type</param>
        /// <returns>shadefixture color</returns>
        private static Color GetColorForDrawableShadeFixture(FabricType fabricType)
        {
            Color shadeColor;
            // Blackout and sheer fabrics each have their own configured colour; every other fabric
            // falls back to the default shade colour.
            switch (fabricType)
            {
                case FabricType.Blackout:
                    shadeColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.BlackoutRollerShadeColorConfiguration.ColorName.FillColor;
                    break;

                case FabricType.Sheer:
                    shadeColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.SheerRollerShadeColorConfiguration.ColorName.FillColor;
                    break;

                default:
                    shadeColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShadeColorConfiguration.ColorName.FillColor;
                    break;
            }

            return shadeColor;
        }

        /// <summary>
        /// This method returns the shade validation color for the state passed
        /// </summary>
        public static Color GetShadeValidationColor(this ShadeValidationState shadeValidationState)
        {
            Color shadeValidationColor;

            switch (shadeValidationState)
            {
                // Invalid shades and valid shades with an error share the invalid colour.
                case ShadeValidationState.InvalidShade:
                case ShadeValidationState.ValidShadeWithError:
                    shadeValidationColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.InvalidShadeValidationColorConfiguration.ColorName.FillColor;
                    break;
                case ShadeValidationState.ValidShadeWithWarning:
                    shadeValidationColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.ValidShadeWithWarningValidationColorConfiguration.ColorName.FillColor;
                    break;
                case ShadeValidationState.ValidShadeWithNotice:
                    shadeValidationColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.ValidShadeWithNoticeValidationColorConfiguration.ColorName.FillColor;
                    break;
                case ShadeValidationState.ValidShade:
                    shadeValidationColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.ValidShadeValidationColorConfiguration.ColorName.FillColor;
                    break;
                // Any state not listed above ends up here.
                default:
                    // If the shade validation service is inactive, the state is shown in the
                    // invalid colour; otherwise it is shown in the unknown-validation colour.
                    if (ShadeValidationServiceManager.Instance.Status == ServiceStatus.Inactive)
                    {
                        shadeValidationColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.InvalidShadeValidationColorConfiguration.ColorName.FillColor;
                    }
                    else
                    {
                        shadeValidationColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeValidationUnknownValidationColorConfiguration.ColorName.FillColor;
                    }
                    break;
            }

            return shadeValidationColor;
        }
    }

    #endregion
}
