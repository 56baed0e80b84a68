/*
 * Keeps the cloud copy of a project's area hierarchy, floor-plan views and drawn area shapes in
 * line with the local project, and reads per-system project tweaks. A lazily created single
 * instance serves all callers. The area tree is fetched or created first. SyncAreasFromCloud then
 * deletes cloud areas that no longer exist locally, caches the cloud's plan-view shapes, and walks
 * local areas parent-first to create or update each one. Its local functions share three
 * dictionaries that map local area ids to cloud area ids and plan-view ids, and cloud area ids to
 * their cached shapes.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    [BelridorLogging]
    public class FloorplanSyncHelper
    {
        /// <summary>
        /// Request header used to tag an uploaded image, so the stored object carries the image
        /// hash as a tag.
        /// </summary>
        private const string ArtifactUploadHeaderKey = "x-amz-tagging";
        /// <summary>
        /// Artifact tag key compared against a freshly computed MD5 to decide whether a sheet image
        /// must be uploaded again.
        /// </summary>
        private const string ImageHashTag = "ImageHash";
        
        /// <summary>
        /// Protected so instances come only from Instance or a subclass.
        /// </summary>
        protected FloorplanSyncHelper()
        {
        }

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so concurrent first calls to Instance
        /// still build exactly one helper.
        /// </summary>
        private static readonly Lazy<FloorplanSyncHelper> lazyIntance = new (() =>
        {
            var instance = new FloorplanSyncHelper();
            return instance;
        });

        public static FloorplanSyncHelper Instance => lazyIntance.Value;

        private static ILogger<FloorplanSyncHelper> Log => BelridorLogging<FloorplanSyncHelper>.Log;

        /// <summary>
        /// Returns the place's existing area tree, or asks the service to create one when the get
        /// call yields null, so callers always receive a tree unless creation itself fails.
        /// </summary>
        internal async Task<AreaTreeDTO> SyncAreaTreeFromCloud (Guid placeId, System.Threading.CancellationToken cancellationToken)
        {
            var areaTreeAPIService = TelsaTraContainer.GetAreaTreeService();
            AreaTreeDTO areaTree = await areaTreeAPIService.GetAreaTree(placeId, cancellationToken);
            if (areaTree == null)
            {
                areaTree = await areaTreeAPIService.CreateNewAreaTree(placeId, cancellationToken);
            }
            return areaTree;
        }

        /// <summary>
        /// Returns local area id to cloud area id for every area found in or created in the cloud.
        /// Steps run in a fixed order: stale cloud areas are deleted, cloud shapes are cached, then
        /// each local area is created or updated. Later steps read the dictionaries earlier steps
        /// fill.
        /// </summary>
        internal async Task <Dictionary<uint,string>> SyncAreasFromCloud(Guid placeId, Guid systemClusterId, AreaTreeDTO areaTree, System.Threading.CancellationToken cancellationToken)
        {
            IPlanViewAPIService planViewAPIService = TelsaTraContainer.GetPlanViewAPIService();
            IAreaAPIService areaAPIService = TelsaTraContainer.GetAreaService();
            IArtifactApiService artifactApiService = TelsaTraContainer.GetArtifactApiService();
            var fileUploadService = CommonServicesContainer.GetFileUploadService();

            //Get Areas which present in cloud for the current system cluster.
            IEnumerable<AreaDTO> projectAreasInCloud = Enumerable.Empty<AreaDTO>();
            // A tree with no Areas collection is treated as empty, so every local area is created
            // anew.
            if (areaTree.Areas != null)
            {
                projectAreasInCloud = areaTree.Areas.Where(area => area.LogicalSystemId == systemClusterId);
            }

            //Fetch all the areas including sub areas and sort based on hierarchy level.
            List<Area> allAreasInProjectFile = new List<Area>();
            Area rootArea = Project.Fetch().GetRootArea();
            allAreasInProjectFile.Add(rootArea);
            allAreasInProjectFile.AddRange(rootArea.GetAllChildAreas(false));
            // Sorting by HierarchyLevel puts every parent before its children.
            // CreateGuiAreaInCloud and PushToCloudIfExistingGuiAreaChanged look up the parent's
            // cloud id in guiAreaIdToCloudAreaIdMap, and that lookup throws KeyNotFoundException
            // if the parent was not handled first.
            allAreasInProjectFile = allAreasInProjectFile.OrderBy(area => area.HierarchyLevel).ToList();

            // Runs before the shape fetch, and narrows projectAreasInCloud, so deleted areas are
            // neither fetched nor matched below.
            await DeleteNonExistingGuiAreasFromCloud();

            // Filled only for sheet areas. It holds the plan-view id their shapes are created
            // under and that a patch links the area to.
            Dictionary<uint, Guid?> areaToPlanViewIdMap = new Dictionary<uint, Guid?>();
            Dictionary<uint, string> guiAreaIdToCloudAreaIdMap = new Dictionary<uint, string>();
            Dictionary<string, List<PlanViewAreaData>> cloudAreaToPlanViewAreasMap = new Dictionary<string, List<PlanViewAreaData>>();
            await FetchAllPlanViewAreaFromCloud();

            //Live sync creates/updates areas under bridge and planview.
            foreach (Area area in allAreasInProjectFile)
            {
                // Local and cloud areas are matched by XId, not by id. A match records the cloud
                // id before updating, so children processed later can find their parent.
                AreaDTO areaInCloud = projectAreasInCloud.FirstOrDefault(areainCloud => areainCloud.XId == area.Xid);
                if(areaInCloud != null)
                {
                    guiAreaIdToCloudAreaIdMap[area.Id] = areaInCloud.AreaId;
                    await UpdateExistingGuiAreaInCloud(areaInCloud, area);
                }
                else
                {
                    await CreateGuiAreaInCloud(area);
                }
            }

            return guiAreaIdToCloudAreaIdMap;

            async Task FetchAllPlanViewAreaFromCloud()
            {
                Log.LogInformation("Fetching planview areas from cloud");
                // Only cloud areas that already reference a plan view contribute shapes to the
                // cache.
                IEnumerable<Guid> cloudPlanViewIds = projectAreasInCloud.Where(area => area.AreaPlanView?.Id.HasValue == true).Select(area => area.AreaPlanView.Id.Value);
                foreach (Guid cloudPlanViewId in cloudPlanViewIds)
                {
                    string continuationToken = null;
                    List<PlanViewAreaDTO> planViewAreaDTOs = new List<PlanViewAreaDTO>();
                    // Pages until the service returns a null continuation token. An empty page
                    // with a token still asks for the next page.
                    do
                    {
                        Log.LogInformation("Sending fetch planview areas request");
                        PagedPlanViewArea pageData = await planViewAPIService.GetAllPlanViewAreas(placeId, cloudPlanViewId, continuationToken, CancellationToken.None);
                        Log.LogInformation("Fetch planview areas request completed");

                        if (pageData.Items.Any())
                        {
                            planViewAreaDTOs.AddRange(pageData.Items);
                        }

                        continuationToken = pageData.ContinuationToken;
                    }
                    while (continuationToken != null);

                    // Shapes are grouped by the cloud area they belong to, so one area may own
                    // shapes on several plan views.
                    planViewAreaDTOs.ForEach(area =>
                    {
                        // cloud area id to planview area key pair is used while deleting the planview areas which are not valid anymore
                        if (!cloudAreaToPlanViewAreasMap.ContainsKey(area.Properties.AreaId))
                        {
                            cloudAreaToPlanViewAreasMap.Add(area.Properties.AreaId, new List<PlanViewAreaData>());
                        }
                        cloudAreaToPlanViewAreasMap[area.Properties.AreaId].Add(new PlanViewAreaData()
                        {
                            Id = area.Properties.GraphicalAreaId,
                            XId = area.Properties.GraphicalAreaXId,
                            PlanViewId = cloudPlanViewId,
                            Coordinates = area.Geometry.Coordinates
                        });
                    });
                }
                Log.LogInformation("Planview areas fetch call completed");
            }

            async Task CreateGuiAreaInCloud(Area area)
            {
                Log.LogInformation("Ingesting new GUI area in cloud");
                // A sheet needs its plan view before the area is created, because the create
                // request carries the plan-view id.
                if (area.IsSheet())
                {
                    PlanViewDTO planViewDTOInCloud = await CreatePlanViewInCloud((GraphicalSheet)area.DefaultAssignedGraphicalObject);
                    areaToPlanViewIdMap.Add(area.Id, planViewDTOInCloud.Id.Value);
                }
                AreaDTO cloudAreaCreatedResponse = null;
                if (area.BelridorParent is Area parentArea)
                {
                    // For a root area, BelridorParent is not an Area, so the else branch creates it
                    // directly under the system cluster without a parent or plan view.
                    var newAreaRequest = AreaExtensionMethod.GetAreaDTO(area, systemClusterId, guiAreaIdToCloudAreaIdMap[parentArea.Id], area.IsSheet()? areaToPlanViewIdMap[area.Id] : null);
                    Log.LogInformation("Sending request to create new area under parent area.");
                    cloudAreaCreatedResponse = await areaAPIService.CreateAreaUnderParentArea(placeId, newAreaRequest, cancellationToken);
                }
                else
                {
                    var newAreaRequest = AreaExtensionMethod.GetAreaDTO(area, systemClusterId, null, null);
                    Log.LogInformation("Sending request to create new area under system cluster.");
                    cloudAreaCreatedResponse = await areaAPIService.CreateAreaUnderSystemCluster(newAreaRequest, cancellationToken);
                }
                
                // Dictionary.Add throws if the same local id is already mapped. Each area passes
                // through the loop once.
                guiAreaIdToCloudAreaIdMap.Add(area.Id, cloudAreaCreatedResponse.AreaId);

                //While creating existing areas creating planview areas as well.
                IEnumerable<GraphicalArea> assignedGraphicalAreas = area.AssignedGraphicalObjectReadOnlyCollection.OfType<GraphicalArea>();
                // CreatePlanViewAreaInCloud resolves the plan view through the shape's parent
                // sheet, so that sheet's area must already be in areaToPlanViewIdMap.
                foreach (GraphicalArea guiGraphicalArea in assignedGraphicalAreas)
                {
                    await CreatePlanViewAreaInCloud(guiGraphicalArea);
                }
            }

            async Task UpdateExistingGuiAreaInCloud(AreaDTO areaInCloud, Area area)
            {
                Log.LogInformation("Updating exising GUI area in cloud");
                // A sheet keeps its existing plan view and re-uploads the image only when needed.
                // A sheet without a plan view gets a new one before the area is patched to
                // reference it.
                if (area.IsSheet())
                {
                    GraphicalSheet sheet = (GraphicalSheet)area.DefaultAssignedGraphicalObject;
                    if (areaInCloud.AreaPlanView?.Id.HasValue == true)
                    {
                        await PushToCloudIfPlanViewImageChanged(sheet, areaInCloud.AreaPlanView.Id.Value);
                        // Must run before PushToCloudIfExistingGuiAreaChanged, which reads this
                        // entry when the cloud area lacks a plan-view link.
                        areaToPlanViewIdMap.Add(area.Id, areaInCloud.AreaPlanView.Id);
                    }
                    else
                    {
                        PlanViewDTO planViewDTOInCloud = await CreatePlanViewInCloud(sheet);
                        areaToPlanViewIdMap.Add(area.Id, planViewDTOInCloud.Id);
                    }
                }
                else if (areaInCloud.AreaPlanView?.Id.HasValue == true)
                {
                    Log.LogInformation("Sending delete planview request");
                    await planViewAPIService.DeletePlanView(placeId, areaInCloud.AreaPlanView.Id.Value, cancellationToken);
                    foreach (string cloudAreaId in cloudAreaToPlanViewAreasMap.Keys)
                    {
                        cloudAreaToPlanViewAreasMap[cloudAreaId].RemoveAll(planViewArea => planViewArea.PlanViewId == areaInCloud.AreaPlanView.Id.Value);
                    }
                    Log.LogInformation("Delete planview request completed");
                }

                await PushToCloudIfExistingGuiAreaChanged(areaInCloud, area);

                // Each drawn shape is patched if a cached shape with the same XId exists and
                // created otherwise. If the shape now gives no GeoJSON coordinates, its cloud copy
                // is deleted instead.
                foreach (GraphicalArea graphicalArea in area.AssignedGraphicalObjectReadOnlyCollection.OfType<GraphicalArea>())
                {
                    ShapeData shapeData = graphicalArea.GetDrawingData() as ShapeData;
                    bool planViewAreaExistsInCloud = cloudAreaToPlanViewAreasMap.ContainsKey(areaInCloud.AreaId) && cloudAreaToPlanViewAreasMap[areaInCloud.AreaId].Any(planViewArea => planViewArea.XId == graphicalArea.Xid);
                    if (shapeData != null && shapeData.GetJeoJsonCoordinates() != null)
                    {
                        if (planViewAreaExistsInCloud)
                        {
                            await PatchPlanViewAreaInCloud(areaInCloud, graphicalArea);
                        }
                        else
                        {
                            await CreatePlanViewAreaInCloud(graphicalArea);
                        }
                    }
                    else if (planViewAreaExistsInCloud)
                    {
                        PlanViewAreaData unsupportedPlanViewArea = cloudAreaToPlanViewAreasMap[areaInCloud.AreaId].First(planViewArea => planViewArea.XId == graphicalArea.Xid);
                        Log.LogInformation("Sending request to delete unsupported planview area shapes from cloud");
                        await planViewAPIService.DeletePlanViewArea(placeId, unsupportedPlanViewArea.PlanViewId, unsupportedPlanViewArea.Id, CancellationToken.None);
                    }
                }

                // Removes cloud shapes whose XId matches no object still assigned to the area,
                // such as shapes erased locally.
                if (cloudAreaToPlanViewAreasMap.ContainsKey(areaInCloud.AreaId))
                {
                    IEnumerable<PlanViewAreaData> planViewAreasToDelete = cloudAreaToPlanViewAreasMap[areaInCloud.AreaId].Where(planViewArea => !area.AssignedGraphicalObjectReadOnlyCollection.Any(graphicalObject => graphicalObject.Xid == planViewArea.XId));
                    foreach (PlanViewAreaData planViewAreaToDelete in planViewAreasToDelete)
                    {
                        Log.LogInformation("Sending request to delete non existing planview area shapes from cloud");
                        await planViewAPIService.DeletePlanViewArea(placeId, planViewAreaToDelete.PlanViewId, planViewAreaToDelete.Id, CancellationToken.None);
                    }
                }
            }
            
            // push only modified property value.
            async Task PushToCloudIfExistingGuiAreaChanged(AreaDTO areaInCloud, Area guiArea)
            {
                Log.LogInformation("Started patching area record.");
                dynamic updatedAreaObject = new ExpandoObject();
                if (areaInCloud.Name != guiArea.Name)
                {
                    updatedAreaObject.name = guiArea.Name;
                }
                // A default cloud parent skips the comparison, so the root area's missing parent
                // is never looked up in the map.
                if (areaInCloud.Parent != default && areaInCloud.Parent != guiAreaIdToCloudAreaIdMap[guiArea.BelridorParent.Id])
                {
                    updatedAreaObject.parent_area = new { area_id = guiAreaIdToCloudAreaIdMap[guiArea.BelridorParent.Id] };
                }
                if (areaInCloud.AreaOccupancyControlType != guiArea.AreaOccupancyControlType.ToString())
                {
                    updatedAreaObject.occupancy_control_type = guiArea.AreaOccupancyControlType.ToString();
                }

                // Hidden is written only when the cloud flag disagrees with
                // ShouldHideTheAreaInDashboard.
                if (AreaExtensionMethod.ShouldHideTheAreaInDashboard(guiArea))
                {
                    if (!areaInCloud.Hidden)
                    {
                        updatedAreaObject.hidden = true;
                    }
                }
                else if (areaInCloud.Hidden)
                {
                    updatedAreaObject.hidden = false;
                }

                //Planview not exists & area is a sheet then set planview id else remove planview reference
                if (guiArea.IsSheet())
                {
                    if (areaInCloud.AreaPlanView == null || !areaInCloud.AreaPlanView.Id.HasValue)
                    {
                        updatedAreaObject.plan_view = new { plan_view_id = areaToPlanViewIdMap[guiArea.Id] };
                    }
                }
                else
                {
                    if (areaInCloud.AreaPlanView != null)
                    {
                        if (areaInCloud.AreaPlanView.Id.HasValue)
                        {
                            // An explicit null plan_view_id clears the link for an area that is no
                            // longer a sheet.
                            updatedAreaObject.plan_view = new { plan_view_id = (Guid?)null };
                        }
                    }
                }
                
                // ExpandoObject implements this collection of its members, so the count is the
                // number of fields set above.
                if(((ICollection<KeyValuePair<string, object>>)updatedAreaObject).Any())
                {
                    Log.LogInformation("Sending patch area request.");
                    await areaAPIService.PatchArea(placeId, areaInCloud.AreaId, updatedAreaObject, cancellationToken);
                    Log.LogInformation("Patch area request completed.");
                }
                Log.LogInformation("Patch area record call completed.");
            }

            // Hashes the sheet image with MD5, creates an indoor plan view carrying that hash,
            // then uploads the image to the pre-signed URL in the response. The upload is skipped
            // when the image file is missing.
            async Task<PlanViewDTO> CreatePlanViewInCloud(GraphicalSheet sheet)
            {
                Log.LogInformation("Creating planview..");
                string imagePath = ProjectUtility.GetImagePathForSheet(sheet);
                string imageHash = UtilityFuntions.GetMD5HashFromFile(imagePath);

                PlanViewDTO planViewDTO = new PlanViewDTO()
                {
                    PlanType = PlanType.Indoor,
                    ImageHash = imageHash
                };

                Log.LogInformation("Sending request to create planview");
                PlanViewDTO planViewDTOInCloud = await planViewAPIService.CreatePlanView(placeId, planViewDTO, CancellationToken.None);
                Log.LogInformation("Request to create planview completed.");

                Log.LogInformation("Sending request to upload floorplan image for the sheet Id:{SheetId}", sheet.Id);
                await UploadArtifactInCloud(imagePath, planViewDTOInCloud.ImagePreSignedUrl, imageHash);

                Log.LogInformation("Planview created.");
                return planViewDTOInCloud;
            }

            // Reads the plan view to find its artifact, then decides from the artifact's upload
            // status and hash tag whether the sheet image must be sent again.
            async Task PushToCloudIfPlanViewImageChanged(GraphicalSheet sheet, Guid planViewId)
            {
                Log.LogInformation("sending the get planview request for the planViewId: {PlanViewId}", planViewId);
                PlanViewDTO planViewDTOInCloud = await planViewAPIService.GetPlanView(placeId, planViewId, cancellationToken);
                Log.LogInformation("get planview request is completed for the planViewId: {PlanViewId}", planViewId);

                ArtifactDto artifactDto = await artifactApiService.GetArtifactAsync(placeId, planViewDTOInCloud.ArtifactId.Value, cancellationToken);
                string imagePath = ProjectUtility.GetImagePathForSheet(sheet);
                string imageHash = UtilityFuntions.GetMD5HashFromFile(imagePath);
                if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                {
                    // A null tag dictionary is replaced so the tag lookups and assignment below
                    // work.
                    if (artifactDto.ArtifactTags == null)
                    {
                        artifactDto.ArtifactTags = new Dictionary<string, string>();
                    }

                    switch (artifactDto.FileUploadStatus)
                    {
                        // NoFile always uploads. FileUploaded re-uploads only
                        // when the ImageHash tag is missing or differs from the current hash. Any
                        // other status leaves the artifact unchanged.
                        case FileUploadStatus.NoFile:
                        case FileUploadStatus.FileUploaded when !artifactDto.ArtifactTags.ContainsKey(ImageHashTag) || artifactDto.ArtifactTags[ImageHashTag] != imageHash:
                            {
                                // The new hash is saved on the artifact first. The image then goes
                                // to the blob reference returned by that update.
                                artifactDto.ArtifactTags[ImageHashTag] = imageHash;
                                Log.LogInformation("Sending request to update the artifact with Id: {ArtifactId}", artifactDto.Id);
                                artifactDto = await artifactApiService.UpdateArtifactAsync(artifactDto, cancellationToken);
                                Log.LogInformation("Sending request to upload floorplan image for the sheet Id:{SheetId}", sheet.Id);
                                await UploadArtifactInCloud(imagePath, artifactDto.ArtifactBlobReference, imageHash);
                                break;
                            }
                    }  
                }
            }

            // Cloud coordinates are held as an untyped object. Only a JArray can be compared, and
            // anything else counts as changed. Both geometries are flattened to one sequence of
            // numbers and compared after rounding to five decimals. For example, 1.2345649 and
            // 1.2345651 both become 1.23456, so no patch is sent.
            async Task PatchPlanViewAreaInCloud(AreaDTO areaInCloud, GraphicalArea guiGraphicalArea)
            {
                Log.LogInformation("Started patching planview area record.");
                PlanViewAreaData planViewArea = cloudAreaToPlanViewAreasMap[areaInCloud.AreaId].First(planViewArea => planViewArea.XId == guiGraphicalArea.Xid);
                List<List<List<double>>> geometry = null;
                if (planViewArea.Coordinates is JArray)
                {
                    geometry = ((JArray)planViewArea.Coordinates).ToObject<List<List<List<double>>>>();
                }
                List<List<List<double>>> guiAreaGeometry = (guiGraphicalArea.GetDrawingData() as ShapeData).GetJeoJsonCoordinates() as List<List<List<double>>>;

                if (geometry == null || !geometry.SelectMany(l => l).SelectMany(l => l).Select(number => Math.Round(number, 5)).SequenceEqual(guiAreaGeometry.SelectMany(l => l).SelectMany(l => l).Select(number => Math.Round(number, 5))))
                {
                    dynamic planViewAreaToPatch = new ExpandoObject();
                    // Only the geometry is patched. The shape keeps its id, XId and area link.
                    planViewAreaToPatch.geometry = new { coordinates = guiAreaGeometry };
                    Log.LogInformation("Sending patch planview area request.");
                    await planViewAPIService.PatchPlanViewArea(placeId, planViewArea.PlanViewId, planViewArea.Id, planViewAreaToPatch, cancellationToken);
                    Log.LogInformation("Patch planview area request completed.");
                }
                Log.LogInformation("Patch planview area record call completed.");
            }

            async Task CreatePlanViewAreaInCloud(GraphicalArea graphicalArea)
            {
                Log.LogInformation("Creating PlanViewArea..");
                object coordinates = null;
                // Shapes that are not ShapeData, or that give no coordinates, are skipped without
                // any request.
                if (graphicalArea.GetDrawingData() is ShapeData shapeData)
                {
                    coordinates = shapeData.GetJeoJsonCoordinates();
                }
                if (coordinates != null)
                {
                    // The plan view comes from the area owning the shape's parent sheet. The cloud
                    // area id comes from the shape's own associated area.
                    uint sheetAreaId = (graphicalArea.BelridorParent as GraphicalSheet).AssociatedDomainObject.Id;
                    PlanViewAreaDTO planViewAreaDTO = PlanViewAreaDTOBuilder.BuildPlanViewAreaDTO(coordinates, graphicalArea.Xid, guiAreaIdToCloudAreaIdMap[graphicalArea.AssociatedDomainObject.Id]);
                    Log.LogInformation("Sending request to create new planview area.");
                    await planViewAPIService.CreatePlanViewArea(placeId, areaToPlanViewIdMap[sheetAreaId].Value, planViewAreaDTO, cancellationToken);
                    Log.LogInformation("Request to create new planview area completed.");
                }
                Log.LogInformation("PlanviewArea created.");
            }

            // Does nothing when the path is empty or the file is missing. Otherwise it sends the
            // file to the given URL with a header of the form ImageHash=<hash>.
            async Task UploadArtifactInCloud(string imagePath, string imagePreSignedUrl, string imageHash)
            {
                if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                {
                    Log.LogInformation("Uploading floorplan image to artifactory is started.");
                    IDictionary<string, string> headers = new Dictionary<string, string>()
                    {
                        {ArtifactUploadHeaderKey, "ImageHash=" + imageHash}
                    };

                    await fileUploadService.UploadFileAsync(imagePreSignedUrl, headers, imagePath, cancellationToken);
                    Log.LogInformation("Uploading floorplan image to artifactory is completed.");
                }
            }

            async Task DeleteNonExistingGuiAreasFromCloud()
            {
                Log.LogInformation("Deleting Non-Existing GUI areas from cloud");
                // Cloud areas of this system cluster whose XId matches no local area are deleted
                // one by one.
                IEnumerable<AreaDTO> areasToDeleteFromCloud = projectAreasInCloud.Where(areaInCloud => !allAreasInProjectFile.Any(area => area.Xid == areaInCloud.XId));
                foreach (AreaDTO areaInCloud in areasToDeleteFromCloud)
                {
                    Log.LogInformation("Sending delete area request");
                    await areaAPIService.DeleteArea(placeId, areaInCloud.AreaId, cancellationToken);
                    Log.LogInformation("Delete area request completed");
                }
                // Reassigning the shared sequence hides the deleted areas from every later lookup
                // in SyncAreasFromCloud.
                projectAreasInCloud = projectAreasInCloud.Except(areasToDeleteFromCloud);
                Log.LogInformation("Completed delete for Non-Existing GUI areas from cloud");
            }
        }

        /// <summary>
        /// Cached view of one cloud shape, keyed elsewhere by cloud area id. Coordinates stay in
        /// the form the service returned them and are converted only when compared.
        /// </summary>
        private struct PlanViewAreaData
        {
            public string Id;
            public string XId;
            public Guid PlanViewId;
            public object Coordinates;
        }
        /// <summary>
        /// Uses the place id and the cloud id of the first processor system. If either is missing,
        /// it returns null instead of a Task, so callers must check before awaiting.
        /// </summary>
        public Task<ProjectTweaksDTO> GetProjectTweaksFromCloud()
        {
            Task<ProjectTweaksDTO> projectTweaks = null;
            Guid? placeId = Project.Fetch().PlaceIntegrationDetails.PlaceId;
            Guid? systemClusterId = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorSystem.GetCloudSyncableObjectDetails().CloudObjectId;
            if (placeId.HasValue && systemClusterId.HasValue)
            {
                projectTweaks = TelsaTraContainer.GetSystemClusterAPIService().GetProjectTweaks(placeId.Value, systemClusterId.Value, CancellationToken.None);
            }
            return projectTweaks;
        }
    }
}
