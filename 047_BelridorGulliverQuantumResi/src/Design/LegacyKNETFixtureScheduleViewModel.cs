/*
 * Shows only the legacy KNET fixtures from the project's shared fixture collection and handles
 * their creation and grid edits on top of UserDefinedFixtureScheduleViewModel. Two filtered views
 * over the same source both use FilterLegacyOblaniaFixtures: a live-filtered CollectionView bound to
 * the grid, and a FilteredCollection used to find a fixture's row index. Adding a fixture creates
 * it with DefaultLoadType, refreshes the view, selects it, assigns the first compatible KNET
 * voltage and publishes BringNewFixtureScheduleIntoView with its row. Length and Type edits are
 * handled here and other columns go to the base class, while a fixture created from the empty row
 * is deleted when validation fails.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

/// <summary>
/// Represents legacy oblania fixture schedule view model.
/// </summary>
public class LegacyKNETFixtureScheduleViewModel : UserDefinedFixtureScheduleViewModel
{
    /// <summary>
    /// Built lazily on first access and cached afterwards. Its only use here is to find the row
    /// index of a newly added fixture.
    /// </summary>
    private FilteredCollection<FixtureModelView> legacyKNETFixtureModelViewCollection = null;

    /// <summary>
    /// Gets the collection view of all legacy oblania fixtures.
    /// </summary>
    public override CollectionView FixturesCollectionView
    {
        get
        {
            // The view is built once over the whole project fixture collection and reused on every
            // later access.
            if (this.fixturesCollectionView == null)
            {
                // By default, CreateView returns the CollectionView object used in the binding.
                CollectionViewSource fixturesCollectionViewSource = new CollectionViewSource();
                fixturesCollectionViewSource.Source = this.ProjectModelView.FixtureModelViewCollection;
                // Live filtering re-evaluates membership when IsBelridorLight changes on an item,
                // so a fixture can enter or leave the grid without a manual Refresh.
                fixturesCollectionViewSource.IsLiveFilteringRequested = true;
                fixturesCollectionViewSource.LiveFilteringProperties.Add("IsBelridorLight");

                this.fixturesCollectionView = fixturesCollectionViewSource.View as CollectionView;
                // The filter keeps only fixtures whose load type is legacy KNET, which is the same
                // test used by LegacyKNETFixtureModelViewCollection.
                this.fixturesCollectionView.Filter = (fixtureModelView) => this.FilterLegacyOblaniaFixtures(fixtureModelView as FixtureModelView);
            }

            return this.fixturesCollectionView;
        }
    }

    /// <summary>
    /// Filters the legacy oblania fixtures.
    /// </summary>
    /// <param name="fixtureModelView">the fixture model view object.</param>
    /// <returns>Flag indicating whether object was filtered out or not.</returns>
    public bool FilterLegacyOblaniaFixtures(FixtureModelView fixtureModelView)
    {
        // Decides by the fixture's load type alone, so fixtureModelView and its Fixture must not
        // be null.
        bool ret = fixtureModelView.Fixture.LoadType.IsLegacyKNET();
        return ret;
    }

    /// <summary>
    /// Gets the legacy oblania switchleg collection.
    /// </summary>
    public FilteredCollection<FixtureModelView> LegacyKNETFixtureModelViewCollection
    {
        get
        {
            if (this.legacyKNETFixtureModelViewCollection == null)
            {
                // Shares its predicate and source with FixturesCollectionView, so an index found
                // here should match the grid row order.
                this.legacyKNETFixtureModelViewCollection = new FilteredCollection<FixtureModelView>(
                    this.FilterLegacyOblaniaFixtures, this.ProjectModelView.FixtureModelViewCollection);
            }

            return this.legacyKNETFixtureModelViewCollection;
        }
    }

    /// <summary>
    /// Gets the enumerable for load types applicable to current fixture schedule view.
    /// </summary>
    public override IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
    {
        get
        {
            // Builds a new list on every read, holding only the display-string and load-type pairs
            // that pass IsLegacyKNET.
            return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Where(pair => pair.Value.IsLegacyKNET()).ToList();
        }
    }

    /// <summary>
    /// Gets the load type with which to initialize fixture.
    /// </summary>
    protected override LoadType DefaultLoadType => LoadType.BelridorFixtureKNETA19;

    /// <summary>
    /// Gets the available legacy oblania fixture types.
    /// </summary>
    public SortedList<string, SmartLampFixtureType> AvailableFixtureTypes
    {
        // Returns a new sorted list on every read, limited to fixture types that pass
        // IsLegacyOblaniaLamp.
        get { return SmartLampFixtureTypeExtensionMethods.GetSortedFixtureTypes(SmartLampFixtureTypeExtenstionMethods.IsLegacyOblaniaLamp); }
    }

    /// <summary>
    /// Add new fixture.
    /// </summary>
    /// <param name="obj">Object.</param>
    protected override void AddNewFixture(object obj)
    {
        this.AddNewOblaniaFixture();
    }

    /// <summary>
    /// Add new fixture.
    /// <param name="IsNewAdded">Flag to check whether fixture is np or ps.</param>
    /// </summary>
    /// <returns> Fixture model view.</returns>
    protected override FixtureModelView AddNewFixture(bool IsNewAdded)
    {
        // The flag is ignored, so both overloads create the same kind of fixture with
        // DefaultLoadType.
        return this.AddNewOblaniaFixture();
    }

    /// <summary>
    /// Adds a new oblania fixture.
    /// </summary>
    /// <returns>New added fixture.</returns>
    private FixtureModelView AddNewOblaniaFixture()
    {
        FixtureModelView fixtureModelView = null;
        try
        {
            // On a PreValidationException the error is shown, fixtureModelView stays null, and the
            // caller receives null with nothing selected or scrolled.
            fixtureModelView = this.ProjectModelView.AddNewFixtureModelView(this.DefaultLoadType);
        }
        catch (PreValidationException e)
        {
            this.MessageDialogService.ShowError(e.Message);
        }

        if (fixtureModelView != null)
        {
            // Refresh binding and set the selection
            this.FixturesCollectionView.Refresh();
            // The view is refreshed before the new fixture is selected, so the grid already
            // contains the row that the selection points to.
            this.SelectedFixtureModelView = fixtureModelView;
            // This assumes the project offers at least one compatible KNET voltage, because First
            // throws on an empty sequence.
            this.SelectedFixtureModelView.Voltage = this.ProjectModelView.CompatibleVoltagesForOblaniaNetFixtures.Values.First();

            // Bring the data-cell into focus
            int targetIndex = this.LegacyKNETFixtureModelViewCollection.Values.IndexOf(fixtureModelView);
            // Row and column are sent as a two-element array. For example, a fixture at position 3
            // of the filtered collection sends {3, 0}, which the view turns into a focus request
            // on row 3, column 0.
            object[] args = { targetIndex, 0 };
            var uiCommunicationEventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, args);
            this.EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        return fixtureModelView;
    }

    /// <summary>
    /// Gets the default load type for the dim range specified.
    /// </summary>
    /// <param name="dimmingRange">Dimming Range Type.</param>
    /// <returns>Default Load type.</returns>
    protected override LoadType GetDefaultLoadTypeForDimmingRange(DimmingRangeType dimmingRange)
    {
        // The dimming range is ignored, so every range maps to BelridorFixtureKNETA19.
        return this.DefaultLoadType;
    }

    /// <summary>
    /// Edits the length.
    /// </summary>
    /// <param name="newValue">New lenght value.</param>
    /// <param name="selectedFixtureModelView">Selected Fixture model view.</param>
    private void EditLength(object newValue, FixtureModelView selectedFixtureModelView)
    {
        try
        {
            // The unboxing cast requires newValue to be a boxed int.
            int newLength = (int)newValue;

            // An unchanged length returns without touching the fixture or its switch legs.
            if (selectedFixtureModelView.FixtureSize != newLength)
            {
                selectedFixtureModelView.FixtureSize = newLength;

                foreach (SwitchLegModelView switchLegModelView in selectedFixtureModelView.GetCustomizedOrLinkedSwitchLegs())
                {
                    // The loop stops at the first switch leg for which ValidateGraphicalData
                    // returns true, so the legs after it are not checked.
                    if (CommonActionHandler.ValidateGraphicalData(switchLegModelView.GraphicalData, true))
                    {
                        break;
                    }
                }
            }
        }
        catch (PreValidationException preValidationException)
        {
            // A fixture created by typing into the empty row is removed before the error is shown,
            // so an invalid first edit leaves no partial fixture behind.
            if (this.isFixtureCreatedThroughEmptyRow)
            {
                this.DeleteFixtureOnNewCreation(selectedFixtureModelView);
            }

            this.MessageDialogService.ShowError(preValidationException.Message);
        }
    }

    /// <summary>
    /// Edits the fixture type.
    /// </summary>
    /// <param name="newValue">the changed value.</param>
    /// <param name="selectedFixtureModelView">Selected Fixture model view.</param>
    private void EditFixtureType(object newValue, FixtureModelView selectedFixtureModelView)
    {
        try
        {
            // Values of any other type are ignored silently and leave the fixture type unchanged.
            if (newValue is KeyValuePair<string, SmartLampFixtureType>)
            {
                SmartLampFixtureType fixtureType = ((KeyValuePair<string, SmartLampFixtureType>)newValue).Value;
                selectedFixtureModelView.FixtureProductType = fixtureType;
            }
        }
        catch (PreValidationException preValidationException)
        {
            if (this.isFixtureCreatedThroughEmptyRow)
            {
                this.DeleteFixtureOnNewCreation(selectedFixtureModelView);
            }

            this.MessageDialogService.ShowError(preValidationException.Message);
        }
    }

    /// <summary>
    /// Assigns the modification based on the property name.
    /// </summary>
    /// <param name="columnIdentifier">Column Identifier property being modified.</param>
    /// <param name="newValue">New value.</param>
    /// <param name="fixtureModelView">FixtureModelView that was modified.</param>
    protected override void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, FixtureModelView fixtureModelView)
    {
        // Fetch valid fixture
        if (!this.IsValidFixture(ref fixtureModelView, columnIdentifier, newValue))
        {
            // IsValidFixture may replace fixtureModelView through ref, for example with a fixture
            // it created. When it returns false, nothing is edited and
            // isFixtureCreatedThroughEmptyRow keeps its value.
            return;
        }

        // Update the selected item
        this.SelectedFixtureModelView = fixtureModelView;

        switch (columnIdentifier)
        {
            case "Length":
                this.EditLength(newValue, this.SelectedFixtureModelView);
                break;
            case "Type":
                this.EditFixtureType(newValue, this.SelectedFixtureModelView);
                break;
            default:
                // The base receives the fixture returned by IsValidFixture, not the row's original
                // object.
                base.AssignModifiedFixtureProperty(columnIdentifier, newValue, fixtureModelView);
                break;
        }

        // This reset runs after every handled edit, so only the first edit of a row created from
        // the empty row can delete that row.
        this.isFixtureCreatedThroughEmptyRow = false;
    }
}
