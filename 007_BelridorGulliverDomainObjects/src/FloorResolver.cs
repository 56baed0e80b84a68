/*
 * Pairs floors (graphical sheets) in the design model with floors in the target project, and
 * records each pair in a cache shared by every resolver built for the same source provider. With a
 * nonzero source ID, Resolve handles one floor. It reuses the cached target floor, or creates a
 * uniquely named sheet with its area, and then copies transforms, background, legend placement and
 * image settings onto it. With a zero ID it only builds the pairing, matching exact names first
 * and then a looser name rule, over target floors that no cache has claimed yet. Image files are
 * copied into the configured image directory before the target image record is pointed at them.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class FloorResolver : IResolver
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Private Fields

        private IQuantumDomainObjectProvider targetProvider;
        private AsBuilt.ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        /// <summary>
        /// Comes from the singleton cache manager keyed by the source provider's Guid, so floor
        /// pairs recorded here are visible to the other resolvers working on the same source.
        /// </summary>
        private AsBuiltCache cache;

        #endregion

        #region Constructor

        public FloorResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            // Hard casts: construction throws InvalidCastException if either provider does not
            // implement the AsBuilt interface it is cast to.
            this.ldPlusDomainObjectProvider = (AsBuilt.ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;

            cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }
        #endregion

        #region IResolver implementation

        /// <summary>
        /// A sourceID of zero means pairing all floors without copying anything; any other value
        /// imports that single source floor.
        /// </summary>
        public void Resolve(uint sourceID)
        {
            var projectFloors = targetProvider.GetFloors();
            // Asked of the manager rather than this cache, so target floors already claimed by any
            // source are kept out of the pairing below.
            var alreadyMatchedFloor = Singleton<AsBuiltCacheManager>.Instance.GetAllTargetIds(ObjectType.GraphicalSheet);

            if (sourceID > 0)
            {
                GraphicalSheet matchedQFloor;

                var project = (Project)targetProvider.FetchDomainObject(ObjectType.Project, 1);
                var matchedLDFloor = (GraphicalSheetDTO)ldPlusDomainObjectProvider.FetchDomainObjectDTO(ObjectType.GraphicalSheet, sourceID);

                matchedQFloor = null;

                // Zero means this source floor has no target yet, which selects the create branch.
                uint targetFloorId = cache.GetTargetID(ObjectType.GraphicalSheet, sourceID);

                if (targetFloorId > 0)
                {
                    matchedQFloor = project.ObservableGraphicalFloorPlans.FirstOrDefault(floor => floor.Id == targetFloorId);
                    // isNew is false so an existing floor keeps its own hidden flag and floor
                    // height, while layout, legends and image settings are still refreshed.
                    SetFloorPlanProperties(matchedQFloor, matchedLDFloor, isNew: false);
                }
                else
                {
                    // Takes a name not yet used by another sheet in the project, so importing a
                    // floor whose name already exists still yields a distinct sheet.
                    var uniqueFloorName = project.GetNextAvailableNameInList(ObjectType.GraphicalSheet, matchedLDFloor.Name);
                    matchedQFloor = project.AddNewGraphicalSheetAndAssociatedArea(uniqueFloorName);
                    // Recorded before the properties are copied, so a later Resolve for the same
                    // source ID finds this floor and takes the update path instead of creating
                    // another.
                    cache.Add(ObjectType.GraphicalSheet, matchedLDFloor.Id, matchedQFloor.Id);
                    SetFloorPlanProperties(matchedQFloor, matchedLDFloor);
                }
                // The single-floor path ends here and never runs the bulk pairing below.
                return;
            }

            // A mutable copy: each target floor is removed once paired, so no target floor can be
            // paired with two source floors.
            var emptyFloors = projectFloors.Where(flr => !alreadyMatchedFloor.Contains(flr.Id)).ToList();
            var ldFloors = ldPlusDomainObjectProvider.GetGraphicalSheets();

            // To avoid mismatching between the level orders, Prefer matching an exact Name before a prefix (example: Level 1 instead of Level 12)
            foreach (var ldFloor in ldFloors)
            {
                var exactMatchedFloor = AsBuiltUtility.GetExactMatchedObjectWRTNameForAsbuilt(ldFloor.Name, emptyFloors);

                if (exactMatchedFloor != null)
                {
                    cache.Add(ldFloor.ObjectType, ldFloor.Id, exactMatchedFloor.Id);
                    emptyFloors.Remove(exactMatchedFloor);
                }
            }

            // Second pass only over source floors the first pass left unpaired. Example: with
            // source floors "Level 1" and "Level 12" and target floors "Level 12" and "Level 1",
            // the first pass pairs both by exact name and this loop finds nothing left to do.
            foreach (var ldFloor in ldFloors.Where(f => !cache.GetAllSourceIds(ObjectType.GraphicalSheet).Contains(f.Id)))
            {
                var matchedQFloor = GetMatchedFloor(ldFloor, emptyFloors);
                if (matchedQFloor != null)
                {
                    cache.Add(ldFloor.ObjectType, ldFloor.Id, matchedQFloor.Id);
                    emptyFloors.Remove(matchedQFloor);
                }
            }
        }

        /// <summary>
        /// The looser name rule lives in AsBuiltUtility; this only applies it to one source floor's
        /// name and returns the first target floor it yields, or null.
        /// </summary>
        private GraphicalSheet GetMatchedFloor(GraphicalSheetDTO designerFloor, System.Collections.Generic.IEnumerable<GraphicalSheet> qFloors)
        {
            return AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(designerFloor.Name, qFloors);
        }

        /// <summary>
        /// Properties are written by name through SetPropertyInternal. It copies the transform
        /// matrices, the background choice and the position, height, column width and column count
        /// of the three legends, then the floor-plan image and its scale.
        /// </summary>
        private void SetFloorPlanProperties(GraphicalSheet insertedFloorplan, GraphicalSheetDTO matchedLDFloor, bool isNew = true)
        {
            insertedFloorplan.SetPropertyInternal("TransformMatrix", matchedLDFloor.TransformMatrix);
            insertedFloorplan.SetPropertyInternal("CanvasTransformMatrix", matchedLDFloor.CanvasTransformMatrix);

            insertedFloorplan.SetPropertyInternal("SelectedBackground", matchedLDFloor.SelectedBackground);

            insertedFloorplan.SetPropertyInternal("SystemLayoutLegendLeft", matchedLDFloor.SystemLayoutLegendLeft);
            insertedFloorplan.SetPropertyInternal("SystemLayoutLegendTop", matchedLDFloor.SystemLayoutLegendTop);
            insertedFloorplan.SetPropertyInternal("SystemLayoutLegendHeight", matchedLDFloor.SystemLayoutLegendHeight);
            insertedFloorplan.SetPropertyInternal("SystemLayoutLegendColumnWidth", matchedLDFloor.SystemLayoutLegendColumnWidth);
            insertedFloorplan.SetPropertyInternal("SystemLayoutLegendColumnCount", matchedLDFloor.SystemLayoutLegendColumnCount);

            insertedFloorplan.SetPropertyInternal("AreaTemplatesLegendLeft", matchedLDFloor.AreaTemplatesLegendLeft);
            insertedFloorplan.SetPropertyInternal("AreaTemplatesLegendTop", matchedLDFloor.AreaTemplatesLegendTop);
            insertedFloorplan.SetPropertyInternal("AreaTemplatesLegendHeight", matchedLDFloor.AreaTemplatesLegendHeight);
            insertedFloorplan.SetPropertyInternal("AreaTemplatesLegendColumnWidth", matchedLDFloor.AreaTemplatesLegendColumnWidth);
            insertedFloorplan.SetPropertyInternal("AreaTemplatesLegendColumnCount", matchedLDFloor.AreaTemplatesLegendColumnCount);
            
            insertedFloorplan.SetPropertyInternal("ShadeDriveLayoutLegendLeft", matchedLDFloor.ShadeDriveLayoutLegendLeft);
            insertedFloorplan.SetPropertyInternal("ShadeDriveLayoutLegendTop", matchedLDFloor.ShadeDriveLayoutLegendTop);
            insertedFloorplan.SetPropertyInternal("ShadeDriveLayoutLegendHeight", matchedLDFloor.ShadeDriveLayoutLegendHeight);
            insertedFloorplan.SetPropertyInternal("ShadeDriveLayoutLegendColumnWidth", matchedLDFloor.ShadeDriveLayoutLegendColumnWidth);
            insertedFloorplan.SetPropertyInternal("ShadeDriveLayoutLegendColumnCount", matchedLDFloor.ShadeDriveLayoutLegendColumnCount);

            // Only a newly created floor takes the source's hidden flag and height.
            if(isNew)
            {
                insertedFloorplan.SetPropertyInternal("IsFloorHidden", matchedLDFloor.IsFloorHidden);
                insertedFloorplan.SetPropertyInternal("FloorHeight", matchedLDFloor.FloorHeight);
            }

            // Currently data getting used from LD+ model only for one to one image but if we are replacing existing image we need to update every underlying layers 
            FloorPlanImage floorplanimage = insertedFloorplan.GetFloorPlanImages().FirstOrDefault();
            var sourceFloorPlanImage = matchedLDFloor.FloorPlanImage;
            try
            {
                // Nothing about the image file changes unless the source image has a path and its
                // file exists on disk.
                if (sourceFloorPlanImage != null &&
                    !string.IsNullOrEmpty(sourceFloorPlanImage.ImagePath) &&
                    System.IO.File.Exists(sourceFloorPlanImage.AbsoluteImagePath))
                {
                    // The target has no image yet, so the file is copied and a new image record is
                    // created from the source path, page number and pixels per inch.
                    if (floorplanimage == null)
                    {
                        CopySourceImageFileToTarget(sourceFloorPlanImage);
                        floorplanimage = insertedFloorplan.AddNewFloorPlanImage(
                        sourceFloorPlanImage.ImagePath,
                        sourceFloorPlanImage.PageNumber,
                        sourceFloorPlanImage.PixelPerInch);
                    }
                    else if (string.IsNullOrEmpty(floorplanimage.ImagePath) || !System.IO.File.Exists(floorplanimage.AbsoluteImagePath))
                    {
                        CopySourceImageFileToTarget(sourceFloorPlanImage);
                        floorplanimage.UpdateFloorPlanImage(
                            sourceFloorPlanImage.ImagePath,
                            sourceFloorPlanImage.PageNumber,
                            sourceFloorPlanImage.PixelPerInch);
                    }
                }
            }
            catch(Exception ex)
            {
                // Copy or record failures are logged and swallowed, so the floor import continues
                // and the scale step below still runs on whatever image record exists.
                Log.LogError(ex);
            }

            // ScaleCanvasValue is setting here instead of UpdateFloorPlanImage so we don't have to restore the image when scale in LD+ is set to none
            // XLD-16663: modified floor plan image setters to use internal setters 
            if (floorplanimage != null && sourceFloorPlanImage != null)
            {
                // Scale values are copied whenever both image records exist, even when the image
                // file itself was left alone.
                floorplanimage.SetPropertyInternal("ScaleCanvasValue", sourceFloorPlanImage.ScaleCanvasValue);
                floorplanimage.SetPropertyInternal("ScalePhysicalValue", sourceFloorPlanImage.ScalePhysicalValue);
                floorplanimage.SetPropertyInternal("FloorPlanScaleUnitType", sourceFloorPlanImage.FloorPlanScaleUnitType);
            }

        }

        /// <summary>
        /// Copies the source image into the configured image directory under its relative
        /// ImagePath, and never overwrites a file already at the destination.
        /// </summary>
        private void CopySourceImageFileToTarget(FloorPlanImageDTO sourceFloorPlanImage)
        {
            string imageFolder = GulliverConfiguration.Instance.ImageDirectory;

            // XLD-9877 fixed missing filename
            string destinationPath = System.IO.Path.Combine(imageFolder, sourceFloorPlanImage.ImagePath);
            
            // If creating the directory fails, the error is logged and the copy is still
            // attempted; that copy then fails and is logged in turn.
            if(!System.IO.Directory.Exists(GulliverConfiguration.Instance.ImageDirectory))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(GulliverConfiguration.Instance.ImageDirectory);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Not able to create Images Directory: {ImageDirectory}", GulliverConfiguration.Instance.ImageDirectory);
                }
            }

            if(!System.IO.File.Exists(destinationPath))
            {
                try
                {
                    // The source is read from AbsoluteImagePath, while the destination keeps the
                    // relative ImagePath that the target image record stores.
                    FileManager.Copy(sourceFloorPlanImage.AbsoluteImagePath, destinationPath);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Not able to Copy Image File: {SourcePath} to: {TargetPath}", sourceFloorPlanImage.AbsoluteImagePath, destinationPath);
                }
            }
        }

        #endregion
    }
}
