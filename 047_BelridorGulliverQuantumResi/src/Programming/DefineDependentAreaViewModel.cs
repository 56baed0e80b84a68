/*
 * Keeps the occupancy dependencies of one selected area in step with a tree of check boxes.
 * Selection events from the occupancy programming context set DependentArea, which also expands
 * the tree down to that area. Each toggle arrives through AddRemoveDependency as an (area,
 * isChecked) tuple, which adds or removes dependent occupancy groups on DependentArea's occupancy
 * group. Parent areas stand for their leaf areas, always skipping DependentArea itself. Validation
 * failures surface as PreValidationException and are shown in an error dialog.
 */
using System;
using System.Windows.Input;
using System.Collections;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.Generic;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects;
using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// DependentArea view model
    /// </summary>
    public class DefineDependentAreaViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Override config commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command parameter is ignored; Done only closes the popup.
            DoneCommand = new DelegateCommand<object>(o => CloseView(o));
            // The parameter is the (area, isChecked) tuple that the view's Checked and Unchecked
            // handlers pass in.
            AddRemoveDependencyCommand = new DelegateCommand<(AreaModelView area, bool isChecked)>(o => AddRemoveDependency(o));
        }

        /// <summary>
        /// Subscribe to the area selection events to update the dependent area.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only selections made in the DefineProgramOccupancy context whose data is an area
            // change DependentArea; selections elsewhere are ignored.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnSelectedAreaChanged,
                args => args.UIContext == QuantumResiUIContext.DefineProgramOccupancy && args.Data is AreaModelView,
                false);

            // A matching deselection clears DependentArea, and after that AddRemoveDependency
            // ignores every check box change.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                OnAreaDeSelected,
                args => args.UIContext == QuantumResiUIContext.DefineProgramOccupancy && args.Data is AreaModelView,
                false);
        }

        #endregion Constructors

        #region Commands

        /// <summary>
        /// Done Command
        /// </summary>
        public ICommand DoneCommand { get; private set; }

        /// <summary>
        /// Add/Remove Dependency Command
        /// </summary>
        public ICommand AddRemoveDependencyCommand { get; private set; }

        #endregion Commands

        #region Commands methods

        /// <summary>
        /// Close the View
        /// </summary>
        /// <param name="parameter"></param>
        private void CloseView(object parameter)
        {
            // Closes the popup by its registered name, so this string must stay in step with the
            // key used in DefineOccupancyViewComposer.
            ClosePopupView("DefineDependentAreaView");
        }

        /// <summary>
        /// Add dependency
        /// </summary>
        /// <param name="areaToDependOn"></param>
        private void AddDependency(AreaModelView areaToDependOn)
        {
            // A leaf becomes one dependency. A parent adds one dependency per leaf area, skipping
            // DependentArea and leaves that are already dependencies.
            if (areaToDependOn.IsLeaf)
            {
                OccupancyDependentOccupancyGroupModelView occDependentOccGroup = null;

                try
                {
                    AddLeafAreaToDependencyGroup(occDependentOccGroup, areaToDependOn);
                }
                catch (PreValidationException ex)
                {
                    // For a single leaf, the exception's own message is shown.
                    MessageDialogService.ShowError(ex.Message);

                    //Delete the dependency that failed
                    DeleteDepandentArea(occDependentOccGroup);
                }
            }
            else
            {
                // Ensures that a parent with several failing leaves shows one generic message
                // instead of one dialog per leaf; the remaining leaves are still attempted.
                var validationMessageShown = false;

                // For a parent with leaves A and B under the same parent as dependent area C, only
                // A and B are considered. Either one is skipped if a dependency group already
                // covers it.
                foreach (var childArea in areaToDependOn.GetAllLeafAreas().Where(leafarea => leafarea != DependentArea).ToList())
                {
                    //Do not add if the existing Leaf Areas are in the properties grid.
                    if (!DependentArea.OccupancyGroupModelView.OccupancyDependentOccupancyGroupModelViewCollection
                           .Any(masterOccGroup => masterOccGroup.DependentOccupancyGroupModelView.AssociatedArea.Contains(childArea)))
                    {
                        OccupancyDependentOccupancyGroupModelView occDependentOccGroup = null;

                        try
                        {
                            AddLeafAreaToDependencyGroup(occDependentOccGroup, childArea);
                        }
                        catch (PreValidationException)
                        {
                            if (!validationMessageShown)
                            {
                                validationMessageShown = true;

                                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SingleMessageForMultipleOccupancyValidationFailures));
                            }

                            //Delete the dependency that failed
                            DeleteDepandentArea(occDependentOccGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete failed depandantArea
        /// </summary>
        /// <param name="dependancy"></param>
        private void DeleteDepandentArea(OccupancyDependentOccupancyGroupModelView dependancy)
        {
            // Accepts null. In every case it schedules a DependentArea change notification at
            // render priority, so bindings that use DependentArea read it again.
            dependancy?.Delete();
            RaisePropertyChangedEventAsync(nameof(DependentArea), DispatcherPriority.Render);
        }


        /// <summary>
        /// Add an area as a dependency
        /// </summary>
        /// <param name="dependancy"></param>
        /// <param name="areaToDependOn"></param>
        private void AddLeafAreaToDependencyGroup(OccupancyDependentOccupancyGroupModelView dependancy, AreaModelView areaToDependOn)
        {
            // Creates the group through DependentArea's occupancy group, linked to the target
            // area's occupancy group; callers catch PreValidationException from this call.
            dependancy = DependentArea.OccupancyGroupModelView.AddNewOccupancyDependentOccupancyGroup(areaToDependOn.OccupancyGroupModelView);
        }

        /// <summary>
        /// Remove an area from the list
        /// </summary>
        /// <param name="areaToRemove"></param>
        private void RemoveDependency(AreaModelView areaToRemove)
        {
            // A leaf removes the one group associated with it, if there is one. A parent recurses
            // into each of its leaf areas except DependentArea.
            if (areaToRemove.IsLeaf)
            {
                var occDependentOccToRemove = GetDependencyFromArea(areaToRemove);

                if (occDependentOccToRemove != null)
                {
                    occDependentOccToRemove.Delete();
                }
            }
            else
            {
                foreach (var childArea in areaToRemove.GetAllLeafAreas().Where(leafarea => leafarea != DependentArea).ToList())
                {
                    RemoveDependency(childArea);
                }
            }
        }
        #endregion Commands methods

              #region Properties

        /// <summary>
        /// Null while no area is selected in the occupancy programming context.
        /// </summary>
        private AreaModelView dependentArea;

        /// <summary>
        /// Returns the source collection of high level areas in the system
        /// </summary>
        public static ICollection SourceCollection
        {
            // Read through the application-wide view model on each access; the view binds it with
            // x:Static, which reads it once when the XAML loads.
            get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection; }
        }

        /// <summary>
        /// The area whose dependencies are being defined
        /// </summary>
        public AreaModelView DependentArea
        {
            get
            {
                return dependentArea;
            }
            private set
            {
                // The old path is collapsed before the field changes, because the collapse walks
                // up from the previously selected area.
                if (dependentArea != null)
                {
                    //Collapse before turning to null
                    SetIsExpadedToParents(DependentArea, false);
                }
                dependentArea = value;
                OnPropertyChanged(nameof(DependentArea));

                // The new area and all its ancestors are then expanded so that it is visible in
                // the tree.
                if (dependentArea != null)
                {
                    //Expand before right place to see highlite
                    SetIsExpadedToParents(DependentArea, true);
                }
            }
        }

        /// <summary>
        /// Set is expaded to parent area
        /// </summary>
        /// <param name="areaModelView"></param>
        private void SetIsExpadedToParents(AreaModelView areaModelView, bool isExpaded)
        {
            // Recurses to the root first, so ancestors are set from the top down and the area
            // itself last; the flag is stored per UI context.
            if (!areaModelView.IsRoot)
            {
                SetIsExpadedToParents(areaModelView.ParentAreaModelView, isExpaded);
            }

            areaModelView.IsExpanded[UIContext] = isExpaded;
        }

        /// <summary>
        /// Handle the add or remove dependency
        /// </summary>
        /// <param name="arg"></param>
        private void AddRemoveDependency((AreaModelView area, bool isChecked) arg)
        {
            // With no dependent area selected, toggles change nothing.
            if (DependentArea == null)
            {
                return;
            }

            var (area, isChecked) = arg;
            // Acts only when the new check state differs from the current one. For example,
            // checking a parent whose leaves A and B are both already dependencies does nothing.
            if (IsAreaAlreadyInDependencyList(area) == false && isChecked == true)
            {
                AddDependency(area);
            }
            else if (IsAreaAlreadyInDependencyList(area) == true && isChecked == false)
            {
                RemoveDependency(area);
            }
        }

        /// <summary>
        /// Returns a dependent area that has an area
        /// </summary>
        /// <param name="areaToVerify"></param>
        /// <returns></returns>
        private OccupancyDependentOccupancyGroupModelView GetDependencyFromArea(AreaModelView areaToVerify)
        {
            // Returns the first group whose dependent occupancy group's AssociatedArea contains
            // the area, or null when no group does.
            return DependentArea.OccupancyGroupModelView.OccupancyDependentOccupancyGroupModelViewCollection
                .Where(masterOccGroup => masterOccGroup.DependentOccupancyGroupModelView.AssociatedArea.Contains(areaToVerify))
                .FirstOrDefault();
        }

        /// <summary>
        /// check if the area is already in the list
        /// </summary>
        /// <param name="areaToVerify"></param>
        /// <returns></returns>
        private bool? IsAreaAlreadyInDependencyList(AreaModelView areaToVerify)
        {
            bool? returnValue = false;

            // A leaf counts as already listed when any dependency group is associated with it.
            if (areaToVerify.IsLeaf)
            {
                returnValue = DependentArea.OccupancyGroupModelView.OccupancyDependentOccupancyGroupModelViewCollection
                   .Any(masterOccGroup => masterOccGroup.DependentOccupancyGroupModelView.AssociatedArea.Contains(areaToVerify));
            }
            else
            {
                // A parent counts as listed only when every leaf except DependentArea is listed.
                // With leaves A and B plus DependentArea C, the result is true when A and B are
                // both listed and false if only A is. A parent with no other leaves gives true.
                var areaCountNotInDependentArea = areaToVerify.GetAllLeafAreas().Where(leafarea => leafarea != DependentArea).ToList()
                                                                                .Where(leafArea => IsAreaAlreadyInDependencyList(leafArea) == false)
                                                                                .Count();

                if (areaCountNotInDependentArea == 0)
                {
                    returnValue = true;
                }
            }

            // Never null despite the nullable type; every path assigns true or false.
            return returnValue;
        }

        #endregion Properties

        #region Event handler

        /// <summary>
        /// Handle the change in selection
        /// </summary>
        /// <param name="args"></param>
        void OnSelectedAreaChanged(UIEventArgs args)
        {
            // The subscription filter has already ensured that the data is an AreaModelView.
            DependentArea = args.Data as AreaModelView;
        }

        /// <summary>
        /// Handle the change in selection
        /// </summary>
        /// <param name="args"></param>
        void OnAreaDeSelected(UIEventArgs args)
        {
            DependentArea = null;
        }
        #endregion
    }
}
