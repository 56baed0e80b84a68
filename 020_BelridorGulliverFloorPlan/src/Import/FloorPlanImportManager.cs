/*
 * Turns prepared floor previews into graphical sheets of the current project and swaps the image
 * behind an existing sheet. ImportFloorPlan gives the first preview the area of an empty default
 * sheet, if one exists, then passes the previews to FloorPlanManager.CreateFloorPlanHierarchy.
 * Afterwards it deletes that default sheet, but only when nothing has been imported before. The
 * isAnyImportDone flag is shared by both paths and cleared only by Reset; it records that an
 * import or image change has already happened, so the default sheet is removed at most once per
 * run. ChangeFloorPlanImage reads the chosen page, warns about resolution, copies the file into
 * the image directory and updates the sheet's first image.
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
    using DomainObjects;
    using Infrastructure;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.Configuration;
    using Infrastructure.I18N;
    using UIFramework.WpfCore.Services;
    using UIFramework.WpfCore.Utils;
    using WebSupergoo.ABCpdf13.Internal;

    /// <summary>
    /// Provides the FloorPlan Import and stores files in the settings directory.
    /// </summary>
    public class FloorPlanImportManager
    {
        /// <summary>
        /// The file filter
        /// </summary>
        public const string FileFilter = "Adobe PDF Files(.pdf)|*.pdf|Image files (.jpeg,.png)|*.jpeg;*.jpg;*.png|All files|*.*";

        /// <summary>
        /// The maximum allowed page size.
        /// </summary>
        internal const int MaxAllowedPageSize = 17280000;

        /// <summary>
        /// The sync object
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// The instance
        /// </summary>
        private static FloorPlanImportManager instance = null;

        /// <summary>
        /// The is any import done
        /// </summary>
        private bool isAnyImportDone = false;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static FloorPlanImportManager Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists.
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        // Checked again inside the lock, so two threads that both saw null still
                        // create only one manager.
                        if (instance == null)
                        {
                            instance = new FloorPlanImportManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// To Import the Floor Plan Img(PDF or Image) and returns <see cref="ReadOnlyCollection{GraphicalSheet}"/> 
        /// <para>The newly created files should be copied to the configured location before returning the value</para>
        /// </summary>
        /// <param name="floors">The floors.</param>
        /// <returns>
        /// The <see cref="ReadOnlyCollection{GraphicalSheet}"/>.
        /// </returns>
        public ReadOnlyCollection<GraphicalSheet> ImportFloorPlan(IEnumerable<FloorPlanPreview> floors)
        {
            ReadOnlyCollection<GraphicalSheet> graphicalFloorPlans = null;
            // The project's sheet list as it stands before this import adds to it.
            var existingFloorplans = Project.Fetch().ObservableGraphicalFloorPlans;

            // A project holding anything other than exactly one sheet counts as already imported,
            // so DeleteDefaultFloorPlan will keep its sheets; only a lone sheet can qualify for
            // removal.
            if (existingFloorplans.Count != 1)
            {
                this.isAnyImportDone = true;
            }

            try
            {
                // Non-null only when the first sheet is an unused default: no graphical children,
                // an image without a path, and an area without children.
                var defaultFloor = GetDefaultSheet(existingFloorplans);

                // The first preview takes over the default sheet's area, so CreateDomainHierarchy
                // attaches the new sheet to that area instead of creating another one; a null or
                // empty preview list is left as it is.
                if (defaultFloor != null && floors != null && floors.Any())
                {
                    floors.First().AssociatedArea = defaultFloor.AssociatedDomainObject;
                }

                graphicalFloorPlans = FloorPlanManager.Instance.CreateFloorPlanHierarchy(floors);

                // Reached only when no NotSupportedException was thrown, so a failed import never
                // deletes the default sheet.
                this.DeleteDefaultFloorPlan(existingFloorplans, graphicalFloorPlans);
            }
            catch (NotSupportedException exception)
            {
                // The error is shown and null is returned, not an empty collection.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(exception.Message);
            }

            return graphicalFloorPlans;
        }

        /// <summary>
        /// Changes the floor plan image.
        /// </summary>
        /// <param name="selectedGraphicalFloorPlan">The selected graphical floor plan.</param>
        /// <param name="newFile">The new file.</param>
        /// <returns>The result whether information was changed or not.</returns>
        public bool ChangeFloorPlanImage(GraphicalSheet selectedGraphicalFloorPlan, FloorPlanPreview newFile)
        {
            // The preview's page number, used as the key into the document's extracted pages.
            int pageNumber = (int)newFile.PageNumber;
            var wasInformationChanged = false;
            var targetPath = string.Empty;

            // Only the sheet's first image is replaced; a sheet without images returns false and
            // nothing is touched.
            var imageData = selectedGraphicalFloorPlan.ObservableFloorPlanImages.FirstOrDefault();

            if (imageData != null)
            {
                var createNewFile = false;
                var absoluteSourcePath = newFile.SourcePath;

                // An empty source path leaves createNewFile false, so the method returns false.
                if (!string.IsNullOrEmpty(absoluteSourcePath))
                {
                    IDocument doc = null;
                    bool isExistingIdocAvailable = false;
                    try
                    {
                        // GetTargetFilePath(string.Empty) yields the image directory path itself,
                        // because Path.Combine with an empty name returns the directory and
                        // File.Exists is false for a directory.
                        doc = DocumentFactory.GetAlreadyExistingDocument(absoluteSourcePath, FloorPlanManager.Instance.GetTargetFilePath(string.Empty));
                        if (doc != null)
                        {
                            // A document already known for this source reuses its stored path, and
                            // the flag stops the old image file from being deleted later.
                            targetPath = doc.Path;
                            isExistingIdocAvailable = true;
                        }
                        else
                        {
                            doc = DocumentFactory.GetDocument(absoluteSourcePath);
                            // Otherwise a new document is opened and an unused name in the image
                            // directory is chosen for it.
                            targetPath = FloorPlanManager.Instance.GetTargetFilePath(absoluteSourcePath);
                        }

                        // From here on the copy source is the document's own path rather than the
                        // preview's path.
                        absoluteSourcePath = doc.Path;
                        // If extraction throws, doc may still be set but without pages; the page
                        // check below then skips all further work.
                        doc.ExtractPagesFromFile();
                    }
                    catch (NotSupportedException exception)
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(exception.Message);
                    }
                    catch (PDFException)
                    {
                        // A PDFException is reported with the localized file-locked message.
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.PDFFileLocked, I18NManager.CurrentUICulture), false, null);
                    }

                    // The requested page must be among the extracted page keys; if it is not, the
                    // sheet stays unchanged and false is returned.
                    if (doc != null && doc.Pages != null && doc.Pages.Count > 0 && doc.Pages.Keys.Contains(pageNumber))
                    {
                        bool continueProcess = true;
                        // When IsNewImageWithinRange reports true, the user sees the resolution
                        // warning, and Cancel ends the change with false.
                        if (imageData.IsNewImageWithinRange(absoluteSourcePath, doc.GetPageDPI(pageNumber)))
                        {
                            continueProcess = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DPIWarning), CustomDialogIcons.WarningIcon) == CustomDialogResults.OK;
                        }

                        if (continueProcess)
                        {
                            // The old file is marked for removal only for a newly opened document,
                            // and only when CanDeleteImage allows it; its path is captured now
                            // because UpdateFloorPlanImage replaces it.
                            var deleteExistingAssociatedFile = !isExistingIdocAvailable && CanDeleteImage(imageData);
                            var existingImagePath = imageData.AbsoluteImagePath;

                            // The sheet is updated only for documents that need copying; otherwise
                            // the method returns false without changes.
                            if (!string.IsNullOrEmpty(targetPath) && doc.IsCopyRequired)
                            {
                                bool isFileCreated = false;
                                // An existing target file is reused, not overwritten.
                                // isFileCreated records whether this call made the copy, so that
                                // rollback removes only its own file.
                                if (!File.Exists(targetPath))
                                {
                                    FileManager.Copy(absoluteSourcePath, targetPath);
                                    FileInfo fileInfo = new FileInfo(targetPath);
                                    fileInfo.IsReadOnly = false;
                                    isFileCreated = true;
                                }

                                try
                                {
                                    // Stores just the file name, together with the page and its
                                    // DPI.
                                    imageData.UpdateFloorPlanImage(Path.GetFileName(targetPath), pageNumber, doc.GetPageDPI(pageNumber));
                                    if (deleteExistingAssociatedFile)
                                    {
                                        // The old file is removed only after the update succeeded,
                                        // so a validation failure keeps the previous image on
                                        // disk.
                                        DomainUtilityFunctions.DeleteFileAsync(existingImagePath);
                                    }

                                    createNewFile = true;
                                    // Marks the run as imported, so a later ImportFloorPlan keeps
                                    // the default sheet.
                                    this.isAnyImportDone = true;
                                }
                                catch (PreValidationException preValidationException)
                                {
                                    if (isFileCreated)
                                    {
                                        // Rollback: the copy made by this call is removed when
                                        // validation rejects the new image.
                                        FileManager.TryDelete(targetPath);
                                    }

                                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
                                }
                            }
                        }
                    }
                }

                wasInformationChanged = createNewFile;
            }

            return wasInformationChanged;
        }

        /// <summary>
        /// Determines whether [can delete image] [the specified floor plan image].
        /// </summary>
        /// <param name="floorPlanImage">The floor plan image.</param>
        /// <returns>
        /// The result whether image can be deleted or not.
        /// </returns>
        private static bool CanDeleteImage(FloorPlanImage floorPlanImage)
        {
            // True only for an image whose path is set, is shared by no other floor plan, and
            // exists on disk; a null image gives false.
            return floorPlanImage != null && floorPlanImage.AbsoluteImagePath != null
                && !floorPlanImage.AnyFloorPlanHasSameImagePath()
                && File.Exists(floorPlanImage.AbsoluteImagePath)
                && File.Exists(floorPlanImage.AbsoluteImagePath);
        }

        /// <summary>
        /// Resets the import run.
        /// </summary>
        public void Reset()
        {
            // Starts a new run; the next import may again remove a lone default sheet.
            this.isAnyImportDone = false;
        }

        /// <summary>
        /// Deletes the default floor plan.
        /// </summary>
        /// <param name="floors">The floors.</param>
        /// <param name="graphicalFloorPlans">The graphical floor plans.</param>
        private void DeleteDefaultFloorPlan(BelridorObservableReadOnlyCollection<GraphicalSheet> floors, ReadOnlyCollection<GraphicalSheet> graphicalFloorPlans)
        {
            // The default sheet is deleted only when the import produced at least one sheet and no
            // earlier import or image change happened in this run.
            if (graphicalFloorPlans != null && graphicalFloorPlans.Count > 0 && !this.isAnyImportDone)
            {
                // The default test is repeated on the same collection, now read after the new
                // sheets were added.
                var defaultSheet = GetDefaultSheet(floors);

                if (defaultSheet != null)
                {
                    defaultSheet.Delete();
                }
            }

            // Any non-null result, even an empty one, marks the run as imported.
            if (graphicalFloorPlans != null)
            {
                this.isAnyImportDone = true;
            }
        }

        /// <summary>
        /// Gets the default sheet.
        /// </summary>
        /// <param name="floors">The floors.</param>
        /// <returns>Returns the default graphical sheet if exists.</returns>
        private static GraphicalSheet GetDefaultSheet(BelridorObservableReadOnlyCollection<GraphicalSheet> floors)
        {
            // Only the first sheet is inspected; an empty collection yields null.
            var floor = floors.FirstOrDefault();
            var floorPlanImage = floor?.ObservableFloorPlanImages.FirstOrDefault();

            // Default means: no child graphical objects, a first image without a path, and an area
            // with no children of any kind.
            if (floor != null && !floor.HasChildGraphicalObjects
                && floorPlanImage != null && floorPlanImage.AbsoluteImagePath == null
                && !HasChildElements(floor.AssociatedDomainObject))
            {
                return floor;
            }

            return null;
        }

        /// <summary>
        /// Determines whether [has child elements] [the specified default area].
        /// </summary>
        /// <param name="defaultArea">The default area.</param>
        /// <returns>Whether the area has child elements or not.</returns>
        private static bool HasChildElements(Area defaultArea)
        {
            // An area is used if HasChildren is true or it has non-area children.
            return defaultArea.HasChildren || defaultArea.HasNonAreaChildren();
        }
    }
}
