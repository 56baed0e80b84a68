/*
 * Lets a view model move every processor of an enclosure into one processor system, and roll that
 * move back when a business rule refuses it. The current system is derived from the enclosure's
 * processors, not stored, so the getter and setter always read live assignments; a subclass
 * supplies the enclosure. Errors surface through SubsystemError and SubsystemErrorMessage for
 * binding and are then rethrown. It also decides whether multi-system options are shown, and opens
 * the system management dialog that the canvas composer registers as SubsystemPopupView.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public abstract class ProcessorSystemAssignmentViewModelBase : ViewModelBase
    {
        private bool subsystemError;
        private string subsystemErrorMessage;

        /// <summary>
        /// Supplied by the subclass; a null enclosure makes the current system null and makes the
        /// setter do nothing.
        /// </summary>
        public abstract Enclosure SelectedEnclosure { get; }
        public ICommand ShowManageAthenaSystemsCommand { get; private set; }

        public bool SubsystemError
        {
            get => subsystemError;
            set
            {
                subsystemError = value;
                OnPropertyChanged("SubsystemError");
            }
        }

        public string SubsystemErrorMessage
        {
            get => subsystemErrorMessage;
            set
            {
                subsystemErrorMessage = value;
                OnPropertyChanged("SubsystemErrorMessage");
            }
        }

        public virtual ProcessorSystem SelectedProcessorSystem
        {
            get
            {
                Enclosure enclosure = SelectedEnclosure;
                // Takes the system of the first processor that has one, in collection order;
                // yields null when there is no enclosure or no processor is assigned.
                return enclosure?.ObservableProcessors.FirstOrDefault(a => a.ProcessorSystemAssignedTo != null)?.ProcessorSystemAssignedTo;
            }
            set
            {
                // Cleared on every set, even when nothing changes, so a stale error disappears as
                // soon as the user picks again.
                SubsystemError = false;
                
                // Compared against the live getter, so picking the system the first assigned
                // processor already has changes nothing.
                if (SelectedProcessorSystem != value && SelectedEnclosure != null)
                {
                    var enclosure = SelectedEnclosure;

                    // Records each processor's prior system, null included, before any change, so
                    // the catch below can undo a partly done move.
                    var oldProcessorToSubSystemAssignments = new Dictionary<Processor, ProcessorSystem>();

                    try
                    {
                        foreach (var processor in enclosure.ObservableProcessors)
                        {
                            oldProcessorToSubSystemAssignments.Add(processor, processor.ProcessorSystemAssignedTo);
                            processor.ProcessorSystemAssignedTo?.UnassignProcessor(processor);
                        }

                        // All processors are unassigned first and only then assigned. Each one
                        // takes whatever next free number the new system reports at that moment.
                        foreach (var processor in enclosure.ObservableProcessors)
                        {
                            value.AssignProcessor(processor, value.GetNextAvailableProcessorNumberInSystem());
                        }
                    }
                    catch (BusinessRuleException be)
                    {
                        SubsystemError = true;

                        // A full system gets a localized message; any other rule violation shows
                        // the exception's own text.
                        if (be.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaxEnclosureCountInProcessorSystemRuleViolation)
                        {
                            SubsystemErrorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.GulliverCoreInfrastructure_ThisOperationCannotBeCompletedBecauseSystemIsFull_1248_XPI);
                        }
                        else
                        {
                            SubsystemErrorMessage = be.Message;
                        }
                        
                        // Processors that had a system are assigned back to it with its next free
                        // number, which need not be the number they held before. Processors that
                        // had none are unassigned from whatever system they are on now.
                        foreach (var pair in oldProcessorToSubSystemAssignments)
                        {
                            var processor = pair.Key;
                            var oldProcessorSystem = pair.Value;

                            if (oldProcessorSystem != null)
                            {
                                processor.ProcessorSystemAssignedTo?.UnassignProcessor(processor);
                                oldProcessorSystem.AssignProcessor(processor, oldProcessorSystem.GetNextAvailableProcessorNumberInSystem());
                            }
                            else 
                            {
                                processor.ProcessorSystemAssignedTo?.UnassignProcessor(processor);
                            }
                        }

                        // Rethrown after the rollback so callers still see the failure; the change
                        // notification below is then skipped.
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Any other failure sets the error state and rethrows with no rollback.
                        SubsystemError = true;
                        SubsystemErrorMessage = e.Message;
                        throw;
                    }
                    // Raised only after every processor was assigned without an exception.
                    OnPropertyChanged("SelectedProcessorSystem");
                }
            }
        }

        public bool IsMultiSystemVisible
        {
            get
            {
                // True only for the Resi product, when the project is multi-subsystem or the
                // multi-system feature is on, and the enclosure passes
                // DoesDeviceSupportMultiSystems; every other case gives false.
                if (GulliverConfiguration.Instance.ProductType == ProductType.Resi)
                {
                    if (ProjectModelView.GetInstance.IsMultiSubsytemProject ||
                        ApplicationViewModel.Instance.IsMultiSystemFeatureEnabled)
                    {
                        return DoesDeviceSupportMultiSystems;
                    }
                }

                return false;
            }
        }

        public virtual bool DoesDeviceSupportMultiSystems
        {
            get
            {
                Enclosure selectedEnclosure = SelectedEnclosure;
                // True when there is an enclosure and at least one of its processors has an
                // enclosure type for which IsAthenaProcessor holds.
                return (selectedEnclosure != null) && selectedEnclosure.ObservableProcessors.Count<Processor>(p => p.EnclosureType.IsAthenaProcessor()) > 0;
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ShowManageAthenaSystemsCommand = new DelegateCommand<object>(ShowManageAthenaSystems);
        }

        private void ShowManageAthenaSystems(object parameter)
        {
            // The name must match the popup registered by CanvasContentViewComposer.
            DialogHandle handle = PrepareDialog("SubsystemPopupView");
            // The title is looked up with a null culture, and the dialog then opens modally.
            string title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GulliverQuantumResi_Resi_ConfigureSystems_TitleNew_15093_PXK, (CultureInfo)null);
            ShowViewAsModalDialog(handle, title);
        }
    }
}
