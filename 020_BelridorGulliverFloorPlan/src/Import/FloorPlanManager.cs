/*
 * Prepares floor-plan files and turns them into project sheets: it builds previews from files the
 * user picks, chooses unused file paths in the configured image directory, and creates graphical
 * sheets with their areas from previews. GetFloorPlanPreviews can fill listOfFloorsAdded with
 * existing sheet and top-level area names. CreateFloorPlanPreview then names one preview per page
 * and appends each name to that list, so names stay unique across all files of a run; the list
 * must be filled before any preview is made. CreateFloorPlanHierarchy makes sure the image
 * directory exists, and CreateDomainHierarchy adds one sheet per preview and copies its source
 * file there. Reset deletes the whole directory, and ConfigureFloorPlan sets up icon and
 * shade-size providers.
 */
namespace Belridor.Gulliver.FloorPlan.Import
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Configuration;
    using CoreInfrastructure;
    using CoreInfrastructure.Logging;
    using DomainObjects;
    using Infrastructure;
    using Infrastructure.Configuration;
    using Infrastructure.I18N;
    using Microsoft.Extensions.Logging;
    using UIFramework.WpfCore.Services;
    using UIFramework.WpfCore.Utils;
    using WebSupergoo.ABCpdf13.Internal;

    /// <summary>
    /// FloorPlanManager : Provides functionality to manage the FloorPlan domain
    /// </summary>
    [BelridorLogging]
    public class FloorPlanManager
    {
        /// <summary>
        /// The Max PathLength for a given file.
        /// This represents the upper limit
        /// </summary>
        private const int Max_PathLength = 250;

        /// <summary>
        /// The Max floor name length
        /// </summary>
        private const int Max_FloorNameLength = 45;

        /// <summary>
        /// Denotes the text to be appended on file name collision.
        /// </summary>
        private const string FileNameCollisionAppendText = "_";

        /// <summary>
        /// The list of floors added.
        /// </summary>
        private List<string> listOfFloorsAdded;

        /// <summary>
        /// The Lock Object
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// The sole instance.
        /// </summary>
        private static FloorPlanManager instance = null;

        /// <summary>
        /// Prevents a default instance of the <see cref="FloorPlanManager"/> class from being created.
        /// </summary>
        private FloorPlanManager()
        {
        }

        /// <summary>
        /// Provides Instance of FloorPlanManager
        /// </summary>
        public static FloorPlanManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        instance = new FloorPlanManager();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        private static ILogger<FloorPlanManager> Log => BelridorLogging<FloorPlanManager>.Log;

        /// <summary>
        /// Creates the floor plan hierarchy.
        /// </summary>
        /// <param name="floors">The floors.</param>
        /// <returns>
        /// The <see cref="ReadOnlyCollection{GraphicalSheet}"/>.
        /// </returns>
        public ReadOnlyCollection<GraphicalSheet> CreateFloorPlanHierarchy(IEnumerable<FloorPlanPreview> floors)
        {
            // The configured image directory is created if missing before any sheet points into
            // it.
            var fileDirectory = new DirectoryInfo(GulliverConfiguration.Instance.ImageDirectory);

            if (!fileDirectory.Exists)
            {
                fileDirectory.Create();
            }

            return this.CreateDomainHierarchy(floors);
        }

        /// <summary>
        /// Resets the configured settings directory
        /// </summary>
        public void Reset()
        {
            var fileDirectory = new DirectoryInfo(GulliverConfiguration.Instance.ImageDirectory);

            if (fileDirectory.Exists)
            {
                try
                {
                    // Recursively deletes the directory and every floor-plan file copied into it;
                    // any failure is logged and not rethrown.
                    fileDirectory.Delete(true);
                }
                catch (Exception exception)
                {
                    Log.LogError(exception);
                }
            }
        }

        /// <summary>
        /// The configure floor plan.
        /// </summary>
        public void ConfigureFloorPlan()
        {
            // The Vector setting selects PNGIconProvider; every other icon type selects
            // XAMLIconProvider.
            if (GulliverConfiguration.Instance.CanvasDefaultIconType == CanvasDrawingIconType.Vector)
            {
                DeviceTemplateReadOnly.SetControlImageProvider(new PNGIconProvider());
            }
            else
            {
                DeviceTemplateReadOnly.SetControlImageProvider(new Belridor.Gulliver.FloorPlan.Drawing.XAMLIconProvider());
            }

            // The handler is removed before it is added, so repeated calls leave exactly one
            // subscription.
            GraphicalShadeSwitchLegShapeDataProvider.GetDefaultUndefinedShadeSize -= Singleton<FloorPlanShapeConfigurationManager>.Instance.GetUndefinedShadeSize;
            GraphicalShadeSwitchLegShapeDataProvider.GetDefaultUndefinedShadeSize += Singleton<FloorPlanShapeConfigurationManager>.Instance.GetUndefinedShadeSize;
        }

        /// <summary>
        /// To List Floor Preview List
        /// </summary>
        /// <param name="viewMode">The view mode.</param>
        /// <param name="initializeListOfFloorAdded">if set to <c>true</c> [initialize list of floor added].</param>
        /// <returns>
        /// The FloorPlan Preview List
        /// </returns>
        public IEnumerable<FloorPlanPreview> GetFloorPlanPreviews(ImportFloorPlanWizardViewMode viewMode, bool initializeListOfFloorAdded)
        {
            // Opens the file dialog; if it is cancelled, the selection is null and the result is
            // an empty list.
            return this.GetFloorPlanPreviews(viewMode, this.GetSelectedFiles(), initializeListOfFloorAdded);
        }

        /// <summary>
        /// To List Floor Preview List
        /// </summary>
        /// <param name="viewMode">The view mode.</param>
        /// <param name="selectedFiles">Selected Files</param>
        /// <param name="initializeListOfFloorAdded">if set to <c>true</c> [initialize list of floor added].</param>
        /// <returns>
        /// The FloorPlan Preview List
        /// </returns>
        public IEnumerable<FloorPlanPreview> GetFloorPlanPreviews(ImportFloorPlanWizardViewMode viewMode, string[] selectedFiles, bool initializeListOfFloorAdded)
        {
            // When true, the taken names are reset to all existing sheet names plus the areas
            // directly under the first domain's root area. When false, names from earlier calls
            // stay taken, so the first call must pass true or the list is null.
            if (initializeListOfFloorAdded)
            {
                this.listOfFloorsAdded = new List<string>();

                this.listOfFloorsAdded.AddRange(Project.Fetch().ObservableGraphicalFloorPlans.Select(floor => floor.Name));

                this.listOfFloorsAdded.AddRange(Project.Fetch().GetDomains()[0].RootArea.ObservableAreas.Select(area => area.Name));
            }

            var floorPlanPreview = new List<FloorPlanPreview>();

            // A null selection yields an empty list.
            if (selectedFiles != null)
            {
                foreach (var path in selectedFiles)
                {
                    // Previews are appended to the shared list; the return value is not needed.
                    this.CreateFloorPlanPreview(path, floorPlanPreview, viewMode);
                }
            }

            return floorPlanPreview;
        }

        /// <summary>
        /// To Create Floor Plan Preview
        /// </summary>
        /// <param name="path">Path of the PDF file</param>
        /// <param name="previewList">The existing preview list.</param>
        /// <param name="viewMode">The view mode.</param>
        /// <returns>
        /// A list of <see cref="FloorPlanPreview"/>
        /// </returns>
        private IEnumerable<FloorPlanPreview> CreateFloorPlanPreview(string path, List<FloorPlanPreview> previewList, ImportFloorPlanWizardViewMode viewMode)
        {
            // Opened outside the try, so errors from GetDocument reach the caller instead of the
            // dialog below.
            var fileSource = DocumentFactory.GetDocument(path);

            try
            {
                fileSource.ExtractPagesFromFile();

                // A 1-based page counter in enumeration order, independent of the page keys.
                int floorCount = 1;
                foreach (var page in fileSource.Pages)
                {
                    string tempFloorName;
                    string floorName;

                    // In ImageDisplay mode the file name is cut to 45 characters and then made
                    // unique. In the other mode the name is built as file, localized page word and
                    // counter, then cut to 45 characters and made unique.
                    if (viewMode == ImportFloorPlanWizardViewMode.ImageDisplay)
                    {
                        tempFloorName = fileSource.FileName.Length < Max_FloorNameLength ? fileSource.FileName : fileSource.FileName.Substring(0, Max_FloorNameLength);
                        floorName = this.GetNextAvailableNameInList(tempFloorName);
                    }
                    else
                    {
                        // For a file named Ground, the second page gives "Ground - " followed by
                        // the localized page word and " 2".
                        tempFloorName = string.Format(
                            "{0} - {1} {2}",
                            fileSource.FileName,
                            VisualIdManager.GetManager().GetString(I18NStringKey.Page),
                            floorCount);
                        floorName = this.GetNextAvailableNameInList(tempFloorName.Length < Max_FloorNameLength ? tempFloorName : tempFloorName.Substring(0, Max_FloorNameLength));
                    }

                    // The page key becomes the preview's page number.
                    previewList.Add(new FloorPlanPreview(fileSource, floorName, (uint)page.Key));
                    // Recorded so later pages and later files treat this name as taken.
                    this.listOfFloorsAdded.Add(floorName);
                    floorCount++;
                }
            }
            catch (PDFException)
            {
                // A PDFException shows the file and folder names; previews already added for
                // earlier pages of this file stay in the list.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PDFArrowMismatch, Path.GetFileName(path), Path.GetDirectoryName(path)));
            }

            return previewList;
        }

        /// <summary>
        /// Get target path.
        /// </summary>
        /// <param name="filePath">Page from which image is created.</param>
        /// <returns>
        /// Returns the path of the file in image directory.
        /// </returns>
        internal string GetTargetFilePath(string filePath)
        {
            // For an empty filePath every part is empty, and the result is the image directory
            // path itself.
            var fileName = Path.GetFileName(filePath);
            var existingFileFileNameWithoutExtention = Path.GetFileNameWithoutExtension(filePath);
            var extention = Path.GetExtension(filePath);
            var targetPath = Path.Combine(GulliverConfiguration.Instance.ImageDirectory, fileName);

            // Paths of 250 characters or more have the name stem cut to at most 250 minus the
            // directory length minus 2, trimmed, with the extension added back. For example, with a
            // 100-character directory the stem keeps 148 characters.
            targetPath = targetPath.Length < Max_PathLength ? targetPath : Path.Combine(GulliverConfiguration.Instance.ImageDirectory, existingFileFileNameWithoutExtention.Substring(0, Math.Min(existingFileFileNameWithoutExtention.Length, Max_PathLength - GulliverConfiguration.Instance.ImageDirectory.Length - 2)).TrimEnd() + extention);

            // The stem is read again from the possibly shortened path, so collision suffixes go
            // onto the shortened name.
            existingFileFileNameWithoutExtention = Path.GetFileNameWithoutExtension(targetPath);

            var count = 1;
            // Created here as well, because ChangeFloorPlanImage calls this without going through
            // CreateFloorPlanHierarchy.
            if (!Directory.Exists(GulliverConfiguration.Instance.ImageDirectory))
            {
                Directory.CreateDirectory(GulliverConfiguration.Instance.ImageDirectory);
            }

            // On collision the suffix is rebuilt from the stem each time: with plan.pdf taken the
            // next try is plan_1.pdf, then plan_2.pdf, and so on.
            while (File.Exists(targetPath))
            {
                StringBuilder stringBuilder = new StringBuilder();
                var underscorestring = stringBuilder.Append(FileNameCollisionAppendText).Append(count).ToString();
                stringBuilder.Length = 0;
                stringBuilder.Capacity = 0;

                var appendedFileName = stringBuilder.Append(existingFileFileNameWithoutExtention).Append(underscorestring).ToString();

                // This length check leaves out the extension. When it is exceeded, the stem is cut
                // to 250 minus the directory length minus the suffix length minus 2.
                if (Path.Combine(GulliverConfiguration.Instance.ImageDirectory, appendedFileName).Length > Max_PathLength)
                {
                    stringBuilder.Length = 0;
                    stringBuilder.Capacity = 0;

                    appendedFileName = stringBuilder.Append(existingFileFileNameWithoutExtention.Substring(0, Max_PathLength - GulliverConfiguration.Instance.ImageDirectory.Length - underscorestring.Length - 2).TrimEnd()).Append(underscorestring).ToString();
                }

                targetPath = Path.Combine(GulliverConfiguration.Instance.ImageDirectory, appendedFileName + extention);
                count++;
            }

            // The path was free when checked, but nothing reserves it before the caller copies to
            // it.
            return targetPath;
        }

        /// <summary>
        /// To Get Available Name From ExistingList
        /// </summary>
        /// <param name="baseName">Base Name string</param>
        /// <returns>Available Name</returns>
        public string GetNextAvailableNameInList(string baseName)
        {
            string startString = string.Empty;
            string endString = string.Empty;
            // Splits off a trailing number, giving -1 when there is none.
            int extractNumber = SplitName(baseName, ref startString, ref endString);

            // Length of the Floor Name
            if (baseName.Length > 50)
            {
                // Names over 50 characters lose the excess just before the trailing number when
                // there is a prefix, otherwise at the end. For example, a 55-character name ending
                // in 12 loses 5 characters in front of the 12; it is then split again.
                int removeValue = baseName.Length - 50;

                if (startString.Length > 0)
                {
                    baseName = baseName.Remove(startString.Length - removeValue, removeValue);
                }
                else
                {
                    baseName = baseName.Remove(baseName.Length - removeValue);
                }

                extractNumber = SplitName(baseName, ref startString, ref endString);
            }

            // Comparison is exact and case-sensitive. A taken name gets its number raised, or " 1"
            // appended when it has none, and the new name is checked again. Example: Lobby taken
            // gives Lobby 1, and Lobby 1 taken gives Lobby 2. The chosen name is not added to the
            // list here; callers add it.
            foreach (string floorName in this.listOfFloorsAdded)
            {
                if (baseName.Equals(floorName))
                {
                    baseName = startString + (extractNumber != -1 ? (extractNumber + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) : " 1");
                    return this.GetNextAvailableNameInList(baseName);
                }
            }

            return baseName;
        }

        /// <summary>
        /// The Get Selected Files
        /// </summary>
        /// <returns>
        /// List of Select Files.
        /// </returns>
        private string[] GetSelectedFiles()
        {
            // Multi-select with the PDF and image filter; FileNames is returned only when
            // ShowDialog returns true, and null otherwise.
            var openFileDialog = Singleton<ServiceLocator>.Instance.GetOpenFileService();
            openFileDialog.Filter = FloorPlanImportManager.FileFilter;

            openFileDialog.MultiSelect = true;
            var displayDialog = openFileDialog.ShowDialog();

            return displayDialog != null && displayDialog == true ? openFileDialog.FileNames : null;
        }

        /// <summary>
        /// The Splits the basename to start and end string 
        /// Ex RestaurantAreaProgram9 To RestaurantAreaProgram and 9
        /// </summary>
        /// <param name="baseName">Whole Name</param>
        /// <param name="startString">Starting Initial String</param>
        /// <param name="endString">Ending Number From The base Name</param>
        /// <returns>
        /// The Split and Extracted Number
        /// </returns>
        private static int SplitName(string baseName, ref string startString, ref string endString)
        {
            // Walks back from the end over digits. The split falls after the last non-digit while
            // the tail is at most 10 characters long; it falls at the first character for
            // all-digit names, or where the tail grows beyond 10.
            int numVal = -1;
            int i = baseName.Length;
            while (i > 0)
            {
                if (!char.IsNumber(baseName, i - 1) && baseName.Substring(i - 1).Length <= 10)
                {
                    // Floor12 splits into Floor and 12, and returns 12. A name ending in a
                    // non-digit gets an empty end and returns -1.
                    endString = baseName.Substring(i);
                    startString = baseName.Substring(0, i);
                    i = 0;
                }
                else if (i - 1 == 0 || baseName.Substring(i - 1).Length > 10)
                {
                    // An all-digit name such as 123 gives an empty start and returns 123.
                    endString = baseName.Substring(i - 1);
                    startString = baseName.Substring(0, i - 1);
                    i = 0;
                }
                else
                {
                    i--;
                }
            }

            // An empty name, or digits too large for int, such as a 10-digit tail above
            // int.MaxValue, give -1.
            if (!int.TryParse(endString, out numVal))
            {
                numVal = -1;
            }

            return numVal;
        }

        /// <summary>
        /// Used to Create the Domain Hierarchy
        /// </summary>
        /// <param name="floors">Floor Collection Array</param>
        /// <returns>
        /// List of Domains Created
        /// </returns>
        private ReadOnlyCollection<GraphicalSheet> CreateDomainHierarchy(IEnumerable<FloorPlanPreview> floors)
        {
            var project = Project.Fetch();
            var graphicalSheets = new List<GraphicalSheet>();
            // The image directory path, passed as the lookup location for existing documents, as
            // in ChangeFloorPlanImage.
            var defaultTargetPathForNewIdoc = this.GetTargetFilePath(string.Empty);
            var pdfFileNotFound = false;
            foreach (var floor in floors)
            {
                string targetPath = null;
                // A document already known for this source keeps its stored path; otherwise a
                // fresh unused path is chosen.
                var existingIdoc = DocumentFactory.GetAlreadyExistingDocument(floor.SourcePath, defaultTargetPathForNewIdoc);

                if (existingIdoc != null)
                {
                    targetPath = existingIdoc.Path;
                }
                else
                {
                    targetPath = this.GetTargetFilePath(floor.SourcePath);
                }

                // A missing source file skips this preview with no sheet; a single error is shown
                // after the loop.
                if (!File.Exists(floor.SourcePath))
                {
                    pdfFileNotFound = true;
                    continue;
                }

                // Autosave is suspended while the sheet is added and its file copied, and resumes
                // when the block is disposed.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    GraphicalSheet graphicalSheet = null;

                    // A preview that carries an area, set by ImportFloorPlan for a default sheet,
                    // reuses that area and its name; otherwise a new area is created under the
                    // preview's floor name. Both store the relative image path and the DPI.
                    if (floor.AssociatedArea != null)
                    {   
                        graphicalSheet = project.AddNewGraphicalSheet(floor.AssociatedArea.Name, floor.AssociatedArea, (int)floor.PageNumber, FloorPlanUtilities.GetImageRelativePath(targetPath), floor.DPI);
                    }
                    else
                    {
                        graphicalSheet = project.AddNewGraphicalSheetAndAssociatedArea(floor.FloorName, (int)floor.PageNumber, FloorPlanUtilities.GetImageRelativePath(targetPath), floor.DPI);
                    }  

                    graphicalSheets.Add(graphicalSheet);

                    // The file is copied only when the preview needs a copy, and an existing
                    // target file is never overwritten.
                    if (floor.IsCopyRequired && !File.Exists(targetPath))
                    {
                        FileManager.Copy(floor.SourcePath, targetPath);
                        FileInfo fileInfo = new FileInfo(targetPath);
                        fileInfo.IsReadOnly = false;
                    }

                }
            }

            if (pdfFileNotFound)
            {
                // Reported with the file-locked message, once for all missing files.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PDFFileLocked));
            }

            // Holds only the sheets actually created, so skipped previews are absent.
            return graphicalSheets.AsReadOnly();
        }
    }
}
