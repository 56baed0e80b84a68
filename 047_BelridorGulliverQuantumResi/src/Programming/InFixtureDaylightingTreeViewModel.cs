/*
 * Toggles in-fixture daylighting for the area, zone or load passed to its command, and shows only
 * the leaf area chosen in the daylighting area tree. The chosen area arrives as an
 * ObjectSelectedEvent that the left navigation view model publishes with the
 * ProgramDaylightingAreaTree context. SourceCollection then wraps that one area as the tree's only
 * root. AddRemoveIFSDaylightingCommand dispatches on the argument's type to an area, zone or load
 * toggle, and each one moves DaylightingDesignType between InFixture and Manual. A successful
 * toggle publishes an InFixtureSensorProgramming selection event, while a PreValidationException
 * sets IsAssignmentFailure and shows the error.
 */
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class InFixtureDaylightingTreeViewModel : TreeViewModel
    {
        #region Fields
        /// <summary>
        /// Holds the last leaf area received from the area tree; it starts null and is only
        /// replaced by another AreaModelView.
        /// </summary>
        private AreaModelView selectedArea;
        /// <summary>
        /// Cleared at the start of every command run and set when a PreValidationException is
        /// caught.
        /// </summary>
        private bool isAssignmentFailure = false;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the add remove IFS daylighting command.
        /// </summary>
        /// <value>
        /// The add remove IFS daylighting command.
        /// </value>
        public ICommand AddRemoveIFSDaylightingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the selected area.
        /// </summary>
        /// <value>
        /// The selected area.
        /// </value>
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            private set
            {
                if (value != selectedArea)
                {
                    selectedArea = value;
                    OnPropertyChanged("SelectedArea");
                    // Raising AreasCollectionView makes the bound tree read the collection again,
                    // so it shows the new area in place of the old one.
                    RaisePropertyChangedEvent("AreasCollectionView");
                }
            }
        }
        /// <summary>
        /// Gets the source collection.
        /// </summary>
        /// <value>
        /// The source collection.
        /// </value>
        public override ICollection SourceCollection
        {
            get
            {
                // A one-element array, so the tree's only root is the selected area. Before any
                // selection the array holds a single null.
                return new AreaModelView[] { SelectedArea };
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is assignment failure.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is assignment failure; otherwise, <c>false</c>.
        /// </value>
        public bool IsAssignmentFailure
        {
            get
            {
                return isAssignmentFailure;
            }
            private set
            {
                bool changed = isAssignmentFailure != value;
                isAssignmentFailure = value;
                // Change notification is raised whenever the flag is true, and also when it is
                // set back to false from true.
                if (isAssignmentFailure || changed)
                {
                    RaisePropertyChangedEvent("IsAssignmentFailure");
                }
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Configure commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The method group binds to the DomainObjectModelViewBase overload, which is the one
            // that matches the delegate's parameter type.
            AddRemoveIFSDaylightingCommand = new DelegateCommand<DomainObjectModelViewBase>(AddIFSDaylighting);
        }

        /// <summary>
        /// Called when [object selected].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);

            // Only leaf areas published by the left navigation tree pass this filter; selections
            // from other contexts or with other payloads are ignored.
            if (eventArguments.UIContext == QuantumResiUIContext.ProgramDaylightingAreaTree && eventArguments.Data is AreaModelView)
            {
                OnSelectedAreaChanged(eventArguments);
            }
        }

        /// <summary>
        /// Called when [selected area changed].
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            SelectedArea = args.Data as AreaModelView;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Adds the  daylighting.
        /// </summary>
        /// <param name="domainObjectModelView">The domain object model view.</param>
        private void AddIFSDaylighting(DomainObjectModelViewBase domainObjectModelView)
        {
            try
            {
                IsAssignmentFailure = false;
                // Cases are tested in order, so an object matching more than one pattern takes the
                // first. A null or unmatched argument changes nothing, but the event below is
                // still published.
                switch (domainObjectModelView)
                {
                    case AreaModelView area:
                        AddRemoveIFSDaylighting(area);
                        break;

                    case ZoneModelView zone:
                        AddRemoveIFSDaylighting(zone);
                        break;

                    case IDaylightableModelView load:
                        AddRemoveIFSDaylighting(load);
                        break;
                }
                // Reached only when no PreValidationException was thrown, so the notice goes out
                // only after a successful toggle.
                PublishInFixtureSensorProgrammingEvent();
            }
            catch (PreValidationException exp)
            {
                // The publish step is skipped, and the exception message is shown to the user
                // through the dialog service.
                IsAssignmentFailure = true;
                MessageDialogService.ShowError(exp.Message);
            }
        }

        /// <summary>
        /// Publish In Fixture Sensor Programming Event
        /// </summary>
        private void PublishInFixtureSensorProgrammingEvent()
        {
            // The data is null, so subscribers can only rely on the context and receive no
            // payload.
            var inFixtureSensorEventArgs = new UIEventArgs(QuantumResiUIContext.InFixtureSensorProgramming, null);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(inFixtureSensorEventArgs);
        }

        /// <summary>
        /// Adds the remove IFS daylighting.
        /// </summary>
        /// <param name="area">The selectedArea.</param>
        private void AddRemoveIFSDaylighting(AreaModelView area)
        {
            if (area != null)
            {
                // Switched to edit mode before any loads are changed.
                area.Mode = ModelViewModes.Edit;
                // The area acts as a toggle. If every supported load in it is already InternalSensor,
                // all of them are cleared; otherwise the missing ones are added. Example: 3
                // supported loads with 2 InternalSensor adds the third, and a second press sets all 3
                // to NoDaylighting.
                if (area.AreAllSupportedDaylightableAssignedToIFS())
                {
                    RemoveIFSDaylighting(area);
                }
                else
                {
                    // Overload resolution picks the AreaModelView overload here, not the command
                    // handler.
                    AddIFSDaylighting(area);
                }
            }
        }

        /// <summary>
        /// Adds the IFS daylighting.
        /// </summary>
        /// <param name="area">The selectedArea.</param>
        private void AddIFSDaylighting(AreaModelView area)
        {
            // Only leaf areas hold the loads that are changed; non-leaf areas recurse into every
            // child until they reach leaves.
            if (area.IsLeaf)
            {
                // Loads that do not support in-fixture daylighting are never touched, and loads
                // already InternalSensor are skipped, so only the changed loads are written.
                foreach (var load in area.GetDaylightableLoads().Where(ld => ld.SupportsInFixtureDaylighting() && ld.DaylightingDesignType != DaylightingDesignType.InternalSensor))
                {
                    load.DaylightingDesignType = DaylightingDesignType.InternalSensor;
                }
            }
            else
            {
                foreach (var childArea in area.AreaModelViewCollection)
                {
                    AddIFSDaylighting(childArea);
                }
            }
        }

        /// <summary>
        /// Removes the IFS daylighting.
        /// </summary>
        /// <param name="area">The selectedArea.</param>
        private void RemoveIFSDaylighting(AreaModelView area)
        {
            if (area.IsLeaf)
            {
                // All supported loads are set to NoDaylighting, including those already NoDaylighting.
                foreach (var load in area.GetDaylightableLoads().Where(ld => ld.SupportsInFixtureDaylighting()))
                {
                    load.DaylightingDesignType = DaylightingDesignType.NoDaylighting;
                }
            }
            else
            {
                foreach (var childArea in area.AreaModelViewCollection)
                {
                    RemoveIFSDaylighting(childArea);
                }
            }
        }

        /// <summary>
        /// Adds the remove IFS daylighting.
        /// </summary>
        /// <param name="zone">The zone.</param>
        private void AddRemoveIFSDaylighting(ZoneModelView zone)
        {
            if (zone != null)
            {
                // The toggle is driven by any supported load not yet InternalSensor. Example: a zone
                // with one supported NoDaylighting load and one InternalSensor load adds, and pressing again
                // removes both.
                if (zone.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Any(l => l.SupportsInFixtureDaylighting() && l.DaylightingDesignType != DaylightingDesignType.InternalSensor))
                {
                    AddIFSDaylighting(zone);
                }
                else
                {
                    RemoveIFSDaylighting(zone);
                }
            }
        }

        /// <summary>
        /// Adds the IFS daylighting.
        /// </summary>
        /// <param name="zone">The zone.</param>
        private void AddIFSDaylighting(ZoneModelView zone)
        {
            foreach (var load in zone.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Where(l => l.SupportsInFixtureDaylighting() && l.DaylightingDesignType != DaylightingDesignType.InternalSensor))
            {
                load.DaylightingDesignType = DaylightingDesignType.InternalSensor;
            }
        }

        /// <summary>
        /// Removes the IFS daylighting.
        /// </summary>
        /// <param name="zone">The zone.</param>
        private void RemoveIFSDaylighting(ZoneModelView zone)
        {
            // Removal selects loads by their current InternalSensor value, without the support check
            // that adding uses.
            foreach (var load in zone.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Where(l => l.DaylightingDesignType == DaylightingDesignType.InternalSensor))
            {
                load.DaylightingDesignType = DaylightingDesignType.NoDaylighting;
            }
        }

        /// <summary>
        /// Adds the remove IFS daylighting.
        /// </summary>
        /// <param name="load">The load.</param>
        private void AddRemoveIFSDaylighting(IDaylightableModelView load)
        {
            // Only InternalSensor flips to NoDaylighting; every other design type becomes InternalSensor.
            load.DaylightingDesignType = load.DaylightingDesignType == DaylightingDesignType.InternalSensor ?
                            DaylightingDesignType.NoDaylighting : DaylightingDesignType.InternalSensor;
        }
        #endregion
    }
}
