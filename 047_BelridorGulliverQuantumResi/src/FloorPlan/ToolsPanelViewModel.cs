/*
 * Drives the annotation palette by keeping a grouped, name-sorted view of the project's annotation
 * templates and tracking one selected template. It also provides commands to add, edit, toggle the
 * layer of, select the users of and delete those templates. The selection is kept in step with the
 * shared FloorPlanViewCommonData singleton in both directions: the setter pushes the value there,
 * and the singleton's change notifications come back through
 * FloorPlanViewCommonData_PropertyChanged, which also clears the selection when a non-annotation
 * drawing handler is chosen. Command availability is re-queried when the selection changes, when
 * the selected template reports HasTemplateUsers, and when the selected floor changes. Both delete
 * paths ask for confirmation first and show any PreValidationException as an error. Listeners
 * added in the constructor and in ConfigureCommands are removed in OnDispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;
using myBelridorService = Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ToolsPanelViewModel : ViewModelBase, IPaletteViewModel
    {
        /// <summary>
        /// Created on the first read of AnnotationTemplates and then reused, so grouping and the
        /// custom sort are set up only once per instance.
        /// </summary>
        private ObservableCollectionView annotationTemplates;
        /// <summary>
        /// Backing field for the selection; the setter moves the property-change listener from the
        /// old template to the new one, so at most one template is listened to at a time.
        /// </summary>
        private DomainObjects.AnnotationTemplate selectedAnnotationTemplate;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolsPanelViewModel"/> class.
        /// </summary>
        public ToolsPanelViewModel()
        {
            // Attached in the constructor so that floor, handler and selection changes on the
            // shared singleton reach this view model from the start; OnDispose removes it again.
            AddPropertyChangeListener(FloorPlanViewCommonData.GetInstance(), FloorPlanViewCommonData_PropertyChanged);

        }

        public override void Initialize()
        {
            // Bitwise flag test that is true only when every bit of the tested channel flag is set
            // in the user's ChannelTypes; for other users the default-template step is skipped
            // entirely.
            if ((myBelridorService.UserManager.Instance.GetCurrentUser().ChannelTypes & myBelridorService.ChannelTypes.Oblania) == myBelridorService.ChannelTypes.Oblania)
            {
                // Checks for Oblania Only Project and Sample Project.
                // If the project has only default-type annotations, adds the default Oblania annotations.
                if (!Project.Fetch().ObservableAnnotationTemplates.Any(x => x.AnnotationType != default(AnnotationType)))
                {
                    // The Any test is negated, so a project with no templates at all also passes
                    // it and receives the default set.
                    AnnotationTemplate.AddDefaultOblaniaAnnotations(Project.Fetch());
                }
            }

            base.Initialize();
        }

        /// <summary>
        /// Gets The palette type.
        /// </summary>
        public PaletteType PaletteType
        {
            get
            {
                return PaletteType.Tools;
            }
        }

        /// <summary>
        /// Gets the annotation templates in the project.
        /// </summary>
        public ListCollectionView AnnotationTemplates
        {
            get
            {
                // The project's template collection is fetched when the view is first built, not
                // in the constructor.
                if (this.annotationTemplates == null)
                {
                    this.annotationTemplates = new ObservableCollectionView(Project.Fetch().ObservableAnnotationTemplates);
                    // Groups by each template's GroupDisplayName; within every group the
                    // CustomSort set next decides the order.
                    this.annotationTemplates.GroupDescriptions.Add(new PropertyGroupDescription("GroupDisplayName"));
                    // A CustomSort comparer replaces any SortDescriptions, so ordering comes only
                    // from template names; because the view does not re-sort itself when a name
                    // changes, AnnotationTemplate_PropertyChanged calls Refresh after a rename.
                    this.annotationTemplates.CustomSort = new AnnotationsAlphaNumericComparer();
                }

                // Binders get the wrapped ListCollectionView, not the ObservableCollectionView
                // wrapper itself.
                return this.annotationTemplates.View;
            }
        }


        public bool IsDefaultPerimeter
        {
            get
            {
                // True only when a floor is selected and the selected template is a
                // PerimeterAnnotationTemplate whose IsDefault is set; CanDeleteFromProject uses it
                // to refuse deleting that template.
                return (SelectedFloor != null && SelectedAnnotationTemplate is DomainObjects.PerimeterAnnotationTemplate && ((DomainObjects.PerimeterAnnotationTemplate)SelectedAnnotationTemplate).IsDefault);
            }
        }
        /// <summary>
        /// Gets or sets the selected Annotation Template.
        /// </summary>
        public DomainObjects.AnnotationTemplate SelectedAnnotationTemplate
        {
            get
            {
                return this.selectedAnnotationTemplate;
            }

            set
            {
                // Assigning the template that is already selected does nothing, which is what ends
                // the round trip through FloorPlanViewCommonData when the singleton echoes the
                // value back.
                if (this.selectedAnnotationTemplate != value)
                {
                    if (this.selectedAnnotationTemplate != null)
                    {
                        // Detaching the previous template first stops its rename and
                        // HasTemplateUsers notifications from affecting this panel once it is no
                        // longer selected.
                        RemovePropertyChangeListener(this.selectedAnnotationTemplate, AnnotationTemplate_PropertyChanged);
                    }

                    this.selectedAnnotationTemplate = value;

                    // The singleton then raises SelectedAnnotationTemplate, and the handler below
                    // assigns the same value back, which stops at the inequality check above.
                    FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate = this.selectedAnnotationTemplate;
                    // SelectAll and both delete commands decide CanExecute from the selection, so
                    // all three are re-queried on every change.
                    this.RaiseCanExecuteChanged<object>(this.SelectAllCommand);
                    this.RaiseCanExecuteChanged<object>(this.DeleteFromFloorPlanCommand);
                    this.RaiseCanExecuteChanged<object>(this.DeleteFromProjectCommand);
                    if (this.selectedAnnotationTemplate != null)
                    {
                        AddPropertyChangeListener(this.selectedAnnotationTemplate, AnnotationTemplate_PropertyChanged);
                    }

                    // The selection notification is queued on the dispatcher at Render priority,
                    // while IsDefaultPerimeter is raised immediately below.
                    this.RaisePropertyChangedEventAsync("SelectedAnnotationTemplate", DispatcherPriority.Render);

                    RaisePropertyChangedEvent("IsDefaultPerimeter");

                }
            }
        }


        /// <summary>
        /// Gets the Main Floor Plan Canvas.
        /// </summary>
        public IShape FloorPlanCanvas
        {
            get
            {
                // Read from the shared singleton on every access; nothing is cached here.
                return FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;
            }
        }

        /// <summary>
        /// Gets the selected levels.
        /// </summary>
        public GraphicalSheet SelectedFloor
        {
            get
            {
                return FloorPlanViewCommonData.GetInstance().SelectedFloor;
            }
        }

        /// <summary>
        /// Gets the toggle annotation layer command.
        /// </summary>
        public ICommand ToggleAnnotationLayerCommand { get; private set; }

        /// <summary>
        /// Gets the Add Annotation layer command.
        /// </summary>
        public ICommand AddAnnotationCommand { get; private set; }

        ///<summary>
        ///Edit Annotation layer command.
        ///</summary>
        public ICommand EditCommand { get; private set; }

        /// <summary>
        /// Gets the Delete Annotation Command from the Floor Plan.
        /// </summary>
        public ICommand DeleteFromFloorPlanCommand { get; private set; }

        /// <summary>
        /// Gets the Delete Annotation Command from the Project.
        /// </summary>
        public ICommand DeleteFromProjectCommand { get; private set; }

        /// <summary>
        /// Gets the Select All Command.
        /// </summary>
        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are configured before this panel adds its own.
            base.ConfigureCommands();
            this.ToggleAnnotationLayerCommand = new DelegateCommand<object>(ToggleAnnotationLayer);
            this.AddAnnotationCommand = new DelegateCommand<object>(AddAnnotation);
            this.EditCommand = new DelegateCommand<object>(EditAnnotationProperties);
            // Only the two delete commands and SelectAll have CanExecute predicates; toggle, add
            // and edit are always enabled.
            this.DeleteFromFloorPlanCommand = new DelegateCommand<object>(DeleteFromFloorPlan, CanDeleteFromFloorPlan);
            this.DeleteFromProjectCommand = new DelegateCommand<object>(DeleteFromProject, CanDeleteFromProject);
            this.SelectAllCommand = new DelegateCommand<object>(SelectAll, CanSelectAll);
            // This collection listener is removed again in OnDispose.
            AddCollectionChangeListener(Project.Fetch().ObservableAnnotationTemplates, ObservableAnnotationTemplates_PropertyChanged);
        }

        private void ObservableAnnotationTemplates_PropertyChanged(CollectionChangeEventArgs e)
        {
            // Only Add actions carrying at least one item change the selection; when several items
            // arrive in one event the last is selected, for example adding A and B together
            // selects B.
            if (e.Value.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.Value.NewItems != null && e.Value.NewItems.Count > 0)
            {
                // Each added item is cast, so the collection is expected to hold only
                // AnnotationTemplate objects.
                DomainObjects.AnnotationTemplate addedItem = (AnnotationTemplate)e.Value.NewItems[e.Value.NewItems.Count - 1];
                this.SelectedAnnotationTemplate = addedItem;
            }

            // Raised after every collection change, including removals and resets, not only after
            // adds.
            this.RaisePropertyChangedEvent("AnnotationTemplates");
        }

        private void EditAnnotationProperties(object parameter)
        {
            // Uses the same AddAnnotationsView dialog as AddAnnotation; only the title passed to
            // ShowViewAsModalDialog differs.
            DialogHandle dialog = this.PrepareDialog("AddAnnotationsView");

            UIEventArgs args = new UIEventArgs(this.UIContext, parameter);

            // The parameter becomes the selection before the dialog opens; a null parameter clears
            // the selection.
            this.SelectedAnnotationTemplate = (DomainObjects.AnnotationTemplate)parameter;

            // Published after the dialog is prepared and before it is shown, with the clicked
            // template as the event data.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

            base.ShowViewAsModalDialog(
                dialog,
                VisualIdManager.GetManager().GetI18NManager().GetString(BelridorI18N.EditAnnotationProperties),
                false);
        }

        /// <summary>
        ///  Determines if all the same type of the dependent objects can be selected.
        /// </summary>
        /// <param name="parameter">The template.</param>
        /// <returns>True when there is at least one entity to be selected.</returns>
        private bool CanSelectAll(object parameter)
        {
            // Needs a selected template and at least one user on the current floor whose
            // AssociatedTemplate is set, whereas CanDeleteFromFloorPlan counts every user.
            return this.SelectedAnnotationTemplate != null
                && this.SelectedAnnotationTemplate.GetAssociatedTemplateUsers(this.SelectedFloor).Any(tu => tu.AssociatedTemplate != null);
        }

        /// <summary>
        ///  Selects the annotations with that template in the canvas.
        /// </summary>
        /// <param name="parameter">The template.</param>
        private void SelectAll(object parameter)
        {
            // Works on the command parameter rather than the current selection, and makes that
            // parameter the selection.
            DomainObjects.AnnotationTemplate selectedTemplate = (DomainObjects.AnnotationTemplate)parameter;
            this.SelectedAnnotationTemplate = selectedTemplate;

            System.Collections.ObjectModel.ReadOnlyCollection<DomainObjects.IAnnotateTemplateUser> templateUsers = selectedTemplate.GetAssociatedTemplateUsers(this.SelectedFloor);

            List<GraphicalObjectBase> templateUserList = new List<GraphicalObjectBase>();

            foreach (DomainObjects.IAnnotateTemplateUser user in templateUsers)
            {
                templateUserList.Add(user as GraphicalObjectBase);
            }

            // If this assignment raises SelectedHandlerType on the singleton,
            // FloorPlanViewCommonData_PropertyChanged clears the selection set above, because
            // Pointer is not one of the handlers it leaves alone.
            FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
            // The floor's existing selection is cleared first, so afterwards exactly this
            // template's users are selected.
            FloorPlanRenderer.Instance.ClearSelection(this.SelectedFloor);
            FloorPlanRenderer.Instance.SelectShapes(this.FloorPlanCanvas, templateUserList);
        }

        /// <summary>
        /// Determines whether this instance can delete from floor plan the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter,which is the annotation templates.</param>
        /// <returns>
        ///   <c>true</c> if this instance can delete from floor plan; otherwise, <c>false</c>.
        /// </returns>
        private bool CanDeleteFromFloorPlan(object parameter)
        {
            // True when the selected template has any user on the selected floor, including users
            // whose AssociatedTemplate is null.
            return this.SelectedAnnotationTemplate != null
                && this.SelectedAnnotationTemplate.GetAssociatedTemplateUsers(this.SelectedFloor).Any();
        }

        /// <summary>
        /// Determines whether this instance can delete from project the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter,which is the annotation templates.</param>
        /// <returns>
        ///   <c>true</c> if this instance can delete from project; otherwise, <c>false</c>.
        /// </returns>
        private bool CanDeleteFromProject(object parameter)
        {
            // The default perimeter template is checked first and can never be deleted from the
            // project, whatever its AnnotationType.
            if (IsDefaultPerimeter)
            {
                return false;
            }
            if (this.SelectedAnnotationTemplate != null)
            {
                // A selected template is deletable only when its AnnotationType equals the enum
                // default; any other type returns false.
                return this.SelectedAnnotationTemplate.AnnotationType.Equals(default(AnnotationType));
            }

            // With nothing selected the command stays enabled.
            return true;
        }

        /// <summary>
        /// Deletes from floor plan.
        /// </summary>
        /// <param name="parameter">The parameter,which is the annotation templates.</param>
        private void DeleteFromFloorPlan(object parameter)
        {
            DomainObjects.AnnotationTemplate selectedTemplate = (DomainObjects.AnnotationTemplate)parameter;

            // The selection changes even when the user cancels the confirmation that follows.
            this.SelectedAnnotationTemplate = selectedTemplate;

            // Passing false selects the floor-plan confirmation, which names both the template and
            // the selected floor.
            if (this.CheckIfCanBeDeleted(selectedTemplate, false))
            {
                try
                {
                    // The users are copied to a list before any Delete runs, so the loop does not
                    // enumerate the returned collection while deletions take place.
                    selectedTemplate.GetAssociatedTemplateUsers(this.SelectedFloor).ToList().ForEach(tu => tu.Delete());
                    // Only after the deletes succeed is the command re-queried, since the floor
                    // may now have no users of this template.
                    this.RaiseCanExecuteChanged<object>(this.DeleteFromFloorPlanCommand);
                }
                catch (PreValidationException ex)
                {
                    // The validation message is shown as an error and the exception is not
                    // rethrown.
                    this.MessageDialogService.ShowError(ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Deletes from project.
        /// </summary>
        /// <param name="parameter">The parameter,which is the annotation templates.</param>
        private void DeleteFromProject(object parameter)
        {
            DomainObjects.AnnotationTemplate selectedTemplate = (DomainObjects.AnnotationTemplate)parameter;

            this.SelectedAnnotationTemplate = selectedTemplate;

            // Passing true selects the project-wide Delete All or Cancel confirmation.
            if (this.CheckIfCanBeDeleted(selectedTemplate, true))
            {
                try
                {
                    selectedTemplate.Delete();
                }
                catch (PreValidationException ex)
                {

                    this.MessageDialogService.ShowError(ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Asks the user to confirm the deletion of the annotation template.
        /// </summary>
        /// <param name="annotationTemplate">The annotation template.</param>
        /// <param name="isDeleteFromProject">True when deleting from the project; false when deleting from the selected floor plan.</param>
        /// <returns>True when the user confirmed the deletion.</returns>
        private bool CheckIfCanBeDeleted(DomainObjects.AnnotationTemplate annotationTemplate, bool isDeleteFromProject)
        {
            // Starts false, so a null template or any dialog result other than Delete means no
            // deletion.
            bool canBeDeleted = false;

            if (annotationTemplate != null)
            {
                string message;
                CustomDialogResults result;

                if (!isDeleteFromProject)
                {
                    // Reads SelectedFloor.Name, so this branch expects a selected floor.
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(BelridorI18N.DeleteAnnotationFromFloorPlanConfirmation, annotationTemplate.Name, this.SelectedFloor.Name);
                    // Cancel is the prominent button in both dialogs.
                    result = this.MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.Cancel);
                }
                else
                {
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(BelridorI18N.DeleteAnnotationFromProjectConfirmation, annotationTemplate.Name);
                    result = this.MessageDialogService.ShowDeleteAllCancel(message, CustomDialogProminentButton.Cancel);
                }

                // Only CustomDialogResults.Delete counts as confirmation.
                canBeDeleted = result == CustomDialogResults.Delete;
            }

            return canBeDeleted;
        }

        /// <summary>
        /// Toggle the Selected Annotation Layer.
        /// </summary>
        /// <param name="parameter">The parameter,which is the annotation templates.</param>
        private void ToggleAnnotationLayer(object parameter)
        {
            // Parameters that are not a LayerInfo are ignored.
            if (parameter is LayerInfo)
            {
                LayerInfo layer = (LayerInfo)parameter;

                // When the toggled layer belongs to the selected template, compared by OwnerId and
                // Id, the selection is cleared before the state flips, whether the layer is turned
                // on or off.
                if (this.SelectedAnnotationTemplate != null && layer.OwnerId == this.SelectedAnnotationTemplate.Id)
                {
                    this.SelectedAnnotationTemplate = null;
                }

                // On becomes Off and every other state becomes On.
                if (layer.LayerState == LayerState.On)
                {
                    layer.LayerState = LayerState.Off;
                }
                else
                {
                    layer.LayerState = LayerState.On;
                }
            }
        }

        /// <summary>
        /// Adds the Annotations.
        /// </summary>
        /// <param name="parameter">The parameter,which is the annotation templates.</param>
        private void AddAnnotation(object parameter)
        {
            DialogHandle dialog = this.PrepareDialog("AddAnnotationsView");

            UIEventArgs args = new UIEventArgs(this.UIContext, parameter);

            // The parameter is cast and becomes the selection; a null parameter clears the
            // selection.
            this.SelectedAnnotationTemplate = (DomainObjects.AnnotationTemplate)parameter;

            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

            base.ShowViewAsModalDialog(
                dialog,
                VisualIdManager.GetManager().GetI18NManager().GetString(BelridorI18N.AddAnnotationsPropertiesTitle),
                false);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the SelectedAnnotationTemplate control.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void AnnotationTemplate_PropertyChanged(PropertyChangeEventArgs e)
        {
            // HasTemplateUsers affects only SelectAll and DeleteFromFloorPlan; DeleteFromProject
            // does not depend on users.
            if (e.Value.PropertyName == "HasTemplateUsers")
            {
                this.RaiseCanExecuteChanged<object>(this.SelectAllCommand);
                this.RaiseCanExecuteChanged<object>(this.DeleteFromFloorPlanCommand);
            }
            else if (e.Value.PropertyName.Equals("Name"))
            {
                // Renaming an annotation should cause the collection to be sorted.
                this.AnnotationTemplates.Refresh();
            }
        }

        /// <summary>
        /// Gets Invoked when a property of the FloorPlanViewCommonData changes.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void FloorPlanViewCommonData_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Selecting any handler other than these four shape handlers clears the template
            // selection; selecting one of them falls through to the final else and re-raises
            // SelectedHandlerType at Render priority.
            if (e.Value.PropertyName == "SelectedHandlerType"
                && FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.PolyLine
                && FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.Perimeter
                && FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.Note
                && FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.Cloud)
            {
                this.SelectedAnnotationTemplate = null;
            }
            else if (e.Value.PropertyName == "SelectedFloor")
            {
                // Guards against a notification arriving before ConfigureCommands has assigned the
                // command.
                if (this.DeleteFromFloorPlanCommand != null)
                {
                    ((DelegateCommand<object>)this.DeleteFromFloorPlanCommand).RaiseCanExecuteChanged();
                }

                // Re-raised so that bindings to this view model's SelectedFloor update.
                this.OnPropertyChanged(e.Value.PropertyName);
            }
            else if (e.Value.PropertyName == "SelectedAnnotationTemplate")
            {
                // When the singleton's value equals the current selection the setter does nothing,
                // which ends the round trip started in the setter.
                this.SelectedAnnotationTemplate = FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            }
            else
            {
                // All other names, such as FloorPlanCanvas, are re-raised unchanged at Render
                // priority so that the matching pass-through properties here refresh.
                this.RaisePropertyChangedEventAsync(e.Value.PropertyName, DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Gets the line or note template.
        /// </summary>
        /// <returns>Line or note template.</returns>
        internal DomainObjects.ProjectDomainObjectBase GetLineOrNoteShapeTemplate()
        {
            // Returns the one template shared by every selected canvas item, or null: for example
            // three lines all using template T give T, while a line using T together with a note
            // using U, or any selected item that is not an IAnnotateTemplateUser, gives null.
            DomainObjects.ProjectDomainObjectBase shapeTemplate = null;

            DomainObjects.AnnotationTemplate annotationTemplate = null;
            bool isAllSelectedAnnotationTemplateSame = true;

            // With no canvas, or an empty selection, the result stays null.
            if (this.FloorPlanCanvas != null)
            {
                var selectedItem = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(this.FloorPlanCanvas);

                foreach (DomainObjects.GraphicalObjectBase item in selectedItem)
                {
                    DomainObjects.IAnnotateTemplateUser templateUser = item as DomainObjects.IAnnotateTemplateUser;
                    if (templateUser != null)
                    {
                        if (annotationTemplate == null)
                        {
                            annotationTemplate = templateUser.AssociatedTemplate;
                        }
                        else if (templateUser.AssociatedTemplate != annotationTemplate)
                        {
                            // The first differing template ends the scan, since the answer is
                            // already null.
                            isAllSelectedAnnotationTemplateSame = false;
                            break;
                        }
                    }
                    else
                    {
                        isAllSelectedAnnotationTemplateSame = false;
                        break;
                    }
                }

                if (isAllSelectedAnnotationTemplateSame)
                {
                    shapeTemplate = annotationTemplate;
                }
            }

            return shapeTemplate;
        }
        /// <summary>
        /// Removes the collection listener from ConfigureCommands and the singleton listener from
        /// the constructor before base disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            RemoveCollectionChangeListener(Project.Fetch().ObservableAnnotationTemplates, ObservableAnnotationTemplates_PropertyChanged);
            RemovePropertyChangeListener(FloorPlanViewCommonData.GetInstance(), FloorPlanViewCommonData_PropertyChanged);
            base.OnDispose();
        }
    }


    /// <summary>
    /// Provides the comparer to be used for sorting annotaitions templates
    /// </summary>
    public class AnnotationsAlphaNumericComparer : System.Collections.IComparer
    {
        /// <summary>
        /// The alphanumeric comparer (used for showing the strings in an ascending order)
        /// </summary>
        private readonly System.Collections.Generic.IComparer<string> alphaNumericStringComparer;

        /// <summary>
        /// Initializes a new instance of the AnnotationsAlphaNumericComparer class.
        /// </summary>
        public AnnotationsAlphaNumericComparer()
        {
            // Name comparison is delegated entirely to AlphaNumericStringComparer.
            this.alphaNumericStringComparer = new Belridor.Gulliver.Infrastructure.Utilities.AlphaNumericStringComparer();
        }

        // This method is used for comparing the items during sorting.
        /// <inheritdoc/>
        public int Compare(object itemX, object itemY)
        {
            // The as conversions leave null for any item that is not a ProjectDomainObjectBase.
            DomainObjects.ProjectDomainObjectBase annotationX = itemX as DomainObjects.ProjectDomainObjectBase;
            DomainObjects.ProjectDomainObjectBase annotationY = itemY as DomainObjects.ProjectDomainObjectBase;

            if (annotationX != null && annotationY != null)
            {
                return this.alphaNumericStringComparer.Compare(annotationX.Name, annotationY.Name);
            }

            // When either item is not a ProjectDomainObjectBase, the pair compares as equal, so
            // the sort decides where that item ends up.
            return 0;
        }
    }
}
