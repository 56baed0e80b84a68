/*
 * Drives the shade panel's list items and their validation popups. ShadePanelViewComposer
 * registers the detail popup once, then creates or destroys the fixture validation popup when a
 * Shades-context event carries true or false. ShadePanelListItemViewModel tracks, for one shade
 * fixture, the switch legs assigned to it on the selected floor, and keeps their PropertyChanged
 * handlers in step with that list. After every change it recomputes two derived values: the legs
 * whose messages can be shown and an aggregated fixture state. Changes arrive from Initialize, the
 * fixture's assignment collection, the shared SelectedFloor property and FloorPlan-context
 * ShadeAddedOnCanvas events; OnDispose detaches all of these.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadePanelViewComposer : CompositeViewComposer<FloorPlanShadePanelContentView>
    {

        public ShadePanelViewComposer(FloorPlanShadePanelViewModel floorPlanShadePanelViewModel)
            : base(floorPlanShadePanelViewModel)
        {
            // The detail popup lives for the composer's whole lifetime, while the fixture
            // validation popup is created and destroyed on demand by the handler below.
            CreatePopupViewComposer<ShadeValidationDetailPopupViewModel, ShadeValidationDetailPopupView>("ShadeValidationDetailPopupView");
        }


        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The subscription is registered with this composer as owner, so the UnsubscribeAll
            // call in Destroy removes it.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.RegisterShadePaletteValidationPopupHandler, QuantumResiUICommunicationType.RegisterShadePaletteValidationPopup, args => args.UIContext == QuantumResiUIContext.Shades, false);
        }
        public override void Destroy()
        {
            EventMessenger.UnsubscribeAll(this);
            base.Destroy();
        }

        /// <summary>
        /// The payload must be a bool; null or any other type is ignored. True creates the fixture
        /// popup and false destroys it, and both branches must use the same name string for the
        /// destroy to find it.
        /// </summary>
        private void RegisterShadePaletteValidationPopupHandler(UICommunicationEventArgs args)
        {
            var dataInput = args.Data as bool?;

            if (dataInput == null)
            {
                return;
            }

            if ((bool)dataInput)
            {
                CreatePopupViewComposer<ShadeFixtureValidationPopupViewModel, ShadeFixtureValidationPopupView>("ShadeFixtureValidationPopupView");
            }
            else
            {
                DestroyViewsInPopup("ShadeFixtureValidationPopupView");
            }
        }
    }

    public class ShadePanelListItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Built in Initialize. Every leg in it has ShadeSwitchLeg_PropertyChanged attached, and
        /// every path that removes a leg detaches the handler first.
        /// </summary>
        private List<ShadeSwitchLeg> shadeSwitchLegsOnFloor;
        /// <summary>
        /// Replaced wholesale on every refresh with a new list, so bindings always receive a change
        /// notification, even when the contents are the same.
        /// </summary>
        private List<ShadeSwitchLeg> shadeSwitchLegWithValidationMessages;

        private ShadeValidationState shadeValidationState;

        public ShadeFixture ShadeFixture { get; private set; }

        /// <summary>
        /// Read through to the shared floor-plan data on every access, so it always reflects the
        /// current floor without being cached.
        /// </summary>
        public GraphicalSheet SelectedFloor
        {
            get
            {
                return FloorPlanViewCommonData.GetInstance().SelectedFloor;
            }
        }

        public ShadeValidationState ShadeValidationState
        {
            get
            {
                return this.shadeValidationState;
            }

            private set
            {
                if (this.ShadeValidationState != value)
                {
                    this.shadeValidationState = value;
                    this.OnPropertyChanged("ShadeValidationState");
                }
            }
        }

        public List<ShadeSwitchLeg> ShadeSwitchLegWithValidationMessages
        {
            get
            {
                return this.shadeSwitchLegWithValidationMessages;
            }

            private set
            {
                // Reference comparison: because each refresh builds a new list with ToList, this
                // always raises the notification.
                if (this.shadeSwitchLegWithValidationMessages != value)
                {

                    this.shadeSwitchLegWithValidationMessages = value;
                    this.OnPropertyChanged("ShadeSwitchLegWithValidationMessages");
                }
            }
        }

        public ShadePanelListItemViewModel(ShadeFixture shadeFixture)
        {
            this.ShadeFixture = shadeFixture;
            // The remove-then-add pattern used throughout keeps this instance's handler attached
            // to each source at most once.
            this.ShadeFixture.ObservableAssociatedFixtureAssignments.CollectionChanged -= ObservableAssociatedFixtureAssignments_CollectionChanged; ;
            this.ShadeFixture.ObservableAssociatedFixtureAssignments.CollectionChanged += ObservableAssociatedFixtureAssignments_CollectionChanged;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ShadeAddedOnCanvas, QuantumResiUICommunicationType.ShadeAddedOnCanvas, args => args.UIContext == QuantumResiUIContext.FloorPlan, false);
        }

        private void ShadeAddedOnCanvas(UICommunicationEventArgs obj)
        {
            var shadeSwitchLegs = obj.Data as IEnumerable<ShadeSwitchLeg>;

            if (shadeSwitchLegs != null)
            {
                // Matching uses only the first entry of AssignedFixture. A leg whose first
                // assigned fixture is another fixture is skipped, even if this fixture appears
                // later in that list.
                var effectedShadeSwitchleg = shadeSwitchLegs.Where(shade => shade.AssignedFixture[0] == ShadeFixture);

                // Both refreshes run only when at least one leg matched, so events about other
                // fixtures' shades cause no recomputation.
                if (effectedShadeSwitchleg.Count() > 0)
                {
                    effectedShadeSwitchleg.ForEach(shade =>
                    {
                        this.AddShadeToList(shade);
                    });
                    this.RefreshShadesWithValidationMessages();
                    this.RefreshShadeFixtureValidationState();
                }
            }
        }

        private void FloorPlanCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedFloor")
            {

                // Handlers are detached before the list is cleared so that legs on the previous
                // floor can no longer trigger refreshes for this item.
                this.shadeSwitchLegsOnFloor.ForEach(shade =>
                {
                    shade.PropertyChanged -= ShadeSwitchLeg_PropertyChanged;
                });

                this.shadeSwitchLegsOnFloor.Clear();
                this.shadeSwitchLegsOnFloor.AddRange(GetShadesOfSelectedFloor());

                this.shadeSwitchLegsOnFloor.ForEach(shade =>
                {
                    shade.PropertyChanged -= ShadeSwitchLeg_PropertyChanged;
                    shade.PropertyChanged += ShadeSwitchLeg_PropertyChanged;
                });

                this.RefreshShadesWithValidationMessages();
                this.RefreshShadeFixtureValidationState();
            }

        }

        /// <summary>
        /// Each added or removed FixtureAssignment is mapped to its parent, cast to ShadeSwitchLeg.
        /// Only Add and Remove are handled; Replace, Move and Reset change nothing here.
        /// </summary>
        private void ObservableAssociatedFixtureAssignments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var fixtureAssignment in e.NewItems)
                        {
                            ShadeSwitchLeg switchleg = (ShadeSwitchLeg)((FixtureAssignment)fixtureAssignment).BelridorParent;
                            this.AddShadeToList(switchleg);
                        }

                        this.RefreshShadesWithValidationMessages();
                        this.RefreshShadeFixtureValidationState();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var fixtureAssignment in e.OldItems)
                        {
                            ShadeSwitchLeg switchleg = (ShadeSwitchLeg)((FixtureAssignment)fixtureAssignment).BelridorParent;
                            this.RemoveShadeFromList(switchleg);
                        }

                        this.RefreshShadesWithValidationMessages();
                        this.RefreshShadeFixtureValidationState();
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps legs that are drawn, whose shade type supports validation and whose state is
        /// neither NotValidated nor Unsettable. These are the legs that have messages a popup can
        /// show.
        /// </summary>
        private void RefreshShadesWithValidationMessages()
        {
            this.ShadeSwitchLegWithValidationMessages =
                this.shadeSwitchLegsOnFloor.Where(shade =>
                    shade.IsShadeDrawn &&
                    shade.ShadeType.IsShadeValidationSupported() &&
                    shade.ShadeValidationState != ShadeValidationState.NotValidated &&
                    shade.ShadeValidationState != ShadeValidationState.Unsettable).ToList();


        }

        /// <summary>
        /// Uses a fixed priority: OffPair, then Error, Validated, NotFound and NotValidated. For
        /// example, states {Validated, Error} give Error, while {Unsettable} alone or an empty list
        /// gives None. The state is computed over every tracked leg, not only the filtered message
        /// list, so undrawn legs also count.
        /// </summary>
        private void RefreshShadeFixtureValidationState()
        {
            // Starts from None so that a floor where no leg has any of the checked states ends as
            // None.
            this.ShadeValidationState = ShadeValidationState.None;

            var shadeValidationStates = this.shadeSwitchLegsOnFloor.Select(shade => shade.ShadeValidationState).Distinct();

            if (shadeValidationStates.Contains(ShadeValidationState.OffPair))
            {
                this.ShadeValidationState = ShadeValidationState.OffPair;
                return;
            }

            if (shadeValidationStates.Contains(ShadeValidationState.Error))
            {
                this.ShadeValidationState = ShadeValidationState.Error;
                return;
            }

            if (shadeValidationStates.Contains(ShadeValidationState.Validated))
            {
                this.ShadeValidationState = ShadeValidationState.Validated;
                return;
            }

            if (shadeValidationStates.Contains(ShadeValidationState.NotFound))
            {
                this.ShadeValidationState = ShadeValidationState.NotFound;
                return;
            }

            if (shadeValidationStates.Contains(ShadeValidationState.NotValidated))
            {
                this.ShadeValidationState = ShadeValidationState.NotValidated;
            }
        }

        private IEnumerable<ShadeSwitchLeg> GetShadesOfSelectedFloor()
        {
            // Each assignment's parent is taken as a ShadeSwitchLeg and kept only if it has a
            // default graphical object and its default floor is the selected one. Distinct
            // collapses several assignments that share one leg into a single entry.
            return this.ShadeFixture.GetAllFixtureAssignments().Select(fa => fa.BelridorParent as ShadeSwitchLeg).Where(switchLeg => switchLeg.DefaultAssignedGraphicalObject != null && switchLeg.DefaultParentFloor == this.SelectedFloor).Distinct();
        }

        /// <summary>
        /// The list must exist and be filled before the floor-change handler is attached, because
        /// that handler and the refresh methods read it.
        /// </summary>
        public override void Initialize()
        {
            this.shadeSwitchLegsOnFloor = new List<ShadeSwitchLeg>();
            this.GetShadesOfSelectedFloor().ForEach(shade =>
            {
                this.AddShadeToList(shade);
            });

            this.RefreshShadesWithValidationMessages();
            this.RefreshShadeFixtureValidationState();

            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanCommonData_PropertyChanged;
            FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanCommonData_PropertyChanged;
            base.Initialize();
        }

        /// <summary>
        /// Only ShadeValidationState and IsShadeDrawn trigger a recompute, since these are the leg
        /// properties that the filter and the aggregation read. All other property changes are
        /// ignored.
        /// </summary>
        private void ShadeSwitchLeg_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShadeValidationState":
                    {
                        this.RefreshShadesWithValidationMessages();
                        this.RefreshShadeFixtureValidationState();
                    }
                    break;
                case "IsShadeDrawn":
                    {
                        this.RefreshShadesWithValidationMessages();
                        this.RefreshShadeFixtureValidationState();
                    }
                    break;
            }
        }

        /// <summary>
        /// Undoes the constructor's and Initialize's subscriptions, then detaches every tracked
        /// leg, so the shared data, the fixture and the legs no longer reference this item.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanCommonData_PropertyChanged;
            this.ShadeFixture.ObservableAssociatedFixtureAssignments.CollectionChanged -= ObservableAssociatedFixtureAssignments_CollectionChanged;

            this.shadeSwitchLegsOnFloor.ForEach(shade =>
            {
                shade.PropertyChanged -= ShadeSwitchLeg_PropertyChanged;
            });

            this.shadeSwitchLegsOnFloor.Clear();
            // The null-conditional guards the case where no refresh has yet assigned this list.
            this.ShadeSwitchLegWithValidationMessages?.Clear();
        }

        /// <summary>
        /// The add path attaches the handler and the remove path detaches it, so list membership
        /// and subscription change together.
        /// </summary>
        private void AddShadeToList(ShadeSwitchLeg effectedShadeSwitchleg)
        {
            if (!this.shadeSwitchLegsOnFloor.Contains(effectedShadeSwitchleg))
            {
                this.shadeSwitchLegsOnFloor.Add(effectedShadeSwitchleg);
            }
            effectedShadeSwitchleg.PropertyChanged -= ShadeSwitchLeg_PropertyChanged;
            effectedShadeSwitchleg.PropertyChanged += ShadeSwitchLeg_PropertyChanged;
        }

        private void RemoveShadeFromList(ShadeSwitchLeg effectedShadeSwitchleg)
        {
            effectedShadeSwitchleg.PropertyChanged -= ShadeSwitchLeg_PropertyChanged;
            this.shadeSwitchLegsOnFloor.Remove(effectedShadeSwitchleg);
        }
    }
}
