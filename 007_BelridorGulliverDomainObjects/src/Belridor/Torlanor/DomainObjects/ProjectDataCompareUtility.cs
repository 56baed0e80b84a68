/*
 * Collects merge-relevant data from each project loaded into the program and cross-checks it
 * against every project loaded before, so clashes can be reported before the projects are merged.
 * LoadProjectData reads the currently open project into a MergePrereqCheckData record and appends
 * it to ProjectDataList. CompareData then runs each check, which pairs that record with every
 * record having a different FileName and adds any colliding keys to the shared result
 * dictionaries. The Has properties and AnyDuplicateErrorExists read those dictionaries, and
 * GetProjectDataCompareLogMessages turns them into a sectioned text report. Results accumulate
 * across calls until ClearDuplicateObjectList resets everything for a new set of projects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.DomainObjects.CacheLoader;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging()]
    public class ProjectDataCompareUtility
    {
        #region Private Members

        /// <summary>
        /// Every record loaded so far, in load order; created lazily by ProjectDataList and set
        /// back to null by ClearDuplicateObjectList.
        /// </summary>
        private List<MergePrereqCheckData> projectDataList;

        /// <summary>
        /// Each result map ties a clashing key to the set of "file - path" strings that hold it;
        /// being a HashSet, the same file and path pair is kept once even when it is found again
        /// while comparing against a third project.
        /// </summary>
        private Dictionary<IPAddress, HashSet<String>> duplicateMultiCastAddressSystems;

        private Dictionary<uint, HashSet<String>> duplicateSystemAddressSystems;

        private Dictionary<uint, HashSet<String>> duplicateBacnetIDObjects;

        private Dictionary<uint, HashSet<String>> duplicateIntegrationIDObjects;

        private Dictionary<string, HashSet<String>> duplicateSubnetAddressRFSystemChannelMapLinks;

        private Dictionary<string, HashSet<String>> duplicateLoginIDSystemUsers;

        /// <summary>
        /// Unlike the duplicate maps, this one is keyed by project file name and holds that
        /// project's base address, listing every file whose base address differed from at least one
        /// other loaded project.
        /// </summary>
        private Dictionary<string, int> differentBaseAddresses;

        private static ILogger<ProjectDataCompareUtility> Log
        {
            get { return BelridorLogging<ProjectDataCompareUtility>.Log; }
        }

        /// <summary>
        /// One shared reader, used only to look up the localized section titles of the report.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        public ProjectDataCompareUtility()
        {
        }

        #region public methods

        /// <summary>
        /// Set by LoadProjectData when the domain has any GCU, but never set back to false there,
        /// so once one loaded project sets it, Integration IDs are skipped for every later project
        /// until ClearDuplicateObjectList.
        /// </summary>
        public bool IsMyRoomProject { get; set; } = false;
        /// <summary>
        /// Recomputed at the end of every CompareData call from the total processor count of all
        /// loaded projects, not just the one passed in.
        /// </summary>
        public bool IsMaxNumProcessorsExceeded { get; set; } = false;

        /// <summary>
        /// Read-only list created on first access so callers never see null; LoadProjectData
        /// appends to it and every check iterates over it.
        /// </summary>
        public List<MergePrereqCheckData> ProjectDataList
        {
            get
            {
                if (projectDataList == null)
                {
                    projectDataList = new List<MergePrereqCheckData>();
                }

                return projectDataList;
            }
        }

        /// <summary>
        /// Lazily created like the other result maps: assigning null through the setter is allowed
        /// because the next read builds a fresh empty dictionary, which also keeps the Has
        /// properties below from failing.
        /// </summary>
        public Dictionary<IPAddress, HashSet<String>> DuplicateMultiCastAddressSystems
        {
            get
            {
                if (duplicateMultiCastAddressSystems == null)
                {
                    duplicateMultiCastAddressSystems = new Dictionary<IPAddress, HashSet<String>>();
                }
                return duplicateMultiCastAddressSystems;
            }
            set
            {
                duplicateMultiCastAddressSystems = value;
            }
        }

        public Dictionary<uint, HashSet<String>> DuplicateSystemAddressSystems
        {
            get
            {
                if (duplicateSystemAddressSystems == null)
                {
                    duplicateSystemAddressSystems = new Dictionary<uint, HashSet<String>>();
                }
                return duplicateSystemAddressSystems;
            }
            set
            {
                duplicateSystemAddressSystems = value;
            }
        }

        public Dictionary<uint, HashSet<String>> DuplicateBacnetIDObjects
        {
            get
            {
                if (duplicateBacnetIDObjects == null)
                {
                    duplicateBacnetIDObjects = new Dictionary<uint, HashSet<String>>();
                }
                return duplicateBacnetIDObjects;
            }
            set
            {
                duplicateBacnetIDObjects = value;
            }
        }

        public Dictionary<String, int> DifferentBaseAddresses
        {
            get
            {
                if (differentBaseAddresses == null)
                {
                    differentBaseAddresses = new Dictionary<string, int>();
                }
                return differentBaseAddresses;
            }
            set
            {
                differentBaseAddresses = value;
            }
        }
        
        public Dictionary<uint, HashSet<String>> DuplicateIntegrationIDObjects
        {
            get
            {
                if (duplicateIntegrationIDObjects == null)
                {
                    duplicateIntegrationIDObjects = new Dictionary<uint, HashSet<String>>();
                }
                return duplicateIntegrationIDObjects;
            }
            set
            {
                duplicateIntegrationIDObjects = value;
            }
        }
        
        public Dictionary<String, HashSet<String>> DuplicateSubnetAddressRFSystemChannelMapLinks
        {
            get
            {
                if (duplicateSubnetAddressRFSystemChannelMapLinks == null)
                {
                    duplicateSubnetAddressRFSystemChannelMapLinks = new Dictionary<String, HashSet<String>>();
                }
                return duplicateSubnetAddressRFSystemChannelMapLinks;
            }
            set
            {
                duplicateSubnetAddressRFSystemChannelMapLinks = value;
            }
        }

        public Dictionary<string, HashSet<String>> DuplicateLoginIDSystemUsers
        {
            get
            {
                if (duplicateLoginIDSystemUsers == null)
                {
                    duplicateLoginIDSystemUsers = new Dictionary<string, HashSet<string>>();
                }
                return duplicateLoginIDSystemUsers;
            }
            set
            {
                duplicateLoginIDSystemUsers = value;
            }
        }

        /// <summary>
        /// Created eagerly rather than lazily, which is why ClearDuplicateObjectList empties it
        /// with Clear instead of setting it to null.
        /// </summary>
        public Dictionary<IPAddress, HashSet<string>> DuplicateIPAddresses { get; set; } = new Dictionary<IPAddress, HashSet<string>>();

        /// <summary>
        /// Each Has property is true once its map holds at least one key; reading it creates the
        /// lazy map as a side effect.
        /// </summary>
        public bool HasDuplicateIntegrationIds
        {
            get { return (this.DuplicateIntegrationIDObjects.Count > 0); }
        }

        public bool HasDuplicateBacnetIds
        {
            get { return (this.DuplicateBacnetIDObjects.Count > 0); }
        }

        public bool HasDifferentBaseAddress
        {
            get { return (this.DifferentBaseAddresses.Count > 0); }
        }

        public bool HasDuplicateMultiCastAddresses
        {
            get { return (this.DuplicateMultiCastAddressSystems.Count > 0); }
        }

        public bool HasDuplicateSystemAddresses
        {
            get { return (this.DuplicateSystemAddressSystems.Count > 0); }
        }

        public bool HasDuplicateSubnetRFChannelMaps
        {
            get { return (this.DuplicateSubnetAddressRFSystemChannelMapLinks.Count > 0); }
        }

        public bool HasDuplicateSystemUserLoginIds
        {
            get { return (this.DuplicateLoginIDSystemUsers.Count > 0); }
        }

        public bool HasDuplicateIPAddress
        {
            get { return (this.DuplicateIPAddresses.Count > 0); }
        }

        /// <summary>
        /// Covers every result map, including base-address mismatches, but not
        /// IsMaxNumProcessorsExceeded, which callers have to read separately.
        /// </summary>
        public bool AnyDuplicateErrorExists
        {
            get { return  HasDuplicateBacnetIds || HasDuplicateIntegrationIds || HasDuplicateMultiCastAddresses || HasDuplicateSubnetRFChannelMaps || HasDuplicateSystemAddresses || HasDuplicateSystemUserLoginIds || HasDifferentBaseAddress || HasDuplicateIPAddress ; }
        }

        /// <summary>
        /// Reads the project currently returned by Project.Fetch, not the file named by
        /// currentProjectFilename, which is only stored as the record's FileName; the checks use
        /// that name to tell projects apart, so two loads under the same name are never compared
        /// with each other.
        /// </summary>
        public MergePrereqCheckData LoadProjectData(string currentProjectFilename)
        {
            Project project = Project.Fetch();
            // Only the first domain of the project is examined for systems, GCUs and links.
            Domain domain = project.GetDomains()[0];

            if (domain.GCUCount > 0)
            {
                IsMyRoomProject = true;
            }
            MergePrereqCheckData projectCompareData = new MergePrereqCheckData();

            foreach (ProcessorSystem system in domain.GetChildProcessorSystems())
            {
                // Each processor system contributes its multicast address and one-based system
                // address, and its assigned processor count is added to the domain-wide total.
                DomainObjectWithFullPath systemDomainObject = new DomainObjectWithFullPath(system, system.FullPath);
                projectCompareData.MultiCastAddresses.Add(system.MulticastAddress, systemDomainObject);
                projectCompareData.SystemAddresses.Add(system.AddressOfSystemInDomainOneBased, systemDomainObject);
                projectCompareData.NumProcessorsInSystem += (uint)system.GetAssignedProcessors().Count;
                
                foreach (Processor proc in system.GetAssignedProcessors())
                { 
                    // Only processors with DHCP turned off have their IP address recorded, so
                    // DHCP-enabled processors never take part in the IP clash check.
                    if(!proc.DHCPEnabled)
                        projectCompareData.IPAddresses.Add(proc.IPAddress, proc.FullPath);
                }
            }
            projectCompareData.FileName = currentProjectFilename;
            // Taken from the BACnet ID manager of the currently open project;
            // CheckForDifferentBaseAddresses later compares it as a plain number between projects.
            projectCompareData.BaseAddress = BACNetIdManager.GetManager().GetBaseAddress();
            
            foreach (SystemUser user in project.GetSystemUsers())
            {
                // System users are read from the whole project, not from the domain picked above.
                projectCompareData.SystemUserLoginIDs.Add(user.LoginId, new DomainObjectWithFullPath(user, user.Path.FullPath));
            }

            // Has to run before the two ID loops below, which fetch each listed object from the
            // cache by type and ID.
            LoadBacnetIntegrationIDObjectsInCache();

            //For Backnet & Integration IDs - Worst case scenario - have to load all objects in cache and iterate over them; since we cannot index object type for BACnet & Integration IDs.
            foreach (KeyValuePair<uint, ObjectType> idToObjectType in BACNetIdManager.GetManager().GetDomainObjectList())
            {
                // The cast assumes every object the BACnet ID manager lists implements
                // IBACNetAssignableObject.
                IBACNetAssignableObject obj = (IBACNetAssignableObject)Cache.GetCache().Get(idToObjectType.Value, idToObjectType.Key);

                //Objects having an IBACNetAssignableObject.BACNetIdReference is  BACNet-AND supported objects
                //We check for Duplicate BACNet ID's only if the object supports it.
                if (obj.BACNetIdReference == null)
                {
                    // Only objects that are also ProjectDomainObjectBase are recorded, since the
                    // record needs their path; the key is the ID value the manager holds for the
                    // object.
                    if(obj is ProjectDomainObjectBase projectDomainObject)
                        projectCompareData.BacNetIds.Add(BACNetIdManager.GetManager().GetBACNetId(obj).Value, new DomainObjectWithFullPath(projectDomainObject, projectDomainObject.Path.FullPath));                    
                }
            }

            // Integration IDs are gathered only while IsMyRoomProject is false; otherwise the
            // record's IntegrationIds map stays empty and can never clash.
            if(!IsMyRoomProject)
            {
                foreach (KeyValuePair<uint, ObjectType> idToObjectType in IntegrationIdManager.GetManager().GetDomainObjectList())
                {
                    DomainControlBase obj = (DomainControlBase)Cache.GetCache().Get(idToObjectType.Value, idToObjectType.Key);
                    projectCompareData.IntegrationIds.Add(IntegrationIdManager.GetManager().GetIntegrationId(obj).Value, new DomainObjectWithFullPath(obj, obj.FullPath));
                }
            }
            
            foreach (Link link in domain.GetLinks()) //.AllLinks will include Links in Template systems which is unnecessary
            {
                // Only RF links take part, and links of the RadioRARaPC type are left out.
                if (link.IsRFLink && link.LinkInfo.LinkType != Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.RadioRARaPC)
                {
                    // The key joins subnet address and RF channel with a comma, so subnet 12 on
                    // channel 5 gives "12,5"; two projects clash only when both values match.
                    string identifier = link.SubnetAddress.Value.ToString() + "," + link.SystemRFChannel.Value.ToString();
                    // A subnet value of 0xFFFF gets a fresh GUID appended, which makes its key
                    // unique, so such links are never reported as clashing.
                    if (link.SubnetAddress.Value == 0xFFFF)
                    {
                        identifier += "," + Guid.NewGuid().ToString();
                    }
                    projectCompareData.SubnetAddressRFChannelMaps.Add(identifier, new DomainObjectWithFullPath(link, link.Path.FullPath));
                }
            }

            // The commissioned state comes from the first processor system of the whole project;
            // with no systems, IsCommissioned keeps its default.
            ProcessorSystem procSystem = project.AllProcessorSystems.FirstOrDefault();
            if (procSystem != null)
            {
                projectCompareData.IsCommissioned = procSystem.HasSubsystemCertificateV2 || procSystem.HasSubsystemCertificateV1;
            }

            // Added before returning, so a following CompareData call with this record finds it in
            // the list and skips it by matching FileName.
            ProjectDataList.Add(projectCompareData);
            return projectCompareData;
        }

        /// <summary>
        /// Expects a record produced by LoadProjectData; each check compares it with every other
        /// record in ProjectDataList, so calling this after each load checks every new project
        /// against all earlier ones. Clashes are only ever added to the shared maps here, never
        /// removed.
        /// </summary>
        public void CompareData(MergePrereqCheckData projectCompareData)
        {
            // With no loaded records there is nothing to pair with, and the processor flag is left
            // as it was.
            if (ProjectDataList.Count == 0)
            {
                Log.LogInformation("Project data list empty; so nothing to compare against.");
                return;
            }
            // The checks do not depend on each other's results; only the processor check ignores
            // the argument and works over the full list.
            CheckForDuplicateIPAddress(projectCompareData);
            CheckForDifferentBaseAddresses(projectCompareData);
            CheckForDuplicateBacnetID(projectCompareData);
            CheckForDuplicateIntegrationID(projectCompareData);
            CheckForDuplicateSystemUserLoginID(projectCompareData);
            CheckForDuplicateSubnetRFChannelMap(projectCompareData);
            CheckForMaxNumProcessorsExceeded();
        }

        /// <summary>
        /// Builds the report from the current result maps in a fixed order: base-address mismatches
        /// first, then duplicate IDs and addresses, then login and RF channel clashes. Sections
        /// whose flag is false are left out, so the result is an empty string when nothing clashed.
        /// </summary>
        public string GetProjectDataCompareLogMessages()
        {
            string accumulatedErrors = "";
            StringBuilder allErrors = new StringBuilder(accumulatedErrors);
            
            //First error category: Different Base IDs:
            PrintDifferent(allErrors, HasDifferentBaseAddress, DifferentBaseAddresses, languageManager.GetString(I18NStringKey.DifferentBaseAddresses_Title));

            //2nd Error category: Duplicate IDs:
            PrintDuplicates(allErrors, HasDuplicateBacnetIds, DuplicateBacnetIDObjects, languageManager.GetString(I18NStringKey.DuplicateBacnetId_Title));
            PrintDuplicates(allErrors, HasDuplicateIntegrationIds, DuplicateIntegrationIDObjects, languageManager.GetString(I18NStringKey.DuplicateIntegrationId_Title));
            PrintDuplicates(allErrors, HasDuplicateMultiCastAddresses, DuplicateMultiCastAddressSystems, languageManager.GetString(I18NStringKey.DuplicateMultiCastAddress_Title));
            PrintDuplicates(allErrors, HasDuplicateSystemAddresses, DuplicateSystemAddressSystems, languageManager.GetString(I18NStringKey.DuplicateSystemAddress_Title));
            PrintDuplicates(allErrors, HasDuplicateIPAddress, DuplicateIPAddresses, languageManager.GetString(I18NStringKey.DuplicateIPAddress_Title));
            
            //3rd Error category: Message to fix the user based on certain conditions in User Login & RF Channel
            if (HasDuplicateSystemUserLoginIds)
            {
                PrintDuplicates(allErrors, HasDuplicateSystemUserLoginIds, DuplicateLoginIDSystemUsers, languageManager.GetString(I18NStringKey.DuplicateSystemUserLoginId_Title));
            }
            if (HasDuplicateSubnetRFChannelMaps)
            {
                PrintDuplicates(allErrors, HasDuplicateSubnetRFChannelMaps, DuplicateSubnetAddressRFSystemChannelMapLinks, languageManager.GetString(I18NStringKey.DuplicateSubnetRFChannelMaps_Title));
            }
            return allErrors.ToString();
        }

        /// <summary>
        /// Writes a titled section with one line per entry in the form "key - value", with the
        /// key's PathProvider.Separator characters shown as backslashes; for base addresses each
        /// line is a file name followed by its base address.
        /// </summary>
        private void PrintDifferent<K>(StringBuilder allErrors, bool hasDifferentFlag, Dictionary<string, K> differentObjects, string header)
        {
            if (hasDifferentFlag)
            {
                allErrors.Append("\r\n================================================\r\n");
                allErrors.Append(header + "\r\n");
                allErrors.Append("================================================\r\n");
                foreach (KeyValuePair<string, K> pair in differentObjects)
                {
                    allErrors.Append(pair.Key.Replace(PathProvider.Separator, "\\") + " - " + pair.Value + "\r\n");
                }
            }
        }

        /// <summary>
        /// Writes a titled section listing, for each clashing key, its "file - path" strings
        /// numbered from 1. The key itself is not printed and numbering restarts for every key, so
        /// a clash among three projects reads 1., 2., 3. and the next key starts again at 1.
        /// </summary>
        private void PrintDuplicates<K>(StringBuilder allErrors, bool hasDuplicateFlag, Dictionary<K, HashSet<String>> duplicateObjects, string header)
        {
            if (hasDuplicateFlag)
            {
                allErrors.Append("\r\n================================================\r\n");
                allErrors.Append(header + "\r\n");
                allErrors.Append("================================================\r\n");
                foreach (KeyValuePair<K, HashSet<string>> pair in duplicateObjects)
                {
                    int totalColliding = 1;
                    foreach (string val in pair.Value)
                    {
                        allErrors.Append(totalColliding.ToString() + ". " + val.Replace(PathProvider.Separator, "\\") + "\r\n");
                        totalColliding++;
                    }
                }
            }
        }


        /// <summary>
        /// Resets the instance for a new set of projects: both flags go back to false and each lazy
        /// map is set to null, so its property recreates it empty on the next access. Without this
        /// call, clashes found among earlier projects stay in the results.
        /// </summary>
        public void ClearDuplicateObjectList()
        {
            IsMyRoomProject = false;
            IsMaxNumProcessorsExceeded = false;
            projectDataList = null;

            duplicateBacnetIDObjects = null;
            differentBaseAddresses = null;
            duplicateIntegrationIDObjects = null;
            duplicateLoginIDSystemUsers = null;
            duplicateMultiCastAddressSystems = null;
            duplicateSystemAddressSystems = null;
            duplicateSubnetAddressRFSystemChannelMapLinks = null;
            DuplicateIPAddresses.Clear();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Gathers the object types listed by the BACnet ID manager, plus those of the Integration
        /// ID manager unless IsMyRoomProject is set, and loads every object of each distinct type
        /// once, so a type listed by both managers is not loaded twice.
        /// </summary>
        private void LoadBacnetIntegrationIDObjectsInCache()
        {
            var objTypes = BACNetIdManager.GetManager().GetDomainObjectList().Values.ToList();

            if (!IsMyRoomProject)
            {
                objTypes = objTypes.Union(IntegrationIdManager.GetManager().GetDomainObjectList().Values).ToList();
            }

            var objectTypes = objTypes.Distinct();

            foreach (var objType in objectTypes)
            {
                CacheLoader.CacheLoader.GetAllObjectsOfType(objType);
            }
        }

        private void CheckForDuplicateIPAddress(MergePrereqCheckData currentprojectCompareData)
        {
            foreach (MergePrereqCheckData projectCompareData in ProjectDataList)
            {
                if (!currentprojectCompareData.FileName.Equals(projectCompareData.FileName))
                {
                    foreach (IPAddress IPAddress in currentprojectCompareData.IPAddresses.Keys)
                    {
                        if (projectCompareData.IPAddresses.ContainsKey(IPAddress))
                        {
                            if (!DuplicateIPAddresses.ContainsKey(IPAddress))
                            {
                                var addresses = new HashSet<string>() {projectCompareData.FileName + " - " + projectCompareData.IPAddresses[IPAddress], currentprojectCompareData.FileName + " - " + currentprojectCompareData.IPAddresses[IPAddress] };
                                DuplicateIPAddresses.Add(IPAddress, addresses);
                            }
                            else
                            {
                                DuplicateIPAddresses[IPAddress].Add(currentprojectCompareData.FileName + " - " + currentprojectCompareData.IPAddresses[IPAddress]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds BACnet IDs present in both projects and records a clash only for the object types
        /// listed in the switch below; other types sharing an ID are ignored.
        /// </summary>
        private void CheckForDuplicateBacnetID(MergePrereqCheckData currentprojectCompareData)
        {
            foreach (MergePrereqCheckData projectCompareData in ProjectDataList)
            {
                if (!currentprojectCompareData.FileName.Equals(projectCompareData.FileName))
                {
                    // Deferred query, evaluated lazily as the foreach below walks the current
                    // project's IDs.
                    var idsRepeated = currentprojectCompareData.BacNetIds.Keys.Where(x => projectCompareData.BacNetIds.ContainsKey(x));

                    foreach (uint id in idsRepeated)
                    {
                        //Ignore duplicate IDs if they are system timeclocks; as they can exist across systems; as long as they are the same ObjectTypes
                        if (currentprojectCompareData.BacNetIds[id].DomainObject.ObjectType == ObjectType.TimeClock && ((TimeClock)projectCompareData.BacNetIds[id].DomainObject).IsSystemTimeclock)
                            continue;
                        else if (currentprojectCompareData.BacNetIds[id].DomainObject.ObjectType == ObjectType.TimeClockEvent && ((TimeClock)((TimeClockEvent)projectCompareData.BacNetIds[id].DomainObject).BelridorParent).IsSystemTimeclock)
                            continue;

                        switch (currentprojectCompareData.BacNetIds[id].DomainObject.ObjectType)
                        {
                            case ObjectType.Fixture:
                            case ObjectType.DeviceStation:
                            case ObjectType.RepeaterControlStation:
                            case ObjectType.TimeClock:
                            case ObjectType.TimeClockEvent:
                            case ObjectType.Area:
                            case ObjectType.AreacontrollerRoomcontroller:
                            case ObjectType.LightingFixtureShowcase: // No show-case in GUI. This case is about test upgrade framework.
                            case ObjectType.CCO:
                            case ObjectType.DryContactInput:
                            case ObjectType.ProgrammableAnalogInput:
                            case ObjectType.SmartIrSensor:
                                // The first clash on an ID stores both sides; later clashes on the
                                // same ID add only the current project's entry.
                                if (!DuplicateBacnetIDObjects.ContainsKey(id))
                                {
                                    var fileNames = new HashSet<string>() { projectCompareData.FileName + " - " + projectCompareData.BacNetIds[id].FullPath, currentprojectCompareData.FileName + " - " + currentprojectCompareData.BacNetIds[id].FullPath };
                                    DuplicateBacnetIDObjects.Add(id, fileNames);
                                }
                                else
                                {
                                    DuplicateBacnetIDObjects[id].Add(currentprojectCompareData.FileName + " - " + currentprojectCompareData.BacNetIds[id].FullPath);
                                }
                                break;
                        }
                    }
                }
            }

        }
        
        /// <summary>
        /// Pairs Integration IDs the same way as the IP check, except that a clash is skipped when
        /// the other project's object is a UniqueBACNetSystem. Projects loaded while
        /// IsMyRoomProject was set carry no Integration IDs and so never clash here.
        /// </summary>
        private void CheckForDuplicateIntegrationID(MergePrereqCheckData currentprojectCompareData)
        {
            foreach (MergePrereqCheckData projectCompareData in ProjectDataList)
            {
                if (!currentprojectCompareData.FileName.Equals(projectCompareData.FileName))
                {
                    foreach (uint id in currentprojectCompareData.IntegrationIds.Keys)
                    {
                        if (projectCompareData.IntegrationIds.ContainsKey(id))
                        {
                            if (projectCompareData.IntegrationIds[id].DomainObject.ObjectType != ObjectType.UniqueBACNetSystem)
                            {
                                if (!DuplicateIntegrationIDObjects.ContainsKey(id))
                                {
                                    var fileNames = new HashSet<string>() { projectCompareData.FileName + " - " + projectCompareData.IntegrationIds[id].FullPath, currentprojectCompareData.FileName + " - " + currentprojectCompareData.IntegrationIds[id].FullPath };
                                    DuplicateIntegrationIDObjects.Add(id, fileNames);
                                }
                                else
                                {
                                    DuplicateIntegrationIDObjects[id].Add(currentprojectCompareData.FileName + " - " + currentprojectCompareData.IntegrationIds[id].FullPath);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports a login ID used by system users in two different projects, listing the file and
        /// user path of each side.
        /// </summary>
        private void CheckForDuplicateSystemUserLoginID(MergePrereqCheckData currentprojectCompareData)
        {
            foreach (var projectCompareData in ProjectDataList)
            {
                if (!currentprojectCompareData.FileName.Equals(projectCompareData.FileName))
                {
                    foreach (string loginId in currentprojectCompareData.SystemUserLoginIDs.Keys)
                    {
                        if (projectCompareData.SystemUserLoginIDs.ContainsKey(loginId))
                        {
                            if (!DuplicateLoginIDSystemUsers.ContainsKey(loginId))
                            {
                                HashSet<string> fileNames = new HashSet<string>();
                                fileNames.Add(projectCompareData.FileName + " - " + projectCompareData.SystemUserLoginIDs[loginId].FullPath);
                                fileNames.Add(currentprojectCompareData.FileName + " - " + currentprojectCompareData.SystemUserLoginIDs[loginId].FullPath);
                                DuplicateLoginIDSystemUsers.Add(loginId, fileNames);
                            }
                            else
                            {
                                DuplicateLoginIDSystemUsers[loginId].Add(currentprojectCompareData.FileName + " - " + currentprojectCompareData.SystemUserLoginIDs[loginId].FullPath);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Reports links whose subnet-and-channel key appears in two projects; keys that carry a
        /// GUID suffix can never match.
        /// </summary>
        private void CheckForDuplicateSubnetRFChannelMap(MergePrereqCheckData currentprojectCompareData)
        {
            foreach (MergePrereqCheckData projectCompareData in ProjectDataList)
            {
                if (!currentprojectCompareData.FileName.Equals(projectCompareData.FileName))
                {
                    foreach (String identifier in currentprojectCompareData.SubnetAddressRFChannelMaps.Keys)
                    {
                        if (projectCompareData.SubnetAddressRFChannelMaps.ContainsKey(identifier))
                        {
                            if (!DuplicateSubnetAddressRFSystemChannelMapLinks.ContainsKey(identifier))
                            {
                                var fileNames = new HashSet<string>() { projectCompareData.FileName + " - " + projectCompareData.SubnetAddressRFChannelMaps[identifier].FullPath, currentprojectCompareData.FileName + " - " + currentprojectCompareData.SubnetAddressRFChannelMaps[identifier].FullPath };
                                DuplicateSubnetAddressRFSystemChannelMapLinks.Add(identifier, fileNames);
                            }
                            else
                            {
                                DuplicateSubnetAddressRFSystemChannelMapLinks[identifier].Add(currentprojectCompareData.FileName + " - " + currentprojectCompareData.SubnetAddressRFChannelMaps[identifier].FullPath);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whenever two projects' base addresses differ, both file names are added with their own
        /// base address, each name at most once. Example: A = 100 and B = 200 give {A: 100, B:
        /// 200}; loading C = 100 then matches A but differs from B, so C: 100 is added too.
        /// </summary>
        private void CheckForDifferentBaseAddresses(MergePrereqCheckData currentProjectCompareData)
        {
            foreach (MergePrereqCheckData projectCompareData in ProjectDataList)
            {
                if (!currentProjectCompareData.FileName.Equals(projectCompareData.FileName))
                {
                    if (projectCompareData.BaseAddress != currentProjectCompareData.BaseAddress)
                    {
                        if (!DifferentBaseAddresses.ContainsKey(projectCompareData.FileName))
                        {
                            DifferentBaseAddresses.Add(projectCompareData.FileName, projectCompareData.BaseAddress);
                        }
                        if (!DifferentBaseAddresses.ContainsKey(currentProjectCompareData.FileName))
                        {
                            DifferentBaseAddresses.Add(currentProjectCompareData.FileName, currentProjectCompareData.BaseAddress);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums processors over every loaded project, widening each count to long before adding; 10
        /// and 7 give 17, which is above 16 and sets the flag, while a total of exactly 16 does
        /// not.
        /// </summary>
        private void CheckForMaxNumProcessorsExceeded()
        {
            var allProcInMergedProject = ProjectDataList.Sum(proc => (long)proc.NumProcessorsInSystem);
            IsMaxNumProcessorsExceeded = allProcInMergedProject > 16;
        }

        #endregion

    }
}
