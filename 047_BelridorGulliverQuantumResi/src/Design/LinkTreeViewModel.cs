/*
 * Drives the link assignment tree: it picks the area collection the tree binds to by product type
 * and keeps two selections. The base SelectedNode serves processor-based products, and
 * SelectedStandaloneNode serves products for which IsStandaloneProductOrHW holds. Selection
 * changes are republished as ObjectSelectedEvent with the selected link, so other views can load
 * that link's devices. Previous and next commands walk area, enclosure, processor and link-node
 * order, then continue into the standalone QS links. Cut records a source link in
 * linkToMoveAssignmentsFrom, Paste moves its devices to the selected link, and Clear unassigns
 * devices after confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Provides properties and methods to manage linkAssignment views
    /// </summary>
    public class LinkTreeViewModel : TreeViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of Link TreeView Model with the specified view
        /// </summary>       
        public LinkTreeViewModel() : base()
        {

        }

        #endregion

        #region Commands
        /// <summary>
        /// Gets or sets the command to select link node above selected link node.
        /// </summary>
        public ICommand SelectPreviousLinkNodeCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to select link node below selected link node.
        /// </summary>
        public ICommand SelectNextLinkNodeCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to display LinkTypes
        /// </summary>
        public ICommand DisplayLinkTypesCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to change LinkType of Link.
        /// </summary>
        public ICommand ChangeLinkTypeCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to edit processor name.
        /// </summary>
        public ICommand EditProcessorNameCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to save the edited processor name.
        /// </summary>
        public ICommand SaveProcessorNameCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to update the link.
        /// </summary>
        public ICommand UpdateLinkCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to clear assignment.
        /// </summary>
        public ICommand ClearAssignmentCommand { get; private set; }
        #endregion

        /// <summary>
        /// Gets collection from which to create a view
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                // MyRoomStandard products bind the tree only to normal areas; every other product
                // type also gets templated areas. Both are read through RootAreaParent on every
                // get, so the result follows whichever root area parent the application currently
                // has selected.
                return GulliverConfiguration.Instance.ProductType == ProductType.MyRoomStandard ? RootAreaParent.RootAreaModelView.NormalAreaCollection : RootAreaParent.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection;
            }

        }

        /// <summary>
        /// Gets collection of DomainModel
        /// </summary>
        public ICollection QuantumDomainCollectionForStandaloneLinks
        {
            get
            {
                // Return the project modelview domain collection if project has standalone links
                if (ProjectHasStandAloneLinks)
                {
                    return ProjectModelView.DomainModelViewCollection;
                }
                else
                {
                    // Null rather than an empty collection when the project has no standalone
                    // links, so a binding using this as its items source has nothing to show.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets whether the project has other links or not.
        /// </summary>
        public bool ProjectHasStandAloneLinks
        {
            get
            {
                // Read live from the project's domain model view on each access and never cached
                // here, so GetFirstStandaloneQSLink and SelectedItemChanged always see the current
                // state.
                return ProjectModelView.GetInstance.DomainModelView.ProjectHasStandAloneLinks;
            }
        }

        /// <summary>
        /// Gets RootArea.
        /// </summary>
        private static IRootAreaParentModelView RootAreaParent
        {
            get
            {
                // Static and re-read from the application view model on each access, so every
                // member going through it follows the currently selected root area parent rather
                // than the one present when this instance was built.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
            }
        }

        /// <summary>
        /// Gets selected node's LinkType.
        /// </summary>
        public LinkType SelectedLinkType
        {

            get
            {
                // Only the base SelectedNode is examined, not SelectedStandaloneNode. Any other
                // node type, including null, yields default(LinkType), the enum's zero value.
                return SelectedNode is LinkNodeModelView ? (SelectedNode as LinkNodeModelView).LinkAssignedTo.LinkType : default(LinkType);
            }
        }

        /// <summary>
        /// Gets list of LinkType.
        /// </summary>
        public List<LinkType> LinkTypeList
        {
            get
            {
                // A new list is built by LoadLinkTypes on every get. SelectedNodeChanged and
                // ChangeLinkMode raise this property's change notification so the link-type
                // chooser re-reads it.
                return LoadLinkTypes();
            }
        }

        /// <summary>
        /// Gets RootArea AreaModelView.
        /// </summary>
        public static AreaModelView RootAreaModelView
        {
            get
            {
                return RootAreaParent.RootAreaModelView;
            }
        }

        /// <summary>
        /// Gets a value representing whether the system is standalone or not.
        /// </summary>
        public bool IsStandaloneProduct
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS;
            }
        }

        /// <summary>
        /// Gets a value representing whether the system is standalone or not.
        /// </summary>
        public bool IsStandaloneProductOrHW
        {
            get
            {
                // True for the Standalone product and for any product where IsQuantumResiProduct
                // holds. This flag decides throughout the class whether a clicked item is stored
                // in SelectedStandaloneNode or in the base SelectedNode.
                return this.IsStandaloneProduct || GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct();
            }
        }

        /// <summary>
        /// Gets a value representing whether the system is MyRoom or not.
        /// </summary>
        public static bool IsStandaloneQuantumOrMyRoomProduct
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();
            }
        }

        /// <summary>
        /// Gets a value representing if the Ethernet Link is to be shown or not.
        /// </summary>
        public bool ShowEthernetLink
        {
            get
            {
                // The Ethernet node is shown when the root area has at least one descendant
                // Ethernet device, and always for products outside the Quantum/Standalone/MyRoom
                // group. Example: a MyRoom project with zero Ethernet devices hides it, so
                // GetLinkNodeModelViewListFromProcessorModelView returns the sorted link nodes
                // without Ethernet entries.
                return RootAreaModelView.DescendantEthernetDevices > 0 || (!IsStandaloneQuantumOrMyRoomProduct);
            }
        }

        /// <summary>
        /// Gets the CompositeCollection containing standalone linkNode Collection and dimmer list.
        /// </summary>
        public CompositeCollection StandaloneLinksCollection
        {
            get
            {
                return standaloneLinks;
            }

            private set
            {
                this.standaloneLinks = value;
                // There is no equality check, so every assignment notifies. The link count text
                // and the Cut command's availability both depend on the containers, so they are
                // refreshed whenever UpdateStandAloneLinkList swaps in a new collection.
                RaisePropertyChangedEvent("StandaloneLinksCollection");
                RaisePropertyChangedEvent(nameof(this.ProjectLinkText));
                this.RaiseCanExecuteChangedForCutCommand();
            }
        }

        /// <summary>
        /// Gets Link assigned to the perticular Slelected Link Node.
        /// </summary>
        public LinkModelView LinkAssignedToSelectedLinkNode
        {
            get
            {
                // Resolved on each read through GetLinkAssignedToLinkNode. For Quantum or MyRoom
                // products that have a base SelectedNode, that node takes precedence over
                // SelectedStandaloneNode.
                return GetLinkAssignedToLinkNode(SelectedStandaloneNode);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedLinkNode.
        /// </summary>
        public DomainObjectModelViewBase SelectedStandaloneNode
        {
            get
            {
                return selectedStandaloneNode;
            }

            set
            {
                // Records whether this call took the shared wait indicator. Only the call that set
                // the flag releases it at the end; a call made while the flag is already held
                // leaves it alone.
                bool isNewCursorSet = false;
                if (value != selectedStandaloneNode)
                {
                    // The assignment popup belongs to the previous selection, so it is closed
                    // before the selection moves.
                    ClosePopupView("AssignmentView");

                    // Set cursor to wait to prevent user from clicking in other nodes while the changes are happening.
                    if (!DelegateCommand<object>.IsWaitIndicatorAlreadyInUse)
                    {
                        UtilityFunctions.SetWaitCursor();
                        DelegateCommand<object>.IsWaitIndicatorAlreadyInUse = true;
                        isNewCursorSet = true;
                    }

                    // A node left in edit mode, for example during a rename or a link-type choice,
                    // is returned to view mode so it does not stay editable after losing the
                    // selection.
                    if (selectedStandaloneNode != null && selectedStandaloneNode.Mode == ModelViewModes.Edit)
                    {
                        selectedStandaloneNode.Mode = ModelViewModes.View;
                    }

                    // Remove PropertyChanged event for old LinkNodeModelView
                    if (selectedStandaloneNode is LinkNodeModelView)
                    {
                        // The listener is removed from the old link node before the field is
                        // overwritten. Otherwise a later link-type change on a node that is no
                        // longer selected would still republish its link.
                        RemovePropertyChangeListener(selectedStandaloneNode, SelectedStandaloneNode_PropertyChanged);
                    }

                    selectedStandaloneNode = value;

                    if (value != null)
                    {
                        // Selection is marked only for this tree's UIContext, so the node's
                        // selection state in other contexts is untouched.
                        selectedStandaloneNode.IsSelected[base.UIContext] = true;

                        // Add PropertyChanged event for new LinkNodeModelView
                        if (selectedStandaloneNode is LinkNodeModelView)
                        {
                            AddPropertyChangeListener(selectedStandaloneNode, SelectedStandaloneNode_PropertyChanged);
                        }

                        // The link, not the link node, is published. ObjectSelectedEvent
                        // subscribers therefore receive a LinkModelView, or null when the node
                        // resolves to no link.
                        LinkModelView linkModelView = LinkAssignedToSelectedLinkNode;
                        UIEventArgs uiEventArguments = new UIEventArgs(base.UIContext, linkModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent,UIEventArgs>(uiEventArguments);

                        // Emergency links also drive the filter event, so their first device's
                        // switch-leg controller becomes the current filter.
                        if (LinkAssignedToSelectedLinkNode !=null && LinkAssignedToSelectedLinkNode.LinkType == LinkType.Emergency)
                        {
                            FireFilterChangeEvent(LinkAssignedToSelectedLinkNode);
                        }

                    }

                    // This also runs when value is null, because RearrangeDevicesOnSelectedLink
                    // returns immediately for null.
                    RearrangeDevicesOnSelectedLink(selectedStandaloneNode);

                    // The node and warehouse area are raised through the dispatcher at DataBind
                    // priority and the link at Render priority. ProcessorSummaryModel and
                    // IsPowerAssignedOnCCALink are raised synchronously.
                    RaisePropertyChangedEventAsync(nameof(this.SelectedStandaloneNode), DispatcherPriority.DataBind);
                    RaisePropertyChangedEventAsync(nameof(this.WarehouseAreaToBeRemoved), DispatcherPriority.DataBind);
                    RaisePropertyChangedEventAsync(nameof(this.LinkAssignedToSelectedLinkNode), DispatcherPriority.Render);
                    RaisePropertyChangedEvent(nameof(this.ProcessorSummaryModel));
                    RaisePropertyChangedEvent(nameof(this.IsPowerAssignedOnCCALink));

                    // Clear, Cut, Paste and Edit availability all read SelectedStandaloneNode, so
                    // each command is re-queried after it changes.
                    RaiseCanExecuteChangedForClearCommand();
                    RaiseCanExecuteChangedForCutCommand();
                    RaiseCanExecuteChangedForPasteCommand();
                    RaiseCanExecuteChangedForEditCommand();
                }

                // This runs on every set, even when the value did not change and none of the steps
                // above ran.
                if(this.ChangeEditOptionsCommand != null) 
                {
                    ChangeEditOptionsCommand.Execute(null);
                }

                // The shared flag is released only by the call that set it.
                if (isNewCursorSet)
                {
                    DelegateCommand<object>.IsWaitIndicatorAlreadyInUse = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a LocationCity Info object.
        /// </summary>
        public LocationCityInfo LocationCityInfo
        {
            get { return Project.Fetch().LocationCityInfo; }
        }

        /// <summary>
        /// Gets a string containing information about total power required by devices for a selected link.
        /// </summary>
        public string TotalPowerRequiredByDevicesOnLinkText
        {
            get
            {
                string powerString = string.Empty;                
                if (this.SelectedNode is LinkNodeModelView)
                {
                    // The power label stays empty unless the base selection is a link node. The
                    // formatted text carries that node's link's TotalPowerRequiredByDevicesOnLink
                    // value; the standalone selection is not considered.
                    powerString = languageManager.GetString(I18NStringKey.LinkAssignmentPowerUsageFormat, (this.SelectedNode as LinkNodeModelView).LinkAssignedTo.TotalPowerRequiredByDevicesOnLink);
                }
                return powerString;

            }
        }

        /// <summary>
        /// Gets a value representing whether power is assigned to shades on power supply or not.
        /// </summary>
        public bool IsAllShadeAssignedToPowerSupply
        {
            get
            {
                // Recomputed on every read; OnDesignActionSelected raises its change notification.
                return this.VerifyAllShadeAssignedToPowerSupply();
            }
        }

        /// <summary>
        /// Gets total standalone QS links (Radio Links) count.
        /// </summary>
        public int StandaloneQSLinksCount
        {
            get
            {
                // Relies on UpdateStandAloneLinkList having run. Container 0 is always the list of
                // QuantumStandalone links that it builds, and the field is null before the first
                // rebuild.
                return ((this.StandaloneLinksCollection[0] as CollectionContainer).Collection as List<LinkModelView>).Count;
            }
        }

        /// <summary>
        /// Gets the project link count string.
        /// </summary>
        public string ProjectLinkText
        {
            get
            {
                // The localized format in projectLinksFormat is read once per instance, and
                // TotalLinkCount fills its placeholder.
                return string.Format(projectLinksFormat, TotalLinkCount);
            }
        }

        /// <summary>
        /// Gets total links count.
        /// </summary>
        public int TotalLinkCount
        {
            get
            {
                int totalCount = 0;
                // Counts every item in every container, so standalone QS links, processor link
                // nodes and AreaPrime links are summed. Example: 2 standalone QS links, 5 link
                // nodes and 1 AreaPrime link give 8. OfType skips anything that is not a
                // DomainObjectModelViewBase.
                foreach (CollectionContainer container in this.StandaloneLinksCollection)
                {
                    totalCount += container.Collection.OfType<DomainObjectModelViewBase>().Count();
                }
                return totalCount;
            }
        }

        /// <summary>
        /// Gets total MyRoom Primary and Prime links count.
        /// </summary>
        public int MyRoomPrimeLinksCount
        {
            get
            {
                // UpdateStandAloneLinkList adds the link-node container only when processors
                // exist, so there are three containers with processors and two without. Either way
                // the AreaPrime list is last. Example: with no processors the layout is [QS links,
                // AreaPrime links] and index 1 is read.
                int totalCount = this.StandaloneLinksCollection.Count == 3 ? 
                                                    ((this.StandaloneLinksCollection[2] as CollectionContainer).Collection as List<LinkModelView>).Count :
                                                    ((this.StandaloneLinksCollection[1] as CollectionContainer).Collection as List<LinkModelView>).Count;                
                return totalCount;
            }
        }

        /// <summary>
        /// Gets or sets if we should display Link details view(link type , device list etc) when there is no shade in the room
        /// Realted to DE47015: Total load on panel calculated incorrectly if number of shade is zero (MR).
        /// </summary>
        public bool ShowDetail
        {
            get
            {
                return this.showDetail;
            }

            set
            {
                // Notifies only on an actual change.
                if (this.showDetail != value)
                {
                    this.showDetail = value;
                    RaisePropertyChangedEvent(nameof(this.ShowDetail));
                }
            }
        }

        /// <summary>
        /// Gets a value representing whether power is assigned to CCA link or not.
        /// </summary>
        public bool IsPowerAssignedOnCCALink
        {
            get
            {
                // Reads the standalone selection. Only an IGResidentialLighting link node
                // qualifies, and the answer is whether the processor owning that link also has a
                // SystemStationClassRateLimited link node. A link, any other node or null gives
                // false.
                LinkNodeModelView selectedLinkNodeModelView = this.SelectedStandaloneNode as LinkNodeModelView;
                if (selectedLinkNodeModelView != null && selectedLinkNodeModelView.LinkType == LinkType.IGResidentialLighting)
                {
                    return ((selectedLinkNodeModelView.LinkAssignedTo.OwnerLinkNode.ParentModelView as ProcessorModelView).LinkNodeModelViewCollection.Any(ln => ln.LinkType == LinkType.SystemStationClassRateLimited));
                }

                return false;
            }
        }

        /// <summary>
        /// This is Node model which should show info in processor detail, it can be link node or link model, 
        /// which intial computation is done in getter.
        /// </summary>
        public DomainObjectModelViewBase ProcessorSummaryModel
        {
            get
            {
                // Chooses the selection the processor detail panel follows, matching the rule
                // SelectedItemChanged uses to store a clicked item. The SelectedStandaloneNode
                // setter and SelectedNodeChanged both raise this property.
                return IsStandaloneProductOrHW ? this.SelectedStandaloneNode : this.SelectedNode;
            }
        }

        /// <summary>
        /// Gets warehouse area used by LAS.
        /// </summary>
        public Area WarehouseAreaToBeRemoved
        {
            get
            {
                // Returns the selected link's associated area only when that area is flagged as a
                // warehouse area; otherwise the result is null.
                LinkModelView selectedLink = SelectedStandaloneNode as LinkModelView;
                return selectedLink != null && selectedLink.AssociatedArea.IsWarehouseArea ? selectedLink.AssociatedArea : null;
            }
        }

        /// <summary>
        /// Gets list of areas on which prime link can be assigned.
        /// </summary>
        public IEnumerable AreasAssignableOnMyRoomPrimeLink
        {
            get
            {
                // associatedArea stays null unless a standalone link is selected; in that case the
                // link's own area is excluded from the result.
                Area associatedArea = null;

                if (SelectedStandaloneNode is LinkModelView)
                {
                    associatedArea = ((LinkModelView)SelectedStandaloneNode).AssociatedArea;
                }

                // An area qualifies when it can take a prime link itself, or when it is a non-leaf
                // area with at least one child area from GetAllChildAreas(false) that can. A
                // parent is therefore listed because of its children. Only the first domain's root
                // area is searched.
                return Project.Fetch().GetDomains()[0].RootArea.GetAreas().Where(area => (!area.IsLeaf &&
                                                                                 area.GetAllChildAreas(false).Any(childArea => childArea.CanAssignToPrimeLink() && !childArea.Equals(associatedArea))) ||
                                                                                 (area.CanAssignToPrimeLink() && !area.Equals(associatedArea)));
            }
        }

        /// <summary>
        /// Gets a value determining if we can show add my-room prime link button or not.
        /// </summary>
        public bool ShowAddMyRoomPrimeLink
        {
            get 
            {
                // Hidden outright when AreaPrime is among the link types supported by the platform
                // types that are not available in the toolbox for the current location.
                if (ProductInfoHelper.GetNotAvailableToolboxPlatformTypesForLocation().GetSupportedLinkTypes().Any(linktType => linktType == LinkType.AreaPrime))
                {
                    return false;
                }

                LinkInfo info = ModelInfoController.GetController().GetLinkInfo(LinkType.AreaPrime);
                // Otherwise three things must all hold: the first domain's root area has at least
                // one area assignable to the AreaPrime link, that link info is accessible in the
                // user channel, and the product is Standalone. UpdateLink, InsertKeyPressed,
                // Delete and OnDesignActionSelected re-announce this value.
                return Project.Fetch().GetDomains()[0].RootArea.GetAvailableAssignableAreasOnLink(info).Any() && info.IsAccessibleInUserChannel && IsStandaloneProduct;
            }
        }

        /// <summary>
        /// Gets a value determining if we can show add standalone QS link button or not.
        /// </summary>
        public bool ShowAddStandAloneQSLink
        {
            get
            {
                LinkInfo info = ModelInfoController.GetController().GetLinkInfo(LinkType.QuantumStandalone);
                // Shown only for the Standalone product, and only when the QuantumStandalone link
                // info is accessible in the user channel.
                return info.IsAccessibleInUserChannel && IsStandaloneProduct;
            }
        }

        /// <summary>
        /// Gets the command to edit the color table of the devices on the selected link.
        /// </summary>
        public ICommand ViewLInkEditColorTableCommand { get; private set; }

        /// <summary>
        /// This method is called when this TreeViewModel is Initialized.
        /// </summary>
        public override void Initialize()
        {
            // Re initialize the viewModel
            base.Initialize();
            // After the base re-initialization, every link node under the root area loses its
            // LinkAssignment selection flag, so no highlight from an earlier session remains.
            DeselectLinkNodesInRootArea();
        }

        private void DeselectLinkNodesInRootArea()
        {

            if (RootAreaModelView != null)
            {
                // Collects link nodes from the direct leaf children plus the leaf lists of
                // non-leaf children, then walks their enclosures, processors and link nodes. Union
                // removes a leaf area that appears in both sets, so no node is visited twice.
                var linkNodesInRootArea = RootAreaModelView.TemplatedAndNonTemplatedAreaCollection.Where(p => p.IsLeaf).Union(
                    RootAreaModelView.TemplatedAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)).SelectMany(p => p.EnclosureModelViewCollection).SelectMany(p => p.ProcessorModelViewCollection).SelectMany(p => p.LinkNodeModelViewCollection).ToList();

                if (linkNodesInRootArea != null)
                {
                    linkNodesInRootArea.ForEach(linknode => linknode.IsSelected[QuantumResiUIContext.LinkAssignment] = false);
                }

            }
        }

        /// <summary>
        /// Configure all the Commands and Events
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first. The previous, next and clear commands have
            // CanExecute predicates and are re-queried explicitly when the selection or the
            // processor count changes; the remaining commands here are always enabled.
            base.ConfigureCommands();
            SelectPreviousLinkNodeCommand = new DelegateCommand<object>(SelectPreviousNode, CanExecuteSelectPrevious);
            SelectNextLinkNodeCommand = new DelegateCommand<object>(SelectNextNode, CanExecuteSelectNext);
            // The handler accepts any object but only acts when the parameter is a
            // LinkNodeModelView.
            DisplayLinkTypesCommand = new DelegateCommand<LinkNodeModelView>(ChangeModeOfSelectedLink);
            ChangeLinkTypeCommand = new DelegateCommand<object>(ChangeSelectedLink);
            UpdateLinkCommand = new DelegateCommand<DomainObjectModelViewBase>(UpdateLink);
            ClearAssignmentCommand = new DelegateCommand<DomainObjectModelViewBase>(ClearAssignmentsFromLink, CanExecuteClearAssignments);            
            this.EditProcessorNameCommand = new DelegateCommand<DomainObjectModelViewBase>(this.EditProcessorName);            
            this.SaveProcessorNameCommand = new DelegateCommand<DomainObjectModelViewBase>(this.SaveProcessorName);
            this.ViewLInkEditColorTableCommand = new DelegateCommand<DomainObjectModelViewBase>(this.ViewLInkEditColorTable);
        }

        /// <summary>
        /// Shows the DMX color table dialog for the parent of the first device on the selected link.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        private void ViewLInkEditColorTable(DomainObjectModelViewBase obj)
        {
            // The color table opens for the parent model view of the first device node on the
            // selected link. For the Standalone product, the standalone selection replaces
            // whatever the base selection produced. No dialog opens when no parent is found.
            DomainObjectModelViewBase linkAssignableObject = null;

            if (this.SelectedNode != null && (this.SelectedNode as LinkNodeModelView).DeviceNodesOnAssignedLink != null)
            {
                linkAssignableObject = (from it in (this.SelectedNode as LinkNodeModelView).DeviceNodesOnAssignedLink select it).FirstOrDefault().DeviceModelView.ParentModelView as DomainObjectModelViewBase;
            }

            if (this.IsStandaloneProduct)
            {
                linkAssignableObject = (from it in (this.SelectedStandaloneNode as LinkNodeModelView).DeviceNodesOnAssignedLink select it).FirstOrDefault().DeviceModelView.ParentModelView as DomainObjectModelViewBase;
            }

            if (linkAssignableObject != null)
            {
                // The parent is published in the DMXColorTable context after the dialog is
                // prepared and before it is shown modally.
                DialogHandle dialogHandle = this.PrepareDialog("DMXColorTableView");

                UIEventArgs args = new UIEventArgs(QuantumResiUIContext.DMXColorTable, linkAssignableObject);
                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

                base.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EditColorTable));
            }
        }

        /// <summary>
        /// Gets Edit options available for this TreeView
        /// </summary>
        /// <returns>Edit Option</returns>
        protected override EditOption GetEditOptions()
        {
            // This tree offers no generic edit options; renaming and link-type changes go through
            // their own commands.
            return EditOption.None;
        }

        /// <summary>
        /// Executes when selected node is changed.
        /// </summary>
        protected override void SelectedNodeChanged()
        {
            // Whether a next or previous link exists depends on the new node's position, so both
            // navigation commands are re-queried after the base handling.
            base.SelectedNodeChanged();
            ((DelegateCommand<object>)this.SelectNextLinkNodeCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.SelectPreviousLinkNodeCommand).RaiseCanExecuteChanged();
            RaisePropertyChangedEvent("TotalPowerRequiredByDevicesOnLinkText");  
                      
            // The root-area listener is attached lazily on the first selection change. It is
            // attached only once until OnProcessorSystemDeSelected removes it and resets the flag.
            if (!isRootAreaProcessorCountListenerAdded)
            {
                AddListenerForRootAreaProcessorCount();
                isRootAreaProcessorCountListenerAdded = true;
            }


            // The link types, the link, the summary model and the CCA flag all derive from
            // SelectedNode, so each is announced again. The link goes through the dispatcher at
            // Render priority.
            RaisePropertyChangedEvent(nameof(this.LinkTypeList));
            RaisePropertyChangedEventAsync(nameof(this.LinkAssignedToSelectedLinkNode), DispatcherPriority.Render);
            RaisePropertyChangedEvent(nameof(this.ProcessorSummaryModel));
            this.RaisePropertyChangedEvent(nameof(this.IsPowerAssignedOnCCALink));
            this.RaisePropertyChangedEvent("CanZoneAssignedOnLink");
        }

        /// <summary>
        /// Configure all the Events subscription
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Design action changes are handled only when they are raised in the Design UI
            // context.
            SubscribeToEvent<ActionSelectorChangedEvent<InfoObjects.ReferenceInfo.DesignAction>, UIEventArgs<InfoObjects.ReferenceInfo.DesignAction>>(OnDesignActionSelected,
                args =>
                    args.UIContext == UIContext.Design
                );

            //In case of a Custom Shade change
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnDeviceCollectionChanged, (UICommunicationType)QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
            // Device collection changes refresh Clear and Cut availability, view switches take
            // selected links out of edit mode, and auto-assignment onto standalone QS links
            // rebuilds the standalone list.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnProjectModeChange, (UICommunicationType)QuantumResiUICommunicationType.SwitchApplicationView);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnDevicesAutoAssignedOnStandaloneQSLink, (UICommunicationType)QuantumResiUICommunicationType.DevicesAutoAssignedOnStandaloneQSLink);
            
        }

        /// <summary>
        /// Executes when an object is selected in the treeview.
        /// </summary>
        /// <param name="eventArguments">Event Arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Only selections published for the LinkAssignmentTree context are mirrored here. An
            // EthernetModelView is checked before LinkModelView and LinkNodeModelView, and each
            // branch moves this tree's selection to the published object.
            if (eventArguments.UIContext == QuantumResiUIContext.LinkAssignmentTree)
            {
                //DE45367: In case of link other than standard QS link , device list is populated correctly (I)
                if (eventArguments.Data is EthernetModelView)
                {
                    SelectEthernetNode(eventArguments);
                }
                else if (eventArguments.Data is LinkModelView)
                {
                    SelectLink(eventArguments);
                }
                else if (eventArguments.Data is LinkNodeModelView)
                {
                    SelectLinkNode(eventArguments);
                }
            }
        }

        /// <summary>
        /// Make the processor name editable.
        /// </summary>
        /// <param name="parameter">Link node selected.</param>
        private void EditProcessorName(DomainObjectModelViewBase parameter)
        {
            if (parameter != null)
            {
                // Any other node that was selected is returned to view mode first, so only one
                // processor name is editable at a time.
                if (this.SelectedNode != null && parameter != this.SelectedNode)
                {
                    this.SelectedNode.Mode = ModelViewModes.View;
                }
                this.SelectedNode = parameter;
                // Edit mode is switched on after the node becomes the base selection.
                this.SelectedNode.Mode = ModelViewModes.Edit;  
            }       
        }
        /// <summary>
        ///  Save the edited processor name and make it non editable.
        /// </summary>
        /// <param name="parameter">Link node selected.</param>
        private void SaveProcessorName(DomainObjectModelViewBase parameter)
        {
            if (parameter != null)
            {
                // Only the mode changes here; this method writes no name value itself.
                parameter.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// Opens the link-type chooser by putting the given link node into edit mode. When the node
        /// differs from the base selection, the old node's LinkAssignment highlight is cleared and
        /// the new node becomes the selected, highlighted node first. Any other parameter type does
        /// nothing.
        /// </summary>
        private void ChangeModeOfSelectedLink(object parameter)
        {
            //selected Link Node can be null if link doesn't have any device
            if (parameter is LinkNodeModelView)
            {
                if (this.SelectedNode != (LinkNodeModelView)parameter)
                {
                    if (this.SelectedNode == null)
                    {
                        this.SelectedNode = (LinkNodeModelView)parameter;
                    }
                    else
                    {
                        this.SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
                        this.SelectedNode = (LinkNodeModelView)parameter;
                    }
                    this.SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = true;
                }
                // Edit mode is set even when the node was already selected.
                this.SelectedNode.Mode = ModelViewModes.Edit;
            }
        }

        private void ChangeSelectedLink(object parameter)
        {
            // This first pass changes the base SelectedNode; the second pass below handles
            // SelectedStandaloneNode for the Standalone product. In both, the parameter is unboxed
            // as a LinkType.
            if (this.SelectedNode != null && this.SelectedNode is LinkNodeModelView && parameter != null)
            {

                LinkNodeModelView selectedLinkNodeModelView = (LinkNodeModelView)this.SelectedNode;
                // Choosing the node's current type skips every change, but the node is still
                // returned to view mode at the end.
                if (selectedLinkNodeModelView.LinkType != (LinkType)parameter)
                {
                    // A non-MyRoom RF link type is allowed only while the project still has an
                    // unassigned RF channel; otherwise the error branch below reports the refusal.
                    if (IsChangingLinkTypePossible((LinkType)parameter))
                    {
                        try
                        {
                            var linkAssignedTo = selectedLinkNodeModelView.LinkAssignedTo;
                            // Confirmation is needed when the link has more than one link node
                            // (for a non-DMX-input link) or, for a DMX input link, when zones are
                            // assigned. Example: a QS link with 3 link nodes prompts, while a link
                            // with a single node changes without asking in the else branch.
                            if ((linkAssignedTo.LinkNodeModelViewCollection.Count > 1 && !linkAssignedTo.IsDMXInputLink) || (linkAssignedTo.IsDMXInputLink && linkAssignedTo.NumberOfAssignedZones > 0))
                            {
                                string message = VisualIdManager.GetManager().GetString(I18NStringKey.WarningOnChangingLinkType);
                                // The message is chosen in this order: an RF-specific text for
                                // non-Standalone products whose current type is RF, then a DMX
                                // text carrying the assigned zone count, otherwise the generic
                                // warning.
                                if (!IsStandaloneProduct && SelectedLinkType.IsRFLink())
                                {
                                    message = VisualIdManager.GetManager().GetString(I18NStringKey.LinkTypeChangeMessageWithOutStandalone);
                                }
                                else if (linkAssignedTo.IsDMXInputLink)
                                {
                                    message = VisualIdManager.GetManager().GetString(I18NStringKey.WarningOnChangingDMXLinkType, linkAssignedTo.NumberOfAssignedZones);
                                }

                                // Links found by IsHomeWorksQSLinkInPanel take their own path and
                                // ignore the message chosen above. With more than one link node on
                                // the panel and the user's consent, ChangeHWQSLinkType swaps types
                                // and devices. On the panel's last link node an error is shown and
                                // the type is left unchanged.
                                if (IsHomeWorksQSLinkInPanel(linkAssignedTo))
                                {
                                    var panelModelView = linkAssignedTo.OwnerLinkNode.DeviceModelView as ProcessorModelView;
                                    if (panelModelView.LinkNodeModelViewCollection.Count > 1 
                                        && base.MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.ChangedHomeWroksQSLinkTypeWarnMessage),
                                                                          CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                                    {
                                        ChangeHWQSLinkType(linkAssignedTo, (LinkType)parameter);
                                    }
                                    else if (panelModelView.LinkNodeModelViewCollection.Count == 1)//For Last HomeWorks QS link node
                                    {
                                        base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.LastHomeWorksQSLinkTypeErrorMessage));
                                    }
                                }
                                else if ( base.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                                {
                                    ((LinkNodeModelView)this.SelectedNode).LinkType = (LinkType)parameter;
                                    // For Quantum and MyRoom products, the changed link's devices
                                    // are renumbered when the link requires T-tap handling.
                                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                                    {
                                        this.RearrangeDevicesOnSelectedLink(((LinkNodeModelView)this.SelectedNode).LinkAssignedTo);
                                    }
                                }
                            }
                            else
                            {
                                selectedLinkNodeModelView.LinkType = (LinkType)parameter;
                                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                                {
                                    this.RearrangeDevicesOnSelectedLink(selectedLinkNodeModelView.LinkAssignedTo);
                                }
                            }

                            // These checks read the node's type after the attempt, so they follow
                            // whatever type the link ended up with.
                            if (selectedLinkNodeModelView.LinkType == LinkType.Zoned)
                            {
                                base.MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.WarningOnZonedLinkTypeAssignment));
                            }

                            if (selectedLinkNodeModelView.LinkType == LinkType.Emergency)
                            {
                                FireFilterChangeEvent(this.SelectedNode);
                            }
                        }
                        catch (PreValidationException ex)
                        {
                            // Pre-validation failures from the change are shown as an error
                            // message instead of propagating.
                            base.MessageDialogService.ShowError(ex.Message);
                        }

                    }
                    else
                    {
                        base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.RoomShadelessLightingErrorMessage));
                    }

                }
                // The node always leaves edit mode, whether its type changed, was refused or
                // already matched.
                this.SelectedNode.Mode = ModelViewModes.View;
            }

            // This pass runs regardless of the first. For the Standalone product it changes
            // SelectedStandaloneNode when its type differs from the chosen one.
            if (parameter !=null && this.IsStandaloneProduct && this.SelectedStandaloneNode is LinkNodeModelView)
            {
                if ((this.SelectedStandaloneNode as LinkNodeModelView).LinkType != (LinkType)parameter)
                {
                    try
                    {
                        // bNewLinktype records consent. It is set directly when no confirmation is
                        // needed, or when the user answers Yes.
                        bool bNewLinktype = false;
                        var linkAssignedTo = (this.SelectedStandaloneNode as LinkNodeModelView).LinkAssignedTo;
                        if ((linkAssignedTo.LinkNodeModelViewCollection.Count > 1 && !linkAssignedTo.IsDMXInputLink) || (linkAssignedTo.IsDMXInputLink && linkAssignedTo.NumberOfAssignedZones > 0))
                        {
                            string message = VisualIdManager.GetManager().GetString(I18NStringKey.WarningOnChangingLinkType);
                            if (linkAssignedTo.IsDMXInputLink)
                            {
                                message = VisualIdManager.GetManager().GetString(I18NStringKey.WarningOnChangingDMXLinkType, linkAssignedTo.NumberOfAssignedZones);
                            }

                            if (base.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                            {
                                bNewLinktype = true;
                            }
                        }
                        else
                        {
                            bNewLinktype = true;
                        }

                        if (bNewLinktype)
                        {
                            // When the link being changed is the pending cut source, the cut is
                            // dropped so a later Paste does not move devices from it.
                            if (this.LinkAssignedToSelectedLinkNode.Equals(this.linkToMoveAssignmentsFrom))
                            {
                                this.ClearClipboard();
                            }

                            (this.SelectedStandaloneNode as LinkNodeModelView).LinkType = (LinkType)parameter;

                            // The link is re-resolved after the type is set, because the node's
                            // LinkAssignedTo may now be a different link.
                            this.RearrangeDevicesOnSelectedLink(this.SelectedStandaloneNode);

                            linkAssignedTo = this.LinkAssignedToSelectedLinkNode;

                            // If the LinkType is not Power Panel then just publish. Publish Event is inside If cause DE53647, if we change the 
                            // LimknodeType from Power Panel to other it will start consuming the CPU power(indefinetely)
                            if (!linkAssignedTo.LinkType.IsPowerPanelLink())
                            {
                                // EmergencyLoadAssignedOnDevice is published for every resulting
                                // type except power-panel links, for which nothing is published
                                // here.
                                UICommunicationEventArgs uiCommunicationEventArguments = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
                                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArguments);
                            }
                            if (linkAssignedTo.LinkType == LinkType.Emergency)
                            {
                                FireFilterChangeEvent(this.LinkAssignedToSelectedLinkNode);
                            }

                            // Refresh LinkAssignedTold
                            this.RaisePropertyChangedEventAsync(nameof(this.LinkAssignedToSelectedLinkNode), DispatcherPriority.Render);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        base.MessageDialogService.ShowError(ex.Message);
                    }
                }

                // The standalone node always returns to view mode, including when the user
                // declined or validation failed.
                this.SelectedStandaloneNode.Mode = ModelViewModes.View;
            }
        }

        private bool IsChangingLinkTypePossible(LinkType newType)
        {
            bool isChangingLinkTypePossible = true;
            // Example: a target type that is RF but not MyRoom RF returns
            // ProjectModelView.IsAnyRFChannelUnassigned. Any other target, including MyRoom RF
            // types, is always allowed.
            if (newType.IsRFLink() && !newType.IsMyRoomRFLink())
            {
                isChangingLinkTypePossible = ProjectModelView.IsAnyRFChannelUnassigned;
            }
            return isChangingLinkTypePossible;
        }

        /// <summary>
        /// Executes when the selcted treeview item is changed.
        /// </summary>
        /// <param name="parameter">Seleceted Item in the viewModel</param>
        protected override void SelectedItemChanged(object parameter)
        {
            UIEventArgs eventArgs = new UIEventArgs(base.UIContext, parameter);
            // The clicked item is published before any selection state here changes, so other
            // views hear about it even when it is not a model view.
            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);

            ClosePopupView("AssignmentView");
            if ((parameter != null) && (parameter is DomainObjectModelViewBase))
            {
                // The outgoing base node leaves edit mode and loses its link-node and link
                // listeners before the selection moves.
                if (this.SelectedNode != null)
                {
                    this.SelectedNode.Mode = ModelViewModes.View;
                }

                if (SelectedNode is LinkNodeModelView)
                {
                    LinkNodeModelView ln = (LinkNodeModelView)this.SelectedNode;
                    RemovePropertyChangeListener(this.SelectedNode, SelectedLinkNode_PropertyChanged);
                    if (ln.LinkAssignedTo != null)
                    {
                        RemovePropertyChangeListener(ln.LinkAssignedTo, SelectedLinkAssignedTo_PropertyChanged);
                    }
                }

                // Products where IsStandaloneProductOrHW holds store the clicked item in
                // SelectedStandaloneNode and leave SelectedNode as it was.
                if (this.IsStandaloneProductOrHW)
                {
                    this.SelectedStandaloneNode = (DomainObjectModelViewBase)parameter;
                }
                else
                {
                    this.SelectedNode = (DomainObjectModelViewBase)parameter;
                }

                // ln2 comes from SelectedNode, so for standalone-style products it is the
                // unchanged base selection, not the item just clicked.
                LinkNodeModelView ln2 = this.SelectedNode as LinkNodeModelView;
                if (ln2 != null)
                {
                    if (ln2.LinkType == LinkType.Emergency)
                    {
                        FireFilterChangeEvent(this.SelectedNode);
                    }


                    // Listeners are removed before they are added, so selecting the same node
                    // again does not subscribe twice.
                    RemovePropertyChangeListener(ln2, SelectedLinkNode_PropertyChanged);
                    if (ln2.LinkAssignedTo != null)
                    {
                        RemovePropertyChangeListener(ln2.LinkAssignedTo, SelectedLinkAssignedTo_PropertyChanged);
                    }

                    AddPropertyChangeListener(ln2, SelectedLinkNode_PropertyChanged);
                    if (ln2.LinkAssignedTo != null)
                    {
                        AddPropertyChangeListener(ln2.LinkAssignedTo, SelectedLinkAssignedTo_PropertyChanged);
                    }

                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        // For Quantum and MyRoom products, devices on the selected node's link are
                        // renumbered when that link requires T-tap handling.
                        this.RearrangeDevicesOnSelectedLink(ln2.LinkAssignedTo);
                    }
                }
            }
            else
            {
                // A null or non-model-view item clears the base selection and announces again
                // whether standalone links exist.
                this.SelectedNode = null;
                this.RaisePropertyChangedEvent(nameof(this.ProjectHasStandAloneLinks));
            }
        }

        /// <summary>
        /// Accepts a link node or a link. In both cases the link's channel properties are
        /// refreshed. For an Emergency link, the first device's first switch-leg controller becomes
        /// the filter data, and FilterCriteriaChanged is published in the LinkAssignment context;
        /// other links get only the refresh.
        /// </summary>
        private void FireFilterChangeEvent(DomainObjectModelViewBase selectedNode)
        {
            object data = null;
            object device = null;

            LinkNodeModelView ln2 = selectedNode as LinkNodeModelView;
            LinkModelView link = selectedNode as LinkModelView;

            if ((ln2 != null) && (ln2.LinkAssignedTo != null))
            {
                ln2.LinkAssignedTo.RaiseChannelPropertyChange();
                if ((ln2.LinkType == LinkType.Emergency) && (ln2.DeviceNodesOnAssignedLink.FirstOrDefault()?.DeviceModelView) is DeviceModelViewBase)
                {
                    device = (DeviceModelViewBase)ln2.DeviceNodesOnAssignedLink.FirstOrDefault().DeviceModelView;
                }
            }
            else if (link != null)
            {
                link.RaiseChannelPropertyChange();
                if (link.LinkType == LinkType.Emergency)
                {
                    device = (DeviceModelViewBase)link.AssignedDeviceNodes.FirstOrDefault()?.DeviceModelView;
                }
            }

            // data stays null when the device has no switch-leg controller collection or it is
            // empty; the event then carries null.
            if (((device != null) && (((DeviceModelViewBase)device).SwitchLegControllerModelViewCollection != null)) && (((DeviceModelViewBase)device).SwitchLegControllerModelViewCollection.Count > 0))
            {
                data = ((DeviceModelViewBase)device).SwitchLegControllerModelViewCollection[0];
            }
            if (((ln2 != null) && (ln2.LinkType == LinkType.Emergency)) || ((link != null) && (link.LinkType == LinkType.Emergency)))
            {
                UICommunicationEventArgs uiCommunicationEventArgsDeviceSelected = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignment, (UICommunicationType)QuantumResiUICommunicationType.FilterCriteriaChanged, data);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgsDeviceSelected);
            }
        }

        private bool CanExecuteSelectPrevious(object sender)
        {
            // The command is enabled when either selection has a previous link, so it is available
            // in both product families.
            return (this.SelectedNode != null && this.GetPrevLinkNode(this.SelectedNode) != null) || (this.SelectedStandaloneNode != null && this.GetPrevLinkNode(this.SelectedStandaloneNode) != null);
        }

        private void SelectPreviousNode(object parameter)
        {
            if (this.SelectedNode != null)
            {
                DomainObjectModelViewBase modelView = GetPrevLinkNode(this.SelectedNode);
                if (modelView != null)
                {
                    // The LinkAssignment highlight moves from the old node to the new one before
                    // SelectedNode changes.
                    this.SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
                    modelView.IsSelected[QuantumResiUIContext.LinkAssignment] = true;

                    this.SelectedNode = modelView;
                    // For a link node, the enclosure, the processor and every non-root ancestor
                    // area are expanded so the node is visible. A standalone QS link only needs
                    // its parent expanded.
                    if (modelView is LinkNodeModelView)
                    {
                        var enclosureModelView = ((LinkNodeModelView)SelectedNode).ParentModelView.ParentModelView as EnclosureModelView;
                        enclosureModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
                        SelectedNode.ParentModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
                        ExpandParent((AreaModelView)(enclosureModelView.ParentModelView));
                    }
                    else if (modelView is LinkModelView)
                    {
                        this.SelectedNode.ParentModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
                    }
                }
            }
            ((DelegateCommand<object>)this.SelectPreviousLinkNodeCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Get the collection of linknodes ethernet may or maynot be included basses on prodouct for eg MyRoom to HWQS 
        /// </summary>
        /// <param name="processorModelView">Target processor</param>
        /// <returns>List with combined elemnet of eth and linknodes</returns>
        private List<DomainObjectModelViewBase> GetLinkNodeModelViewListFromProcessorModelView(ProcessorModelView processorModelView)
        {
            // Defines the sequence within one processor: the Ethernet node together with the link
            // nodes when ShowEthernetLink is true, otherwise only the sorted link nodes. Both
            // navigation directions use it, so Previous and Next step through the same sequence.
            List<DomainObjectModelViewBase> linkNodeModelViewList = null;
            if (this.ShowEthernetLink)
            {
                linkNodeModelViewList = processorModelView.EthernetAndLinkNodeModelViewCollection;
            }
            else
            {
                linkNodeModelViewList = processorModelView.SortedLinkNodeModelViewCollection;
            }

            return linkNodeModelViewList;
        }

        /// <summary>
        /// Walks backwards in tree order: first the earlier entry in the same processor, then the
        /// last entry of the previous processor in the enclosure, then the nearest earlier
        /// enclosure with links, then earlier areas. Example: on the first link of an enclosure's
        /// second processor, index is 0, so the first processor's last entry is returned.
        /// </summary>
        private DomainObjectModelViewBase GetPrevLinkNode(DomainObjectModelViewBase modelView)
        {
            DomainObjectModelViewBase prevLinkNode = null;
            if ((modelView is LinkNodeModelView) || (modelView is EthernetModelView))
            {
                ProcessorModelView parentProcessor = (ProcessorModelView)modelView.ParentModelView;
                var linkNodeModelViewList = GetLinkNodeModelViewListFromProcessorModelView(parentProcessor);
                // index is -1 when the node is absent from the list, such as an Ethernet node
                // while Ethernet is hidden. Both 0 and -1 fall through to the processor step.
                int index = linkNodeModelViewList.IndexOf(modelView);
                if (index > 0)
                {
                    prevLinkNode = linkNodeModelViewList[--index];
                }

                if (prevLinkNode == null)
                {
                    EnclosureModelView parentEnclosure = (EnclosureModelView)modelView.GetAncestorObject(ObjectType.Enclosure);
                    var parentProcessorIndex = parentEnclosure.ProcessorModelViewCollection.IndexOf(parentProcessor);
                    if (parentProcessorIndex > 0)
                    {
                        parentProcessor = parentEnclosure.ProcessorModelViewCollection[--parentProcessorIndex];
                        linkNodeModelViewList = GetLinkNodeModelViewListFromProcessorModelView(parentProcessor);
                        if (linkNodeModelViewList.Count > 0)
                        {
                            prevLinkNode = linkNodeModelViewList.Last();
                        }
                    }

                    if (prevLinkNode == null)
                    {
                        AreaModelView parentArea = (AreaModelView)parentEnclosure.ParentModelView;
                        var encIndex = parentArea.EnclosureModelViewCollection.IndexOf(parentEnclosure);
                        if (encIndex > 0)
                        {
                            // Earlier enclosures are scanned from the nearest backwards, stopping
                            // at the first whose last processor yields a link entry.
                            while (encIndex > 0)
                            {
                                --encIndex;
                                ProcessorModelViewCollection previousEnclosureProcessors = parentArea.EnclosureModelViewCollection[encIndex].ProcessorModelViewCollection;
                                if (previousEnclosureProcessors.Count > 0)
                                {
                                    ProcessorModelView lastProcessor = previousEnclosureProcessors.Last();
                                    linkNodeModelViewList = GetLinkNodeModelViewListFromProcessorModelView(lastProcessor);
                                    if (linkNodeModelViewList.Count > 0)
                                    {
                                        prevLinkNode = linkNodeModelViewList.Last();
                                        break;
                                    }
                                }
                            }
                        }

                        if (prevLinkNode == null)
                        {
                            prevLinkNode = this.SelectLinkBeforeThisArea(parentArea);
                        }
                    }
                }
            }
            else if (modelView is LinkModelView)
            {
                // Standalone QS links step backwards within the domain's list. Before the first
                // one comes the last processor-based link in the area tree.
                ObservableCollection<LinkModelView> linkModelViewCollection = (modelView.ParentModelView as DomainModelView).StandaloneQSLinkModelViewCollection;
                int index = linkModelViewCollection.IndexOf((LinkModelView)modelView);
                if (index > 0)
                {
                    prevLinkNode = linkModelViewCollection[--index];
                }

                if (prevLinkNode == null)
                {
                    prevLinkNode = this.GetLastNonStandaloneQSLink();
                }
            }
            else if (modelView is DomainModelView)
            {
                // From the domain node itself, Previous goes to the last link in the area tree.
                prevLinkNode = this.GetLastNonStandaloneQSLink();
            }
            else if (modelView is AreaModelView)
            {
                // Area, enclosure and processor nodes are not link positions, so Previous goes to
                // the last link before the containing area.
                prevLinkNode = this.SelectLinkBeforeThisArea((AreaModelView)modelView);
            }
            else if (modelView is EnclosureModelView)
            {
                AreaModelView parentArea = (AreaModelView)modelView.ParentModelView;
                prevLinkNode = this.SelectLinkBeforeThisArea(parentArea);
            }
            else if (modelView is ProcessorModelView)
            {
                AreaModelView parentArea = (AreaModelView)modelView.GetAncestorObject(ObjectType.Area);
                prevLinkNode = this.SelectLinkBeforeThisArea(parentArea);
            }

            return prevLinkNode;
        }

        private DomainObjectModelViewBase GetLastNonStandaloneQSLink()
        {
            DomainObjectModelViewBase prevLinkNode = null;
            // Top-level areas are searched from last to first, and the last link found in the
            // first area that has one is returned; the result is null when no area holds a link.
            foreach (AreaModelView area in RootAreaParent.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection.Reverse())
            {
                prevLinkNode = this.SelectLastLinkInArea(area);
                if (prevLinkNode != null)
                {
                    break;
                }
            }

            return prevLinkNode;
        }

        /// <summary>
        /// Recurses up the area hierarchy. Earlier siblings are searched nearest first with
        /// SelectLastLinkInArea; if none has a link, or the area is the first child, the search
        /// continues before the parent. An area without an area parent ends the recursion with
        /// null.
        /// </summary>
        private DomainObjectModelViewBase SelectLinkBeforeThisArea(AreaModelView areaModelView)
        {
            DomainObjectModelViewBase prevLinkNode = null;
            AreaModelView parentAreaModelView = areaModelView.ParentModelView as AreaModelView;
            if (parentAreaModelView != null)
            {
                int areaIndex = parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.IndexOf(areaModelView);
                if (areaIndex == 0)
                {
                    prevLinkNode = this.SelectLinkBeforeThisArea(parentAreaModelView);
                }
                else if (areaIndex > 0)
                {
                    // Example: for the child at index 2, the loop checks index 1 and then index 0.
                    // An area not found in its parent gives -1 and neither branch runs.
                    for (int i = 1; areaIndex >= i; i++)
                    {
                        prevLinkNode = SelectLastLinkInArea(parentAreaModelView.TemplatedAndNonTemplatedAreaCollection[areaIndex - i]);
                        if (prevLinkNode != null)
                        {
                            break;
                        }
                    }

                    if (prevLinkNode == null)
                    {
                        prevLinkNode = this.SelectLinkBeforeThisArea(parentAreaModelView);
                    }
                }
            }

            return prevLinkNode;
        }

        /// <summary>
        /// A leaf area yields the last navigation entry of the last processor in the last enclosure
        /// that has processors. An area with children is searched recursively from its last child
        /// backwards. The result is null when nothing is found.
        /// </summary>
        private DomainObjectModelViewBase SelectLastLinkInArea(AreaModelView parentAreaModelView)
        {
            DomainObjectModelViewBase prevLinkNode = null;
            if (parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.Count == 0)
            {
                EnclosureModelViewCollection enclosureModelViewCollection = parentAreaModelView.EnclosureModelViewCollection;
                if (parentAreaModelView.EnclosureModelViewCollection.Count > 0)
                {
                    EnclosureModelView lastEnclosure = enclosureModelViewCollection.LastOrDefault(p => p.ProcessorModelViewCollection.Count > 0);
                    if (lastEnclosure != null)
                    {
                        var processorModelViewCollection = lastEnclosure.ProcessorModelViewCollection;
                        prevLinkNode = GetLinkNodeModelViewListFromProcessorModelView(processorModelViewCollection.Last()).LastOrDefault();
                    }
                }
            }
            else
            {
                for (int areaIndex = parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.Count - 1; areaIndex >= 0; areaIndex--)
                {
                    prevLinkNode = SelectLastLinkInArea(parentAreaModelView.TemplatedAndNonTemplatedAreaCollection[areaIndex]);
                    if (prevLinkNode != null)
                    {
                        break;
                    }
                }
            }

            return prevLinkNode;
        }

        /// <summary>
        /// Swaps roles between two links of a panel. The selected link takes the new type, another
        /// link node on the panel becomes IGResidentialLighting, and devices are exchanged between
        /// the two links. hwIGln is the panel's first link node whose type is not
        /// IGResidentialLighting; if none exists, another IGResidentialLighting node is used as is.
        /// </summary>
        private void ChangeHWQSLinkType(LinkModelView linkModelView, LinkType newLinkType)
        {
            ProcessorModelView panel = linkModelView.OwnerLinkNode.DeviceModelView as ProcessorModelView;
            //Find HomeWorks IG link node before changing Homeworks QS link node
            LinkNodeModelView hwIGln = panel.LinkNodeModelViewCollection.FirstOrDefault(ln => ln.LinkType != LinkType.IGResidentialLighting);
            var oldHWDevices = hwIGln == null ? null : hwIGln.LinkAssignedTo.DevicesOnLink.OfType<DeviceModelViewBase>();
            //Change HGQS link to IG Lighting
            if (hwIGln != null)
            {
                hwIGln.LinkType = LinkType.IGResidentialLighting;
            }
            else
            {
                hwIGln = panel.LinkNodeModelViewCollection.First(ln => ln.LinkType == LinkType.IGResidentialLighting && ln.LinkAssignedTo != linkModelView);
            }

            LinkModelView hwIGLink = hwIGln==null?null: hwIGln.LinkAssignedTo;
            //Move old devices to new Homeworks IG link
            var newHWDevices = linkModelView.DevicesOnLink.OfType<DeviceModelViewBase>();            
            //Change HGQS link to selected link type
            (this.SelectedNode as LinkNodeModelView).LinkType = newLinkType;            
            //Move IG Lighting link devices to Homeworks QS as previous
            foreach (var device in newHWDevices)
            {
                // Devices that can be assigned to a link move to the other link. Devices that
                // cannot, but have power-supply outputs and are not processors, are attached as
                // power supplies instead; all others stay.
                if (device.CanBeAssignedToLink)
                {
                    device.AssignDeviceToLink(hwIGLink, true);
                }
                else if (device.PowerSupplyOutputModelViewCollection.Any() && !device.IsProcessor)
                {
                    hwIGLink.AssignPowerSupplyDevice(device);
                }
            }
            // The selected node's link is read after its type change, since the node may now point
            // at a different link.
            var newHWQSLink = (this.SelectedNode as LinkNodeModelView).LinkAssignedTo;
            //Move devices from IG lighting before change to new link which will be new Homwworks QS link
            if (newHWQSLink != null && oldHWDevices != null)
            {
                foreach (var device in oldHWDevices)
                {
                    // Processors are never moved in this step.
                    if (device.IsProcessor == false)
                    {
                        device.AssignDeviceToLink(newHWQSLink, true);
                    }
                }
            }
        }

        private bool IsHomeWorksQSLinkInPanel(LinkModelView linkModelView)
        {
            // True only for an IGResidentialLighting link whose owner device is a processor on a
            // panel with IsLVDinRailPanel set. Any other owner gives false.
            if (linkModelView.LinkType == LinkType.IGResidentialLighting)
            {
                if(linkModelView.OwnerLinkNode.DeviceModelView is ProcessorModelView panel)
                {
                    return panel.ParentPanel.IsLVDinRailPanel;
                }
            }

            return false;
        }

        private bool CanExecuteSelectNext(object sender)
        {
            // The command is enabled when either selection has a following link.
            return (this.SelectedNode != null && this.GetNextNode(this.SelectedNode) != null) || (this.SelectedStandaloneNode != null && this.GetNextNode(this.SelectedStandaloneNode) != null);
        }

        private void SelectNextNode(object parameter)
        {
            if (this.SelectedNode != null)
            {
                DomainObjectModelViewBase modelView = GetNextNode(this.SelectedNode);
                if (modelView != null)
                {
                    this.SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
                    modelView.IsSelected[QuantumResiUIContext.LinkAssignment] = true;

                    this.SelectedNode = modelView;
                    if (this.SelectedNode is LinkNodeModelView)
                    {
                        var enclosureModelView = ((LinkNodeModelView)this.SelectedNode).ParentModelView.ParentModelView as EnclosureModelView;
                        enclosureModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
                        this.SelectedNode.ParentModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
                        ExpandParent((AreaModelView)(enclosureModelView.ParentModelView));
                    }
                    else if (this.SelectedNode is LinkModelView)
                    {
                        this.SelectedNode.ParentModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
                    }
                }
                else
                {
                   // When no link follows, or nothing is selected, the first link of the root area
                   // is selected, or the first standalone QS link when the tree has none.
                   // SelectFirstLinkInAreaTreeHierarchy executes this command directly to pick an
                   // initial link.
                   this.SelectFirstLinkNodeInRootArea();
                }
            }
            else
            {
                this.SelectFirstLinkNodeInRootArea();
            }

            ((DelegateCommand<object>)this.SelectNextLinkNodeCommand).RaiseCanExecuteChanged();
        }

        private void SelectFirstLinkNodeInRootArea()
        {
            DomainObjectModelViewBase modelView = SelectFirstLinkInArea(RootAreaModelView);
            if (modelView == null)
            {
                modelView = GetFirstStandaloneQSLink();
            }

            if (modelView != null)
            {
                // The node is marked selected in this tree's UIContext before it becomes
                // SelectedNode.
                modelView.IsSelected[base.UIContext] = true;
                this.SelectedNode = modelView;
            }
        }

        /// <summary>
        /// Mirrors GetPrevLinkNode forwards. Container nodes resolve to the first link inside them.
        /// A link node steps to the next entry in its processor, then the next processor, later
        /// enclosures, later areas, and finally the first standalone QS link.
        /// </summary>
        private DomainObjectModelViewBase GetNextNode(DomainObjectModelViewBase modelView)
        {
            DomainObjectModelViewBase nextLinkNode = null;

            if (modelView is AreaModelView)
            {
                AreaModelView areaModelView = modelView as AreaModelView;
                if (areaModelView.TemplatedAndNonTemplatedAreaCollection.Count == 0)
                {
                    EnclosureModelViewCollection enclosureModelViewCollection = areaModelView.EnclosureModelViewCollection;
                    if (areaModelView.EnclosureModelViewCollection.Count > 0)
                    {
                        EnclosureModelView firstEnclosure = enclosureModelViewCollection.FirstOrDefault(p => p.ProcessorModelViewCollection.Count > 0);
                        if (firstEnclosure != null)
                        {
                            ProcessorModelViewCollection processorModelViewCollection = firstEnclosure.ProcessorModelViewCollection;
                            if (processorModelViewCollection[0].LinkNodeModelViewCollection.Count > 0)
                            {
                                // Entry 0 of the navigation list can be the Ethernet node when
                                // ShowEthernetLink is true.
                                nextLinkNode = GetLinkNodeModelViewListFromProcessorModelView(processorModelViewCollection[0])[0];
                            }
                        }
                    }
                }
                else
                {
                    nextLinkNode = SelectFirstLinkInArea(areaModelView);
                }

                if (nextLinkNode == null)
                {
                    nextLinkNode = SelectLinkAfterThisArea(areaModelView);
                }
            }
            else if (modelView is EnclosureModelView)
            {
                foreach (ProcessorModelView processorModelView in ((EnclosureModelView)modelView).ProcessorModelViewCollection)
                {
                    if (processorModelView.LinkNodeModelViewCollection.Count > 0)
                    {
                        nextLinkNode = GetLinkNodeModelViewListFromProcessorModelView(processorModelView)[0];
                        break;
                    }
                }
            }
            else if (modelView is ProcessorModelView)
            {
                if (((ProcessorModelView)modelView).EthernetAndLinkNodeModelViewCollection.Count > 0)
                {
                    nextLinkNode = GetLinkNodeModelViewListFromProcessorModelView((ProcessorModelView)modelView)[0];
                }
            }
            else if (modelView is LinkNodeModelView || modelView is EthernetModelView)
            {
                ProcessorModelView parentProcessor = (ProcessorModelView)modelView.ParentModelView;

                var linkNodeModelViewList = GetLinkNodeModelViewListFromProcessorModelView(parentProcessor);
                int index = linkNodeModelViewList.IndexOf(modelView);
                // Example: with Ethernet hidden and a list [A, B], a selected Ethernet node has
                // index -1; since -1 is less than 1, entry 0, A, is returned.
                if (index < linkNodeModelViewList.Count - 1)
                {
                    nextLinkNode = linkNodeModelViewList[++index];
                }
                else
                {
                    EnclosureModelView parentEnclosure = (EnclosureModelView)parentProcessor.ParentModelView;
                    if (parentEnclosure.ProcessorModelViewCollection.Count > 1)
                    {
                        var parentProcessorIndex = parentEnclosure.ProcessorModelViewCollection.IndexOf(parentProcessor);
                        if (parentProcessorIndex < parentEnclosure.ProcessorModelViewCollection.Count - 1)
                        {
                            ProcessorModelView nextProcessor = parentEnclosure.ProcessorModelViewCollection[++parentProcessorIndex];
                            if (nextProcessor.EthernetAndLinkNodeModelViewCollection.Count > 0)
                            {
                                nextLinkNode = GetLinkNodeModelViewListFromProcessorModelView(nextProcessor)[0];
                            }
                        }
                    }

                    if (nextLinkNode == null)
                    {
                        AreaModelView parentArea = (AreaModelView)parentEnclosure.ParentModelView;
                        if (parentArea.EnclosureModelViewCollection.Count > 1)
                        {
                            // Later enclosures in the same area are searched in order, and the
                            // first processor with link nodes supplies the answer.
                            for (int i = parentArea.EnclosureModelViewCollection.IndexOf(parentEnclosure) + 1; i < parentArea.EnclosureModelViewCollection.Count; i++)
                            {
                                foreach (var processor in parentArea.EnclosureModelViewCollection[i].ProcessorModelViewCollection)
                                {
                                    if (processor.LinkNodeModelViewCollection.Count > 0)
                                    {
                                        nextLinkNode = GetLinkNodeModelViewListFromProcessorModelView(processor)[0];
                                        break;
                                    }
                                }

                                if (nextLinkNode != null)
                                {
                                    break;
                                }
                            }
                        }

                        if (nextLinkNode == null)
                        {
                            // Select next area's link after current area's link.
                            nextLinkNode = SelectLinkAfterThisArea(parentArea);
                        }
                    }
                }

                // For Last link of last processor of last enclosure of last area select standalone QS links if available
                if (nextLinkNode == null)
                {
                    nextLinkNode = GetFirstStandaloneQSLink();
                }
            }
            else if (modelView is DomainModelView)
            {
                nextLinkNode = GetFirstStandaloneQSLink();
            }
            else if (modelView is LinkModelView)
            {
                DomainModelView parentProject = modelView.ParentModelView as DomainModelView;
                ObservableCollection<LinkModelView> linkModelViewCollection = parentProject.StandaloneQSLinkModelViewCollection;
                var linkIndex = linkModelViewCollection.IndexOf((LinkModelView)modelView);
                // The last standalone QS link has no successor, so the result is null.
                if (linkIndex < linkModelViewCollection.Count - 1)
                {
                    nextLinkNode = linkModelViewCollection[++linkIndex];
                }
            }

            return nextLinkNode;
        }

        /// <summary>
        /// Searches later siblings in order. A leaf sibling contributes the first link node of the
        /// first processor with links in its first enclosure that has processors; a non-leaf
        /// sibling goes through SelectFirstLinkInArea. Without a match, the search climbs to the
        /// parent. Raw link nodes are returned, so no Ethernet node is chosen here.
        /// </summary>
        private LinkNodeModelView SelectLinkAfterThisArea(AreaModelView areaModelView)
        {
            LinkNodeModelView nextLinkNode = null;
            AreaModelView parentAreaModelView = areaModelView.ParentModelView as AreaModelView;
            if (parentAreaModelView != null)
            {
                // ToList is used only for IndexOf. An area not found gives -1, so the loop starts
                // at sibling 0.
                for (int i = parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.ToList().IndexOf(areaModelView) + 1; i < parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.Count; i++)
                {
                    AreaModelView currentArea = parentAreaModelView.TemplatedAndNonTemplatedAreaCollection[i];
                    if (currentArea.TemplatedAndNonTemplatedAreaCollection.Count == 0)
                    {
                        EnclosureModelViewCollection enclosureModelViewCollection = currentArea.EnclosureModelViewCollection;
                        if (currentArea.EnclosureModelViewCollection.Count > 0)
                        {
                            EnclosureModelView firstEnclosure = enclosureModelViewCollection.FirstOrDefault(p => p.ProcessorModelViewCollection.Count > 0);

                            if (firstEnclosure != null)
                            {
                                foreach (ProcessorModelView processorModelView in firstEnclosure.ProcessorModelViewCollection)
                                {
                                    if (processorModelView.LinkNodeModelViewCollection.Count > 0)
                                    {
                                        nextLinkNode = processorModelView.LinkNodeModelViewCollection[0];
                                        break;
                                    }
                                }
                            }

                            if (nextLinkNode != null)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        nextLinkNode = this.SelectFirstLinkInArea(currentArea);
                        if (nextLinkNode != null)
                        {
                            break;
                        }
                    }
                }

                if (nextLinkNode == null)
                {
                    nextLinkNode = SelectLinkAfterThisArea(parentAreaModelView);
                }
            }

            return nextLinkNode;
        }

        private LinkNodeModelView SelectFirstLinkInArea(AreaModelView parentAreaModelView)
        {
            // Uses the same leaf collection as DeselectLinkNodesInRootArea. Direct leaf children
            // come before the leaves under non-leaf children, regardless of their order among
            // siblings. The result is the first link node, never an Ethernet node, or null.
            return parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.Where(p => p.IsLeaf).
                            Union(parentAreaModelView.TemplatedAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)).SelectMany(p => p.EnclosureModelViewCollection).SelectMany(p => p.ProcessorModelViewCollection).SelectMany(p => p.LinkNodeModelViewCollection).ToList().FirstOrDefault();
        }

        private DomainObjectModelViewBase GetFirstStandaloneQSLink()
        {
            DomainObjectModelViewBase modelView = null;
            if (this.ProjectHasStandAloneLinks)
            {
                // Index 0 is read only after ProjectHasStandAloneLinks reports that standalone
                // links exist.
                modelView = (RootAreaParent as DomainModelView).StandaloneQSLinkModelViewCollection[0];
            }

            return modelView;
        }

        /// <summary>
        /// Method to Edit an Item  
        /// </summary>       
        /// <param name="parameter"> Could be a LinkModelView  </param>
        protected override void Edit(object parameter)
        {
            // Only the Standalone product edits links from this tree. The node first becomes the
            // standalone selection and then enters edit mode.
            if (!IsStandaloneProduct)
            {
                return;
            }

            if (parameter != null)
            {
                SelectedStandaloneNode = (DomainObjectModelViewBase)parameter;
                this.SelectedStandaloneNode.Mode = ModelViewModes.Edit;
            }

        }

        private void UpdateLink(DomainObjectModelViewBase link)
        {
            if (link != null)
            {
                // Ends an edit. ShowAddMyRoomPrimeLink is announced again because the assignable
                // areas it checks depend on the links' areas.
                if (link.Mode == ModelViewModes.Edit)
                {
                    link.Mode = ModelViewModes.View;
                }

                OnPropertyChanged(nameof(this.ShowAddMyRoomPrimeLink));
            }
        }

        /// <summary>
        /// Method on insert key pressed
        /// </summary>
        /// <param name="parameter">Parameter</param>
        protected override void InsertKeyPressed(object parameter)
        {
            if (!IsStandaloneProduct)
            {
                return;
            }

            try
            {
                // The parameter's text is parsed as a LinkType name.
                LinkType type = (LinkType)Enum.Parse(typeof(LinkType), parameter.ToString());
                // The new link is created from that type's link info, selected, and the standalone
                // list rebuilt so the tree shows it.
                LinkModelView modelView = RootAreaParent.AddNewLink(ModelInfoController.GetController().GetLinkInfo(type));

                this.SelectedStandaloneNode = modelView;
                this.UpdateStandAloneLinkList();
                OnPropertyChanged(nameof(this.ShowAddMyRoomPrimeLink));

                // A new QuantumStandalone link goes straight into edit mode.
                if (type == LinkType.QuantumStandalone)
                {
                    Edit(modelView);
                }
            }
            catch (PreValidationException ex)
            {
                base.MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Method to delete an Item  
        /// </summary>       
        /// <param name="parameter"> Could be a LinkModelView  </param>
        protected override void Delete(object parameter)
        {
            // Quantum products delete only QuantumStandalone links, after confirmation. The
            // neighbour is computed before deletion, because navigation needs the deleted link's
            // position in its collection. The following link is preferred and the previous one is
            // the fallback.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
            {
                var selectedlink = parameter as LinkModelView;

                if ((selectedlink != null) && (selectedlink.LinkType == LinkType.QuantumStandalone))
                {
                    LinkModelView linkModelView = RootAreaParent.LinkModelViewCollection.FindModelView((LinkModelView)parameter);

                    if (MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.DeleteLinkMessage),
                        CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
                    {
                        try
                        {
                            var newSelectedNode = GetNextNode(selectedlink);
                            newSelectedNode = newSelectedNode ?? GetPrevLinkNode(selectedlink);

                            linkModelView.Delete();

                            SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
                            // The deleted link's neighbour becomes the base selection and, when
                            // one exists, gets the LinkAssignment highlight.
                            this.SelectedNode = newSelectedNode;
                            if (this.SelectedNode != null)
                            {
                                SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = true;
                            }
                        }
                        catch (PreValidationException delException)
                        {
                            base.MessageDialogService.ShowError(delException.Message);
                        }
                    }
                }
            }
            else if (IsStandaloneProduct)
            {
                LinkModelView modelView = parameter as LinkModelView;
                if (modelView == null) return;

                // The Standalone product deletes only links without an owner link node, again
                // after confirmation. A pending cut from the deleted link is discarded first.
                if (modelView.OwnerLinkNode == null)
                {
                    LinkModelView linkModelView = RootAreaParent.LinkModelViewCollection.FindModelView((LinkModelView)parameter);
                    if (MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.DeleteLinkMessage),
                        CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
                    {
                        try
                        {
                            if (linkModelView.Equals(this.linkToMoveAssignmentsFrom))
                            {
                                this.ClearClipboard();
                            }

                            linkModelView.Delete();
                        }
                        catch (PreValidationException delException)
                        {
                            base.MessageDialogService.ShowError(delException.Message);
                        }

                        // The list is rebuilt after a confirmed delete even when deletion failed
                        // validation.
                        this.UpdateStandAloneLinkList();

                        // Selection preference after deletion: the first QuantumStandalone link;
                        // otherwise the owner link node of the first QS or power-panel link;
                        // otherwise the owner node, or the link itself, of the first link that
                        // supports device assignment. If nothing qualifies, the selection is not
                        // reassigned.
                        if (RootAreaParent.LinkModelViewCollection.Count(link => link.LinkType == LinkType.QuantumStandalone) > 0)
                        {
                            this.SelectedStandaloneNode = RootAreaParent.LinkModelViewCollection.Where(link => link.LinkType == LinkType.QuantumStandalone).ToList()[0];
                        }
                        else if (RootAreaParent.LinkModelViewCollection.Count(link => link.LinkType == LinkType.QS || link.LinkType.IsPowerPanelLink()) > 0)
                        {
                            this.SelectedStandaloneNode = RootAreaParent.LinkModelViewCollection.FirstOrDefault(link => link.LinkType == LinkType.QS || link.LinkType.IsPowerPanelLink()).LinkNodeModelViewCollection.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
                        }
                        else
                        {
                            LinkModelView assignableLink = RootAreaParent.LinkModelViewCollection.FirstOrDefault(link => link.LinkType.IsDeviceAssignmentSupported());
                            if (assignableLink != null)
                            {
                                LinkNodeModelView ownerLinkNode = assignableLink.LinkNodeModelViewCollection.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
                                if (ownerLinkNode == null)
                                {
                                    this.SelectedStandaloneNode = assignableLink;
                                }
                                else
                                {
                                    this.SelectedStandaloneNode = ownerLinkNode;
                                }
                            }
                        }
                    }

                    OnPropertyChanged(nameof(this.ShowAddMyRoomPrimeLink));
                }
            }
        }

        /// <summary>
        /// Select appropriate node after Design Action Selector change
        /// </summary>
        /// <param name="args">Design Action</param>
        private void SelectFirstLinkInAreaTreeHierarchy(UIEventArgs<InfoObjects.ReferenceInfo.DesignAction> args)
        {
            // link starts as the standalone selection and ends as the link or node whose devices
            // get rearranged.
            DomainObjectModelViewBase link = this.SelectedStandaloneNode;
            if (!this.IsStandaloneProductOrHW)
            {
                // Select the next link node only when no link, link node or ethernet node is selected yet
                if (((!(this.SelectedNode is LinkNodeModelView))
                    && (!(this.SelectedNode is EthernetModelView))
                    && (!(this.SelectedNode is LinkModelView)))
                    || (this.SelectedNode == null))
                {
                    // Executing Next moves from the current node to the following link, or picks
                    // the first link in the tree when nothing is selected.
                    SelectNextLinkNodeCommand.Execute(null);
                    LinkNodeModelView linkNode = this.SelectedNode as LinkNodeModelView;

                    // Only Quantum and MyRoom products redirect link to the newly selected link;
                    // for other products it stays the standalone selection.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        if (linkNode != null)
                        {
                            link = linkNode.LinkAssignedTo;
                        }
                        else if (this.SelectedNode is LinkModelView)
                        {
                            link = this.SelectedNode;
                        }
                    }
                }
            }

            if (this.IsStandaloneProductOrHW)
            {
                // The standalone list is rebuilt here, so it reflects links loaded since the last
                // rebuild.
                UpdateStandAloneLinkList();
                this.RaiseCanExecuteChangedForEditCommand();
                //24975 It was when a link in standalone project and we do a room load, Selected node will be null. 
                if (this.SelectedStandaloneNode == null || this.SelectedStandaloneNode.IsDeleted)
                {
                    // Fallback order: the first owner-less link; failing that, the owner link node
                    // of the first link that has an owner and supports device assignment.
                    LinkModelView linkModelView = RootAreaParent.LinkModelViewCollection.FirstOrDefault(link => LinkTypeExtensionMethods.IsOwnerLess(link.LinkType));

                    if (linkModelView != null)
                    {
                        this.SelectedStandaloneNode = linkModelView;
                    }
                    else
                    {
                        //This will be in case of  Custom shade with generic link type being unassigned.
                        linkModelView = RootAreaParent.LinkModelViewCollection.FirstOrDefault(link => (!LinkTypeExtensionMethods.IsOwnerLess(link.LinkType)) && LinkTypeExtensionMethods.IsDeviceAssignmentSupported(link.LinkType));
                        if (linkModelView != null)
                        {
                            this.SelectedStandaloneNode = linkModelView.LinkNodeModelViewCollection.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
                        }
                    }

                    link = this.SelectedStandaloneNode;
                }
            }

            // Ends by renumbering devices on the resolved link when that link requires T-tap
            // handling.
            this.RearrangeDevicesOnSelectedLink(link);
        }

        /// <summary>
        /// Rearrange devices/users/wallstation on LinkNode reEnumerate their link numbers
        /// </summary>
        ///  <param name="linkNode">selected LinkNode</param>
        private void RearrangeDevicesOnSelectedLink(DomainObjectModelViewBase linkNode)
        {
            // Accepts a link or a link node. Only a link with RequiresTTapLink set has its devices
            // rearranged; all others are left untouched.
            if (linkNode == null)
            {
                return;
            }

            // For Quantum and MyRoom products with a base selection, the link comes from
            // SelectedNode rather than from the argument.
            var link = GetLinkAssignedToLinkNode(linkNode); //let assume link node selected, then we have to get link assigned to link node first
            if (link != null && link.RequiresTTapLink)
            {
                link.RearrangeAllDevices();
            }
        }
        /// <summary>
        /// Adds a listener for processor count changes of the root area.
        /// </summary>
        private void AddListenerForRootAreaProcessorCount()
        {
            // Pairs with RemoveListenerForRootAreaProcessorCount; both target the root area
            // current at the time of the call.
            AddPropertyChangeListener(RootAreaModelView, RootAreaModelView_PropertyChanged);
        }

        /// <summary>
        /// Removes the listener for processor count changes of the root area.
        /// </summary>
        private void RemoveListenerForRootAreaProcessorCount()
        {
            RemovePropertyChangeListener(RootAreaModelView, RootAreaModelView_PropertyChanged);
        }

        private void RootAreaModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only DescendantProcessorCount matters here, because adding or removing processors
            // changes whether a previous or next link exists.
            if (eventArgs.Value.PropertyName == "DescendantProcessorCount")
            {
                ((DelegateCommand<object>)this.SelectNextLinkNodeCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)this.SelectPreviousLinkNodeCommand).RaiseCanExecuteChanged();
            }
        }


        /// <summary>
        /// Load linktypes for combobox based on devices on the link
        /// </summary>
        /// <returns>Sorted List</returns>
        private List<LinkType> LoadLinkTypes()
        {
            // Returns null when neither selection is a link node. The base selection is preferred;
            // candidate types come from that node's own LinkNodeInfo list, keep its order, and are
            // filtered by ShouldLinkTypeVisible.
            List<LinkType> linkTypeList = null;

            if (this.SelectedNode is LinkNodeModelView)
            {
                LinkNodeModelView linkNode = (LinkNodeModelView)this.SelectedNode;
                linkTypeList = new List<LinkType>();
                foreach (LinkInfo linkInfo in linkNode.LinkNodeInfo.LinkInfoList)
                {
                    if (ShouldLinkTypeVisible(linkInfo.LinkType, linkNode))
                    {
                        linkTypeList.Add(linkInfo.LinkType);
                    }
                }
            }
            else if (this.SelectedStandaloneNode is LinkNodeModelView)
            {
                LinkNodeModelView linkNode = (LinkNodeModelView)this.SelectedStandaloneNode;
                linkTypeList = new List<LinkType>();
                foreach (LinkInfo linkInfo in linkNode.LinkNodeInfo.LinkInfoList)
                {
                    if (ShouldLinkTypeVisible(linkInfo.LinkType, linkNode))
                    {
                        linkTypeList.Add(linkInfo.LinkType);
                    }
                }
            }

            return linkTypeList;
        }

        private bool ShouldLinkTypeVisible(LinkType linkType, LinkNodeModelView node)
        {
            // Link types not named in the switch are always visible.
            bool visible = true;
            switch (linkType)
            {
                case LinkType.Unassigned:
                case LinkType.GSRFDriverColorTunable:
                    // Starts from the product and preference rule. Whatever that gives is then
                    // overridden to hidden when the node's link IsFirstLinkOfQP2 and the
                    // processor's enclosure has NumberOfEcoSystemLoops above zero.
                    visible = LinkTypeVisibilityBasedOnProductAndPreference();

                    // To show only Unassigned LinkType in Primary QP2 not in Linked QP2's
                    if (node.ParentModelView != null && node.LinkAssignedTo.IsFirstLinkOfQP2 && node.ParentModelView.ParentModelView is EnclosureModelView encModelView && encModelView.NumberOfEcoSystemLoops > 0)
                    {
                        visible = false;
                    }
                    break;
                case LinkType.QS:
                case LinkType.IGResidentialLighting:
                    // To show Ecosystem LinkType only in Primary QP2 not in Linked QP2's
                    if (node.ParentModelView != null && node.LinkAssignedTo.IsFirstLinkOfQP2 && node.ParentModelView.ParentModelView is EnclosureModelView enclosureModelView && enclosureModelView.NumberOfEcoSystemLoops > 0)
                    {
                        // A node without a parent skips this test and stays visible.
                        visible = false;
                    }
                    break;
                case LinkType.VingCard:
                    // VingCard appears only when the application reports a VingCard link type
                    // present.
                    visible = ApplicationViewModel.Instance.IsVingCardLinkTypePresent;
                    break;
                case LinkType.GreenPlus:
                case LinkType.GreenPlusClassRateLimited:
                case LinkType.VingCardClassRateLimited:
                case LinkType.QuantumStandalone:
                    // Example: in a MyRoom project IsQuantumOrStandAloneOrMyRoomProduct is true,
                    // so these four types are hidden.
                    visible = !GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();
                    break;
                case LinkType.QSClassRateLimited:
                    // The inverse of the QS rule: visible only on the first link of a QP2 whose
                    // enclosure has ecosystem loops. A node without a parent keeps the default of
                    // true.
                    if (node.ParentModelView != null)
                    {
                        visible = node.LinkAssignedTo.IsFirstLinkOfQP2 && node.ParentModelView.ParentModelView is EnclosureModelView enclosureModel && enclosureModel.NumberOfEcoSystemLoops > 0;
                    }
                    break;
                case LinkType.Zoned:
                    // Zoned is offered when the project enables the HWI keypad feature or a Zoned
                    // link is already present.
                    visible = ModelViews.ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.Zoned);
                    break;
                case LinkType.RadioPowr65:
                    // RadioPowr65 follows the same pattern with the GRX and GXI feature flag.
                    visible = ModelViews.ProjectModelView.GetInstance.IsGRXAndGXIFeatureEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.RadioPowr65);
                    break;
                case LinkType.ECosystemClassRateLimited:
                    visible = false;
                    // Starts hidden and is shown only when the first category of the
                    // EcoSystemDevices model info list contains 3762u. It is then hidden again on
                    // the first link of a QP2 whose enclosure has ecosystem loops.
                    var relatedProductInfo = ProductInfo.Instance.GetModelInfoList(ProductInfoModelInfoListType.EcoSystemDevices).GetModelInfoListCategories().First();
                    if (relatedProductInfo.ModelInfoIDs.Contains(3762u))
                    {
                        visible = true;
                    }
                    if (visible && node.ParentModelView != null && node.ParentModelView.ParentModelView is EnclosureModelView encModel && node.LinkAssignedTo.IsFirstLinkOfQP2 && encModel.NumberOfEcoSystemLoops > 0)
                    {
                        visible = false;
                    }
                    break;
                case LinkType.SystemStationClassRateLimited:
                    // Hidden only for the standalone product type.
                    visible = !GulliverConfiguration.Instance.ProductType.IsStandAloneProduct();
                    break;
            }

            return visible;
        }

        private static bool LinkTypeVisibilityBasedOnProductAndPreference()
        {
            // Quantum, Standalone and MyRoom products always get true. Products where
            // IsQuantumResiOrRadioRa3 holds get true only with the circuit selector panel enabled
            // or an Unassigned link present. Everything else gets false.
            bool value = false;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                value = true;
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                if (ModelViews.ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.Unassigned))
                {
                    value = true;
                }
            }

            return value;
        }

        /// <summary>
        /// Expand area tree view only if the area is not Root Area
        /// </summary>
        /// <param name="areaModelView">Area Model View</param>
        private void ExpandParent(AreaModelView areaModelView)
        {
            // Recursion stops at the root, which is never expanded here; each ancestor below it is
            // expanded in the LinkAssignment context.
            if (areaModelView.IsRoot)
            {
                return;
            }

            areaModelView.IsExpanded[QuantumResiUIContext.LinkAssignment] = true;
            ExpandParent(areaModelView.ParentAreaModelView);
        }

        /// <summary>
        /// Update SelectedLinkNode if selected on other context
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void SelectLinkNode(UIEventArgs args)
        {
            if (SelectedNode != null)
            {
                // The previous base node's highlight is cleared before the published link node
                // takes the selection.
                SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
            }

            LinkNodeModelView linkNodeModelView = (LinkNodeModelView)args.Data;
            SelectedNode = linkNodeModelView;
            SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = true;
        }

        private void SelectedLinkNode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only a LinkType change matters. The popup is closed, and the power text and CCA flag
            // are re-read for the new type.
            if (eventArgs.Value.PropertyName == "LinkType")
            {
                ClosePopupView("AssignmentView");
                this.RaisePropertyChangedEvent(nameof(this.TotalPowerRequiredByDevicesOnLinkText));
                this.RaisePropertyChangedEvent(nameof(this.IsPowerAssignedOnCCALink));
                LinkNodeModelView ln = eventArgs.Sender as LinkNodeModelView;
                if (ln != null && ln.LinkAssignedTo != null)
                {
                    // A listener is added to the base selection's current link, which may be a
                    // different link after the type change, so power and deletion updates keep
                    // arriving.
                    AddPropertyChangeListener(((LinkNodeModelView)this.SelectedNode).LinkAssignedTo, SelectedLinkAssignedTo_PropertyChanged);
                }

                // Publish the SelectedNode PropertyChange event for TTaping, if the TTaping flag for that link changes(DE61162).
                PublishEventForTTapping();
            }
        }

        private void SelectedStandaloneNode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // For the standalone selection, a type change republishes the node's current
            // LinkAssignedTo in this tree's context.
            if (eventArgs.Value.PropertyName == nameof(LinkNodeModelView.LinkType))
            {
                ClosePopupView("AssignmentView");
                // Publish to load deviceSelectionView new link choosen
                UIEventArgs uiEventArguments = new UIEventArgs(base.UIContext, ((LinkNodeModelView)this.selectedStandaloneNode).LinkAssignedTo);
                EventMessenger.PublishEvent<ObjectSelectedEvent,UIEventArgs>(uiEventArguments);
            }
        }

        private void SelectedLinkAssignedTo_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Power totals refresh the power text. When the link is deleted, this handler detaches
            // itself so the deleted link is no longer observed.
            switch (eventArgs.Value.PropertyName)
            {
                case "TotalPowerRequiredByDevicesOnLink":
                    this.RaisePropertyChangedEvent(nameof(this.TotalPowerRequiredByDevicesOnLinkText));
                    return;
                case "IsDeleted":
                    LinkModelView linkModelView = (LinkModelView)eventArgs.Sender;
                    RemovePropertyChangeListener(linkModelView, SelectedLinkAssignedTo_PropertyChanged);
                    return;
            }
        }

        private void SelectLink(UIEventArgs args)
        {
            // The Standalone product routes a selected link into SelectedStandaloneNode. Plain
            // Quantum moves the highlight and SelectedNode to it, and other products ignore it.
            if (IsStandaloneProduct)
            {
                this.SelectedStandaloneNode = args.Data as DomainObjectModelViewBase;
                return;
            }

            if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum)
            {
                if (SelectedNode != null)
                {
                    SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
                }

                LinkModelView linkModelView = (LinkModelView)args.Data;
                SelectedNode = linkModelView;
                SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = true;
            }
        }

        private void SelectEthernetNode(UIEventArgs args)
        {
            // The previous base node's highlight is cleared before the Ethernet node takes the
            // selection.
            if (SelectedNode != null)
            {
                SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = false;
            }

            SelectedNode = (EthernetModelView)args.Data;
            SelectedNode.IsSelected[QuantumResiUIContext.LinkAssignment] = true;
        }

        /// <summary>
        /// On Processor System deselected.
        /// </summary>
        /// <param name="eventArguments">Event arguments data.</param>
        protected override void OnProcessorSystemDeSelected(UIEventArgs eventArguments)
        {
            // Detaching and resetting the flag lets SelectedNodeChanged attach the listener again,
            // to whatever root area is current, on the next selection.
            if (isRootAreaProcessorCountListenerAdded)
            {
                RemoveListenerForRootAreaProcessorCount();
                isRootAreaProcessorCountListenerAdded = false;
            }
        }

        /// <summary>
        /// On Processor System selected.
        /// </summary>
        /// <param name="eventArguments">Event arguments data.</param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // RootAreaModelView is static but read through RootAreaParent, so it is announced
            // again when a processor system is selected.
            RaisePropertyChangedEvent(nameof(RootAreaModelView));
            RaisePropertyChangedEvent("AreasCollectionView");
            
            if (Initialized)
            {
                // The first link is picked only after initialization has finished. Null is passed
                // because that method never reads its argument.
                SelectFirstLinkInAreaTreeHierarchy(null);
            }
        }

        private void OnDesignActionSelected(UIEventArgs<InfoObjects.ReferenceInfo.DesignAction> args)
        {
            // Every design action refreshes the shade, prime-link and Ethernet flags and takes
            // selected links out of edit mode. Only DefineLinkAssignment also picks a link.
            RaisePropertyChangedEvent(nameof(this.IsAllShadeAssignedToPowerSupply));
            RaisePropertyChangedEvent(nameof(this.ShowAddMyRoomPrimeLink));
            RaisePropertyChangedEvent(nameof(this.ShowEthernetLink));

            this.ChangeLinkMode();

            if (args.Data == InfoObjects.ReferenceInfo.DesignAction.DefineLinkAssignment)
            {
                this.SelectFirstLinkInAreaTreeHierarchy(args);
            }
        }

        private void ChangeLinkMode()
        {
            // Fires the filter event for both selections, which publishes only for emergency
            // links, and returns each to view mode, ending any open link-type or name edit.
            RaisePropertyChangedEvent(nameof(LinkTypeList));
            if (this.SelectedStandaloneNode != null)
            {
                this.FireFilterChangeEvent(this.SelectedStandaloneNode);
                this.SelectedStandaloneNode.Mode = ModelViewModes.View;
            }

            if (this.SelectedNode != null)
            {
                this.FireFilterChangeEvent(this.SelectedNode);
                this.SelectedNode.Mode = ModelViewModes.View;
            }
        }

        private void OnProjectModeChange(UIEventArgs args)
        {
            this.ChangeLinkMode();
        }

        private void OnDevicesAutoAssignedOnStandaloneQSLink(UICommunicationEventArgs args)
        {
            // The standalone list is rebuilt here only when nothing is selected yet.
            if (this.SelectedStandaloneNode == null)
            {
                this.UpdateStandAloneLinkList();
            }
        }
        private void OnDeviceCollectionChanged(UIEventArgs args)
        {
            // Device moves change whether the selected link has anything to clear or cut, so both
            // commands are re-queried.
            this.RaiseCanExecuteChangedForClearCommand();
            this.RaiseCanExecuteChangedForCutCommand();
        }

        /// <summary>
        /// Update Standalone LinkModelViewCollection/RadioLinks
        /// </summary>
        internal void UpdateStandAloneLinkList()
        {
            // A new CompositeCollection is built on every call and swapped in through the property
            // setter, which notifies bindings and the Cut command. The container order is
            // QuantumStandalone links, link nodes of all processors (only when any exist), then
            // AreaPrime links; StandaloneQSLinksCount and MyRoomPrimeLinksCount rely on this
            // layout.
            CompositeCollection linkCollection = new CompositeCollection();

            ICollection<LinkModelView> standaloneQSLinkSourceCollection = new List<LinkModelView>();
            standaloneQSLinkSourceCollection = RootAreaParent.LinkModelViewCollection.Where(l => l.LinkType == LinkType.QuantumStandalone).ToList();
            CollectionContainer radioLinkesCollection = new CollectionContainer();
            radioLinkesCollection.Collection = standaloneQSLinkSourceCollection;
            linkCollection.Add(radioLinkesCollection);  // Standalone Radio links

            List<AreaModelView> leafAreas = RootAreaParent.RootAreaModelView.GetAllLeafAreas(false);
            // Processors are ordered by their enclosure's area position among the leaf areas, then
            // by Position, then grouped by enclosure; GroupBy keeps first-occurrence order.
            // Example: processors in leaf areas 1 and 0 come out area 0 first, and positions 2 and
            // 1 in one enclosure come out 1 then 2.
            IEnumerable<IGrouping<EnclosureModelView, ProcessorModelView>> processors = RootAreaParent.RootAreaModelView.AllProcessors.OrderBy(processor => leafAreas.IndexOf((AreaModelView)((EnclosureDeviceModelView)processor).EnclosureModelView.ParentModelView)).ThenBy(processor => ((EnclosureDeviceModelView)processor).Position).GroupBy(processor => ((EnclosureDeviceModelView)processor).EnclosureModelView); //sorting on enc and pos
            if (processors.Count() > 0)
            {
                IList<LinkNodeModelView> linkNodeCollection = new List<LinkNodeModelView>();

                foreach (var processorGrp in processors)
                {
                    foreach (ProcessorModelView processor in processorGrp)
                    {
                        // If the Enclosure is DinRailMyRoomQP2, we will invert the order of all LinkNode of that Processor.
                        if (processor.ParentModelView is EnclosureModelView enclosureModelView && enclosureModelView.EnclosureType == EnclosureType.DinRailMyRoomQP2)
                        {
                            foreach (LinkNodeModelView linkNode in processor.LinkNodeModelViewCollection.Reverse())
                            {
                                linkNodeCollection.Add(linkNode);
                            }
                        }
                        else
                        {
                            foreach (LinkNodeModelView linkNode in processor.LinkNodeModelViewCollection)
                            {
                                linkNodeCollection.Add(linkNode);
                            }
                        }
                    }
                }

                CollectionContainer linkNodeCollectionContainer = new CollectionContainer();
                linkNodeCollectionContainer.Collection = linkNodeCollection;
                linkCollection.Add(linkNodeCollectionContainer); //  Prime links
            }

            ICollection<LinkModelView> dimmerSourceCollection = new List<LinkModelView>();
            dimmerSourceCollection = RootAreaParent.LinkModelViewCollection.Where(l => l.LinkType == LinkType.AreaPrime).ToList();
            CollectionContainer dimmerLinkesCollection = new CollectionContainer();
            dimmerLinkesCollection.Collection = dimmerSourceCollection;
            linkCollection.Add(dimmerLinkesCollection);  // MyRoomLink

            StandaloneLinksCollection = linkCollection;
        }

        /// <summary>
        /// This method returns whether all Areas and Shade are assigned to power supply.
        /// </summary>
        /// <returns>Returns a bool value.</returns>
        private bool VerifyAllShadeAssignedToPowerSupply()
        {
            // Defaults to true, including when nothing is selected. The first Shade or
            // WindowTreatment device on the selected link without an assigned power supply output
            // makes the result false and stops the scan. Other devices and nodes without a device
            // are ignored.
            bool isAllShadeAssignedToPowerSupply = true;
            if (this.SelectedStandaloneNode != null && this.LinkAssignedToSelectedLinkNode != null)
            {
                foreach (LinkNodeModelView linkNode in this.LinkAssignedToSelectedLinkNode.LinkNodeModelViewCollection)
                {
                    if (linkNode.DeviceModelView != null)
                    {
                        DeviceModelViewBase device = linkNode.DeviceModelView as DeviceModelViewBase;
                        if (device != null)
                        {
                            if (device.EnclosureDeviceInfo != null)
                            {
                                if (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Shade ||
                                device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.WindowTreatment)
                                {
                                    if (linkNode.DeviceModelView.PowerSupplyOutputAssignedTo == null)
                                    {
                                        isAllShadeAssignedToPowerSupply = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return isAllShadeAssignedToPowerSupply;
        }

        private LinkModelView GetLinkAssignedToLinkNode(DomainObjectModelViewBase linkNode)
        {
            // For Quantum and MyRoom products with a base selection, the argument is ignored:
            // SelectedNode itself is returned if it is a link, its link if it is a link node,
            // otherwise null.
            if (CurrentProductType.IsQuantumOrMyRoomProduct() && SelectedNode != null)
            {
                if (SelectedNode is LinkModelView)
                {
                    return SelectedNode as LinkModelView;
                }

                if (!(SelectedNode is LinkNodeModelView))
                {
                    return null;
                }

                return ((LinkNodeModelView)SelectedNode).LinkAssignedTo;
            }

            // Otherwise the argument resolves the same way, and any other type gives null.
            if (linkNode is LinkNodeModelView)
            {
                return ((LinkNodeModelView)linkNode).LinkAssignedTo;
            }

            return linkNode as LinkModelView;
        }

        #region PasteClear

        /// <summary>
        /// Method to Cut selected node.
        /// </summary>
        /// <param name="parameter">Could be a LinkModelView or linkNodeModelView which is to be cut.</param>
        protected override void Cut(object parameter)
        {
            // Cut only records the source link, and nothing moves until Paste. A link node stands
            // for the link it is assigned to; any other parameter leaves an earlier cut source in
            // place.
            if (parameter is LinkModelView)
            {
                this.linkToMoveAssignmentsFrom = parameter as LinkModelView;
            }
            else if (parameter is LinkNodeModelView)
            {
                this.linkToMoveAssignmentsFrom = (parameter as LinkNodeModelView).LinkAssignedTo;
            }

            this.RaiseCanExecuteChangedForPasteCommand();
        }

        private void RaiseCanExecuteChangedForPasteCommand()
        {
            // Each helper re-queries its command only when it is a DelegateCommand with the
            // expected type argument; a null or differently typed command is skipped.
            var pasteCommand = this.PasteCommand as DelegateCommand<object>;
            if (pasteCommand != null)
            {
                pasteCommand.RaiseCanExecuteChanged();
            }
        }

        private void RaiseCanExecuteChangedForEditCommand()
        {
            var editCommand = this.EditCommand as DelegateCommand<object>;
            if (editCommand != null)
            {
                editCommand.RaiseCanExecuteChanged();
            }
        }

        private void RaiseCanExecuteChangedForClearCommand()
        {
            var clearCommand = this.ClearAssignmentCommand as DelegateCommand<DomainObjectModelViewBase>;
            if (clearCommand != null)
            {
                clearCommand.RaiseCanExecuteChanged();
            }
        }

        private void RaiseCanExecuteChangedForCutCommand()
        {
            var cutCommand = this.CutCommand as DelegateCommand<object>;
            if (cutCommand != null)
            {
                cutCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Method to Paste the Copied node.
        /// </summary>
        /// <param name="parameter">Could be a LinkModelView or LinkNodeModelView which to be pasted.</param>
        protected override void Paste(object parameter)
        {
            string message = string.Empty;

            // The paste target is the given link, or the link of the given link node.
            LinkModelView newLink = parameter as LinkModelView ?? (parameter as LinkNodeModelView).LinkAssignedTo;

            try
            {
                // PasteCommandInProgress is set for the whole move and reset in finally, so it is
                // cleared on success and failure alike.
                ProjectModelView.PasteCommandInProgress = true;
                // Nothing moves when the target is the cut source itself or the source has no
                // devices; the clipboard is still cleared in both cases.
                if (this.linkToMoveAssignmentsFrom != newLink && this.linkToMoveAssignmentsFrom.DevicesOnLink.Count > 0)
                {
                    // Move the assignments of the cut link to the selected link.
                    newLink.MoveAssignmentsFromLink(this.linkToMoveAssignmentsFrom);

                    // This code is added for setting the 'Edit Color Table' button in
                    // DMX Color Mixing that is in TreeView toolbar
                    this.linkToMoveAssignmentsFrom.OnPropertyChanged(nameof(this.linkToMoveAssignmentsFrom.AssignedDeviceNodes));

                    // Failures collected during the move are reported together. When the only
                    // failure is ERROR_LINK_SHADE or ERROR_LINK_DEVICE_CONLIMIT, the
                    // maximum-exceeded text naming the target link type is shown instead. The
                    // collection is emptied after it is shown.
                    if (ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
                    {
                        message = ClipboardContext.Instance.GetMessageForAllExceptions();

                        if (ClipboardContext.Instance.CopyPasteExceptions.Count == 1)
                        {
                            if (ClipboardContext.Instance.CopyPasteExceptions.ContainsKey(BusinessRulesErrorCodeEnum.ERROR_LINK_SHADE) ||
                            ClipboardContext.Instance.CopyPasteExceptions.ContainsKey(BusinessRulesErrorCodeEnum.ERROR_LINK_DEVICE_CONLIMIT))
                            {
                                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LinkAssignmentMaxExceeded, BelridorEnum.GetValueString(newLink.LinkType));
                            }
                        }

                        base.MessageDialogService.ShowError(message);
                        ClipboardContext.Instance.CopyPasteExceptions.Clear();
                    }

                    // Refresh all the devices selected on the link to update the AreaColor information
                    UICommunicationEventArgs uiCommunicationEventArgsDeviceSelected = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
                    // This class receives the same event in OnDeviceCollectionChanged, which
                    // re-queries Clear and Cut.
                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgsDeviceSelected);
                }

                // This runs inside the try, so a pre-validation failure keeps the cut source and
                // the user can paste onto another link.
                this.ClearClipboard();
            }
            catch (PreValidationException ex) //When something goes wrong, shows error message 
            {
                message = ex.Message;
                // Phase-system errors are reworded to name both the source and target link types,
                // and limit errors get the maximum-exceeded text.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERROR_CANNOT_ADD_PHASE_SYSTEM)
                {
                    message = BelridorI18NReader.GetReader().ReplaceTokens(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LinkChangeErrorMessage),
                                BelridorEnum.GetValueString(this.linkToMoveAssignmentsFrom.LinkType),
                                BelridorEnum.GetValueString(newLink.LinkType));
                }
                else if ((ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERROR_LINK_SHADE) ||
                        (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERROR_LINK_DEVICE_CONLIMIT))
                {
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LinkAssignmentMaxExceeded, BelridorEnum.GetValueString(newLink.LinkType));
                }

                base.MessageDialogService.ShowError(message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Method to check if copied node can be pasted or not.
        /// </summary>
        /// <param name="parameter">Could be a linkModelView or linkNodeModelView.</param>
        /// <returns>True, if copied node can be pasted otherwise false.</returns>
        protected override bool CanPaste(object parameter)
        {
            // Only the standalone selection is a paste target. Dali or Ethernet sources, or a Dali
            // target, require identical types. A MyRoom-link source pastes onto a MyRoom link in
            // the same area or, if owner-less, onto a processor QS link without an area. Any other
            // source needs a target passing CanCutPasteLink. Example: a Dali source and a QS
            // target give false.
            LinkModelView newLink = this.SelectedStandaloneNode as LinkModelView;

            if (this.linkToMoveAssignmentsFrom != null)
            {
                if (newLink == null)
                {
                    LinkNodeModelView linkNodeModelView = this.SelectedStandaloneNode as LinkNodeModelView;
                    newLink = linkNodeModelView != null ? linkNodeModelView.LinkAssignedTo : null;
                }

                if (newLink != null)
                {
                    if ((this.linkToMoveAssignmentsFrom.LinkInfo.LinkType == LinkType.Dali) ||
                        (newLink.LinkInfo.LinkType == LinkType.Dali) ||
                        (this.linkToMoveAssignmentsFrom.LinkInfo.LinkType == LinkType.Ethernet))
                    {
                        return this.linkToMoveAssignmentsFrom.LinkInfo.LinkType == newLink.LinkInfo.LinkType;
                    }

                    if (this.linkToMoveAssignmentsFrom.LinkInfo.LinkType.IsMyRoomLink())
                    {
                        if (newLink.LinkInfo.LinkType.IsMyRoomLink() && newLink.AssociatedArea == this.linkToMoveAssignmentsFrom.AssociatedArea)
                        {
                            return true;
                        }
                        else if (this.linkToMoveAssignmentsFrom.LinkInfo.LinkType.IsOwnerLess() && newLink.LinkInfo.LinkType.IsProcessorQSLinkType() && newLink.AssociatedArea == null)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CanCutPasteLink(newLink))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool CanExecuteClearAssignments(object sender)
        {
            bool linkhasDevices = false;
            LinkModelView selectedLink = this.SelectedStandaloneNode as LinkModelView;
            PegasusLinkNodeModelView pegasusLink = this.SelectedStandaloneNode as PegasusLinkNodeModelView;

            // A Pegasus link node can be cleared when its link has any link node that is not the
            // link owner.
            if (pegasusLink != null)
            {
                linkhasDevices = pegasusLink.LinkAssignedTo.LinkNodeModelViewCollection.Any(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner);
            }
            else
            {
                if (this.SelectedStandaloneNode is LinkNodeModelView)
                {
                    selectedLink = (this.SelectedStandaloneNode as LinkNodeModelView).LinkAssignedTo;
                    // Link nodes are first checked with CanNotCutOrClearDevicesFromLink, which
                    // blocks links whose devices all sit in the owner's enclosure.
                    if (this.CanNotCutOrClearDevicesFromLink(selectedLink))
                    {
                        return false;
                    }
                }

                // DBI and DMX links are never clearable. Processor link nodes and processor power
                // associations are not counted, and on a shade power link QP4 devices are excluded
                // too. Example: 2 device nodes, 1 processor node and 1 non-processor power
                // association count 3, so the link can be cleared.
                if ((selectedLink != null) && (!selectedLink.IsDbiLink) && !(selectedLink.IsDMXLink))
                {
                    var linkNodeCollection = selectedLink.LinkNodeModelViewCollection.Where(linkNode => !(linkNode.DeviceModelView is ProcessorModelView));
                    var powerLinkAssociationsCollection = selectedLink.PowerSupplyLinkAssociations.Where(linkAssociation => !(linkAssociation.ParentPowerSupplyDevice is ProcessorModelView));

                    if (selectedLink.IsShadePowerLink)
                    {
                        linkNodeCollection = linkNodeCollection.Where(linkNode =>
                        {
                            DeviceModelViewBase device = linkNode.DeviceModelView as DeviceModelViewBase;
                            return device == null || !device.IsQP4Device;
                        });
                        powerLinkAssociationsCollection = powerLinkAssociationsCollection.Where(linkAssociation => !linkAssociation.ParentPowerSupplyDevice.IsQP4Device).ToList();
                    }

                    if ((linkNodeCollection.Count() + powerLinkAssociationsCollection.Count()) > 0)
                    {
                        linkhasDevices = true;
                    }
                }
            }

            return linkhasDevices;
        }

        /// <summary>
        /// Method to check if node can be cutted or not.
        /// </summary>
        /// <param name="parameter">Could be a linkModelView or linkNodeModelView.</param>
        /// <returns>True, if node can be cutted otherwise false.</returns>
        protected override bool CanCut(object parameter)
        {
            // Follows the clear rules with differences: a Pegasus link counts link nodes whose
            // parent is not a processor, and any other link must pass CanCutPasteLink.
            bool linkhasDevices = false;
            LinkModelView selectedLink = this.SelectedStandaloneNode as LinkModelView;
            PegasusLinkNodeModelView pegasusLink = this.SelectedStandaloneNode as PegasusLinkNodeModelView;

            if (pegasusLink != null)
            {
                linkhasDevices = pegasusLink.LinkAssignedTo.LinkNodeModelViewCollection.Any(linkNode => !(linkNode.ParentModelView is ProcessorModelView));
            }
            else
            {
                if (this.SelectedStandaloneNode is LinkNodeModelView)
                {
                    selectedLink = (this.SelectedStandaloneNode as LinkNodeModelView).LinkAssignedTo;
                    if (this.CanNotCutOrClearDevicesFromLink(selectedLink))
                    {
                        return false;
                    }
                }

                ////do not allow moving anything from a shade power link and dmx input link
                if ((selectedLink != null) && CanCutPasteLink(selectedLink))
                {
                    var linkNodeCollection = selectedLink.LinkNodeModelViewCollection.Where(linkNode => !(linkNode.DeviceModelView is ProcessorModelView));
                    var powerLinkAssociationsCollection = selectedLink.PowerSupplyLinkAssociations.Where(linkAssociation => !(linkAssociation.ParentPowerSupplyDevice is ProcessorModelView));

                    if (linkNodeCollection.Count() + powerLinkAssociationsCollection.Count() > 0)
                    {
                        // A MyRoom prime-or-plus link or a Dali link cannot be cut while its area
                        // has fewer than two assigned links of that kind. Example: an area with
                        // one Dali link counts 1, which is below 2, so that link cannot be cut;
                        // with two, either can.
                        if (!(selectedLink.LinkType.IsMyRoomPrimeOrPlusLink() && selectedLink.AssociatedArea.GetAssignedLinks().Count(link => link.LinkInfo.LinkType.IsMyRoomPrimeOrPlusLink()) < 2))
                        {
                            if (!(selectedLink.LinkType == LinkType.Dali && selectedLink.AssociatedArea.GetAssignedLinks().Count(link => link.LinkInfo.LinkType == LinkType.Dali) < 2))
                            {
                                linkhasDevices = true;
                            }
                        }
                    }
                }
            }

            return linkhasDevices;
        }

        private bool CanCutPasteLink(LinkModelView link)
        {
            // Shared gate for Cut and Paste: shade power, DBI and DMX links can neither give nor
            // take moved assignments.
            return !link.IsShadePowerLink && !link.IsDbiLink && !link.IsDMXLink;
        }

        /// <summary>
        /// Whether an item can be edited or not.
        /// </summary>
        /// <param name="parameter">Treeview item.</param>
        protected override bool CanEdit(object parameter)
        {
            // Editing is refused for the first link of a DIN-rail processor, for shade power
            // links, and for an AreaPrime link when no other area can take a prime link. Otherwise
            // it is allowed, including when nothing is selected.
            LinkModelView selectedLink = null;

            if (this.SelectedStandaloneNode is LinkModelView)
            {
                selectedLink = this.SelectedStandaloneNode as LinkModelView;
            }
            else if(this.SelectedStandaloneNode is LinkNodeModelView linkNodeModelView)
            {
                selectedLink = linkNodeModelView.LinkAssignedTo;                
                if (selectedLink.IsDinRailProcessorFirstLink)
                {
                    return false;
                }
            }

            if (selectedLink != null)
            {
                if (selectedLink.IsShadePowerLink)
                {
                    return false;
                }
                else if (selectedLink.LinkType == LinkType.AreaPrime && AreasAssignableOnMyRoomPrimeLink.OfType<Area>().Count() == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to clear all the assignments from selected LinkModelView or LinkNodeModelView.
        /// </summary>
        /// <param name="selectedItem">Selected LinkModelView or LinkNodeModelView.</param>
        private void ClearAssignmentsFromLink(DomainObjectModelViewBase selectedItem)
        {
            PegasusLinkNodeModelView selectedPegasusLinkNode = selectedItem as PegasusLinkNodeModelView;

            LinkModelView selectedLink = selectedItem as LinkModelView;
            if (selectedItem is LinkNodeModelView)
            {
                selectedLink = (selectedItem as LinkNodeModelView).LinkAssignedTo;
            }

            if (selectedPegasusLinkNode != null)
            {
                // Pegasus nodes are cleared separately: every link node whose parent is not a
                // processor is unassigned after a single confirmation.
                List<LinkNodeModelView> lnCollection = ((PegasusLinkNodeModelView)selectedPegasusLinkNode).LinkAssignedTo.LinkNodeModelViewCollection.Where(linkNode => !(linkNode.ParentModelView is ProcessorModelView)).ToList();
                if (lnCollection.Any())
                {
                    if (base.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ClearDevicesMessage, VisualIdManager.GetManager().GetString(I18NStringKey.Link)),
                        CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                    {
                        lnCollection.ForEach(ln => ((PegasusLinkNodeModelView)selectedPegasusLinkNode).LinkAssignedTo.UnassignLinkNode(ln, true));
                    }
                }
            }
            else if (selectedLink != null)
            {
                IEnumerable<LinkNodeModelView> linkNodeCollection = null;

                // A processor without an enclosure has no owner link node enclosure
                if (selectedLink.OwnerLinkNode != null)
                {
                    EnclosureModelView parentEnc = selectedLink.OwnerLinkNode.GetAncestorObject(ObjectType.Enclosure) as EnclosureModelView;

                    // In a DinRailDimRelayHybrid enclosure only processor nodes are kept.
                    // Elsewhere, nodes whose grandparent is the owner's own enclosure are kept,
                    // and only nodes from other enclosures are cleared.
                    if (parentEnc != null && parentEnc.EnclosureType == EnclosureType.DinRailDimRelayHybrid)
                    {
                        linkNodeCollection = selectedLink.LinkNodeModelViewCollection.Where(linkNode => !(linkNode.DeviceModelView is ProcessorModelView));
                    }
                    else
                    {
                        linkNodeCollection = selectedLink.LinkNodeModelViewCollection.Where(linkNode => !(linkNode.ParentModelView.ParentModelView == parentEnc));
                    }
                }
                else
                {
                    linkNodeCollection = selectedLink.LinkNodeModelViewCollection.Where(linkNode => !(linkNode.DeviceModelView is ProcessorModelView));
                }

                var powerLinkAssociationsCollection = selectedLink.PowerSupplyLinkAssociations.Where(linkAssociation => !(linkAssociation.ParentPowerSupplyDevice is ProcessorModelView));

                if (selectedLink.IsShadePowerLink)
                {
                    linkNodeCollection = linkNodeCollection.Where(linkNode =>
                    {
                        DeviceModelViewBase device = linkNode.DeviceModelView as DeviceModelViewBase;
                        return device == null || !device.IsQP4Device;
                    });
                    powerLinkAssociationsCollection = powerLinkAssociationsCollection.Where(linkAssociation => !linkAssociation.ParentPowerSupplyDevice.IsQP4Device).ToList();
                }

                // deviceCount decides whether to prompt at all; with zero, nothing is unassigned
                // and only the final notification runs.
                int deviceCount = linkNodeCollection.Count() + powerLinkAssociationsCollection.Count();
                // The prompt names the selected node. For link nodes in Quantum, Standalone or
                // MyRoom products, it becomes the localized word for link followed by the
                // LinkNodeInfo description (for DinRailMyRoomQP2) or the link number. Example:
                // link number 2 gives that word, a space and 2.
                string deviceName = this.SelectedStandaloneNode.Name;
                LinkNodeModelView selLinkNode = this.SelectedStandaloneNode as LinkNodeModelView;
                EnclosureModelView encModel = null;
                if (selLinkNode != null)
                {
                    encModel = this.SelectedStandaloneNode.ParentModelView.ParentModelView as EnclosureModelView;
                }

                string linkString = VisualIdManager.GetManager().GetString(I18NStringKey.Link);
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && encModel != null)
                {
                    if (encModel.EnclosureType == EnclosureType.DinRailMyRoomQP2)
                    {
                        deviceName = linkString + " " + selLinkNode.LinkNodeInfo.Description;
                    }
                    else
                    {
                        deviceName = linkString + " " + selLinkNode.LinkNumber.ToString();
                    }
                }

                if (deviceCount > 0 && base.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ClearDevicesMessage, deviceName), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                {
                    // InterconnectCableBox devices are unassigned before all others, and Except
                    // appends the remaining nodes in their original order. A node whose
                    // LinkAssignedTo is already null is skipped.
                    var centrallyMountedDevices = linkNodeCollection.Where(linkNode => linkNode.DeviceModelView.ModelInfo.EnclosureDeviceInfo != null && linkNode.DeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.InterconnectCableBox).ToList();
                    centrallyMountedDevices.AddRange(linkNodeCollection.Except(centrallyMountedDevices));
                    centrallyMountedDevices.ForEach(linkNode => { if (linkNode.LinkAssignedTo != null) { selectedLink.UnassignLinkNode(linkNode, true); } });

                    // Power associations are read from the link again after the node unassignments
                    // and copied with ToList before the loop unassigns each parent power supply.
                    // Shade power links get the same QP4 filter.
                    var emergencyPowerLinkAssociationsCollection = selectedLink.PowerSupplyLinkAssociations.Where(linkAssociation => !(linkAssociation.ParentPowerSupplyDevice is ProcessorModelView)).ToList();
                    if (selectedLink.IsShadePowerLink)
                    {
                        emergencyPowerLinkAssociationsCollection = emergencyPowerLinkAssociationsCollection.Where(linkAssociation => !linkAssociation.ParentPowerSupplyDevice.IsQP4Device).ToList();
                    }

                    if (emergencyPowerLinkAssociationsCollection.Count > 0)
                    {
                        emergencyPowerLinkAssociationsCollection.ForEach(powerSupplpyLinkAssociation => selectedLink.UnassignPowerSupplyDevice(powerSupplpyLinkAssociation.ParentPowerSupplyDevice));
                    }

                    // A cleared link can no longer be a cut source, so a pending cut from it is
                    // dropped and Paste and Edit are re-queried.
                    if (this.linkToMoveAssignmentsFrom != null && this.linkToMoveAssignmentsFrom.Equals(selectedLink))
                    {
                        this.linkToMoveAssignmentsFrom = null;
                        this.RaiseCanExecuteChangedForPasteCommand();
                        this.RaiseCanExecuteChangedForEditCommand();
                    }
                }
            }

            // Raised even when nothing was cleared, so counts bound to the standalone collection
            // are re-read.
            base.RaisePropertyChangedEvent(nameof(this.StandaloneLinksCollection));
        }

        #endregion

        private void PublishEventForTTapping()
        {
            // Applies only to products that support T-taps and only when the base selection is a
            // link node. The event carries the link resolved by GetLinkAssignedToLinkNode.
            if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && SelectedNode is LinkNodeModelView)
            {
                UICommunicationEventArgs uiCommunicationEventArgsSelectTTap = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.SelectTTapView, this.GetLinkAssignedToLinkNode(SelectedNode));
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgsSelectTTap);
            }
        }

        /// <summary>
        /// Clears the clipboard.
        /// </summary>
        private void ClearClipboard()
        {
            // Paste is re-queried only when a cut source was actually pending.
            if (this.linkToMoveAssignmentsFrom != null)
            {
                this.linkToMoveAssignmentsFrom = null;
                this.RaiseCanExecuteChangedForPasteCommand();
            }
        }

        /// <summary>
        /// Determines if user cannot Cut/Clear devices from link.
        /// </summary>
        /// <param name="selectedLink">Link which has devices assigned.</param>
        /// <returns>True, if cut/clear is not possible, otherwise false.</returns>
        private bool CanNotCutOrClearDevicesFromLink(LinkModelView selectedLink)
        {
            // Looks up the enclosure of the link's owner node. In a DinRailDimRelayHybrid
            // enclosure the link is blocked when every device on it is a processor; elsewhere,
            // when every device sits directly in the owner's enclosure. All over an empty device
            // list is true, so a link with no devices is also blocked.
            bool returnValue = false;
            EnclosureModelView parentEnc = selectedLink.OwnerLinkNode.GetAncestorObject(ObjectType.Enclosure) as EnclosureModelView;
            if (parentEnc != null && parentEnc.EnclosureType == EnclosureType.DinRailDimRelayHybrid)
            {
                returnValue = selectedLink.DevicesOnLink.Count(device => !device.IsProcessor) == 0;
            }
            else
            {
                returnValue = selectedLink.DevicesOnLink.All(device => device.ParentModelView == parentEnc);
            }

            return returnValue;
        }

        #region private fields
        /// <summary>
        /// Guards AddListenerForRootAreaProcessorCount so the root-area listener is attached only
        /// once until the processor system is deselected.
        /// </summary>
        private bool isRootAreaProcessorCountListenerAdded;
        /// <summary>
        /// Backing field for SelectedStandaloneNode; it is written only through the setter, which
        /// manages listeners and notifications.
        /// </summary>
        private DomainObjectModelViewBase selectedStandaloneNode;
        /// <summary>
        /// Null until UpdateStandAloneLinkList first runs; members that index its containers depend
        /// on that rebuild.
        /// </summary>
        private CompositeCollection standaloneLinks;
        /// <summary>
        /// Cut source: set by Cut, read by CanPaste and Paste, and set to null by Paste,
        /// ClearClipboard and clearing that link's assignments. Null means there is nothing to
        /// paste.
        /// </summary>
        private LinkModelView linkToMoveAssignmentsFrom;
        private bool showDetail;
        /// <summary>
        /// The localized format for ProjectLinkText, read once when the instance is created.
        /// </summary>
        private readonly string projectLinksFormat = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProjectLinks);
        #endregion
    }
}
