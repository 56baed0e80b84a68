/*
 * Drives the DALI type 8 fixture schedule through a cached, live-filtered view of the project's
 * fixtures, with load-type choices limited to DALI type 8. Voltage edits are looked up by display
 * string. A new fixture is selected and given the location's most common voltage, and its row is
 * published so the view can scroll to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This is the view model for the <see cref="CommercialDaliType8FixtureScheduleView"/>
    /// </summary>
    public class CommercialDaliType8FixtureScheduleViewModel : UserDefinedFixtureScheduleViewModel
    {
        public override void Initialize()
        {
            base.Initialize();
            // Any change to the DALI type 8 collection re-raises FixturesCollectionView, so
            // bindings re-read it, and recomputes the warning message.
            this.AddPropertyChangeListener(ProjectModelView.GetInstance.DaliType8FixtureModelViewCollection, this.UserDefinedFixturesModelViewCollection_PropertyChanged);
        }

        private void UserDefinedFixturesModelViewCollection_PropertyChanged(PropertyChangeEventArgs e)
        {
            this.RaisePropertyChangedEvent(nameof(this.FixturesCollectionView));
            this.RefreshWarningMessage();
        }

        public override CollectionView FixturesCollectionView
        {
            get
            {
                // The view is built once and cached, so the filter and live-filtering setup below
                // hold for the lifetime of this view model.
                if (this.fixturesCollectionView == null)
                {
                    CollectionViewSource collectionViewSource = new CollectionViewSource()
                    {
                        Source = ProjectModelView.FixtureModelViewCollection,
                        IsLiveFilteringRequested = true
                    };
                    // Live filtering re-runs the filter when either property changes on a fixture,
                    // so the fixture joins or leaves the grid without a manual refresh.
                    collectionViewSource.LiveFilteringProperties.Add(nameof(FixtureModelView.IsWhiteTunableFixture));
                    collectionViewSource.LiveFilteringProperties.Add(nameof(FixtureModelView.IsBelridorLight));
                    this.fixturesCollectionView = (CollectionView)collectionViewSource.View;
                    this.fixturesCollectionView.Filter = delegate(object fixtureModelView)
                    {
                        // When IsQuantumResiOrRadioRa3 is true, every item is rejected and the
                        // grid is empty. Otherwise the project's DALI type 8 filter decides which
                        // fixtures appear.
                        return !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && ProjectModelView.GetInstance.FilterDaliType8Fixtures(fixtureModelView as FixtureModelView);
                    };
                }

                return this.fixturesCollectionView;
            }
        }

        public override IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
        {
            get
            {
                return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Where(pair => pair.Value.IsDALIType8()).ToList();
            }
        }

        protected override LoadType DefaultLoadType => LoadType.Genericdalitype8;

        public IList<KeyValuePair<string, VoltageTypes>> AvailableVoltageTypes => ProjectModelView.AvailableVoltagesSortedList.ToList();

        protected override void EditVoltage(object newValue, FixtureModelView selectedFixtureModelView)
        {
            // The string form of newValue is the key into the sorted voltage list, so it must be
            // one of that list's display strings.
            selectedFixtureModelView.Voltage = ProjectModelView.AvailableVoltagesSortedList[newValue.ToString()];
        }

        protected override void EditLoadType(object parameter, FixtureModelView fixtureModelView)
        {
            // A selection whose load type is not DALI type 8 is dropped silently, so the base edit
            // only ever receives DALI type 8 load types.
            if (!((KeyValuePair<string, LoadType>)parameter).Value.IsDALIType8())
            {
                return;
            }

            base.EditLoadType(parameter, fixtureModelView);
        }

        protected override void AddNewFixture(object obj)
        {
            this.AddNewDaliType8Fixture();
        }

        private void AddNewDaliType8Fixture()
        {
            FixtureModelView fixtureModelView = null;
            // On a PreValidationException the error is shown and fixtureModelView stays null, so
            // none of the follow-up steps run.
            try
            {
                fixtureModelView = this.ProjectModelView.AddNewFixtureModelView(this.DefaultLoadType);
            }
            catch (PreValidationException exception)
            {
                this.MessageDialogService.ShowError(exception.Message);
            }

            if (fixtureModelView != null)
            {
                // The refresh comes first so the new fixture is in the filtered view before it is
                // selected.
                this.FixturesCollectionView.Refresh();
                this.SelectedFixtureModelView = fixtureModelView;
                this.SelectedFixtureModelView.Voltage = this.ProjectModelView.SelectedLocationMostCommonVoltage;
                // The row is the fixture's position among the collection's values, paired with
                // column 0. For example, a third entry sends { 2, 0 }.
                var newItemIndex = this.ProjectModelView.DaliType8FixtureModelViewCollection.Values.IndexOf(fixtureModelView);
                var eventMessage = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { newItemIndex, 0 });
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventMessage);
            }
        }
    }
}
