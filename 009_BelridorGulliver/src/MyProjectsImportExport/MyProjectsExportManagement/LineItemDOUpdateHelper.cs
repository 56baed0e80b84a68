/*
 * Finds the design object that a line item from the online project list belongs to, for objects
 * not yet linked by id. Candidates are the project's syncable objects, fetched once and cached
 * until Dispose. They are narrowed in turn by model number, by name and by parent area, and each
 * later filter runs only while the count is not exactly one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImportExport.MyProjectsExportManagement
{
    [BelridorLogging]
    public class LineItemDOUpdateHelper : IDisposable
    {
        private IEnumerable<IMyProjectSyncable> myProjectSyncableObjects;
        private bool isDisposed;

        /// <summary>
        /// Fetched on first read. The getter only tests for null, so reading it after Dispose
        /// fetches the list again.
        /// </summary>
        public IEnumerable<IMyProjectSyncable> MyProjectSyncableObjects
        {
            get
            {
                if (myProjectSyncableObjects == null)
                {
                    myProjectSyncableObjects = Project.Fetch().GetMyProjectSyncableObjects();
                }
                return myProjectSyncableObjects;
            }
        }

        public IMyProjectSyncable GetMyProjectSyncableObject(UnitItemInstanceDto lineItemDto)
        {
            IMyProjectSyncable domainObject = null;

            try
            {
                // Example: of five objects, three have item details carrying the DTO's model
                // number as MetaData. Three is not one, so the name filter runs, and if it leaves
                // two, the area filter decides. A single match at any stage skips the later
                // filters.
                var domainObjects = FilterListOnModelNumber(MyProjectSyncableObjects.ToList(), lineItemDto);

                if (domainObjects.Count != 1)
                {
                    // List is invalid. Further narrow down based on Name and Area.
                    domainObjects = FilterListOnName(domainObjects, lineItemDto);

                    if (domainObjects.Count != 1)
                    {
                        domainObjects = FilterListOnParentArea(domainObjects, lineItemDto);

                        // Only an empty area-filter result is logged. An empty name-filter result
                        // also ends here, because filtering an empty list by area gives an empty
                        // list.
                        if (!domainObjects.Any())
                        {
                            Log.LogWarning("Domain Object could not be fetched for UnitItemInstanceDto: {Name}, {ModelNumber}, {UID}", lineItemDto.Name, lineItemDto.ModelNumber, lineItemDto.UID);
                        }
                    }
                }

                // Select the DomainObject which does not have myproject Object id associated with the model number.
                domainObject = domainObjects.FirstOrDefault(domainObject => !domainObject.GetMyProjectItemsToDomainObjectMap().GetMyProjectItemDetail(lineItemDto.ModelNumber).MyProjectObjectId.HasValue);
            }
            catch (Exception ex)
            {
                Log.LogWarning("Domain Object could not be fetched for UnitItemInstanceDto: {Name}, {ModelNumber}, {UID}", lineItemDto.Name, lineItemDto.ModelNumber, lineItemDto.UID);
                Log.LogError(ex);
            }

            // The last step of the try drops candidates that already hold an object id for this
            // model number, so even a single match gives null if it is already linked. Any
            // exception also leaves null.
            return domainObject;
        }

        private List<IMyProjectSyncable> FilterListOnName(List<IMyProjectSyncable> domainObjects, UnitItemInstanceDto lineItemDto)
        {
            List<IMyProjectSyncable> filteredList;

            // When every candidate is a control station device, or every one is an enclosure
            // device, the prefix taken from the item name must equal the parent's name, ignoring
            // case. Otherwise the object's own name must equal the item name.
            if (IsLineItemNameModified(domainObjects))
            {
                var parentName = LineItemNameFormatter.GetPrefixFromModifiedName(lineItemDto.Name);
                filteredList = domainObjects.Where(domainObject => string.Equals(((ProjectDomainObjectBase)domainObject).BelridorParent.Name, parentName, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            else
            {
                filteredList = domainObjects.Where(domainObject => string.Equals(((ProjectDomainObjectBase)domainObject).Name, lineItemDto.Name, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            return filteredList;
        }

        private bool IsLineItemNameModified(List<IMyProjectSyncable> domainObjects)
        {
            // A mixed list returns false. An empty list returns true, since All holds when there
            // are no elements.
            if (!domainObjects.All(myProjectSyncableObject => (ProjectDomainObjectBase)myProjectSyncableObject is ControlStationDevice))
            {
                return domainObjects.All(myProjectSyncableObject => (ProjectDomainObjectBase)myProjectSyncableObject is EnclosureDevice);
            }

            return true;
        }

        private List<IMyProjectSyncable> FilterListOnModelNumber(List<IMyProjectSyncable> domainObjects, UnitItemInstanceDto lineItemDto)
        {
            // Keeps objects whose item details include one whose MetaData equals the item's model
            // number exactly.
            return domainObjects.Where(domainObject => domainObject.GetMyProjectItemsToDomainObjectMap().MyProjectItemDetails.Exists(lineItem => lineItem.MetaData == lineItemDto.ModelNumber)).ToList();
        }

        private List<IMyProjectSyncable> FilterListOnParentArea(List<IMyProjectSyncable> domainObjects, UnitItemInstanceDto lineItemDto)
        {
            List<IMyProjectSyncable> filteredList = new();

            Area parentAreaOfProject = GetParentAreaOfLineItemDto(lineItemDto);

            // When no parent area is found, the result is empty rather than the unfiltered list.
            if (parentAreaOfProject != null)
            {
                filteredList = domainObjects.Where(domainObject => ((ProjectDomainObjectBase)domainObject).GetAncestorObject(ObjectType.Area) == parentAreaOfProject).ToList();
            }

            return filteredList;
        }

        private Area GetParentAreaOfLineItemDto(UnitItemInstanceDto lineItemDto)
        {
            Area parentAreaOfProject = null;

            var parentGuid = DomainObjectUtilities.ParseGuid(lineItemDto.ParentUid);

            // An empty Guid from parsing is treated as a malformed ParentUid and logged. Otherwise
            // only leaf areas are searched for one linked to that id.
            if (parentGuid != Guid.Empty)
            {
                var allAreas = Project.Fetch().GetRootArea().GetAllLeafAreas(false);

                parentAreaOfProject = allAreas.FirstOrDefault(leafArea => leafArea.GetMyProjectItemsToDomainObjectMap().MyProjectObjectId == parentGuid);
            }
            else
            {
                Log.LogWarning("ParentUID is not in correct format for UnitItemInstanceDto {Name}, AreaID: {ParentUid}", lineItemDto.Name, lineItemDto.ParentUid);
            }

            return parentAreaOfProject;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Only the cached list is dropped, and isDisposed makes repeated calls do nothing.
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    myProjectSyncableObjects = null;
                }

                isDisposed = true;
            }
        }

        private static ILogger<LineItemDOUpdateHelper> Log { get { return BelridorLogging<LineItemDOUpdateHelper>.Log; } }
    }
}
