/*
 * Every user-facing change to an enclosure is wrapped in a command object, so adding or moving
 * processors, options and devices runs through the command's own checks and execution instead of
 * editing the child collections directly. The add methods cast the enclosure returned by the
 * command and read the new child back from it, either as the last element or at the requested
 * index. A chain of slot helpers picks where a new panel component goes from the product type,
 * panel kind and module counts, then skips past occupied positions. The class also writes its
 * fields to a writer, loads enclosures from a multi-result reader, and wires reserved PoE ports
 * when switches or processors join the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, ITemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>,
                             ILinkConnectionOwner, IConnectionOwner, IConnectableOwner, IAutoAssociatedController, IBelridorCloudSyncable, IGloballyUniquelyIdentifiable, IMyProjectSyncable, IQuotableProduct
    {
        #region Overrides

        /// <summary>
        /// Determines whether this instance [can execute add new component] the specified model information.
        /// </summary>
        /// <param name="modelInfo">The model information.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute add new component] the specified model information; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteAddNewComponent(ModelInfo modelInfo)
        {
            // The command is built only to ask CanExecute and is never executed here, so this
            // check leaves the enclosure unchanged.
            var acceptableModel = new AddNewComponentCommand(this, modelInfo);
            return acceptableModel.CanExecute();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The overload without an index leaves the target position to MoveChildCommand; the
        /// indexed overload below passes the position explicitly.
        /// </summary>
        public void MoveEnclosureDevice(EnclosureDevice child)
        {
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }

        public void MoveEnclosureDevice(int index, EnclosureDevice child)
        {
            ((ICommand)new MoveChildCommand(this, child, index)).Execute();
        }

        public void MoveAllDevicesFromEnclosure(IEnumerable<ProjectDomainObjectBase> objectsToBeMoved, bool isEmptyPanelNeedToBeDelete)
        {
            // Executes the same command that CanMoveAllDevicesToEnclosure only tests, so calling
            // that method first with identical arguments shows whether this move is allowed.
            MoveAllDevicesFromEnclosureCommand moveAllDevicesFromEnclosureCommand = new MoveAllDevicesFromEnclosureCommand(this, objectsToBeMoved, isEmptyPanelNeedToBeDelete);
            moveAllDevicesFromEnclosureCommand.Execute();
        }

        public void MoveAllDevicesOutOfEnclosure()
        {
            MoveAllDevicesOutOfEnclosureCommand moveAllDevicesOutOfEnclosureCommand = new MoveAllDevicesOutOfEnclosureCommand(this);
            moveAllDevicesOutOfEnclosureCommand.Execute();
        }

        public bool CanMoveAllDevicesToEnclosure(IEnumerable<ProjectDomainObjectBase> objectsToBeMoved, bool isEmptyPanelNeedToBeDelete)
        {
            // Same construction as MoveAllDevicesFromEnclosure, but only CanExecute is called, so
            // nothing is moved.
            MoveAllDevicesFromEnclosureCommand moveAllDevicesFromEnclosureCommand = new MoveAllDevicesFromEnclosureCommand(this, objectsToBeMoved, isEmptyPanelNeedToBeDelete);
            return moveAllDevicesFromEnclosureCommand.CanExecute();
        }

        public Processor AddNewProcessor(ModelInfo modelInfo, uint position)
        {
            // Execute returns the enclosure, which is cast back; the new processor is read as the
            // last entry of ChildProcessors, so this relies on the command appending rather than
            // inserting elsewhere.
            var enclosure = (Enclosure)((ICommand)new AddNewEnclosureChildCommand(this, ObjectType.Processor, modelInfo, position)).Execute();

            return enclosure.ChildProcessors[enclosure.ChildProcessors.Count - 1];
        }

        public Processor AddNewProcessor(string name, ModelInfo modelInfo, uint position)
        {
            var enclosure = (Enclosure)((ICommand)new AddNewEnclosureChildCommand(this, ObjectType.Processor, name, modelInfo, position)).Execute();

            return enclosure.ChildProcessors[enclosure.ChildProcessors.Count - 1];
        }

        public Processor AddNewProcessor(int index, ModelInfo modelInfo, uint position)
        {
            // The index is both the insert position given to the command and the slot read back,
            // so index 2 returns ChildProcessors[2]; position is a separate value passed through
            // unchanged.
            return ((Enclosure)((ICommand)new AddNewEnclosureChildCommand(this, ObjectType.Processor, index, modelInfo, position)).Execute()).ChildProcessors[index];
        }

        public Processor AddNewProcessor(int index, string name, ModelInfo modelInfo, uint position)
        {
            return ((Enclosure)((ICommand)new AddNewEnclosureChildCommand(this, ObjectType.Processor, name, index, modelInfo, position)).Execute()).ChildProcessors[index];
        }

        public void MoveProcessor(Processor child)
        {
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }

        public void MoveProcessor(int index, Processor child)
        {
            ((ICommand)new MoveChildCommand(this, child, index)).Execute();
        }

        /// <summary>
        /// Unlike AddNewAvailableOption, these helpers add straight to ChildAvailableOptions
        /// without a command, so no command-level checks run.
        /// </summary>
        internal AvailableOption AddNewChildInternalAvailableOption(ModelInfo availableOptionalInfo)
        {
            return ChildAvailableOptions.AddNewAvailableOption(availableOptionalInfo);
        }
        internal AvailableOption AddNewChildInternalAvailableOption(string childName, ModelInfo availableOptionalInfo)
        {
            return ChildAvailableOptions.AddNewAvailableOption(childName, availableOptionalInfo);
        }
        /// <summary>
        /// The indexed variants insert at the given index instead of appending to the end.
        /// </summary>
        internal AvailableOption AddNewChildInternalAvailableOption(int index, ModelInfo availableOptionalInfo)
        {
            return ChildAvailableOptions.InsertNewAvailableOption(index, availableOptionalInfo);
        }
        internal AvailableOption AddNewChildInternalAvailableOption(int index, string childName, ModelInfo availableOptionalInfo)
        {
            return ChildAvailableOptions.InsertNewAvailableOption(index, childName, availableOptionalInfo);
        }
        /// <summary>
        /// Option moves also go through MoveChildCommand, the same as device and processor moves.
        /// </summary>
        public void MoveAvailableOption(int index, AvailableOption child)
        {
            ((ICommand)new MoveChildCommand(this, child, index)).Execute();
        }
        public void MoveAvailableOption(AvailableOption child)
        {
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }
        public AvailableOption AddNewAvailableOption(ModelInfo availableOptionalModelInfo)
        {
            // As with processors, the new option is assumed to be the last entry in
            // ChildAvailableOptions after the command runs.
            var enclosure = (Enclosure)((ICommand)new AddNewAvailableOptionCommand(this, availableOptionalModelInfo)).Execute();

            return enclosure.ChildAvailableOptions[enclosure.ChildAvailableOptions.Count - 1];
        }

        public AvailableOption AddNewAvailableOption(string name, ModelInfo availableOptionalModelInfo)
        {
            var enclosure = (Enclosure)((ICommand)new AddNewAvailableOptionCommand(this, name, availableOptionalModelInfo)).Execute();

            return enclosure.ChildAvailableOptions[enclosure.ChildAvailableOptions.Count - 1];
        }
        public AvailableOption AddNewAvailableOption(int index, ModelInfo availableOptionalModelInfo)
        {
            // The returned option is read from the same index the command inserted at.
            return ((Enclosure)((ICommand)new AddNewAvailableOptionCommand(this, index, availableOptionalModelInfo)).Execute()).ChildAvailableOptions[index];
        }

        public AvailableOption AddNewAvailableOption(int index, string name, ModelInfo availableOptionalModelInfo)
        {
            return ((Enclosure)((ICommand)new AddNewAvailableOptionCommand(this, index, name, availableOptionalModelInfo)).Execute()).ChildAvailableOptions[index];
        }

        /// <summary>
        /// Issues command to change the model info.
        /// </summary>
        /// <param name="newModelInfo">New Model to be set.</param>
        public void ChangeModelInfo(ModelInfo newModelInfo)
        {
            // The model change goes through a command rather than assigning ModelInfo directly.
            var commandForChange = new ChangeModelInfoCommand(this, newModelInfo);
            commandForChange.Execute();
        }
        #endregion
        #region helper methods

        /// <summary>
        /// Id is always written, and every other field only when the enclosure is not deleted, so a
        /// deleted enclosure serializes as its Id alone.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Called just before the template fields are written, so any TemplateID it sets is
                // the value that gets written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                // BelridorParent is dereferenced with no null check, so a non-deleted enclosure
                // must have a parent when its properties are written.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // A missing ColorInfo is written as a typed null rather than skipped, so the key
                // is always present for non-deleted enclosures.
                if (ColorInfo is null)
                {
                    writer.Write("ColorInfoId", (uint?)null);
                }
                else
                {
                    writer.Write("ColorInfoId", ColorInfo.Id);
                }

                // DesignRevision is always written as the constant 1, whatever the object's state.
                ushort m_DesignRevision = 1;
                writer.Write("DesignRevision", m_DesignRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", (int?)SortOrder);
                if (ModelInfo is null)
                {
                    writer.Write("ModelInfoID", (int?)null);
                }
                else
                {
                    writer.Write("ModelInfoID", ModelInfo.Id);
                }

                writer.Write("Name", Name);

                // The same ColorInfo id is written a second time under the processor colour key,
                // with the same null handling.
                if (ColorInfo is null)
                {
                    writer.Write("ColorInfoId_Processor", (uint?)null);
                }
                else
                {
                    writer.Write("ColorInfoId_Processor", ColorInfo.Id);
                }

                writer.Write("PowerPanelInfoId", (int?)GetPowerPanelInfoID());
                writer.Write("Feeder", feeder);
                writer.Write("DesktopServerInfoId", (int?)GetDesktopServerInfoId());
                // The generic power-panel fields from MaximumLoadsSupported through Comments come
                // from PowerPanelModelSolution only when IsGenericPowerPanel is true; for any
                // other enclosure, each is written as a typed null.
                writer.Write("MaximumLoadsSupported", IsGenericPowerPanel ? (ushort)PowerPanelModelSolution.MaximumLoadsSupported : (ushort?)null);
                writer.Write("ModelNumber", IsGenericPowerPanel ? PowerPanelModelSolution.ModelNumber : null);
                writer.Write("PowerPanelFeedType", IsGenericPowerPanel ? (byte?)PowerPanelModelSolution.PowerPanelFeedType : null);
                writer.Write("PowerPanelFeed", IsGenericPowerPanel ? (byte?)PowerPanelModelSolution.PowerPanelFeed : null);
                writer.Write("FeedSize", IsGenericPowerPanel ? (int?)PowerPanelModelSolution.FeedSize : null);
                writer.Write("CustomBreakerSize", IsGenericPowerPanel ? (int?)PowerPanelModelSolution.CustomBreakerSize : null);
                writer.Write("TotalLinksSupported", IsGenericPowerPanel ? (byte?)PowerPanelModelSolution.TotalLinksSupported : null);
                writer.Write("AICRating", IsGenericPowerPanel ? (int?)PowerPanelModelSolution.AICRating : null);
                writer.Write("SCCR", IsGenericPowerPanel ? (int?)PowerPanelModelSolution.SCCR : null);
                writer.Write("IsNemaRated", IsGenericPowerPanel ? (bool?)PowerPanelModelSolution.IsNemaRated : null);
                writer.Write("Comments", IsGenericPowerPanel ? PowerPanelModelSolution.Comments : null);
                writer.Write("Voltage", GetVoltageForProcessor());
                writer.Write("AlternateWiringVoltage", (uint)alternateWiringVoltage);

                // A null AssociatedTemplate is written as a null id, just as ColorInfo and
                // ModelInfo are.
                if (AssociatedTemplate is null)
                {
                    writer.Write("AssociatedTemplateId", (uint?)null);
                }
                else
                {
                    writer.Write("AssociatedTemplateId", AssociatedTemplate.Id);
                }
                writer.Write("Guid", guid);
                // These optional detail objects write their own data only when present; a null
                // object writes nothing.
                if (cloudSyncableObjectDetails != null)
                {
                    cloudSyncableObjectDetails?.Write();
                }

                QuoteProperties?.Write();

                if (myProjectItemsToDomainObjectMap != null)
                {
                    myProjectItemsToDomainObjectMap?.Write();
                }
            }
        }

        /// <summary>
        /// Loads the information.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <exception cref="BelridorInvalidArgumentException"></exception>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any reading starts.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_ReaderIsInvalid, "reader");
            }

            // The outer loop steps through every result set and the inner loop through every row,
            // so enclosures spread over several result sets are all loaded.
            do
            {
                while (reader.Read())
                {
                    // A row for an enclosure that is already cached reuses that instance rather
                    // than creating a duplicate.
                    Enclosure obj = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (obj != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // Reading RuntimeDomainObject and discarding the value only triggers its
                        // getter, so the runtime object is built now when the cache is set to load
                        // runtime objects.
                        var _ = obj.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Processors, PoE switches and desktop server ports are all stored in
            // ChildEnclosureDevices through the EnclosureDevice cast, options go to their own
            // list, and any other child type throws.
            switch (child.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                case ObjectType.PoESwitch:
                case ObjectType.DesktopServerPort:
                    ChildEnclosureDevices.LoadItem((EnclosureDevice)child);
                    break;
                case ObjectType.AvailableOption:
                    ChildAvailableOptions.LoadItem((AvailableOption)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Gulliver_CannotAddChild, typeof(Enclosure).ToString());
            }
        }

        internal void OnPanelComponentDeleted(IPanelComponent deletedPanelComponent)
        {
            // The deleted component's position is captured first, because every later component is
            // compared against it.
            uint positionOfDeletedComponent = deletedPanelComponent.Position;
            // Only QS DIN-rail panels renumber, keeping positions contiguous: each component after
            // the deleted one moves up a slot, so deleting position 3 from components at 1..5
            // leaves 1, 2, 3, 4.
            if (ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                foreach (IPanelComponent component in ObservablePanelComponents.Where(component => component.Position > positionOfDeletedComponent))
                {
                    // A component at position 1 or lower cannot move up, so the method throws
                    // instead of letting the unsigned position drop to 0.
                    if (component.Position > 1)
                    {
                        component.Position--;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
            }

            // PoE warnings are refreshed for every panel type, after any renumbering.
            UpdatePoEWarningsOnPanelComponentListModified(deletedPanelComponent.ComponentModelInfo);
        }

        private void OnPoESwitchAddedInPanel(PoESwitch newPoESwitch)
        {
            // If the panel already holds another switch, the first reserved port of that switch is
            // linked to the first reserved port of the new switch, chaining the two.
            var poeSwitch = ObservablePoESwitches.FirstOrDefault(swtch => swtch != newPoESwitch);

            if (poeSwitch != null)
            {
                PoEPort availablePoEPort = poeSwitch.ObservablePoEPorts.FirstOrDefault(port => port.IsReserved);
                availablePoEPort?.AssignPoEPortConnectable(newPoESwitch.ObservablePoEPorts.First(port => port.IsReserved));
            }
            else
            {
                // With no other switch, a processor panel links the new switch's reserved port to
                // the first processor; First throws if either sequence has no match.
                if (IsProcessor)
                {
                    newPoESwitch.ObservablePoEPorts.First(port => port.IsReserved).AssignPoEPortConnectable(ObservableProcessors.First());
                }
            }
        }

        private void OnProcessorAddedInPanel(Processor newProcessor)
        {
            // On non-legacy panels, devices are reassigned before any PoE wiring is done.
            if (!IsLegacyPanel)
            {
                ReAssignDevicesIfProcessorAddedInQSDinRailPanel();
            }

            // A reserved port on the first PoE switch is preferred. Failing that, when the panel
            // has more than one processor, the next free port on the switch port that the first
            // processor uses is taken. A lone processor with no switch stays unconnected.
            PoESwitch poeSwitch = ObservablePoESwitches.FirstOrDefault();
            PoEPort availablePoePort = poeSwitch?.ObservablePoEPorts.FirstOrDefault(port => port.IsReserved);

            if (availablePoePort != null)
            {
                availablePoePort.AssignPoEPortConnectable(newProcessor);
            }
            else if (ObservableProcessors.Count > 1)
            {
                var processorWithPoePort = ObservableProcessors[0];
                var availablePort = processorWithPoePort.PoEPortAssignedTo?.GetNextAvailablePoEPort();
                availablePort?.AssignPoEPortConnectable(newProcessor);
            }
        }

        /// <summary>
        /// Walks components in ascending position and bumps the slot each time it is occupied,
        /// giving the first free slot in a contiguous run. For example, preferred slot 2 with
        /// components at 1, 2, 3 and 5 moves 2→3→4, and 5 no longer matches, so the result is 4.
        /// Without the ordering, later matches would be missed.
        /// </summary>
        private int GetInsertComponentPosition(int insertIndex)
        {
            foreach (var item in ObservablePanelComponents.OrderBy(item => item.Position))
            {
                if (item.Position == insertIndex)
                {
                    insertIndex++;
                }
            }
            return insertIndex;
        }

        /// <summary>
        /// Computes a 1-based base slot for a residential DIN panel from module counts: DIN modules
        /// start at 1 and control modules follow the ESN modules. Power supply and wire landing
        /// board order depends on the panel. With ESN 2, Control 1 and PS 1 on a default-WLB panel,
        /// a power supply goes to 4 and a WLB to 5.
        /// </summary>
        private int GetInsertIndexForHWDinPanelComponent(ModelInfo newComponentModelInfo)
        {
            // A model matching no branch keeps slot 0, which is bumped only if a component already
            // sits at 0.
            int insertIndex = 0;

            if (newComponentModelInfo.IsDINModuleForQSPanel())
            {
                insertIndex = 1;
            }
            else if (newComponentModelInfo.IsControlModuleForQSPanel())
            {
                insertIndex = (int)ResiPanelSolution.ESNModuleCount + 1;
            }

            // On a default-WLB panel the power supply comes before the wire landing board;
            // otherwise the WLB comes first unless the flag below says otherwise.
            if (ModelInfo.IsDefaultWLBInResiDinPanel())
            {
                if (newComponentModelInfo.IsPowerSupplyForQSPanel())
                {
                    insertIndex = (int)(ResiPanelSolution.ESNModuleCount + ResiPanelSolution.ControlModuleCount) + 1;
                }
                else if (newComponentModelInfo.IsWireLandingBoard())
                {
                    insertIndex = (int)(ResiPanelSolution.ESNModuleCount + ResiPanelSolution.ControlModuleCount + ResiPanelSolution.PSModuleCount) + 1;
                }
            }
            else
            {
                if (newComponentModelInfo.IsWireLandingBoard())
                {
                    insertIndex = (int)(ResiPanelSolution.ESNModuleCount + ResiPanelSolution.ControlModuleCount) + 1;
                }
                else if (newComponentModelInfo.IsPowerSupplyForQSPanel())
                {
                    // When the flag is set, the power supply goes right after the control modules;
                    // otherwise it follows the WLB modules. For example, ESN 2, Control 1 and WLB
                    // 1 give slot 4 or slot 5.
                    if (IsDRPHavingPowerSupplyPlacedBeforeWireLandingBoard)
                    {
                        insertIndex = (int)(ResiPanelSolution.ESNModuleCount + ResiPanelSolution.ControlModuleCount) + 1;
                    }
                    else
                    {
                        insertIndex = (int)(ResiPanelSolution.ESNModuleCount + ResiPanelSolution.ControlModuleCount + ResiPanelSolution.WLBModuleCount) + 1;
                    }
                }
            }

            insertIndex = GetInsertComponentPosition(insertIndex);
            return insertIndex;
        }
        /// <summary>
        /// Module order depends on appearance: power panels place power supply, then control, then
        /// WLB, while switchgear panels place control, then power supply, then WLB. Any other
        /// appearance returns 0 without a slot adjustment.
        /// </summary>
        private int GetInsertIndexForHWPowerPanelComponent(ModelInfo newComponentModelInfo)
        {
            int insertIndex = 0;

            switch (ModelInfo.ModelAppearance)
            {
                case ModelAppearanceType.PNLKits.PowerPanel:
                    if (newComponentModelInfo.IsPowerSupplyForQSPanel())
                    {
                        insertIndex = 1;
                    }
                    else if (newComponentModelInfo.IsControlModuleForQSPanel())
                    {
                        // For example, with two power supply modules, the first control module
                        // goes to slot 3.
                        insertIndex = (int)ResiPanelSolution.PSModuleCount + 1;
                    }
                    else if (newComponentModelInfo.IsWireLandingBoard())
                    {
                        insertIndex = (int)(ResiPanelSolution.PSModuleCount + ResiPanelSolution.ControlModuleCount) + 1;
                    }

                    insertIndex = GetInsertComponentPosition(insertIndex);
                    break;

                case ModelAppearanceType.PNLKits.SwitchGearPanel:
                    if (newComponentModelInfo.IsControlModuleForQSPanel())
                    {
                        insertIndex = 1;
                    }
                    else if (newComponentModelInfo.IsPowerSupplyForQSPanel())
                    {
                        insertIndex = (int)ResiPanelSolution.ControlModuleCount + 1;
                    }
                    else if (newComponentModelInfo.IsWireLandingBoard())
                    {
                        insertIndex = (int)(ResiPanelSolution.ControlModuleCount + ResiPanelSolution.PSModuleCount) + 1;
                    }

                    insertIndex = GetInsertComponentPosition(insertIndex);
                    break;
            }


            return insertIndex;
        }

        internal ProjectDomainObjectBase AddNewComponentInternal(ModelInfo newComponentModelInfo)
        {
            int insertIndex = 0;

            // Residential product types compute the slot in this class; all other products
            // delegate to QSPanelSolutionCalculator.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // A null EnclosureInfo makes the comparison false, so such enclosures take the
                // power-panel path.
                if (ModelInfo.EnclosureInfo?.EnclosureType.IsDinRailPanel() == true)
                {
                    insertIndex = GetInsertIndexForHWDinPanelComponent(newComponentModelInfo);
                }
                else
                {
                    insertIndex = GetInsertIndexForHWPowerPanelComponent(newComponentModelInfo);
                }
            }
            else
            {
                insertIndex = Singleton<QSPanelSolutionCalculator>.Instance.GetInsertIndexForComponent(this, newComponentModelInfo);
            }

            // The computed slot is passed to the overload that performs the actual insert.
            return AddNewComponentInternal(newComponentModelInfo, insertIndex);
        }

        #endregion
    }
}
