/*
 * Supplies the standalone QUANTUM fixture schedule with its product-specific defaults and its
 * delete behaviour. The column-preferences getter fills a cached dictionary through the base
 * class. While that field is still null and global preference id 408 is absent, it turns the
 * pressure class column on and the temperature column off. Deleting asks the user first, records
 * the fixture's row, deletes it, and publishes UI events. One tells the schedule view to focus a
 * cell in that row. A second reports a type change when the other fixture of the same group has
 * lost its group.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel designed for the QUANTUM User Defined Fixture Schedule grid displayed in a StandAloneWindow
    /// </summary>
    public class StandaloneQSUserDefinedFixtureScheduleViewModel : UserDefinedFixtureScheduleViewModel
    {
        /// <summary>
        /// Gets the default load type of the fixtures.
        /// </summary>
        protected override LoadType DefaultLoadType => (!IsDefaultLoadLedZeroToTenVolt()) ? LoadType.AdjustableRelay : LoadType.BelridorZeroToTenVolt;

        /// <summary>
        /// should the phase control options be supported
        /// </summary>
        public override bool IsPhaseControlSupported => GulliverConfiguration.Instance.ProductType != ProductType.QUANTUM_Intellipro;

        /// <summary>
        ///  collection of FixtureScheduleColumn Preferences ModelViews
        /// Contains those view models that contain property <seealso cref="PreferenceModelViewBase.IsCheckboxEnabled"/> as true.
        /// Prefererence values could be bool or enum
        /// </summary>
        public override Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnFixturesPreferences
        {
            // The defaulting below runs only while the cached field is null; once it holds a
            // dictionary, later reads return it unchanged.
            get
            {
                // if the global preference 408 is not present then show the pressure class column and hide the temperature column

                if (customizeColumnFixturesPreferences == null)
                {
                    bool isPresent = false;
                    // A null result and a non-null list lacking id 408 both set isPresent true;
                    // only a list containing id 408 leaves it false.
                    var pr = GlobalPreferenceManager.GetManager().GetAllGlobalPreferenceValues();
                    // Will be null if no global preferences are present
                    if (pr != null)
                    { 
                        if (!pr.Any(pref => pref.Id == 408))
                        {
                            isPresent = true;
                        }
                    }
                    else
                    {
                        isPresent = true;
                    }
                    // get these custom prefs
                    _ = base.CustomizeColumnFixturesPreferences;
                    // if these pressure pref are absent and hasnot been set yet then set these to default value
                    if (isPresent)
                    {
                        // The field is read directly here, relying on the base getter call just
                        // above to have filled it.
                        var pressure = customizeColumnFixturesPreferences.SingleOrDefault(x => x.Key == PreferenceInfoType.FixtureSchedulePressureClassColumnDisplay);
                        var temprature = customizeColumnFixturesPreferences.SingleOrDefault(x => x.Key == PreferenceInfoType.FixtureScheduleTemperatureColumnDisplay);
                        // Dictionary keys are unique, so SingleOrDefault never finds two matches;
                        // a missing key yields the default pair, which this test skips.
                        if (!pressure.Equals(default(KeyValuePair<PreferenceInfoType, GlobalPreferenceModelView>)))
                        {
                            pressure.Value.PreferenceValue = true;
                            temprature.Value.PreferenceValue = false;
                        }
                    }
                }
                return customizeColumnFixturesPreferences;
            }
        }

        /// <summary>
        /// Deletes the fixture.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void DeleteFixture(object parameter)
        {
            var fixtureToBeDeleted = parameter as FixtureModelView;
            if (fixtureToBeDeleted != null)
            {
                // The prompt names the fixture's load type in singular form; any answer other than
                // Delete leaves the fixture untouched.
                CustomDialogResults deleteLoadResult = MessageDialogService.ShowDeleteCancel(ViewModelBase.languageManager.GetString(I18NStringKey_Gulliver.SureToDeleteLoadType, fixtureToBeDeleted.LoadType.GetValueString(TextFlavor.Singular)), CustomDialogProminentButton.Cancel);

                if (CustomDialogResults.Delete == deleteLoadResult)
                {
                    //Note down the index before deleting the fixture as the index will be -1 after its been deleted
                    int index = GetIndex(fixtureToBeDeleted);

                    // Finds the other fixture sharing this fixture's group before deletion; a
                    // fixture without a group gives null here.
                    var parentInSameRow = fixtureToBeDeleted.AssociatedFixtureGroup?.AssociatedFixtureModelViewCollection.First(f => !f.Equals(fixtureToBeDeleted));

                    // Deleting the fixture
                    fixtureToBeDeleted.Delete();

                    // True when the partner still exists but no longer belongs to a group once
                    // Delete has run.
                    bool NeedsNoTwin = parentInSameRow != null && parentInSameRow.AssociatedFixtureGroup == null;

                    // Bringing into focus the new cell after the deletion of a fixture
                    UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { index, 0 });
                    // Carries the recorded row index and column 0; deleting the fixture at index 3
                    // sends {3, 0}, which the view's BringCellIntoFocus handler unpacks.
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

                    if (NeedsNoTwin)
                    {
                        // Reports the partner by Id and ObjectType so listeners can react to its
                        // changed grouping.
                        eventArgs = new(UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, new object[] { parentInSameRow.Id, parentInSameRow.ObjectType });
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                    }
                }
            }
        }
    }
}
