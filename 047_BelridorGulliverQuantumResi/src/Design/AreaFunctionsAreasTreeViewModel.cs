/*
 * View model behind the area tree on the area functions screen, which assigns the selected area
 * template to areas or detaches it. SelectedAreaTemplate is set from ObjectSelected events in the
 * area function context, and is re-announced when an area is selected in the design context. Both
 * commands take an Area: one toggles assignment for a leaf or for every leaf below a parent, the
 * other detaches after a Yes/No confirmation. Both change the area objects directly and then raise
 * a change on SelectedAreaTemplate so bound views refresh.
 */
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreaFunctionsAreasTreeViewModel : ViewModelBase
    {

        #region Fields

        private bool showAlreadyAssociatedAreas;

        /// <summary>
        /// Null until an area function selection carries a template; a selection event with null
        /// data sets it back to null. The assign command dereferences it, so a template must be
        /// selected first.
        /// </summary>
        private AreaTemplateModelView selectedAreaTemplate;

        #endregion

        #region ICommand Implementations

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The handlers act only on an Area parameter; any other parameter does nothing.
            this.AssignUnassignAreaTemplateCommand = new DelegateCommand<object>(this.AssignUnassignAreaTemplate);
            this.DissociateAreaTemplateCommand = new DelegateCommand<object>(this.DissociateAreaTemplate);

        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // OnObjectSelected decides by UI context and payload type what each selection means
            // here.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, null, false);
        }

        /// <summary>
        /// Gets the dissociate area template command.
        /// </summary>
        /// <value>The dissociate area template command.</value>
        public ICommand DissociateAreaTemplateCommand { get; private set; }

        /// <summary>
        /// Dissociates the area template.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void DissociateAreaTemplate(object parameter)
        {
            Area area = parameter as Area;
            if (area != null)
            {
                // The message names the area's current template, so the area passed in must have
                // AssociatedAreaTemplate set.
                string confirmationMessage = ViewModelBase.languageManager.GetString(I18NStringKey.ConfirmDissociateAreaTemplate, new object[]
							{
                                area.AssociatedAreaTemplate.Name,                   
								area.Name,
							});

                var result = this.MessageDialogService.ShowYesNo(confirmationMessage, CustomDialogIcons.Exclamation);
                if (result == CustomDialogResults.Yes)
                {
                    // Detaching is done with AddNewAreaTemplateAndAutoGenerate, not by setting
                    // AssociatedAreaTemplate to null. It runs only when the user answers Yes.
                    area.AddNewAreaTemplateAndAutoGenerate();
                    this.RaisePropertyChangedEvent("SelectedAreaTemplate");
                }
            }
        }


        /// <summary>
        /// Gets the assign area template command.
        /// </summary>
        /// <value>The assign area template command.</value>
        public ICommand AssignUnassignAreaTemplateCommand { get; private set; }

        /// <summary>
        /// Assigns the area template.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AssignUnassignAreaTemplate(object parameter)
        {
            Area area = parameter as Area;
            if (area != null)
            {
                // A parent is handled as a whole. If any area below it has no template, or one
                // whose IsTemplate is false, the selected template is assigned; otherwise eligible
                // leaves are detached. Example with selected T: a floor has room A (none) and room
                // B (T). The first click assigns T to A and leaves B unchanged. A second click
                // finds all rooms templated and detaches both.
                if (!area.IsLeaf)
                {
                    AssignUnassignAreaTemplateWithChildAreas(area, IsAnyChildAreaWithoutAreaTemplate(area));

                }
                else
                {
                    // A leaf with no template, or with one whose IsTemplate is false, simply takes
                    // the selected template.
                    if (area.AssociatedAreaTemplate == null || !area.AssociatedAreaTemplate.IsTemplate)
                    {
                        area.UnAssignCurrentAndAssignAreaTemplate(this.SelectedAreaTemplate.AreaTemplate);
                    }
                    else if (area.AssociatedAreaTemplate != null && area.AssociatedAreaTemplate != this.SelectedAreaTemplate.AreaTemplate)
                    {
                        // The leaf holds a different shared template. Clicking asks to detach it
                        // rather than switching it to the selected one in the same step.
                        this.DissociateAreaTemplate(area);
                    }
                    else
                    {
                        // Reached when the leaf already holds the selected template, so clicking
                        // again toggles it off.
                        area.AddNewAreaTemplateAndAutoGenerate();
                    }
                }
                // Raised after every branch, including a declined confirmation.
                this.RaisePropertyChangedEvent("SelectedAreaTemplate");
                // The sequence-of-operation summary is refreshed only when the selected template
                // has occupancy settings with occupancy enabled.
                if(SelectedAreaTemplate.OccupancyTemplateSetting != null && SelectedAreaTemplate.OccupancyTemplateSetting.IsOccupancyEnabled)
                    this.SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            }
        }


        #endregion ICommand Implementations

        #region Properties

        /// <summary>
        /// Gets or sets the selected area template.
        /// </summary>
        /// <value>The selected area template.</value>
        public AreaTemplateModelView SelectedAreaTemplate
        {
            get
            {
                return this.selectedAreaTemplate;
            }

            set
            {
                // Notifies only when a different model view reference is assigned; the same holds
                // for ShowAlreadyAssociatedAreas below.
                if (this.selectedAreaTemplate != value)
                {
                    this.selectedAreaTemplate = value;
                    this.RaisePropertyChangedEvent("SelectedAreaTemplate");
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [show already associated areas].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show already associated areas]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAlreadyAssociatedAreas
        {
            get
            {
                return showAlreadyAssociatedAreas;
            }

            set
            {
                if (showAlreadyAssociatedAreas != value)
                {
                    showAlreadyAssociatedAreas = value;
                    this.RaisePropertyChangedEvent("ShowAlreadyAssociatedAreas");
                }
            }
        }

        /// <summary>
        /// Gets the areas collection view.
        /// </summary>
        /// <value>
        /// The areas collection view.
        /// </value>
        public IEnumerable AreasCollectionView
        {
            get
            {
                return this.SourceCollection;
            }
        }


        public Area RootArea
        {
            get
            {
                // Fetched from the project on every read, never cached here.
                return Project.Fetch().GetRootArea();
            }
        }
        #endregion 

        #region Methods

        /// <summary>
        /// Gets the areas below the root area.
        /// </summary>
        private ICollection SourceCollection
        {
            get
            {
                // Read from the current project's root area each time, so the tree always binds to
                // the live ObservableAreas collection.
                return Project.Fetch().GetRootArea().ObservableAreas;
            }
        }

        /// <summary>
        /// Assigns the unassign area template.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="shouldAssignAreaTemplates">if set to <c>true</c> [should assign area templates].</param>
        private void AssignUnassignAreaTemplateWithChildAreas(Area area, bool shouldAssignAreaTemplates)
        {
            // Depth-first walk. Leaves are changed in place, and parent areas are recursed into
            // with the same shouldAssignAreaTemplates, so the decision made at the top applies at
            // every level.
            var areas = area.AllImmediateChildTemplateAndNormalAreas;
            foreach (Area childArea in areas)
            {
                if (childArea.IsLeaf)
                {
                    // Leaves holding some other template whose IsTemplate is true are skipped in
                    // both modes. A bulk action therefore never replaces or detaches another
                    // shared template.
                    if (childArea.AssociatedAreaTemplate == null || childArea.AssociatedAreaTemplate == this.SelectedAreaTemplate.AreaTemplate
                    || !childArea.AssociatedAreaTemplate.IsTemplate)
                    {
                        if (shouldAssignAreaTemplates)
                        {
                            // Leaves that already hold the selected template are left unchanged.
                            if (childArea.AssociatedAreaTemplate != this.SelectedAreaTemplate.AreaTemplate)
                            {
                                childArea.UnAssignCurrentAndAssignAreaTemplate(this.SelectedAreaTemplate.AreaTemplate);
                            }
                        }
                        else
                        {
                            // In detach mode this also runs for leaves with no template or a
                            // non-template one, not only for those holding the selected template.
                            childArea.AddNewAreaTemplateAndAutoGenerate();
                        }
                    }
                }
                else
                {
                    this.AssignUnassignAreaTemplateWithChildAreas(childArea, shouldAssignAreaTemplates);
                }
            }
        }

        /// <summary>
        /// Determines whether any child area without area template.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>
        ///   <c>true</c> if [is any child area without area template]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAnyChildAreaWithoutAreaTemplate(Area area)
        {
            bool isAnyChildAreaWithoutAreaTemplate = false;
            // The list is materialized before scanning, and the loop stops at the first area
            // without a template whose IsTemplate is true. An empty list yields false, which sends
            // the parent into detach mode.
            var areas = area.GetAllTemplatesAndNonTemplatedAreas().ToList();
            foreach (Area childArea in areas)
            {
                if (childArea.AssociatedAreaTemplate == null || !childArea.AssociatedAreaTemplate.IsTemplate)
                {
                    isAnyChildAreaWithoutAreaTemplate = true;
                    break;
                }
            }

            return isAnyChildAreaWithoutAreaTemplate;
        }

        #endregion 

        #region Event Handler


        /// <summary>
        /// Raises when the selected template changed.
        /// </summary>
        /// <param name="uiEventArgs">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs"/> instance containing the event data.</param>
        private void OnSelectedAreaTemplateChanged(UIEventArgs uiEventArgs)
        {
            // Expects UIEventArgs<object>; the caller only passes an AreaTemplateModelView or
            // null.
            SelectedAreaTemplate = ((UIEventArgs<object>)uiEventArgs).Data as AreaTemplateModelView;
        }


        /// <summary>
        /// Raises when an object is selected.
        /// </summary>
        /// <param name="uiEventArgs">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs"/> instance containing the event data.</param>
        private void OnObjectSelected(UIEventArgs uiEventArgs)
        {
            // Selecting an Area in the design context leaves the template unchanged and only
            // re-announces SelectedAreaTemplate so views re-evaluate it.
            if (((UIEventArgs<object>)uiEventArgs).UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Design && ((UIEventArgs<object>)uiEventArgs).Data is Area)
            {
                this.RaisePropertyChangedEvent("SelectedAreaTemplate");
            }
            else if (((UIEventArgs<object>)uiEventArgs).UIContext == QuantumResiUIContext.AreaFunction)
            {
                // In the area function context, only a template or a null payload replaces the
                // selection; other payloads are ignored.
                if (((UIEventArgs<object>)uiEventArgs).Data is AreaTemplateModelView || ((UIEventArgs<object>)uiEventArgs).Data == null)
                {
                    this.OnSelectedAreaTemplateChanged(uiEventArgs);
                }
            }
        }

        #endregion
    }
}
