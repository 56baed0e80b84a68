/*
 * Builds and maintains a checkable tree of areas, enclosures, processors, link nodes and
 * device-class groups, and reports which upgradable devices were selected or deselected. Opening
 * the firmware-upgrade view resets every node to expanded and unselected. Opening the
 * link-and-device wizard page rebuilds, per link node, the groups of devices that have an update
 * available, and preselects every visible node. Each toggle command pushes the clicked node's
 * current value down to its visible descendants, recomputes each ancestor from its siblings, then
 * publishes the devices touched since the last publish. Visibility is recomputed bottom-up on
 * every query, from the devices' firmware status and the processors' selection in a separate
 * context.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
	using System;
	using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

	/// <summary>   Pegasus Firmware Update Link Selection treeview viewmodel. </summary>
	public class PegasusFirmwareUpgradeLinkSelectionTreeViewModel : TreeViewModel
	{
		#region Fields

		/// <summary>
		/// Devices whose IsSelected was written since the last publish.
		/// InitializeProperties(LinkNodeModelView) and
		/// SelectDeselectDescendants(DeviceClassTypeInfo) add to it, and
		/// RaiseDeviceTypeSelectionChangedEvent empties it. Nothing removes repeats, so a device
		/// touched twice is listed twice.
		/// </summary>
		private readonly List<IPegasusFirmwareUpgradableObject> modifiedDevices = new List<IPegasusFirmwareUpgradableObject>();

		/// <summary>
		/// For each link node, its device-class groups of devices with an update available. It is
		/// the only source of those groups as tree children, and it is used to find which link a
		/// group belongs to. It is rebuilt whenever the select-links page opens.
		/// </summary>
		private readonly Dictionary<LinkNodeModelView, List<DeviceClassTypeInfo>> ownerLinkNodeToDeviceClassTypesInfosCollection = new Dictionary<LinkNodeModelView, List<DeviceClassTypeInfo>>();

		#endregion

		#region Properties

		/// <summary>
		/// Exposes the object overload of IsVisibleInTreeView, so a binding can filter any node
		/// type with the same rules this class uses.
		/// </summary>
		public Predicate<object> IsVisibleInTreeViewPredicate
		{
			get { return IsVisibleInTreeView; }
		}

		public Dictionary<LinkNodeModelView, List<DeviceClassTypeInfo>> OwnerLinkNodeToDeviceClassTypesInfosCollection
		{
			get { return ownerLinkNodeToDeviceClassTypesInfosCollection; }
		}

		/// <summary>
		/// Read freshly on every get, so raising a change notification for it makes bindings fetch
		/// the current root area's children again.
		/// </summary>
		public override ICollection SourceCollection
		{
			get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection; }
		}

		public ICommand ToggleAreaSelectionCommand { get; private set; }

		public ICommand ToggleEnclosureSelectionCommand { get; private set; }

		public ICommand ToggleProcessorSelectionCommand { get; private set; }

        public ICommand ToggleLinkNodeSelectionCommand { get; private set; }

        public ICommand ToggleDeviceClassSelectionCommand { get; private set; }

        #endregion

        #region Command	Configurations

        protected override void ConfigureCommands()
		{
            base.ConfigureCommands();

            // Each command is typed to one node kind and dispatches to the matching
            // ToggleSelection overload.
            ToggleAreaSelectionCommand = new DelegateCommand<AreaModelView>(ToggleSelection);
			ToggleEnclosureSelectionCommand = new DelegateCommand<EnclosureModelView>(ToggleSelection);
			ToggleProcessorSelectionCommand = new DelegateCommand<ProcessorModelView>(ToggleSelection);
			ToggleLinkNodeSelectionCommand = new DelegateCommand<LinkNodeModelView>(ToggleSelection);
            ToggleDeviceClassSelectionCommand = new DelegateCommand<DeviceClassTypeInfo>(ToggleSelection);
		}

		#endregion

		#region Event Subscription

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// Two triggers: the view opening resets the tree, and the wizard page opening rebuilds
			// the groups and the preselection.
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDevicesFirmwareUpgradeViewLoaded,
				QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView);
			// The filter passes only a WizardPageSelected event in the FirmwareUpgrade context
			// whose data is a PageInfo for the select-links-and-devices view. Other wizard pages
			// are ignored.
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusFirmwareUpgradeSelectLinksAndDevicesViewLoaded,
                QuantumResiUICommunicationType.WizardPageSelected, 
                args =>
                  args.UIContext == QuantumResiUIContext.FirmwareUpgrade
                  && args.Data is Wizard.PageInfo
                  && ((Wizard.PageInfo)args.Data).ViewName.Equals("PegasusFirmwareUpgradeSelectLinksAndDevicesView")); 
		}

		#endregion

		#region EventHandlers

		/// <summary>
		/// Resets every node first, then notifies SourceCollection so bindings read the top-level
		/// areas again.
		/// </summary>
		private void OnPegasusDevicesFirmwareUpgradeViewLoaded(UIEventArgs args)
		{
			ClearSelection();
			OnPropertyChanged("SourceCollection");
		}

		private void ClearSelection()
		{
			foreach (AreaModelView rootAreaModelView in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection)
			{
				ClearSelection(rootAreaModelView);
			}
		}

		/// <summary>
		/// Walks the whole subtree, expanding and deselecting each node. Processors are limited to
		/// those whose enclosure device type is a clear-connect gateway, and links to
		/// PegasusLinkNodeModelView, so other processors and links keep their current state.
		/// Device-class groups and the dictionary are left untouched here.
		/// </summary>
		private void ClearSelection(AreaModelView areaModelView)
		{
			areaModelView.IsExpanded[UIContext] = true;
            areaModelView.IsSelected[UIContext] = false;

            foreach (AreaModelView areaModelViewInAreaModelView in areaModelView.InstanceAndNonTemplatedAreaCollection)
			{
				ClearSelection(areaModelViewInAreaModelView);
			}

			foreach (EnclosureModelView enclosureModelViewInAreaModelView in areaModelView.EnclosureModelViewCollection)
			{
                enclosureModelViewInAreaModelView.IsExpanded[UIContext] = true;
                enclosureModelViewInAreaModelView.IsSelected[UIContext] = false;

                IEnumerable<ProcessorModelView> processorModelViewInEnclosureModelView = enclosureModelViewInAreaModelView.ProcessorModelViewCollection.Where(proc => proc.EnclosureDeviceType.IsClearConnectGateway());
				foreach (var processorModelView in processorModelViewInEnclosureModelView)
				{
                    processorModelView.IsExpanded[UIContext] = true;
                    processorModelView.IsSelected[UIContext] = false;

                    IEnumerable<PegasusLinkNodeModelView> pegasusLinkNodeModelViewInProcessorModelView = processorModelView.SortedLinkNodeModelViewCollection.OfType<PegasusLinkNodeModelView>();

					foreach (var pegasusLinkNodeModelView in pegasusLinkNodeModelViewInProcessorModelView)
					{
                        pegasusLinkNodeModelView.IsExpanded[UIContext] = true;
                        pegasusLinkNodeModelView.IsSelected[UIContext] = false;

						// A device is reached through its assigned-link node's
						// ActivatableParentModelView. OfType drops any parent that is not
						// upgradable.
						IEnumerable<IPegasusFirmwareUpgradableObject> deviceNodesOnAssignedLinkFiltered = (pegasusLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Select(p => p.ActivatableParentModelView))
                                                                                                        .OfType<IPegasusFirmwareUpgradableObject>();
						foreach (var pegasusFirmwareUpgradableObject in deviceNodesOnAssignedLinkFiltered)
						{
							pegasusFirmwareUpgradableObject.IsSelected[UIContext] = false;

						}
					}
				}
			}
		}

		/// <summary>
		/// The dictionary is cleared before the walk so groups from an earlier visit cannot outlive
		/// the page. The two notifications make bindings read the rebuilt groups and visibility,
		/// and the final publish announces every device the walk touched.
		/// </summary>
		private void OnPegasusFirmwareUpgradeSelectLinksAndDevicesViewLoaded(UIEventArgs args)
		{
            //clear each list
            OwnerLinkNodeToDeviceClassTypesInfosCollection.Clear();
            //populate each list
			foreach (AreaModelView rootAreaModelView in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection)
			{
				InitializeProperties(rootAreaModelView);
			}

            OnPropertyChanged("OwnerLinkNodeToDeviceClassTypesInfosCollection");
            OnPropertyChanged("IsVisibleInTreeViewPredicate");

            //raise device selection event
			RaiseDeviceTypeSelectionChangedEvent();
		}
        #endregion

		/// <summary>
		/// Visible nodes start expanded and selected, hidden ones collapsed and deselected. The
		/// walk recurses into all children, hidden or not, so a hidden subtree is reset too.
		/// </summary>
		private void InitializeProperties(AreaModelView areaModelView)
		{
			if (IsVisibleInTreeView(areaModelView))
			{
				areaModelView.IsExpanded[UIContext] = true;
                areaModelView.IsSelected[UIContext] = true;
            }
			else
			{
                areaModelView.IsExpanded[UIContext] = false;
                areaModelView.IsSelected[UIContext] = false;
            }
			foreach (AreaModelView childAreaModelView in areaModelView.InstanceAndNonTemplatedAreaCollection)
			{
				InitializeProperties(childAreaModelView);
			}
			foreach (EnclosureModelView enclosureModelView in areaModelView.EnclosureModelViewCollection)
			{
				InitializeProperties(enclosureModelView);
			}
		}

		/// <summary>
		/// Same rule as for areas, one level down, covering every processor of the enclosure.
		/// </summary>
		private void InitializeProperties(EnclosureModelView enclosureModelView)
		{
			if (IsVisibleInTreeView(enclosureModelView))
			{
				enclosureModelView.IsExpanded[UIContext] = true;
				enclosureModelView.IsSelected[UIContext] = true;
			}
			else
			{
				enclosureModelView.IsExpanded[UIContext] = false;
				enclosureModelView.IsSelected[UIContext] = false;
			}
			foreach (ProcessorModelView processorModelView in enclosureModelView.ProcessorModelViewCollection)
			{
				InitializeProperties(processorModelView);
			}
		}

		/// <summary>
		/// Visibility here also depends on the processor's selection in the processor-selection
		/// context, so a processor not chosen there starts collapsed and deselected even if it has
		/// updatable devices.
		/// </summary>
		private void InitializeProperties(ProcessorModelView processorModelView)
		{
			if (IsVisibleInTreeView(processorModelView))
			{
				processorModelView.IsExpanded[UIContext] = true;
				processorModelView.IsSelected[UIContext] = true;
			}
			else
			{
				processorModelView.IsExpanded[UIContext] = false;
				processorModelView.IsSelected[UIContext] = false;
			}
			// OfType keeps only LinkNodeModelView entries of the sorted collection.
			foreach (LinkNodeModelView linkNodeModelView in processorModelView.SortedLinkNodeModelViewCollection.OfType<LinkNodeModelView>())
			{
				InitializeProperties(linkNodeModelView);
			}
		}

		/// <summary>
		/// Sets the link's own state, then builds a fresh group list for it from its devices.
		/// </summary>
		private void InitializeProperties(LinkNodeModelView linkNodeModelView)
		{
			if (IsVisibleInTreeView(linkNodeModelView))
			{
				linkNodeModelView.IsExpanded[UIContext] = true;
				linkNodeModelView.IsSelected[UIContext] = true;
			}
			else
			{
				linkNodeModelView.IsExpanded[UIContext] = false;
				linkNodeModelView.IsSelected[UIContext] = false;
			}

			List<DeviceClassTypeInfo> deviceClassTypesInfosInLinkNodeModelView = new List<DeviceClassTypeInfo>();
			IEnumerable<IPegasusFirmwareUpgradableObject> deviceNodesOnAssignedLinkFiltered = (linkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Select(p => p.ActivatableParentModelView))
                                                                                                .OfType<IPegasusFirmwareUpgradableObject>();

			// Every upgradable device on the link is recorded, eligible or not, so the publish
			// reports devices that were deselected as well as selected.
			foreach (var device in deviceNodesOnAssignedLinkFiltered)
			{
				modifiedDevices.Add(device);
				if (device.DeviceFirmwareStatus == DeviceFirmwareStatusEnum.UpdateAvailable)
				{
					// Groups are matched by DeviceClassType. Example: devices of classes A, B and
					// A, all with UpdateAvailable, give two groups, A holding two devices and B
					// holding one. A device without UpdateAvailable is deselected and placed in no
					// group.
					DeviceClassTypeInfo deviceClassTypeInfo = deviceClassTypesInfosInLinkNodeModelView.FirstOrDefault(deviceClassInfo => deviceClassInfo.DeviceClass == device.DeviceClassType); // Checking whether the device type has already been added

                    if (deviceClassTypeInfo == null)
					{
						deviceClassTypeInfo = new DeviceClassTypeInfo(device.DeviceClassType, new List<IPegasusFirmwareUpgradableObject> { });
						deviceClassTypesInfosInLinkNodeModelView.Add(deviceClassTypeInfo);
						// New groups start checked, which matches their devices being selected on
						// the next line.
						deviceClassTypeInfo.IsChecked = true;
					}

                    deviceClassTypeInfo.Devices.Add(device);
					device.IsSelected[UIContext] = true;
				}
				else
				{ 
					device.IsSelected[UIContext] = false;
				}
			}

			// The indexer replaces any list already stored for this link, whereas Add would throw
			// on a repeated key. A link with no eligible devices still gets an empty list.
			ownerLinkNodeToDeviceClassTypesInfosCollection[linkNodeModelView] = deviceClassTypesInfosInLinkNodeModelView; //Update  dictionary values
        }

		#region HelperMethods

		#region ToggleSelection

		/// <summary>
		/// Descendants are updated before ancestors because each ancestor is recomputed from its
		/// children's values. The publish comes last so that it includes the devices written by the
		/// descendant pass.
		/// </summary>
		private void ToggleSelection(AreaModelView areaModelView)
		{
			SelectDeselectDescendants(areaModelView);
			SelectDeselectAncestor(areaModelView);

			RaiseDeviceTypeSelectionChangedEvent();
		}

		/// <summary>
		/// Same order as for areas: enclosure subtree, then the area chain above, then the publish.
		/// </summary>
		private void ToggleSelection(EnclosureModelView enclosureModelView)
		{
			SelectDeselectDescendants(enclosureModelView);
			SelectDeselectAncestor(enclosureModelView);

			RaiseDeviceTypeSelectionChangedEvent();
		}

		/// <summary>
		/// Same order, starting from a processor.
		/// </summary>
		private void ToggleSelection(ProcessorModelView processorModelView)
		{
			SelectDeselectDescendants(processorModelView);
			SelectDeselectAncestor(processorModelView);
			RaiseDeviceTypeSelectionChangedEvent();
		}

		/// <summary>
		/// Same order, starting from a link, whose descendants are its device-class groups.
		/// </summary>
		private void ToggleSelection(LinkNodeModelView linkNodeModelView)
		{
			SelectDeselectDescendants(linkNodeModelView);
			SelectDeselectAncestor(linkNodeModelView);
			RaiseDeviceTypeSelectionChangedEvent();
		}

		/// <summary>
		/// Same order, starting from a group, whose ancestor chain begins at its owning link.
		/// </summary>
		private void ToggleSelection(DeviceClassTypeInfo deviceClassTypeInfo)
		{
			SelectDeselectDescendants(deviceClassTypeInfo);
			SelectDeselectAncestor(deviceClassTypeInfo);
			RaiseDeviceTypeSelectionChangedEvent();
		}
		#endregion

		#region SelectDeselectDescendants

		/// <summary>
		/// Takes the area's current value as the new state, so the command must run after that
		/// value has been set. The value is copied to visible child areas and enclosures,
		/// recursively. Hidden children keep their state.
		/// </summary>
		private void SelectDeselectDescendants(AreaModelView areaModelView)
		{
            bool isAreaSelected = areaModelView.IsSelected[UIContext];

            foreach (AreaModelView childArea in areaModelView.InstanceAndNonTemplatedAreaCollection.Where(area => IsVisibleInTreeView(area)))
			{
				childArea.IsSelected[UIContext] = isAreaSelected;
				SelectDeselectDescendants(childArea);
			}
			foreach (EnclosureModelView enclosure in areaModelView.EnclosureModelViewCollection.Where(enc => IsVisibleInTreeView(enc)))
			{
				enclosure.IsSelected[UIContext] = isAreaSelected;
				SelectDeselectDescendants(enclosure);
			}
		}

		/// <summary>
		/// Copies the enclosure's value to its visible processors and recurses into each of them.
		/// </summary>
		private void SelectDeselectDescendants(EnclosureModelView enclosureModelView)
		{
			bool isEnclosureSelected = enclosureModelView.IsSelected[UIContext];

			foreach (ProcessorModelView processor in enclosureModelView.ProcessorModelViewCollection.Where(proc => IsVisibleInTreeView(proc)))
			{
				processor.IsSelected[UIContext] = isEnclosureSelected;
				SelectDeselectDescendants(processor);
			}
		}

		/// <summary>
		/// Copies the processor's value to its visible links and recurses into each of them.
		/// </summary>
		private void SelectDeselectDescendants(ProcessorModelView processorModelView)
		{
			bool isProcessorSelected = processorModelView.IsSelected[UIContext];

			foreach (LinkNodeModelView linkNode in processorModelView.SortedLinkNodeModelViewCollection.OfType<LinkNodeModelView>().Where(linkNode => IsVisibleInTreeView(linkNode)))
			{
				linkNode.IsSelected[UIContext] = isProcessorSelected;
				SelectDeselectDescendants(linkNode);
			}
		}

		private void SelectDeselectDescendants(LinkNodeModelView linkNodeModelView)
		{
			// Skips a link that has no value in this context or no entry in the dictionary, for
			// example when the select page has not yet been opened. Otherwise every group of the
			// link takes the link's value.
			if (linkNodeModelView.IsSelected.ContainsContext(UIContext) && ownerLinkNodeToDeviceClassTypesInfosCollection.ContainsKey(linkNodeModelView))
			{

                bool isLinkSelected = linkNodeModelView.IsSelected[UIContext];

                foreach (DeviceClassTypeInfo item in ownerLinkNodeToDeviceClassTypesInfosCollection[linkNodeModelView])
				{
					item.IsChecked = isLinkSelected;
					SelectDeselectDescendants(item);
				}
			}
		}

		/// <summary>
		/// Writes the group's IsChecked onto every device in it and records each device for the
		/// next publish.
		/// </summary>
		private void SelectDeselectDescendants(DeviceClassTypeInfo deviceClassTypeInfo)
		{
			deviceClassTypeInfo.Devices.ForEach(device =>
			{
				device.IsSelected[UIContext] = deviceClassTypeInfo.IsChecked;
				modifiedDevices.Add(device);
			});
		}
		#endregion

		#region SelectDeselectAncestor

		private void SelectDeselectAncestor(AreaModelView areaModelView)
		{
			AreaModelView areaModelViewParent = areaModelView.ParentAreaModelView;
			// Recursion stops at a parentless area or at the selected root area itself, so the
			// root is never recomputed.
			if (areaModelViewParent != null && areaModelViewParent != ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView)
			{
                //Select or Deselect if at least one area is selected or no area is selected 
                //Checks if any of the sibling areas in the instance and non-templated collection, or any enclosure of the parent area, are visible and selected and assigns the result to the parent area view model
				if (areaModelViewParent.InstanceAndNonTemplatedAreaCollection.Any(area => { return IsVisibleInTreeView(area) && area.IsSelected[UIContext];})
					|| areaModelViewParent.EnclosureModelViewCollection.Any(enclosure => { return IsVisibleInTreeView(enclosure) && enclosure.IsSelected[UIContext];}))
				{
					areaModelViewParent.IsSelected[UIContext] = true;
				}
				else
				{
				    areaModelViewParent.IsSelected[UIContext] = false;
				}

				SelectDeselectAncestor(areaModelViewParent);
			}
		}

		private void SelectDeselectAncestor(EnclosureModelView enclosureModelView)
		{
			// An enclosure whose parent is not an area ends the chain.
			AreaModelView areaModelViewParent = enclosureModelView.ParentModelView as AreaModelView;
			if (areaModelViewParent != null)
			{
                //Select or Deselect if at least one enclosure is selected or no enclosure is selected 
                //Checks if any of the sibling enclosures in the enclosures collection, or any child area of the parent area, are visible and selected and assigns the result to the parent area view model
                if (areaModelViewParent.EnclosureModelViewCollection.Any(enclosure => { return IsVisibleInTreeView(enclosure) && enclosure.IsSelected[UIContext];})
					|| areaModelViewParent.InstanceAndNonTemplatedAreaCollection.Any(area => { return IsVisibleInTreeView(area) && area.IsSelected[UIContext];}))
				{
                    areaModelViewParent.IsSelected[UIContext] = true;
                }
				else
				{
                    areaModelViewParent.IsSelected[UIContext] = false;
                }
				// Continues upward through the area chain, which stops at the root area.
				SelectDeselectAncestor(areaModelViewParent);
			}
		}

		private void SelectDeselectAncestor(ProcessorModelView processorModelView)
		{
			// A processor whose parent is not an enclosure ends the chain.
			EnclosureModelView enclosureModelViewParent = processorModelView.ParentModelView as EnclosureModelView;
			if (enclosureModelViewParent != null)
			{
                //Select or Deselect if at least one processor is selected or no processor is selected 
                //Checks if any of the sibling processors in the processors collection are visible and selected and assigns the result to the parent enclosure view model
                if (enclosureModelViewParent.ProcessorModelViewCollection.Any(enclosure => { return IsVisibleInTreeView(enclosure) && enclosure.IsSelected[UIContext]; }))
				{
                    enclosureModelViewParent.IsSelected[UIContext] = true;
                }
				else
				{
					enclosureModelViewParent.IsSelected[UIContext] = false;
                }
				// Continues upward from the enclosure through its areas.
				SelectDeselectAncestor(enclosureModelViewParent);
			}
		}

		private void SelectDeselectAncestor(LinkNodeModelView linkNodeModelView)
		{
			// A link whose parent is not a processor ends the chain.
			ProcessorModelView processorModelViewParent = linkNodeModelView.ParentModelView as ProcessorModelView;
			if (processorModelViewParent != null)
			{
                //Select or Deselect if at least one link node is selected or no link node is selected 
                //Checks if any of the sibling link nodes in the link nodes collection are visible and selected and assigns the result to the parent processor view model
                if (processorModelViewParent.SortedLinkNodeModelViewCollection.OfType<LinkNodeModelView>().Any(linkNode => { return IsVisibleInTreeView(linkNode) && linkNode.IsSelected[UIContext];}))
				{
                    processorModelViewParent.IsSelected[UIContext] = true;
                }
				else
				{
                    processorModelViewParent.IsSelected[UIContext] = false;
                }
				// Continues upward from the processor through the enclosure and areas.
				SelectDeselectAncestor(processorModelViewParent);
			}
		}

		private void SelectDeselectAncestor(DeviceClassTypeInfo deviceClassTypeInfo)
		{
            //Find the owner link node for a controlled device class type info and evaluates its visible device class children
			KeyValuePair<LinkNodeModelView, List<DeviceClassTypeInfo>> keyValuePair = ownerLinkNodeToDeviceClassTypesInfosCollection.FirstOrDefault(keyValuePair => keyValuePair.Value.Contains(deviceClassTypeInfo));

            //Select or Deselect link node checkbox associated with a dictionary key base on the contents of the dictionary element's value
            if (keyValuePair.Value.Any(deviceInfo => deviceInfo.IsChecked))
			{
                keyValuePair.Key.IsSelected[UIContext] = true;
            }
			else
			{
                keyValuePair.Key.IsSelected[UIContext] = false;
            }

            // Continues the chain from the link through the processor, enclosure and areas.
            SelectDeselectAncestor(keyValuePair.Key);
		}
        #endregion

        #region RaiseEvents

        /// <summary>
        /// Publishes the recorded devices under this tree's UIContext with the selection-changed
        /// type. Clearing the list afterwards makes the next publish cover only later changes.
        /// </summary>
        private void RaiseDeviceTypeSelectionChangedEvent()
		{
			UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.PegasusDeviceFirmwareUpgradeSelectionChanged, modifiedDevices);
			EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
			modifiedDevices.Clear();
		}
		#endregion
        #endregion

        #region BooleanReturningHelperMethodsForPredicates

        /// <summary>
        /// Dispatches on ObjectType to the typed overloads. A PegasusLinkNodeModelView object type
        /// is handled as a LinkNodeModelView. A DeviceClassTypeInfo is always visible, and any
        /// other object, including null, is hidden.
        /// </summary>
        private bool IsVisibleInTreeView(object parameter)
		{
			bool isVisibleInTreeView = false;
			DomainObjectModelViewBase domainObjectModelView = parameter as DomainObjectModelViewBase;
			if (domainObjectModelView != null)
			{
				switch (domainObjectModelView.ObjectType)
				{
					case ObjectType.Area:
                        isVisibleInTreeView = IsVisibleInTreeView((AreaModelView)domainObjectModelView);
                        break;
					case ObjectType.EnclosureDevice:
                        isVisibleInTreeView = IsVisibleInTreeView((EnclosureModelView)domainObjectModelView);
                        break;
					case ObjectType.Processor:
                        isVisibleInTreeView = IsVisibleInTreeView((ProcessorModelView)domainObjectModelView);
                        break;
					case ObjectType.PegasusLinkNodeModelView:
                        isVisibleInTreeView = IsVisibleInTreeView((LinkNodeModelView)domainObjectModelView);
                        break;
					default:
                        break;
				}
			}
			else
			{
				DeviceClassTypeInfo deviceClassTypeInfo = parameter as DeviceClassTypeInfo;
				if (deviceClassTypeInfo != null)
				{
                    isVisibleInTreeView = true;
                }
			}
			return isVisibleInTreeView;
		}

		/// <summary>
		/// An area is visible when any of its enclosures or nested areas is visible. This is
		/// recomputed recursively on every call, so an area with neither is hidden.
		/// </summary>
		private bool IsVisibleInTreeView(AreaModelView areaModelView)
		{
			bool isVisible = areaModelView.EnclosureModelViewCollection.Any(enc => { return IsVisibleInTreeView(enc); }) || areaModelView.InstanceAndNonTemplatedAreaCollection.Any(area => { return IsVisibleInTreeView(area); });
            return isVisible;
		}

		/// <summary>
		/// An enclosure is visible only through a visible processor.
		/// </summary>
		private bool IsVisibleInTreeView(EnclosureModelView enclosureModelView)
		{
			bool isVisible = enclosureModelView.ProcessorModelViewCollection.Any(proc => { return IsVisibleInTreeView(proc); }); ;
            return isVisible;
		}

		/// <summary>
		/// A processor is visible only if it is selected in the processor-selection context and has
		/// at least one visible link. Both conditions come from outside this tree's own context.
		/// </summary>
		private bool IsVisibleInTreeView(ProcessorModelView processorModelView)
		{
			bool isVisible = IsProcessorSelected(processorModelView) && processorModelView.SortedLinkNodeModelViewCollection.OfType<LinkNodeModelView>().Any(linkNode => { return IsVisibleInTreeView(linkNode); });
			return isVisible;
		}

		/// <summary>
		/// A link is visible when at least one upgradable device on it reports UpdateAvailable.
		/// Example: with statuses UpdateAvailable and any other value, the link is shown; if no
		/// device reports UpdateAvailable, it is hidden.
		/// </summary>
		private bool IsVisibleInTreeView(LinkNodeModelView linkNodeModelView)
		{
			IEnumerable<IPegasusFirmwareUpgradableObject> deviceNodesOnAssignedLinkFiltered = (linkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Select(assignedLinkNode => assignedLinkNode.ActivatableParentModelView )).OfType<IPegasusFirmwareUpgradableObject>();
			bool isVisible = deviceNodesOnAssignedLinkFiltered.Any(device => device.DeviceFirmwareStatus == DeviceFirmwareStatusEnum.UpdateAvailable);
			return isVisible;
		}

		/// <summary>
		/// Checks that the context is present before reading it. A processor with no value in that
		/// context counts as unselected.
		/// </summary>
		private bool IsProcessorSelected(ProcessorModelView processorModelView)
		{
			return processorModelView.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection) && processorModelView.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection];
		}
		#endregion
	}
}
