/*
 * Fixture schedule for smart lights, limited to Lumaris and multi-channel white-tune fixtures. It
 * narrows the load-type choices and filters the grid with a live-filtered view of the project
 * fixtures. EditFixtureType changes the product type of an existing fixture only after the user
 * confirms. Before the new type is set, it deactivates the fixture's activated smart lamps and
 * removes the preset assignments of their zones. A new fixture instead gets its type and the first
 * compatible voltage, and the grid is asked to scroll to it.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Linq;
using LoadType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType;
using Microsoft.Extensions.Logging;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [BelridorLogging]
    public class SmartLightsFixtureScheduleViewModel : BelridorLightsFixtureScheduleViewModel
    {
        /// <summary>
        /// Returns a new list on each read. It keeps only the application load types for which
        /// IsLumarisOrMultiChannelWhiteTune is true.
        /// </summary>
        public override IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
        {
            get
            {
                return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Where(pair => pair.Value.IsLumarisOrMultiChannelWhiteTune()).ToList();
            }
        }

        protected override LoadType DefaultLoadType
        {
            get { return LoadType.SmartLightLumarisZone; }
        }

        /// <summary>
        /// Built once and then cached in the inherited field. Live filtering on
        /// IsLumarisWhiteTuneFixture lets a row enter or leave the view when that property changes,
        /// without a manual Refresh.
        /// </summary>
        public override CollectionView FixturesCollectionView
        {
            get
            {
                if (fixturesCollectionView == null)
                {
                    var cvs = new CollectionViewSource();
                    cvs.Source = ProjectModelView.FixtureModelViewCollection;
                    cvs.IsLiveFilteringRequested = true;
                    cvs.LiveFilteringProperties.Add("IsLumarisWhiteTuneFixture");
                    fixturesCollectionView = (CollectionView)cvs.View;
                    fixturesCollectionView.Filter = fixtureModelView => ProjectModelView.GetInstance.FilterLumarisFixtures(fixtureModelView as FixtureModelView);
                }
                return fixturesCollectionView;
            }
        }


        /// <summary>
        /// Acts only on a KeyValuePair of display string and SmartLampFixtureType; any other value
        /// is ignored. A PreValidationException from either branch goes to OnEditFailure for that
        /// fixture.
        /// </summary>
        protected override void EditFixtureType(object newValue, FixtureModelView selectedFixtureModelView, bool isNew)
        {
            try
            {
                if (newValue is KeyValuePair<string, SmartLampFixtureType>)
                {
                    var newFixtureProductType = ((KeyValuePair<string, SmartLampFixtureType>)newValue).Value;
                    if (!isNew)
                    {
                        // Nothing happens when the type is unchanged or the user declines to
                        // delete programming on the parent device.
                        if (newFixtureProductType != selectedFixtureModelView.FixtureProductType && DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgramming(selectedFixtureModelView.ParentModelView))
                        {
                            var activatedSmartLapList = new List<SmartLampModelView>();
                            selectedFixtureModelView.Fixture.GetSmartLamps().Where(lamp => lamp.IsActivated).ForEach(sl =>
                            {
                                activatedSmartLapList.Add(ModelViewCache.GetModelView<SmartLampModelView>(sl));
                            });

                            // With no activated lamps, the change goes ahead without a second
                            // prompt. Otherwise it needs Continue, and Cancel leaves the type and
                            // the lamps untouched.
                            if (!activatedSmartLapList.Any() || (MessageDialogService.ShowContinueCancel(LanguageStrings.TOOLTIP_SMARTLAMP_TYPE_CHANGE, null, CustomDialogProminentButton.SecondButtonProminent, CustomDialogIcons.Question) == CustomDialogResults.Continue))
                            {
                                activatedSmartLapList.ForEach(sm =>
                                {
                                    Log.LogInformation("Deactivation for smartLamp: {SmartLampId} performed on changing columnIdentifier fixture product type from edit fixture screen.", sm.Id);
                                    sm.DeactivateDevice();
                                });
                                // Lamps are deactivated and presets cleared before the new type is
                                // set, so the type change happens last.
                                RemovePresetAssignmentsForAssociatedFixture(selectedFixtureModelView);
                                selectedFixtureModelView.FixtureProductType = newFixtureProductType;
                            }
                        }
                    }
                    else
                    {
                        selectedFixtureModelView.FixtureProductType = newFixtureProductType;
                        SelectedFixtureModelView = selectedFixtureModelView;
                        // First throws when the project lists no compatible smart-lamp voltage, so
                        // a new fixture needs at least one.
                        SelectedFixtureModelView.Voltage = Project.Fetch().CompatibleVoltagesForSmartLamps.First();

                        // The index is read before Refresh and then sent with column 0 in the
                        // event that scrolls the grid to the new row.
                        var index = FixturesCollectionView.IndexOf(selectedFixtureModelView);
                        FixturesCollectionView.Refresh();
                        var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { index, 0 });
                        EventMessenger.PublishUICommunicationEvent(args);
                    }
                }
            }
            catch (PreValidationException exception)
            {
                OnEditFailure(selectedFixtureModelView, exception);
            }
        }

        /// <summary>
        /// Covers every lamp of type SmartLamp, activated or not. The model views are gathered into
        /// a list first. Each lamp's emitter zone is then removed from every preset assigned to
        /// that zone.
        /// </summary>
        private void RemovePresetAssignmentsForAssociatedFixture(FixtureModelView fixtureToEdit)
        {
            var MVList = new List<SmartLampModelView>();
            fixtureToEdit.Fixture.GetSmartLamps().Where(smartLampBase => smartLampBase is SmartLamp).ForEach(smartLamp =>
            {
                MVList.Add(ModelViewCache.GetModelView<SmartLampModelView>(smartLamp));
            });
            MVList.ForEach(smartLampModelView =>
            {
                smartLampModelView.EmitterModelView.AssociatedZone.AssociatedPresetAssignments.ForEach(preset =>
                {
                    preset.PresetModelView.RemovePresetAssignment(smartLampModelView.EmitterModelView.AssociatedZone);
                });
            });
        }

        /// <summary>
        /// Logger shared by all instances, taken from BelridorLogging for this type.
        /// </summary>
        private static ILogger<SmartLightsFixtureScheduleViewModel> Log
        {
            get { return BelridorLogging<SmartLightsFixtureScheduleViewModel>.Log; }
        }
    }
}
