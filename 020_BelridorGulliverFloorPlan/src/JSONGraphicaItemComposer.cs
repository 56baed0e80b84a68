/*
 * Imports floor plans from a folder of JSON files, together with an optional project hierarchy XML
 * and one background picture per plan, and turns each plan into a graphical sheet that holds
 * scaled area shapes. ValidateFloorPlan checks that each plan and each non-line shape points to an
 * existing area. PopulateGraphicalFloorPlan loads the hierarchy, imports every plan and deletes
 * the files it used. Each plan is read from a single-line JSON record. Shape coordinates are
 * scaled by the ratio between the picture's size in 96-DPI units and the size stored in the
 * record. The hierarchy document and the list of processed area ids are instance state, and they
 * are valid only during one PopulateGraphicalFloorPlan call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Newtonsoft.Json;
using Point = System.Windows.Point;
using PositionValue = System.Double;
using ResolutionValue = System.Double;

#pragma warning disable 1591
namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// A single shared instance is created by the static constructor and exposed through Instance.
    /// The constructor is private.
    /// </summary>
    public class JSONGraphicaItemComposer
    {
        #region Constants

        private const string JsonFilter = "*.json";
        private const string ProjectHierarchyFile = "ProjectHierarchy.xml";
        private const ResolutionValue StandardDPI = 96.0;

        #endregion Constants

        #region Data Members

        /// <summary>
        /// Set by LoadProjectHierarchyXml and read by IsFloorPlanExistsInProjectHierarchy. It stays
        /// null when the folder has no hierarchy file.
        /// </summary>
        private XDocument projectHierarchyXml;
        /// <summary>
        /// Holds the ids of areas that have already had CreateGraphicalObjectofArea called during
        /// the current import. It is null outside PopulateGraphicalFloorPlan, so LoadShapes may run
        /// only inside that call.
        /// </summary>
        private List<UInt32> areaIds;

        #endregion Data Members

        #region Constructors

        static JSONGraphicaItemComposer()
        {
            Instance = new JSONGraphicaItemComposer();
        }

        private JSONGraphicaItemComposer()
        {
        }

        #endregion Constructors

        #region Public Method

        public static JSONGraphicaItemComposer Instance { get; private set; }

        /// <summary>
        /// The hierarchy must be loaded before the files are read, because it decides which plans
        /// are imported. Each plan's files are deleted right after that plan is imported, and the
        /// hierarchy file is deleted last. An exception thrown while importing a plan ends the
        /// loop, so the remaining JSON files and the hierarchy file stay on disk.
        /// </summary>
        public void PopulateGraphicalFloorPlan(string jsonFolderPath)
        {
            LoadProjectHierarchyXml(jsonFolderPath);
            areaIds = new List<UInt32>();
            var jsonFiles = GetJsonFiles(jsonFolderPath);
            foreach (var jsonFile in jsonFiles)
            {
                PopulateFloorPlanInternal(jsonFile.FullName);

                ClearFloorPlanFile(jsonFile.FullName);
            }
            DeleteProjectHierarchyXml(jsonFolderPath);
            areaIds.Clear();
            areaIds = null;
        }

        /// <summary>
        /// Returns the status of the first file that fails validation. If every file passes, or the
        /// folder holds no JSON files, it returns Successful. Utilities.ClearAreas runs in the
        /// finally block, so it runs even when reading or parsing a file throws.
        /// </summary>
        public FloorPlanJsoanValidationStatus ValidateFloorPlan(string jsonFolderPath)
        {
            FloorPlanJsoanValidationStatus floorPlanJsonValidationStatus = FloorPlanJsoanValidationStatus.Successful;
            try
            {
                var jsonFiles = GetJsonFiles(jsonFolderPath);

                foreach (var jsonFile in jsonFiles)
                {
                    floorPlanJsonValidationStatus = ValidateJsonForFloorPlan(jsonFile.FullName);
                    if (floorPlanJsonValidationStatus != FloorPlanJsoanValidationStatus.Successful)
                    {
                        break;
                    }
                }
            }
            finally
            {
                Utilities.ClearAreas();
            }

            return floorPlanJsonValidationStatus;
        }

        #endregion Public Methods

        #region Private Methods

        private string GetProjectHierarchyXmlPath(string directoryPath)
        {
            return Path.Combine(directoryPath, ProjectHierarchyFile);
        }

        private void LoadProjectHierarchyXml(string directoryPath)
        {
            projectHierarchyXml = null;
            var projectHierarchyPath = GetProjectHierarchyXmlPath(directoryPath);
            if (File.Exists(projectHierarchyPath))
            {
                projectHierarchyXml = XDocument.Load(projectHierarchyPath);
            }
        }

        /// <summary>
        /// The XPath matches any HierarchyNode whose Id child equals the plan id, or a root
        /// FloorPlanProject with that Id. When no hierarchy document is loaded, every plan counts
        /// as present.
        /// </summary>
        private bool IsFloorPlanExistsInProjectHierarchy(int floorPlanId)
        {
            bool isFloorplanExists = true;
            if (projectHierarchyXml != null)
            {
                isFloorplanExists = projectHierarchyXml.XPathSelectElement($"//HierarchyNode[Id={floorPlanId}] | /FloorPlanProject[Id={floorPlanId}]") != null;
            }

            return isFloorplanExists;
        }

        private void DeleteProjectHierarchyXml(string directoryPath)
        {
            var projectHierarchyPath = GetProjectHierarchyXmlPath(directoryPath);
            if (File.Exists(projectHierarchyPath))
            {
                FileManager.TryDelete(projectHierarchyPath);
            }
        }

        private FileInfo[] GetJsonFiles(string jsonFolderPath)
        {
            var directoryInfo = new DirectoryInfo(jsonFolderPath);
            return directoryInfo.GetFiles(JsonFilter);
        }

        /// <summary>
        /// A plan is skipped when it has no positive associated area id or is missing from the
        /// hierarchy. Otherwise its picture is measured and saved as PNG, a sheet is created, and
        /// then the scale and the shapes are applied.
        /// </summary>
        private void PopulateFloorPlanInternal(string jsonFilePath)
        {
            var floorPlanInfo = GetFloorPlanInfo(jsonFilePath);
            if (floorPlanInfo.AssociatedObjectId > 0 && IsFloorPlanExistsInProjectHierarchy(floorPlanInfo.Id))
            {
                var area = Area.Fetch((UInt32)floorPlanInfo.AssociatedObjectId);
                // A plan linked to the root area is imported only if at least one of its shapes
                // points to an existing area. Without such a shape there would be nothing to draw
                // on that sheet.
                if (area != null && area.IsRoot && !floorPlanInfo.Shapes.Any(shape => IsValidHotSpot(shape)))
                {
                    return;
                }

                var imagePath = GetImagePath(jsonFilePath);
                // The ratio is measured from the original picture, before SaveImage redraws it.
                var legacyImageToCanvasRatio = GetImageFloorPlanRatio(floorPlanInfo, imagePath);
                var imageResolution = StandardDPI;
                // The out argument overwrites the StandardDPI value set on the line above. The
                // result stays 96 only when the picture file is missing.
                var relativeImagePath = SaveImage(imagePath, out imageResolution);
                relativeImagePath = FloorPlanUtilities.GetImageRelativePath(relativeImagePath);

                GraphicalSheet floorPlan = null;

                // With no existing area, a new sheet and a new area are created under the plan's
                // name. With an existing area, the sheet takes that area's name. The picture
                // arguments are passed only when the background file exists.
                if (area == null)
                {
                    if (File.Exists(imagePath))
                    {
                        floorPlan = Project.Fetch().AddNewGraphicalSheetAndAssociatedArea(floorPlanInfo.Name, 1, relativeImagePath, imageResolution);
                    }
                    else
                    {
                        floorPlan = Project.Fetch().AddNewGraphicalSheetAndAssociatedArea(floorPlanInfo.Name);
                    }
                }
                else
                {
                    if (File.Exists(imagePath))
                    {
                        floorPlan = Project.Fetch().AddNewGraphicalSheet(area.Name, area, 1, relativeImagePath, imageResolution);
                    }
                    else
                    {
                        floorPlan = Project.Fetch().AddNewGraphicalSheet(area.Name, area);
                    }
                }

                SaveScaleValue(floorPlan, floorPlanInfo.MeasurementLength, floorPlanInfo.MeasurementUnit);
                LoadShapes(floorPlan, legacyImageToCanvasRatio, floorPlanInfo.Shapes);
            }
        }

        /// <summary>
        /// Returns the x and y factors that map stored coordinates onto the picture measured in
        /// 96-DPI units. For example, a 1920-pixel-wide picture at 192 DPI measures 960 units, and
        /// with a stored ImageWidth of 480 the x factor is 2.0. Without a picture the factors are
        /// 1.0 and 1.0.
        /// </summary>
        private Tuple<double, double> GetImageFloorPlanRatio(FloorPlanInfo floorPlanInfo, string imagePath)
        {
            var ratio = new Tuple<double, double>(1.0, 1.0);
            if (File.Exists(imagePath))
            {
                using (var image = Image.FromFile(imagePath))
                {
                    var imageWidthHeight = GetImageWidthHeight(image);
                    var xRatio = imageWidthHeight.Item1 / floorPlanInfo.ImageWidth;
                    var yRatio = imageWidthHeight.Item2 / floorPlanInfo.ImageHeight;
                    ratio = new Tuple<double, double>(xRatio, yRatio);
                }
            }
            return ratio;
        }

        private FloorPlanInfo GetFloorPlanInfo(string jsonFilePath)
        {
            string content;
            using (StreamReader streamReader = new StreamReader(jsonFilePath))
            {
                // Only the first line is read, so the whole JSON record must be on one line.
                content = streamReader.ReadLine();
            }
            return JsonConvert.DeserializeObject<FloorPlanInfo>(content);
        }

        private string GetImagePath(string jsonFilePath)
        {
            var directoryPath = Path.GetDirectoryName(jsonFilePath);
            var fileName = Path.GetFileNameWithoutExtension(jsonFilePath);
            // For example, Plan1.json maps to Plan1-Background in the same folder, with no
            // extension.
            return Path.Combine(directoryPath, string.Format("{0}-Background", fileName));
        }

        /// <summary>
        /// Redraws the picture at its size in 96-DPI units while keeping the source DPI, and writes
        /// it as PNG next to the original with ".png" appended to the name. If the picture is
        /// missing, it returns the input path unchanged and the resolution stays at StandardDPI.
        /// </summary>
        private string SaveImage(string imagePath, out ResolutionValue imageResolution)
        {
            string saveImagePath = imagePath;
            imageResolution = StandardDPI;
            if (File.Exists(imagePath))
            {
                using (Image sourceImage = Image.FromFile(imagePath))
                {
                    var sourceImageWidthHeight = GetImageWidthHeight(sourceImage);
                    imageResolution = sourceImage.HorizontalResolution;

                    // The int casts truncate fractional sizes. For example, a 1000-pixel-wide
                    // picture at 300 DPI gives 320 units, and 1001 pixels gives 320.32 units,
                    // which becomes 320.
                    using (var desImage = new Bitmap((int)sourceImageWidthHeight.Item1, (int)sourceImageWidthHeight.Item2))
                    {
                        desImage.SetResolution(sourceImage.HorizontalResolution, sourceImage.VerticalResolution);
                        using (Graphics g = Graphics.FromImage(desImage))
                        {
                            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            g.DrawImage(sourceImage, 0, 0, desImage.Width, desImage.Height);
                        }
                        saveImagePath = string.Format("{0}.png", imagePath);
                        desImage.Save(saveImagePath, ImageFormat.Png);
                    }
                }
            }
            return saveImagePath;
        }

        private Tuple<PositionValue, PositionValue> GetImageWidthHeight(Image source)
        {
            // For example, 2000 by 1000 pixels at 192 DPI gives factors of 2, so the size is 1000
            // by 500 units. A 96-DPI picture keeps its pixel size.
            double widthRatio = source.HorizontalResolution / StandardDPI;
            double heightRatio = source.VerticalResolution / StandardDPI;
            return new Tuple<double, double>(source.Width / widthRatio, source.Height / heightRatio);
        }

        /// <summary>
        /// MeasurementLength goes into ScaleCanvasValue and MeasurementUnit into
        /// ScalePhysicalValue. This relies on the sheet's DrawingData being a FloorPlanImage.
        /// </summary>
        private void SaveScaleValue(GraphicalSheet floorPlan, double floorScaleCanvasValue, double scalePhysicalValue)
        {
            FloorPlanImage floorPlanControl = floorPlan.DrawingData as FloorPlanImage;
            floorPlanControl.ScaleCanvasValue = floorScaleCanvasValue;
            floorPlanControl.ScalePhysicalValue = scalePhysicalValue;
        }

        /// <summary>
        /// Shapes with an associated id of zero, or whose area can't be found, are skipped
        /// silently. Each remaining shape is scaled on both axes and added to the sheet as an Area
        /// item.
        /// </summary>
        private void LoadShapes(GraphicalSheet floorPlan, Tuple<double, double> ratio, List<ShapeInfo> shapes)
        {
            foreach (var shape in shapes)
            {
                if (shape.AssociatedObjectId != 0)
                {
                    Area associatedArea = null;
                    associatedArea = Area.Fetch((UInt32)shape.AssociatedObjectId);
                    if (associatedArea != null)
                    {
                        IShapeData shapeData = null;

                        switch (shape.Type)
                        {
                            // The bounding box is converted to a center and radii before scaling.
                            // For example, with left 10, right 50 and an x factor of 2, the center
                            // x is 60 and XRadius is 40. Math.Abs keeps the radii positive when
                            // the edges are reversed.
                            case "Ellipse":
                                shapeData = new EllipseData()
                                {
                                    Center = GetRatioPoint(ratio, new Point((shape.LineRight + shape.LineLeft) / 2.0, (shape.LineTop + shape.LineBottom) / 2.0)),
                                    XRadius = GetRatioValue(ratio.Item1, Math.Abs(shape.LineRight - shape.LineLeft) / 2.0),
                                    YRadius = GetRatioValue(ratio.Item2, Math.Abs(shape.LineBottom - shape.LineTop) / 2.0)
                                };
                                break;

                            case "Rectangle":
                                shapeData = new RectangleData()
                                {
                                    Top = GetRatioValue(ratio.Item2, shape.LineTop),
                                    Left = GetRatioValue(ratio.Item1, shape.LineLeft),
                                    Right = GetRatioValue(ratio.Item1, shape.LineRight),
                                    Bottom = GetRatioValue(ratio.Item2, shape.LineBottom)
                                };
                                break;

                            case "Polygon":
                                shapeData = new DomainObjects.PointData()
                                {
                                    Points = shape.Points.Select(ptdata => GetRatioPoint(ratio, new Point(ptdata.X, ptdata.Y))).ToList()
                                };
                                break;

                            // Any other shape type that has a valid area id throws here, which
                            // ends the whole import.
                            default:
                                throw new NotImplementedException();
                        }

                        // Every area shape takes the configured area border and fill colours, not
                        // colours from the JSON.
                        shapeData.BorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor;
                        shapeData.FillColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.ColorName.FillColor;

                        floorPlan.AddNewGraphicalObject(GraphicalItemType.Area, associatedArea, shapeData);
                        // The area's own graphical object is created only once per import, even
                        // when several plans or shapes use the same area.
                        if (!areaIds.Contains(associatedArea.Id))
                        {
                            GraphicalSheet.CreateGraphicalObjectofArea(associatedArea);
                            areaIds.Add(associatedArea.Id);
                        }
                    }
                }
            }
        }

        private bool IsValidHotSpot(ShapeInfo shapeInfo)
        {
            // An area id of zero is rejected before Area.Fetch is called.
            return shapeInfo.AssociatedObjectId != 0
                && Area.Fetch((UInt32)shapeInfo.AssociatedObjectId) != null;
        }

        private Point GetRatioPoint(Tuple<double, double> ratio, Point sourcePoint)
        {
            return new Point(GetRatioValue(ratio.Item1, sourcePoint.X), GetRatioValue(ratio.Item2, sourcePoint.Y));
        }

        /// <summary>
        /// Scaling is a plain multiplication, so a factor of 1.0 leaves coordinates unchanged.
        /// </summary>
        private double GetRatioValue(double ratio, double sourceValue)
        {
            return ratio * sourceValue;
        }

        /// <summary>
        /// A plan with no positive associated id fails as UnassociatedFloorFound. Otherwise the
        /// first non-line shape whose id is zero or whose area doesn't exist fails the plan as
        /// UnassociatedAreaFound.
        /// </summary>
        private FloorPlanJsoanValidationStatus ValidateJsonForFloorPlan(string jsonFilePath)
        {
            FloorPlanJsoanValidationStatus floorPlanJsonValidationStatus = FloorPlanJsoanValidationStatus.Successful;
            var floorPlanInfo = GetFloorPlanInfo(jsonFilePath);
            if (floorPlanInfo.AssociatedObjectId <= 0)
            {
                floorPlanJsonValidationStatus = FloorPlanJsoanValidationStatus.UnassociatedFloorFound;
            }
            else
            {
                foreach (var shape in floorPlanInfo.Shapes)
                {
                    // The comparison ignores case, so "line" and "LINE" are skipped as well.
                    if (string.Compare(shape.Type, "Line", true) != 0)
                    {
                        if (shape.AssociatedObjectId == 0 || !Utilities.AreaExists((UInt32)shape.AssociatedObjectId))
                        {
                            floorPlanJsonValidationStatus = FloorPlanJsoanValidationStatus.UnassociatedAreaFound;
                            break;
                        }
                    }
                }
            }

            return floorPlanJsonValidationStatus;
        }

        /// <summary>
        /// Deletes three files: the JSON file, the file with the same name and no extension, and
        /// the background picture.
        /// </summary>
        private void ClearFloorPlanFile(string jsonFilePath)
        {
            DeleteFile(jsonFilePath);
            var floorPlanMigrationArchiveFilePath = Path.Combine(Path.GetDirectoryName(jsonFilePath), Path.GetFileNameWithoutExtension(jsonFilePath));
            DeleteFile(floorPlanMigrationArchiveFilePath);
            var imagePath = GetImagePath(jsonFilePath);
            DeleteFile(imagePath);
        }

        /// <summary>
        /// A missing file is ignored. The delete goes through FileManager.TryDelete.
        /// </summary>
        private void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                FileManager.TryDelete(filePath);
            }
        }

        #endregion Private Methods
    }
}
#pragma warning restore 1591
