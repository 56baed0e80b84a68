/*
 * Runs the import of one solution option into a local Project. It fetches the option's area list
 * and turns it into areas, then fetches the option's unit item instances and imports them into
 * those areas. Both fetches go through the injected IMyProjectsRequestProvider. The area UID to
 * Area map from the first step is handed to the second, so areas must be imported before devices.
 * Progress, counts and failures go to the caller's MyProjectsEventUpdateHandler, and exceptions
 * are caught and passed to ProcessException instead of propagating. When the configured product
 * type passes IsRadioRa3Product, the device list is adjusted so a processor is present or listed
 * first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using AreaDto = Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO.AreaDto;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;
using Belridor.Gulliver.MyProjectsImportExport;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement
{
    [BelridorLogging]
    public class SolutionOption : MyProjectImportDataObjectBase
    {
        /// <summary>
        /// Builds the area and unit item instance requests, and is also handed on to each
        /// MyProjectUnitItemInstance created during the device import.
        /// </summary>
        private readonly IMyProjectsRequestProvider requestProvider;

        //We will add a default RA3 processor if we don't find one in the myProjects product list
        private const string RA3JanusProcKitModel = "RR-PROC3-KIT";
        private const string RA3JanusProcCWModel = "RR-PROC3-CW";

        //UK variants
        private const string RA3JanusProcKitModelUK = "RRKE-PROC3-KIT1";
        private const string RA3JanusProcCWModelUK = "RRKE-PROC3-CW";

        /// <summary>
        /// Name of the area created under the root area to hold a default processor when one has to
        /// be added.
        /// </summary>
        private const string EquipmentRoom = "Equipment Room";
        
        private static ILogger<SolutionOption> Log => BelridorLogging<SolutionOption>.Log;

        /* The Dto for Solution option type from myProjects */
        public SolutionOptionDto SolutionOptionDto { get; private set; }

        /// <summary>
        /// Both arguments are required and a null one throws ArgumentException, so the rest of the
        /// class uses them without null checks.
        /// </summary>
        internal SolutionOption(SolutionOptionDto solutionOptionDto, IMyProjectsRequestProvider requestProvider)
        {
            if (solutionOptionDto == null)
                throw new ArgumentException("SolutionOptionDto must be non-null");

            if (requestProvider == null)
                throw new ArgumentException("RequestProvider must be non-null");

            /* This is the Dto type representing myProjectsApi */
            SolutionOptionDto = solutionOptionDto;

            /* This is the Request Provider for making requests */
            this.requestProvider = requestProvider;
        }

        /// <summary>
        /// Parses the DTO's UID string on every read. On a parse failure ProcessGuidParseError is
        /// called, and if that returns, the property yields Guid.Empty, the value TryParse leaves
        /// in its out parameter.
        /// </summary>
        public Guid Guid
        {
            get
            {
                Guid resultGuid = Guid.Empty;
                if (!Guid.TryParse(SolutionOptionDto.UID, out resultGuid))
                {
                    ProcessGuidParseError("Unable to parse guid for solution option with UID " + SolutionOptionDto.UID);
                }

                return resultGuid;
            }
        }

        /// <summary>
        /// Callback type for import progress, where the status tag says how to read the message
        /// object: an int count for AreasToImportCount and DevicesToImportCount, a localized string
        /// for JanusProcessorAdded, and a message built by MyProjectsImportEventMarshaller for Ok
        /// and Failure.
        /// </summary>
        public delegate void MyProjectsEventUpdateHandler(ImportMessageType status, object message);

        /// <summary>
        /// The handler receives events in this order: import start, area count, area import start,
        /// then the device events from ImportUnitItemInstances. Any exception, including a failed
        /// request or a missing internet connection from the request layer, is caught below and
        /// passed to ProcessException instead of reaching the caller.
        /// </summary>
        public void Import(Project project, MyProjectsEventUpdateHandler eventHandler)
        {
            try
            {
                /* Notify myProjectImportManager of starting the import to set myProjectsImportInProgress flag */
                eventHandler(ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetImportStartMsg());

                Log.LogInformation("Now running MyProjects Import for SolutionOption " + SolutionOptionDto.UID);

                // SolutionOptionDto validation requires Areas and a non-empty Href, so a DTO that
                // came through a filtered SolutionOptionsListRequest has this link.
                string areaListRequestUri = SolutionOptionDto.Areas.Href;

                /* Fetch the list of areas */
                IEnumerable<IMyProjectImportDto> areaDtoList = requestProvider.BuildAreaListRequest(areaListRequestUri).Fetch();
                // Devices are fetched only when the area list came back, because their import
                // needs the UID to Area map built from it.
                if (areaDtoList != null)
                {
                    var areaList = new List<MyProjectArea>();
                    /* First create a list of MyProjectArea from the AreaDto objects */
                    foreach (IMyProjectImportDto dto in areaDtoList)
                    {
                        // The cast holds because AreaListRequest deserializes its response as
                        // AreaDto items.
                        areaList.Add(new MyProjectArea((AreaDto)dto));
                    }

                    Log.LogInformation("Successfully fetched " + areaList.Count.ToString() + " areas from myProjects");

                    // This is reported before the area import starts, and the count excludes area
                    // DTOs the request already dropped as invalid.
                    eventHandler(ImportMessageType.AreasToImportCount, areaList.Count);

                    /* Notify myProjectImportManager of starting the area import */
                    eventHandler(ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetAreaImportStartMsg());

                    /* Import MyProjectsArea instances into datamodel areas */
                    var areaUidToAreaMap = MyProjectsAreaImport.Import(areaList, project, eventHandler);

                    /* Now fetch unit items instances */
                    ImportUnitItemInstances(project, areaUidToAreaMap, eventHandler);

                }
                else
                {
                    // With no area list the device fetch is skipped entirely, and this branch
                    // sends no failure event.
                    Log.LogInformation("Received null response during Import from AreaListRequest!");
                }

                Log.LogInformation("MyProjects import process complete");
            }
            catch (Exception ex)
            {
                ProcessException(ex, "=======Exception occurred while running Import from mylutron server=========");
            }
        }

        /// <summary>
        /// Fetches the option's unit item instances and wraps each one in a
        /// MyProjectUnitItemInstance. It then applies the processor rule, logs the final list to
        /// the tracking logger and imports the list into the areas in areaUidToAreaMap. It has its
        /// own catch, so a device failure never reaches Import's catch.
        /// </summary>
        private void ImportUnitItemInstances(Project project, IDictionary<string, Area> areaUidToAreaMap, MyProjectsEventUpdateHandler eventHandler)
        {
            try
            {
                // The tracking data logger receives the final list. At the end of a run that does
                // not throw, it adds all devices and logs BOM data, whether or not the fetch
                // succeeded.
                var imidLogger = MyProjectExportServicesContainer.GetImportTrackingDataLogger();
            
                Log.LogInformation("Now running ImportUnitItemInstances for SolutionOption " + SolutionOptionDto.UID);

                eventHandler(ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetProductImportStartMsg());

                string unitItemInstancesListRequestUri = SolutionOptionDto.UnitItemInstances.Href;
                /* Fetch the list of unit item instances */
                IEnumerable<IMyProjectImportDto> unitItemInstanceList = requestProvider.BuildUnitItemInstanceListRequest(unitItemInstancesListRequestUri).Fetch();
                if (unitItemInstanceList != null)
                {
                    var unitInstanceList = new List<MyProjectUnitItemInstance>();
                    /* First create a list of MyProjectUnitItemInstances from the UnitItemInstanceDto objects */
                    foreach (IMyProjectImportDto dto in unitItemInstanceList)
                    {
                        // The cast holds because UnitItemInstanceListRequest deserializes its
                        // response as UnitItemInstanceDto items. Every wrapper shares the same
                        // request provider.
                        unitInstanceList.Add(new MyProjectUnitItemInstance((UnitItemInstanceDto)dto, requestProvider));
                    }

                    // The product type is read from the application configuration, not from the
                    // imported data.
                    if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                    {
                        // Either a default processor is created in the project or the processors
                        // in the list are moved first, never both.
                        if (AddDefaultJanusProcessorIfNotExistsInProject(unitInstanceList))
                        {
                            // The handler receives the localized string for KeyRA3JanusProcTips as
                            // the message.
                            eventHandler(ImportMessageType.JanusProcessorAdded, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeyRA3JanusProcTips, null));
                        }
                        else
                        {
                            // This also runs when the project already has processors, and it
                            // changes nothing when the list holds none.
                            MoveJanusProcessorToTopInItemInstanceList(unitInstanceList);
                        }
                    }

                    // The list is logged after reordering, so the tracked list matches the order
                    // used for the import.
                    imidLogger.LogResponse(unitInstanceList);

                    Log.LogInformation("Successfully fetched " + unitInstanceList.Count.ToString() + " UnitItemInstances from myProjects");

                    // The count includes any processors that were moved, but not a default
                    // processor added to the project, since that one is never put in this list.
                    eventHandler(ImportMessageType.DevicesToImportCount, unitInstanceList.Count);

                    /* Import MyProjectsUnitItemInstance instances into datamodel CoreUnitItemInstances */
                    UnitItemInstanceImport.Import(unitInstanceList, project, areaUidToAreaMap, eventHandler);

                }
                else
                {
                    Log.LogInformation("Received null response during Import from UnitItemInstance request!");
                    // Unlike the area branch, a missing device list is reported to the handler as
                    // a failure.
                    eventHandler(ImportMessageType.Failure, MyProjectsImportEventMarshaller.GetImportDownloadFailureMsg());
                }

                ((MyProjectImportTrackingDataLogger)imidLogger).AddAllDevicesInGUI();

                // This is reached on both branches as long as nothing above threw.
                imidLogger.LogBOMData();
            }
            catch (Exception ex)
            {
                ProcessException(ex, "=======Exception occurred while running ImportUnitItemInstances from mylutron server=========");
            }
        }

        /// <summary>
        /// Returns true only when three things hold: the current project has no processors, the
        /// imported list has no model matching IsRA3JanusProcessor, and DefaultRA3ProcessorSelector
        /// returns a model. In that case an enclosure with that model is added to a new Equipment
        /// Room area.
        /// </summary>
        private bool AddDefaultJanusProcessorIfNotExistsInProject(List<MyProjectUnitItemInstance> unitItemInstanceList)
        {
            bool addedJanusProc = false;

            //Logic: user has RA3 product type in myp file, but in current Solution, there are zero added processors, the DTO does not contain 
            // any default processors and we are on RA3 product type Gulliver.
            var currentProject = Project.Fetch();
            if (currentProject.GetRootArea().GetAllProcessors().Count == 0)
            {
                // Example: a device with model number rr-proc3-kit counts as a processor because
                // the comparison ignores case, so no default is added.
                if (!unitItemInstanceList.Exists(x => IsRA3JanusProcessor(x.unitItemInstanceDto.ModelNumber)))
                { 
                    //Add default processor
                    var equipRoom = currentProject.GetRootArea().AddNewArea(EquipmentRoom);
                    // The selector picks the model from the current project. A null result adds no
                    // enclosure, and the method returns false.
                    ModelInfo default_proc = DefaultRA3ProcessorSelector.GetProcessor(currentProject);
                    if (default_proc is not null)
                    {
                        equipRoom.AddNewEnclosure(default_proc);
                        addedJanusProc = true;
                    }
                }
            }

            //return true if we added
            return addedJanusProc;
        }

        //Move Janus processor to position 0 in the list (top), so that all non-networked bridges and other devices that rely on processor come later in the list and find their processor (processorUID)
        private void MoveJanusProcessorToTopInItemInstanceList(List<MyProjectUnitItemInstance> unitItemInstanceList)
        {
            //we keep track of all processors and move them to the top... in case there are more than one.
            var procList = new List<MyProjectUnitItemInstance>();

            //traverse backwards while moving hoping list sizes are small
            for (int i = unitItemInstanceList.Count - 1; i >= 0; i--)
            {
                // Walking from the end keeps the indexes of unvisited items valid after RemoveAt.
                // Example: [A, P1, B, P2] gives procList [P2, P1] and list [A, B], then becomes
                // [P2, P1, A, B], so processors end up first in the reverse of their original
                // order.
                if (IsRA3JanusProcessor(unitItemInstanceList[i].unitItemInstanceDto.ModelNumber))
                {
                    procList.Add(unitItemInstanceList[i]);
                    unitItemInstanceList.RemoveAt(i);
                }
            }

            //insert procs at top, zero
            unitItemInstanceList.InsertRange(0, procList);
        }

        /// <summary>
        /// Compares against the four processor model constants, ignoring case under the invariant
        /// culture. A null model number compares unequal to all of them, so the result is false.
        /// </summary>
        private bool IsRA3JanusProcessor(string modelNumer)
        {
            return string.Compare(modelNumer, RA3JanusProcKitModel, ignoreCase: true, CultureInfo.InvariantCulture) == 0 ||
                   (string.Compare(modelNumer, RA3JanusProcCWModel, ignoreCase: true, CultureInfo.InvariantCulture) == 0) ||
                   (string.Compare(modelNumer, RA3JanusProcCWModelUK, ignoreCase: true, CultureInfo.InvariantCulture) == 0) ||
                   (string.Compare(modelNumer, RA3JanusProcKitModelUK, ignoreCase: true, CultureInfo.InvariantCulture) == 0);
        }
    }
}
