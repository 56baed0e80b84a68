/*
 * Reconciles an enclosure's child modules with the power-panel solution chosen for it. It adds or
 * deletes RPM modules, GP cards, QS interfaces, domestic Athena breaker interfaces and other
 * contained modules until each count matches what the solution requires. Legacy panel contents are
 * deleted first, but their switch legs are saved under a panel-wide output number and their
 * communications link is remembered, so both can be reattached to the new RPMs and interface
 * afterwards. Positions are renumbered as modules change, and link assignment runs only once the
 * module set is settled, because it depends on which interface type is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
	public partial class Enclosure : IFinishedGood
	{
		#region Member Functions (public)

        /// <summary>
        /// Add or delete RPM's in a panel.
        /// </summary>
		private void AddDeleteRPMInPanel()
		{
		    // Set only when this call creates a new QS interface; it then receives the link taken
		    // from a deleted legacy device.
		    EnclosureDevice qsInterface=null;
			// Plays the same role as qsInterface for a newly created domestic Athena breaker
			// interface; creation below prefers this model, so at most one of the two is set.
			EnclosureDevice domesticAthenaBreakerInterface = null;
            // Switch legs taken from legacy modules, keyed by a panel-wide output number so they
            // can be matched by position to the outputs of the RPMs that replace them.
            Dictionary<uint, SwitchLeg> assignedSwitchLegs = new Dictionary<uint, SwitchLeg>();
		    // Communications link of the last legacy GP or QS interface device processed; stays
		    // null unless a legacy panel is converted in this call.
		    Link linkPrev=null;

		    // No RPM means a legacy panel: every existing child device is deleted here, after the
		    // switch legs of its GP modules and QS interfaces have been saved.
		    if (!ChildEnclosureDevices.Any(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
		                                             Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.
		                                                 Rpm))
            {
                //Legacy panels do not have LP modules
                uint numberOfSwitchLegsAdded = 0;
                // ToList iterates a copy, so deleting devices does not enumerate the collection
                // being changed.
                ChildEnclosureDevices.ToList().ForEach(device =>
                                                           {
                                                               if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                                                                    Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.
                                                                   STANDARD_GP_MODULE|| device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                                                                    Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.
                                                                   QS_INTERFACE)
                                                               {
                                                                   // Output numbers restart on each device, so the
                                                                   // running offset makes them panel-wide; e.g. if the
                                                                   // first module has 4 controllers, output 2 on the
                                                                   // second module is stored under key 6.
                                                                   // Dictionary.Add throws if two legs map to the same
                                                                   // key.
                                                                   device.GetAssignedSwitchLegs().ToList().ForEach(
                                                                       switchLeg => assignedSwitchLegs.Add(
                                                                           switchLeg.SwitchLegControllerAssignedTo.OutputNumber+numberOfSwitchLegsAdded,
                                                                               switchLeg));

                                                                   // The offset grows by the device's controller count
                                                                   // rather than its assigned leg count, so unused
                                                                   // outputs keep their slots in the numbering.
                                                                   numberOfSwitchLegsAdded += (uint)device.childSwitchLegControllers.Count;
                                                                   linkPrev = device.LinkToCommunicationsMasterDevice;
                                                               }
                                                               // Every device is deleted, not only the types whose
                                                               // switch legs were saved.
                                                               device.Delete();

                                                           });

            }
			// Four loads per RPM, rounded up: 10 loads gives 2.5, so 3 modules; 0 loads gives 0.
			var nNumberOfLPModulesNeeded = (int) Math.Ceiling(this.PowerPanelModelSolution.MaximumLoadsSupported/4.0);
			var nCurrentNumberOfLPModulesInPanel = ChildEnclosureDevices.Count(device =>
				device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
				Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.Rpm);

            // Each do-while below is entered only when the counts differ, and each pass removes or
            // adds one RPM until they match.
            if (nNumberOfLPModulesNeeded < nCurrentNumberOfLPModulesInPanel)
            {
                //Less LP modules needed, so delete from the end.
                do
                {
                    // The last RPM in collection order is removed, so the lower positions stay
                    // intact.
                    var modInPanel = ChildEnclosureDevices.Last(device =>
                                                                   device.ModelInfo.EnclosureDeviceInfo.
                                                                       EnclosureDeviceType ==
                                                                Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.
                                                                   Rpm);
                    modInPanel.Delete();
                    nCurrentNumberOfLPModulesInPanel--;   //the list is smaller, so we don't have as many LP's now.
                } while (nNumberOfLPModulesNeeded != nCurrentNumberOfLPModulesInPanel);
            }
            else if (nNumberOfLPModulesNeeded > nCurrentNumberOfLPModulesInPanel)
            {
                // First throws if this solution's contained model list has no RPM model.
                var lpModel = PowerPanelCalculator.Instance.ContainedModelInfoList[this.PowerPanelModelSolution.ContainedModelInfoListId].Values.First(containedModelInfo => containedModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Rpm);
                do
                {
                    // The new RPM takes the position after the current RPM count; e.g. with 2 RPMs
                    // present the next one gets position 3.
                    AddNewChildInternal(ObjectType.EnclosureDevice, lpModel,
                                        (uint)(ChildEnclosureDevices.Count(device =>
                                                                            device.ModelInfo.EnclosureDeviceInfo.
                                                                                EnclosureDeviceType ==
                                                                            Belridor.Gulliver.InfoObjects.ModelInfo.
                                                                                EnclosureDeviceType.Rpm) + 1));
                    nCurrentNumberOfLPModulesInPanel++; //Now the list is bigger
                } while (nNumberOfLPModulesNeeded != nCurrentNumberOfLPModulesInPanel);
            }

			// When no interface module exists, one is added. A domestic Athena breaker interface
			// model is preferred, with a QS interface model as the fallback; if the solution lists
			// neither, no interface is added.
			if (!ChildEnclosureDevices.Any(
				device =>
				device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
				Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DOMESTIC_ATHENA_BREAKER_INTERFACE ||
				device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
				Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QS_INTERFACE))
			{ 
                //We need to add a QS or Domestic Athena Breaker Interface. Get the Model Info and add.
                var interfaceDomesticAthenaModel =
				   PowerPanelCalculator.Instance.ContainedModelInfoList[this.PowerPanelModelSolution.ContainedModelInfoListId].Values.FirstOrDefault(
					   containedModelInfo =>
						   containedModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
						   EnclosureDeviceType.DOMESTIC_ATHENA_BREAKER_INTERFACE);
                if (interfaceDomesticAthenaModel != null)
                {
                    // The position is one past the total number of child devices, placing the
                    // interface after everything already present.
                    domesticAthenaBreakerInterface = ChildEnclosureDevices.AddNew(interfaceDomesticAthenaModel, (uint)ChildEnclosureDevices.Count + 1);
                }
                else
                {
                    var interfaceModel = PowerPanelCalculator.Instance.ContainedModelInfoList[this.PowerPanelModelSolution.ContainedModelInfoListId].Values.FirstOrDefault(
                        containedModelInfo =>
                            containedModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                            EnclosureDeviceType.QS_INTERFACE);
                    if (interfaceModel != null)
                    {
                        qsInterface =
                            ChildEnclosureDevices.AddNew(interfaceModel,
                                (uint) (ChildEnclosureDevices.Count + 1));
                    }
                }
            }
            else
			{
				//There is a interface module.  Make sure they are correctly passed to the LP modules
				var rpmPosition = ChildEnclosureDevices.Last(device =>
					device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
					Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.Rpm).Position;
				// Existing interfaces are renumbered to follow the last RPM in collection order;
				// e.g. a last RPM at position 3 gives the interfaces positions 4, 5 and so on.
				foreach (
						var readyPackModule in
							ChildEnclosureDevices.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
									Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QS_INTERFACE
									|| device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DOMESTIC_ATHENA_BREAKER_INTERFACE))
					readyPackModule.Position = ++rpmPosition;
			}
			
			// Runs after the module set is final, because it chooses how RPM links are assigned
			// from whether a QS interface is present.
			LinkAssignContainedModelsForAPanel();
			
            if (linkPrev != null && (qsInterface != null || domesticAthenaBreakerInterface != null))
            {
                //We used to have a QS interface that has been deleted by user input. Now we have a new QS interface/Domestic Athena Breaker Interface. Move the Link to the new interface if we can assign it
				//Since the QS interface would have been moved to the end of the enclosure device in the above call we can directly assign the link node
                LinkNode linkNode = qsInterface == null
                    ? domesticAthenaBreakerInterface.LinkNodeToCommunicationsMasterDevice
                    : qsInterface.LinkNodeToCommunicationsMasterDevice;
                linkPrev.AssignLinkNode((linkNode));
            }

		    // Only non-empty after a legacy conversion, since the dictionary is filled nowhere
		    // else.
		    if (assignedSwitchLegs.Count > 0)
		    {
		        //Assign the switch legs to LPM module in the same order as before
		        ChildEnclosureDevices
		            .Where(
                        device =>
                            device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                            Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.Rpm).ToList().ForEach(device =>
		        {
		            // The controller count of each RPM is used as the stride that rebuilds the
		            // panel-wide numbering.
		            var switchLegControllers = device.GetSwitchLegControllers().ToList();
		            switchLegControllers.ToList().ForEach(
		                controller =>
		                    {
		                        // Rebuilds the panel-wide number from the RPM's position, treating
		                        // every RPM as having this RPM's controller count. For example,
		                        // output 3 on the RPM at position 2 with 4 controllers gives 3 + 4
		                        // = 7, which matches the legacy key built above.
		                        var switchLegOutputNumber = (ushort)(controller.OutputNumber + ((device.Position - 1) * switchLegControllers.Count));
		                        if (assignedSwitchLegs.ContainsKey(switchLegOutputNumber))
		                        {

		                            controller.AssignSwitchLeg(assignedSwitchLegs[switchLegOutputNumber]);
		                            // The entry is removed once assigned, so anything left
		                            // afterwards is a leg whose number matched no RPM output, and
		                            // it stays unassigned.
		                            assignedSwitchLegs.Remove(switchLegOutputNumber);
		                        }
		                    });
		        });
		    }

		}

        /// <summary>
        /// Add and delete panel devices for specification grade panel
        /// </summary>
        private void AddDeleteDevicesInSpecGradePanel()
        {
            // Interfaces are settled before GP cards, and both before linking, because linking
            // needs every interface and every card in place.
            AddDeleteQSInterfaceInSpecGradePanel();
            AddDeleteGPCardsInSpecGradePanel();
            LinkAssignGPCardsOnQSInterface();
        }

        /// <summary>
        /// Checks to see if the panel should be assigned there ports as a single unit.
        /// </summary>
        /// <returns></returns>
        public bool ShouldBeAssignedAsSingleUnit()
        {
            // Panels of these three kinds take their ports as one unit; every other type returns
            // false.
            return IsGPPanel || IsGenericPanel || IsQSDinRailPanel;
        }

	    public bool IsPanel()
	    {
            // True for any of the panel type flags, for an enclosure type counted as a power
            // panel, or when the first family category is one of two controller categories. Only
            // the first entry of FamilyCategoryInfoList is read, so the list must hold at least
            // one entry whenever all the earlier checks are false.
            return IsGPPanel || IsGenericPanel || IsQSDinRailPanel || Is120VQSDinRailPanel || IsXPPanel ||
                   IsLegacyGPPanel
                   || IsLegacyLPPanel || IsLegacyXPPanel || IsLPDimmingPanel || IsGenericPowerPanel || IsModularPanel ||
                    IsThirdPartyPanel || IsPowerOverEthernetOnlyPanel || IsDomesticAthenaBreakerPanel || IsContainerPanel ||
	                EnclosureTypeExtensionMethods.IsAPowerPanel(modelInfo.EnclosureInfo.EnclosureType) || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.BelridorAdvancedProgrammableController
                    || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.CasePitchMonitoringAcquisitionControl;
	    }

        /// <summary>
        /// Add and delete GP cards in spec grade panel
        /// </summary>
        private void AddDeleteGPCardsInSpecGradePanel()
        {
            // One GP card per supported load.
            var nNumberOfGPCardsNeeded = this.PowerPanelModelSolution.MaximumLoadsSupported;
            var nCurrentNumberOfGPCardsInPanel = ChildEnclosureDevices.Count(device =>
                device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.STANDARD_GP_MODULE);

            // Both loops recount GP cards after each change instead of keeping a counter.
            if (nNumberOfGPCardsNeeded < nCurrentNumberOfGPCardsInPanel)
            {
                //Less GP cards needed, so delete from the end.
                do
                {
                    // Removes the last GP card in collection order.
                    var modInPanel = ChildEnclosureDevices.Last(device =>
                                                                device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                                                                    Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.STANDARD_GP_MODULE);
                    modInPanel.Delete();
                } while (nNumberOfGPCardsNeeded != ChildEnclosureDevices.Count(device =>
                                           device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                                           Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.STANDARD_GP_MODULE));
            }
            else if (nNumberOfGPCardsNeeded > nCurrentNumberOfGPCardsInPanel)
            {
                // Unlike the RPM model, the GP model comes from this enclosure's own contained
                // model list; First throws if that list has no GP module model.
                var gpModel = ModelInfo.ContainedModelInfoList.First(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.STANDARD_GP_MODULE).HeldModelInfo;

                do
                {
                    // The position is the total child count, read before the card is added.
                    ChildEnclosureDevices.AddNew(gpModel,
                                        (uint)(ChildEnclosureDevices.Count));
                } while (nNumberOfGPCardsNeeded != ChildEnclosureDevices.Count(device =>
                                       device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                                       Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.STANDARD_GP_MODULE));
            }
        }

        /// <summary>
        /// Add delete QS interface for spec grade panel
        /// </summary>
        private void AddDeleteQSInterfaceInSpecGradePanel()
        {
            // Nothing changes when the panel has no QS interface; this method only adjusts how
            // many are present.
            var qsInterfaceDevice = ChildEnclosureDevices.FirstOrDefault(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_INTERFACE);
            if (qsInterfaceDevice != null)
            {
                // The interface's link-owner node gives the link whose capacity decides how many
                // interfaces are needed; First throws if there is no owner node.
                var qsInterfaceLink = qsInterfaceDevice.ChildLinkNodes.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).LinkAssignedTo;
                // An integer ceiling of loads over link capacity, never below 1. With a link of 8
                // nodes, 20 loads gives 19/8 + 1 = 3 and 16 loads gives 2; 0 loads gives 0 + 1 =
                // 1, because C# division truncates toward zero.
                int nNumberQSInterfaceDevicesNeeded = ((PowerPanelModelSolution.MaximumLoadsSupported - 1)/ (int)qsInterfaceLink.GetMaximumNumberOfLinkNodes()) + 1;
                int nCurrentNumberOfQSInterfaceDevicesInPanel= childEnclosureDevices.Count(device =>
                                                                          device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                                                                          Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QS_INTERFACE);
               
                if (nNumberQSInterfaceDevicesNeeded < nCurrentNumberOfQSInterfaceDevicesInPanel)
                {
                    //Less interface units are needed, so delete from the end.
                    do
                    {
                        // At least one interface is always needed, so the first one, whose link
                        // was read above, is never deleted here.
                        var interfaceInPanel = ChildEnclosureDevices.Last(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_INTERFACE);
                        interfaceInPanel.Delete();
                        nCurrentNumberOfQSInterfaceDevicesInPanel--;
                    } while (nNumberQSInterfaceDevicesNeeded != nCurrentNumberOfQSInterfaceDevicesInPanel);
                }
                else if (nNumberQSInterfaceDevicesNeeded > nCurrentNumberOfQSInterfaceDevicesInPanel)
                {
                    // First throws if this enclosure's own contained model list has no QS
                    // interface model.
                    var qsInterfaceModel = ModelInfo.ContainedModelInfoList.First(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_INTERFACE).HeldModelInfo;
                    do
                    {
                        ChildEnclosureDevices.AddNew(qsInterfaceModel,
                                            (uint)(ChildEnclosureDevices.Count));
                        nCurrentNumberOfQSInterfaceDevicesInPanel++; //Now the list is bigger
                    } while (nNumberQSInterfaceDevicesNeeded != nCurrentNumberOfQSInterfaceDevicesInPanel);
                }
            }
        }

        /// <summary>
        /// Sets the collection of devices to maximum allowable and then adds the RPM devices till max capacity is reached.
        /// </summary>
        private void LinkAssignGPCardsOnQSInterface()
        {
            // Each interface fills its own link with GP cards that are not yet linked, so the
            // cards are spread over the interfaces in collection order.
            foreach (var qsInterface in ChildEnclosureDevices.Where(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_INTERFACE))
            {
                var ownerLink = qsInterface.ChildLinkNodes.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).LinkAssignedTo;
                // Recomputed for each interface, so cards linked by an earlier interface are
                // skipped.
                var GPCmodules = ChildEnclosureDevices.Where(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.STANDARD_GP_MODULE && enclosureDevice.ChildLinkNodes[0].LinkAssignedTo == null).ToList();
                // TakeWhile is lazy, so the trailing ToList is what runs the predicate and makes
                // the assignments. The predicate links a card if the link has room and stops once
                // the link is full; e.g. with a capacity of 8 and 7 cards assigned, the next card
                // makes 8 and enumeration ends.
                GPCmodules.TakeWhile(device =>
                                                      {
                                                          // Read afresh for each card, so cards already on the
                                                          // link before this call count toward its capacity.
                                                          var assignedDeviceCount = ownerLink.GetAssignedEnclosureDeviceCount(Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.STANDARD_GP_MODULE);
                                                          // If the link is already full, the card is not
                                                          // linked and the false return below ends the loop.
                                                          if (assignedDeviceCount < ownerLink.GetMaximumNumberOfLinkNodes())
                                                          {
                                                              ownerLink.AssignLinkNode(device.ChildLinkNodes[0]);
                                                              assignedDeviceCount++;
                                                          }
                                                          if (assignedDeviceCount < ownerLink.GetMaximumNumberOfLinkNodes())
                                                          {
                                                              return true;
                                                          }
                                                          else
                                                          {
                                                              return false;
                                                          }
                                                      }).ToList();
            }
        }

        /// <summary>
        /// This method would add or remove the GP module, RPM module and default RPM switchleg component when the panel type changes
        /// to XPan or XPC or Generic power
        /// </summary>
        private void AddRemoveContainedModelInAPanel()
        {
            // Shared position counter, so devices of every contained type are numbered
            // consecutively in the order the map is enumerated.
            uint pos = 0;
            //A list which is used to map the ContainedModelInfo with DeviceCount so that we can add/remove the respective Enclosuredevice and model info
            Dictionary<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo, int> modelInfoToCountMap = new Dictionary<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo, int>();
            // Each contained model in the solution's list is mapped to the module count the
            // solution wants. Keys the switch does not handle get no entry, and Dictionary.Add
            // throws if the same model appears twice.
            PowerPanelCalculator.Instance.ContainedModelInfoList[this.PowerPanelModelSolution.ContainedModelInfoListId].ToList().ForEach(containedModel =>
            {
                switch ((CCPPanelContainedModelType)containedModel.Key)
                {
                    case CCPPanelContainedModelType.XP:
                        modelInfoToCountMap.Add(containedModel.Value, this.PowerPanelModelSolution.XPModuleCount);
                        break;
                    case CCPPanelContainedModelType.Dimming:
                        modelInfoToCountMap.Add(containedModel.Value, this.PowerPanelModelSolution.DimmingModuleCount);
                        break;
                    case CCPPanelContainedModelType.ELV:
                        modelInfoToCountMap.Add(containedModel.Value, this.PowerPanelModelSolution.ELVModuleCount);
                        break;
                    case CCPPanelContainedModelType.Adaptive:
                        modelInfoToCountMap.Add(containedModel.Value, this.PowerPanelModelSolution.AdaptiveModuleCount);
                        break;
                    case CCPPanelContainedModelType.Motor:
                        modelInfoToCountMap.Add(containedModel.Value, this.PowerPanelModelSolution.MotorModuleCount);
                        break;
                    case CCPPanelContainedModelType.Fan:
                        modelInfoToCountMap.Add(containedModel.Value, this.PowerPanelModelSolution.FanSpeedModuleCount);
                        break;
                    case CCPPanelContainedModelType.CircuitSelector:
                        // One circuit selector by default. For ATHENA it is kept only when a
                        // domestic Athena breaker interface device exists. For HYBRID the same
                        // rule applies only once the panel has devices, so an empty HYBRID panel
                        // gets one.
                        int count = 1;
                        if (GulliverConfiguration.Instance.ProductType ==
                            ProductType.Quantum)
                        {
                            count = GetEnclosureDevices().Any(d => d.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DOMESTIC_ATHENA_BREAKER_INTERFACE)? 1:0;
                        }
                        else if (GulliverConfiguration.Instance.ProductType ==  ProductType.HYBRID)
                        {
                            if (GetEnclosureDevices().Any())
                                count= GetEnclosureDevices().Any(d => d.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DOMESTIC_ATHENA_BREAKER_INTERFACE)? 1:0;
                        }
                        modelInfoToCountMap.Add(containedModel.Value, count);
                        break;
                    case CCPPanelContainedModelType.QuakerParrot:
                        // One QuakerParrot by default, and ATHENA with no devices keeps that. For
                        // HYBRID with no devices it is 1 unless a domestic Athena breaker
                        // interface model was mapped earlier, so the result depends on the order
                        // of the list. For HYBRID or ATHENA with devices it is 1 only when
                        // ContainsQSInterfaceForLegacyPanel is true.
                        int qp = 1;
                        if (GulliverConfiguration.Instance.ProductType == ProductType.HYBRID)
                        {
                            if (!GetEnclosureDevices().Any())
                                qp = !modelInfoToCountMap.Any(x =>
                                        x.Key.EnclosureDeviceInfo.EnclosureDeviceType ==
                                        EnclosureDeviceType.DOMESTIC_ATHENA_BREAKER_INTERFACE)
                                    ? 1
                                    : 0;
                            else
                                qp = ContainsQSInterfaceForLegacyPanel ? 1 : 0;
                        }
                        else if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum)
                        {
                            if (GetEnclosureDevices().Any())
                                qp = ContainsQSInterfaceForLegacyPanel ? 1 : 0;
                        }
                        modelInfoToCountMap.Add(containedModel.Value,qp);
                        break;
                }
            });
            //For each of the contained model info which we have from the above loop, we would add the respective devices to the panel
            foreach (var modelInfoToCount in modelInfoToCountMap)
            {
                List<EnclosureDevice> existingDevices = new List<EnclosureDevice>();
                // Devices are matched by secondary type when the model has one, otherwise by
                // primary type, so models that share a primary type but differ in secondary type
                // are counted apart.
                if (modelInfoToCount.Key.EnclosureDeviceInfo.EnclosureDeviceSecondaryType ==
                    EnclosureDeviceSecondaryType.NONE)
                    existingDevices = GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == modelInfoToCount.Key.EnclosureDeviceInfo.EnclosureDeviceType).ToList();
                else
                    existingDevices = GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == modelInfoToCount.Key.EnclosureDeviceInfo.EnclosureDeviceSecondaryType).ToList();
                // A count of zero deletes every matching device and advances no position.
                if (modelInfoToCount.Value == 0)
                {
                    existingDevices.ForEach(device =>
                    {
                        device.Delete();
                    });
                }
                else
                {
                    int i = 0;
                    // Keeps up to the wanted number of existing devices and renumbers them from
                    // the shared counter; afterwards i holds the number kept.
                    for (; i < modelInfoToCount.Value; i++)
                    {
                        if (existingDevices.Count == i)
                        {
                            break;
                        }
                        existingDevices[i].Position = ++pos;
                    }
                    // Devices beyond the wanted count are deleted in list order; e.g. wanting 2
                    // with 4 existing deletes the third and fourth.
                    existingDevices.Where((device, index) => index + 1 > modelInfoToCount.Value).ToList().ForEach(device => device.Delete());

                    // Missing devices are created after the kept ones; e.g. wanting 3 with 1
                    // existing keeps that one at pos+1 and adds two more at pos+2 and pos+3.
                    if (i < modelInfoToCount.Value)
                    {
                        do
                        {
                            AddNewEnclosureDevice(modelInfoToCount.Key, ++pos);
                            i++;
                        } while (i < modelInfoToCount.Value);
                    }
                }
            }

            // Deletes any device whose secondary type matches no mapped model, clearing modules
            // the new solution does not list.
            GetEnclosureDevices().Where(device => !modelInfoToCountMap.Any(modelInfoMap => modelInfoMap.Key.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType)).ToList().ForEach(device => device.Delete());
            // Runs after the module set is final, because the RPM link targets depend on which
            // modules remain.
            LinkAssignContainedModelsForAPanel();
        }

        /// <summary>
        /// Chooses the target for RPM link nodes from whether any QS interface device is present,
        /// and passes the RPMs, listed in collection order, to whichever assignment runs.
        /// </summary>
        private void LinkAssignContainedModelsForAPanel()
        {
            //if panel has RPM module, then assign each of the RPM link node to each RPM module, 
            //otherwise we should assign each of the RPM link node to Quaker/Parrot module or Non-QS interface module.
            List<EnclosureDevice> RPMs = GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Rpm).ToList();
            if (GetEnclosureDevices().Any(d => d.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QS_INTERFACE))
            {
                AssignRpmOnLegacyPanelInterface(RPMs);
            }
            else
            {
                AssignRpmOnCircuitSelector(RPMs);
            }
        }
		#endregion
	}
}
