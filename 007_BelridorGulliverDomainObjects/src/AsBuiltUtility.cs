/*
 * Carries as-built data from LD+ DTOs into the open Quantum project and manages that project's
 * lifetime. Riser and RFI preservation look up an existing target object by name (RFIs also by
 * description), reuse it when found and create one otherwise. Area and device names are matched
 * exactly and case-insensitively first, then by a looser comparison that ignores punctuation and
 * accepts containment. The query helpers read from the global Project, and most log and rethrow
 * failures. InitializeProjectFile and ReloadDataProvider open a file through OpenProjectFile, and
 * CloseDataProvider drops the project database and deletes the project directory.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using ConversionUtilities = Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains all utility function required for As built processing
    /// </summary>
    [BelridorLogging]
    public static class AsBuiltUtility
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// This function accepts the LD area, ND inserted area and will preserve the Risers
        /// of all LD graphical areas which is under LD area
        /// </summary>
        /// <param name="ldPlusDomainObjectsProvider">LD+ Domain Object Provider instance</param>
        /// <param name="targetProvider">Quantum Domain Object Provider instance</param>
        /// <param name="ldArea">LD area DTO</param>
        /// <param name="newInsertedArea">ND inserted area under which LD areas will be inserted</param>
        public static void PreserveRisers(ILDPlusDomainObjectProvider ldPlusDomainObjectsProvider, IQuantumDomainObjectProvider targetProvider, AreaDTO ldArea, Area newInsertedArea)
        {
            // If Project Original ND version is less than 3.4, then pass.
            if (IsQuantumVersionLessThan3_4())
            {
                // match Graphical Area
                var qGraphicalAreas = newInsertedArea.GetAssociatedGraphicalObjects().OfType<GraphicalArea>();

                // Iterator thorugh LD grapphical area
                foreach (var ldGArea in ldArea.GraphicalAreas)
                {
                    // This loop runs only when the project's original version is 3.3 or earlier.
                    // It takes the first Quantum graphical area whose drawing data is value-equal
                    // to the LD one, or else the first one that CompareDrawingData accepts with 90
                    // passed as its last argument. The lazy OfType sequence is enumerated again
                    // for each LD graphical area.
                    var matchedGArea = qGraphicalAreas.FirstOrDefault(qGArea =>
                    {
                        return qGArea.DrawingData.IsValueEqualTo(ldGArea.DrawingData) || AreaShapeGeometryProvider.CompareDrawingData(ldGArea.DrawingData, qGArea.DrawingData, 90d);
                    });
                    // Match Riser from ND project and assign riser to the graphical area
                    if (matchedGArea != null)
                    {
                        // Only matched graphical areas get a riser. An LD graphical area with no
                        // counterpart under the new area is skipped without error.
                        SetRiserForGraphicalArea(targetProvider, ldGArea.AssociatedRiser, matchedGArea);
                    }
                }
            }
        }
        /// <summary>
        /// Set/Assign Riser to Graphical Area in Quantum/Current version
        /// </summary>
        /// <param name="targetProvider">Quantum Domain Object Provider instance</param>
        /// <param name="riser">Riser instance source</param>
        /// <param name="newGraphicalArea">Graphical Area in Quantum/Current version</param>
        public static void SetRiserForGraphicalArea(IQuantumDomainObjectProvider targetProvider, AsBuiltDomainObjectsBaseDTO riser, GraphicalArea newGraphicalArea)
        {
            // Match Riser with Quantum/Current version
            var matchedRiser = CompareRiser(riser, targetProvider.GetAllRisers());

            // Assign newly created riser, if matching riser is null
            if (matchedRiser == null)
            {
                // No target riser has exactly this name, so the provider creates one with the LD
                // name and attaches the graphical area to it.
                targetProvider.AddNewRiserForGraphicalArea(riser.Name, newGraphicalArea);
            }
            // Assign matched riser to selected riser from combo box
            else if (!matchedRiser.Equals(newGraphicalArea.AssociatedRiser))
            {
                // A riser with the same name exists. The area is reassigned only when it is not
                // already on that riser, so running this again changes nothing.
                targetProvider.AssignGraphicalAreaToRiser(matchedRiser, newGraphicalArea);
            }
        }
        /// <summary>
        /// Fetch Riser from Quantum/Current version with equal name of LD+ riser
        /// </summary>
        /// <param name="ldRiser">Riser instance source</param>
        /// <param name="allQuantumRisers">Riser instance</param>
        /// <returns>Riser</returns>
        private static Riser CompareRiser(AsBuiltDomainObjectsBaseDTO ldRiser, IList<Riser> allQuantumRisers)
        {
            // Plain case-sensitive string Equals, so 'Riser 1' and 'RISER 1' do not match, unlike
            // the area and device name helpers. The first riser in list order wins.
            return allQuantumRisers.FirstOrDefault(quantumRFI => quantumRFI.Name.Equals(ldRiser.Name));
        }
        /// <summary>
        /// This function accepts the LD+ area, ND inserted area and will preserve the RFIs
        /// under LD+ area and set/assign RFI to Quantum/Current version
        /// </summary>
        /// <param name="ldPlusDomainObjectProvider">LD+ Domain Object Provider instance</param>
        /// <param name="targetProvider">Quantum Domain Object Provider instance</param>
        /// <param name="areaDTO">LD+ area DTO source</param>
        /// <param name="newInsertedArea">ND inserted area under which LD+ areas will be inserted</param>
        public static void PreserveRFIs(ILDPlusDomainObjectProvider ldPlusDomainObjectProvider, IQuantumDomainObjectProvider targetProvider, AreaDTO areaDTO, Area newInsertedArea)
        {
            // Forwards the area DTO's RFI list to the list-based overload.
            PreserveRFIs(ldPlusDomainObjectProvider, targetProvider, newInsertedArea, areaDTO.RFIs);
        }
        /// <summary>
        /// This function accepts the LD+ area, ND inserted area and will preserve the RFIs
        /// under LD+ area and set/assign RFI to Quantum/Current version
        /// </summary>
        /// <param name="ldPlusDomainObjectProvider">LD+ Domain Object Provider instance</param>
        /// <param name="targetProvider">Quantum Domain Object Provider instance</param>
        /// <param name="newInsertedArea">ND inserted area under which LD+ areas will be inserted</param>
        /// <param name="rFIDTOs">LD+ RFI DTOs source</param>
        public static void PreserveRFIs(ILDPlusDomainObjectProvider ldPlusDomainObjectProvider, IQuantumDomainObjectProvider targetProvider, Area newInsertedArea, List<RFIDTO> rFIDTOs)
        {
            // Each LD RFI is either linked to an existing target RFI or created under the new
            // area. An empty list does nothing.
            foreach (var ldRFI in rFIDTOs)
            {
                // The target's RFI list is fetched again for every DTO.
                var matchedRFI = CompareRFI(ldRFI, targetProvider.GetAllRFIs());
                if (matchedRFI != null)
                {
                    // For an existing RFI, only the area association is added. Its response,
                    // status and details are left as they are.
                    targetProvider.AssignAreaToRFI(matchedRFI, newInsertedArea);
                }
                else
                {
                    // Description, first name, last name and type go into the creation parameters.
                    // Response, status and details are copied after creation.
                    var rfiCmdParams = new RFICommandParameters(ldRFI.Description,
                                                                ldRFI.FirstName, ldRFI.LastName, ldRFI.RFIType);

                    // AddNewRFI returns the created RFI, and SetRFIProperties fills it from the
                    // DTO.
                    SetRFIProperties(targetProvider.AddNewRFI(newInsertedArea, rfiCmdParams), ldRFI);
                }
            }
        }
        /// <summary>
        /// Fetch RFI from Quantum/Current version with equal name and description of LD+ RFI
        /// </summary>
        /// <param name="ldRFI">LD+ RFI DTO source</param>
        /// <param name="allQuantumRFIs">List of RFI from Quantum/Current version</param>
        /// <returns>RFI</returns>
        private static RFI CompareRFI(RFIDTO ldRFI, IList<RFI> allQuantumRFIs)
        {
            return allQuantumRFIs.FirstOrDefault(quantumRFI =>
            {
                // Name and description must both match exactly and case-sensitively. An RFI with
                // the same name but an edited description counts as different, so a new one is
                // created.
                return quantumRFI.Name.Equals(ldRFI.Name) &&
                    quantumRFI.Description.Equals(ldRFI.Description);
            });
        }
        /// <summary>
        /// Set all other preserved property of RFI
        /// </summary>
        /// <param name="newInsertedRFI">Newly created RFI</param>
        /// <param name="ldRFI">LD+ RFI DTO source</param>
        private static void SetRFIProperties(RFI newInsertedRFI, RFIDTO ldRFI)
        {
            // Response and status are always overwritten, even when the DTO holds null for them.
            newInsertedRFI.Response = ldRFI.Response;
            newInsertedRFI.RFIStatus = ldRFI.RFIStatus;

            // Details are copied only when present, so a null in the DTO leaves whatever AddNewRFI
            // set.
            if (ldRFI.Details != null)
            {
                newInsertedRFI.Details = ldRFI.Details;
            }
        }
        /// <summary>
        /// Match area,device name for as built
        /// </summary>
        /// <param name="name1"></param>
        /// <param name="name2"></param>
        /// <returns></returns>
        internal static bool MatchObjectNameForAsBuilt(string name1, string name2)
        {
            // Both names are upper-cased with the current culture before every test below, so all
            // of them ignore case. A null name throws here.
            name1 = name1.ToUpper();
            name2 = name2.ToUpper();

            // The pattern '^[0-9]*$' is true for all-digit names and also for the empty string, so
            // an empty name is treated as numeric.
            bool name1NumericFlag = System.Text.RegularExpressions.Regex.IsMatch(name1, "^[0-9]*$");
            bool name2NumericFlag = System.Text.RegularExpressions.Regex.IsMatch(name2, "^[0-9]*$");

            // A numeric name never matches a non-numeric one. For example, '101' against 'A101'
            // returns false here, before any containment test.
            if (name1NumericFlag != name2NumericFlag) return false;


            // Any one of three tests is enough. First, exact equality. Second, equality after
            // removing every character that is not a word character or whitespace, so 'RM-101' and
            // 'RM101' both become 'RM101'. Third, for non-numeric names, one containing the other:
            // 'ROOM 1' inside 'ROOM 12' matches, while numeric '1' and '12' do not.
            if (name1.Equals(name2)
                || String.Equals(System.Text.RegularExpressions.Regex.Replace(name1, "[^\\w\\d\\s]", ""),
                             System.Text.RegularExpressions.Regex.Replace(name2, "[^\\w\\d\\s]", "")) // ignore special characters check
                || (!name1NumericFlag && (name1.Contains(name2) || name2.Contains(name1))) // ignore contain check for numeric values
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fetch matched object wrt name for asbuilt
        /// </summary>
        /// <typeparam name="T">Domain object base type</typeparam>
        /// <param name="domainObjectName">Source object name</param>
        /// <param name="domainObjectList">Target object list</param>
        /// <returns>Domain object type</returns>
        internal static T GetMatchedObjectWRTNameForAsbuilt<T>(string domainObjectName, IEnumerable<T> domainObjectList) where T : DomainObjectBase
        {
            // First pass is an invariant, case-insensitive exact match, so an exact name wins over
            // a looser match that appears earlier in the list.
            var matchedObject = domainObjectList.FirstOrDefault(d => string.Equals(d.Name, domainObjectName, StringComparison.InvariantCultureIgnoreCase));
            if (matchedObject == null)
            {
                // The second pass runs only when no exact match exists and takes the first object
                // MatchObjectNameForAsBuilt accepts, in enumeration order. The result is null if
                // neither pass finds one.
                matchedObject = domainObjectList.FirstOrDefault(d => MatchObjectNameForAsBuilt(d.Name, domainObjectName));
            }
            return matchedObject;
        }

        /// <summary>
        /// Gets the matched object with same name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ldName">Name of the ld.</param>
        /// <param name="qObjectsList">The q objects list.</param>
        /// <returns></returns>
        internal static T GetExactMatchedObjectWRTNameForAsbuilt<T>(string ldName, IEnumerable<T> qObjectsList) where T : DomainObjectBase
        {
            // Same test as the first pass of GetMatchedObjectWRTNameForAsbuilt, with no loose
            // fallback. Returns null when nothing matches.
            return qObjectsList.FirstOrDefault(d => string.Equals(d.Name, ldName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Check if Project Version is less than 3.4
        /// </summary>
        /// <returns>True/False</returns>
        internal static bool IsQuantumVersionLessThan3_4()
        {
            // True for any major version below 3, and for major version 3 with minor version 3 or
            // below, such as 3.3 or 3.0. Versions 3.4 and 4.0 give false.
            if (DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion < 3
                || (DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion == 3
                && DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MinorVersion <= 3))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets all list of device template rfc object from the project.
        /// </summary>
        /// <returns></returns>
        public static List<DeviceTemplateReadOnly> GetAllDeviceTemplates()
        {
            try
            {
                // Copies the project's observable template collection into a new list. Any failure
                // is logged and rethrown with its stack intact.
                return Project.Fetch().ObservableDeviceTemplates.ToList();
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Fecthes the domain object.
        /// </summary>
        /// <param name="objectType">Type of the domain object.</param>
        /// <param name="Id">The identifier.</param>
        /// <returns>Domain object</returns>
        public static DomainObjectBase FetchDomainObject(ObjectType objectType, uint Id)
        {
            // Used by the area getters below with ObjectType.Area.
            return DomainObjectUtilities.GetDomainObject(Id, objectType);
        }

        /// <summary>
        /// Gets all floors.
        /// </summary>
        /// <returns>List of floors.</returns>
        public static List<GraphicalSheet> GetFloors()
        {
            try
            {
                // Floors are the project's graphical floor plan sheets.
                List<GraphicalSheet> floors = Project.Fetch().ObservableGraphicalFloorPlans.ToList();
                CacheManager.GetAllDomainObjects();
                return floors;
            }
            catch (Exception e)
            {
                // Unlike the other getters, this one logs and returns null instead of rethrowing,
                // so callers must handle null.
                Log.LogError(e);
            }
            return null;
        }

        /// <summary>
        /// Gets all leaf areas for a specific floorId
        /// </summary>
        /// <param name="floorID">The floor identifier.</param>
        /// <returns>List of Area objects.</returns>
        public static List<Area> GetLeafAreas(uint floorID)
        {
            try
            {
                // Keeps the sheet whose Id equals floorID and gathers the leaf areas of its
                // associated domain object, passing false to GetAllLeafAreas. An unknown id gives
                // an empty list. A null from GetFloors makes Where throw, which is logged and
                // rethrown.
                return GetFloors().Where(floor => floor.Id == floorID).
                                SelectMany(f => f.AssociatedDomainObject.GetAllLeafAreas(false)).ToList();
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Determines whether [is project device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if it is project device otherwise <c>false</c>.
        /// </returns>
        public static bool IsStandaloneDevice(this ProjectDomainObjectBase device)
        {
            //Checking only if device is assigned to link which supports device assignment because
            //device gets assigned to one of the device assignable link from the given links.
            var linksForAssignment = device.GetLinksAssignedTo().Where(link => link.LinkInfo.LinkType.IsDeviceAssignmentSupported());

            // checking if device is completely independent or belongs to AsBuilt supported link.
            return linksForAssignment.Any() ? linksForAssignment.Any(link => link.LinkInfo.LinkType.IsAsBuiltSupportedLink()) :
                                             true;
        }

        /// <summary>
        /// Gets all shade fixtures.
        /// </summary>
        /// <returns>List of Fixture objects.</returns>
        public static List<Fixture> GetAllShadeFixtures()
        {
            try
            {
                // Shade fixtures as the project reports them, copied into a list. Errors are
                // logged and rethrown.
                List<Fixture> shades = Project.Fetch().GetShadeFixtures().ToList();

                return shades;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }

        }

        /// <summary>
        /// Gets all sensors in area.
        /// </summary>
        /// <param name="sourceParentID">The source parent identifier.</param>
        /// <returns>List of Area sensor objects.</returns>
        public static List<SensorBase> GetAllSensorsInArea(uint sourceParentID)
        {
            try
            {
                // The id is resolved as an Area. If it resolves to anything else, the as-cast
                // yields null and the call throws, which is logged and rethrown.
                return (FetchDomainObject(ObjectType.Area, sourceParentID) as Area).GetSensorBase().ToList();
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Gets all enclosures in area.
        /// </summary>
        /// <param name="sourceParentID">The source parent identifier.</param>
        /// <returns>List of Area enclosure objects.</returns>
        public static List<Enclosure> GetAllEnclosuresInArea(uint sourceParentID)
        {
            try
            {
                // Same resolution and failure path as GetAllSensorsInArea.
                return (FetchDomainObject(ObjectType.Area, sourceParentID) as Area).GetAllEnclosures().ToList();
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Gets all device connection info that could possibly have ownerless links
        /// </summary>
        /// <returns>List of device connection info objects</returns>
        public static IList<OwnerlessLinkConnectionInfo> GetAllOwnerlessLinkConnectionInfos()
        {

            // Ownerless links are taken only from the links of the root area's parent, filtered by
            // link type.
            var ownerlessLinks = Project.Fetch().GetRootAreaParent().GetLinks().Where(link => link.LinkInfo.LinkType.IsOwnerLess());
            var connectionInfos = new List<OwnerlessLinkConnectionInfo>();
            foreach (var ownerlesslink in ownerlessLinks)
            {
                // Links without devices are skipped, so only ownerless links that carry devices
                // are reported. If none do, the list is empty.
                if (ownerlesslink.DevicesOnLink.Any())
                {
                    // Each device is reduced to its id and object type.
                    List<DomainObjectInfo> ownerlesslinkAssignedObjects = ownerlesslink.DevicesOnLink.Select(device => new DomainObjectInfo()
                    {

                        DomainObjectID = device.Id,
                        ObjectType = device.ObjectType

                    }).ToList();

                    // Records the link's TLink as parent, together with the device references and
                    // the link type.
                    connectionInfos.Add(new OwnerlessLinkConnectionInfo()
                    {
                        ParentTLink = ownerlesslink.TLink,
                        DevicesOnLink = ownerlesslinkAssignedObjects,
                        LinkType = ownerlesslink.LinkInfo.LinkType
                    });
                }
            }

            return connectionInfos;
        }


        /// <summary>
        /// Gets all control stations in area.
        /// </summary>
        /// <param name="sourceParentID">The source parent identifier.</param>
        /// <returns>List of Area control station objects.</returns>
        public static List<ControlStation> GetAllControlStationsInArea(uint sourceParentID)
        {
            try
            {
                // Same resolution and failure path as GetAllSensorsInArea.
                return (FetchDomainObject(ObjectType.Area, sourceParentID) as Area).GetAllControlStations().ToList();
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Close quantum project.
        /// </summary>
        public static void CloseDataProvider(DisposableHandle projectRecoveryDisableHandle, Action OnCloseDataProvider)
        {

            //Clear ModelInfo.BrEnable bug 94029 
            OnProjectClose();


            // Cached model info is cleared before the database is dropped. The recovery-disable
            // handle is then released if one was given.
            if (projectRecoveryDisableHandle != null)
            {
                projectRecoveryDisableHandle.Dispose();
            }

            // Drops the database named in the common project connection string, then deletes the
            // project directory. The callback runs only after both succeed; an exception from
            // either skips it.
            ProjectFileManager.DropProjectDatabase(CoreInfrastructureUtilities.GetDatabaseFromConnectionString(
                                                                              GulliverConfiguration.Instance.CommonProjectConnectionString));
            ProjectFileManager.DeleteProjectDirectory();

            if (OnCloseDataProvider != null)
            {
                // Optional caller callback, skipped when null.
                OnCloseDataProvider();               
            }

        }

        /// <summary>
        /// Project closing event Gulliver part.
        /// </summary>
        private static void OnProjectClose()
        {
            Project.ClearModelInfoCachedData();
        }

        /// <summary>
        /// Reloads the data provider.
        /// </summary>
        public static void ReloadDataProvider(string projectFilePath, DisposableHandle projectRecoveryDisableHandle,
                                              DatabaseVersionManager.ConversionStepOccured OnConversionStepDone,
                                              DatabaseVersionManager.ConversionStepOccured OnPostConversionStepDone)
        {
            try
            {
                // isDefaultLoader is false here, so a newer-version file fails only if its status
                // counts as an open failure, not through the localized too-new message.
                OpenProjectFile(projectFilePath, false, OnConversionStepDone, OnPostConversionStepDone);
            }
            catch (Exception e)
            {
                // On failure the handle is disposed before logging and rethrowing. There is no
                // null check, so callers pass a non-null handle.
                projectRecoveryDisableHandle.Dispose();
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Loads the project from file.
        /// </summary>
        public static void InitializeProjectFile(string projectFilePath,
            Func<DisposableHandle, DisposableHandle> setProjectRecoveryDisableHandle,
            DatabaseVersionManager.ConversionStepOccured OnConversionStepDone,
            DatabaseVersionManager.ConversionStepOccured OnPostConversionStepDone,
            ProductType productType = ProductType.Invalid)
        {

            DisposableHandle projectRecoveryDisableHandle = null;
            try
            {
                // A specific product type sets the global product type and current application id
                // before opening. Invalid leaves configuration unchanged.
                if (productType != ProductType.Invalid)
                {
                    GulliverConfiguration.Instance.SetProductType(productType);
                    GulliverConfiguration.Instance.CurrentApplicationId = GulliverConfiguration.Instance.ProductType.GetCurrentApplicationID();
                }

                // Marks the open as an as-built process for the duration of this call. The finally
                // block always resets the context to None, whether the open succeeds or throws.
                ConversionUtilities.ProjectConversionContext = Belridor.Gulliver.Infrastructure.ProjectConversionContext.ASBuiltProcess;

                // Only the Invalid product type opens as the default loader, which turns a too-new
                // file into a localized exception.
                OpenProjectFile(projectFilePath, productType == ProductType.Invalid, OnConversionStepDone, OnPostConversionStepDone);
                // Reached only after a successful open. Recovery is marked as not needed, then a
                // disable block is taken and passed to the caller's function, whose return value
                // is kept as the handle.
                Singleton<ProjectStatusFlags>.Instance.SetRecoveryNotNeeded();
                projectRecoveryDisableHandle = setProjectRecoveryDisableHandle(Singleton<ProjectStatusFlags>.Instance.DisableBlock());
            }
            catch (Exception e)
            {
                if (projectRecoveryDisableHandle != null)
                {
                    projectRecoveryDisableHandle.Dispose();
                }
                Log.LogError(e);
                throw;
            }
            finally
            {
                ConversionUtilities.ProjectConversionContext = Belridor.Gulliver.Infrastructure.ProjectConversionContext.None;
            }
        }

        /// <summary>
        /// Opens the project file.
        /// </summary>
        /// <param name="projectFilePath">The project file path.</param>
        /// <exception cref="System.Exception"></exception>
        public static void OpenProjectFile(string projectFilePath, bool isDefaultLoader,
                                            DatabaseVersionManager.ConversionStepOccured OnConversionStepDone,
                                            DatabaseVersionManager.ConversionStepOccured OnPostConversionStepDone)
        {
            //Extract the name from the path.
            string projectName = Path.GetFileName(projectFilePath);

            // The conversion callbacks are attached to the static DatabaseVersionManager events
            // just for the OpenFile call and detached right after it returns.
            DatabaseVersionManager.OnConversionStepCompleted += OnConversionStepDone;
            DatabaseVersionManager.OnPostConversionStepCompleted += OnPostConversionStepDone;
            //Read data from the file for specified project Name.

            ProjectConversionResult projectConversionResult = default;
            //PC-26060 isOnlyFileOpen to true in order to supress warning when opening project in RP
            projectConversionResult = ProjectTypeConversionManager.OpenFile(projectFilePath, projectName, true, null, null, default, null);
            DatabaseVersionManager.OnConversionStepCompleted -= OnConversionStepDone;
            DatabaseVersionManager.OnPostConversionStepCompleted -= OnPostConversionStepDone;

            // Checks run in this order: a captured exception is rethrown first, then the too-new
            // case for the default loader, then any other failed status with the result's error
            // message.
            if (projectConversionResult.exception != null)
            {
                throw projectConversionResult.exception;
            }
            if (isDefaultLoader && projectConversionResult.status ==
                ProjectConversionStatus.CannotConvert)
            {
                // The message comes from the localized string table, filled in with the file's
                // newer version.
                throw new Exception(VisualIdManager.GetManager().GetString(I18NStringKey.MessageOpeningTooNewFile,
                                    projectConversionResult.newVersion));
            }
            // A status not counted as failed returns normally.
            if (projectConversionResult.status.IsProjectOpenFailed())
            {
                throw new Exception(projectConversionResult.errorMessage);
            }
        }

    }
}
