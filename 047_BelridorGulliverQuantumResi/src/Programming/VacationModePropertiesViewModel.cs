/*
 * Backs the vacation mode properties panel. It exposes the start and end events of the vacation
 * time clock, the list of selectable time types, and two commands. On Initialize it reloads the
 * time type of each event so the stored values are shown. The time type command writes the chosen
 * type onto the event the view passes in. The summary command prepares a dialog and publishes a
 * show-report event for the vacation events report.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModePropertiesViewModel : ViewModelBase
    {
        private ObservableCollection<BelridorTime> timeTypes;

        public ICommand SelectedTimeTypeChangedCommand { get; private set; }
        public ICommand OpenVacationModeEventsSummaryCommand { get; private set; }

        public TimeClockEventModelView VacationModeStartEvent
        {
            // Index 1 of the vacation time clock's event collection is the start event and index 2
            // is the end event. Index 0 serves as the programming holder elsewhere, so the
            // collection must hold at least three events.
            get { return ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection[1]; }
        }

        public TimeClockEventModelView VacationModeEndEvent
        {
            get { return ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection[2]; }
        }

        public ICollection<BelridorTime> TimeTypes
        {
            get
            {
                // Filled on first read, then reused for the life of the view model.
                if (timeTypes == null)
                {
                    FillTimeTypes();
                }

                return timeTypes;
            }
        }

        private void OpenVacationModeEventsSummary(IList<object> parameters)
        {
            // The command parameters are ignored. The named dialog is prepared first, then a
            // ShowReport event carrying the vacation time clock events report type is published.
            PrepareDialog("VacationEventsReportWindow");

            ReportType vacationModeTimeClockEventReport = ReportType.VacationModeTimeClockEvents;
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(
                new UICommunicationEventArgs(QuantumResiUIContext.VacationModeTimeClockEventsReport,
                    (UICommunicationType)QuantumResiUICommunicationType.ShowReport, vacationModeTimeClockEventReport));

        }

        private void SelectedTimeTypeChanged(IList<object> parameters)
        {
            // Exactly two values are required: the event being edited and the new time type. Any
            // other count throws. An element of the wrong type fails in the casts below.
            if (parameters.Count != 2)
            {
                throw new BelridorException(Infrastructure.I18N.I18NStringKey.DEBUG_InstanceWasNull);
            }

            var timeClockEventModelView = (TimeClockEventModelView)parameters[0];
            var newTimeType = (BelridorTime)parameters[1];

            timeClockEventModelView.TimeClockEventTimeType = newTimeType;

            //Force OOCH to show time in default format as selected TimeType (Sunrise/Sunset) does not support format setting
            base.RaisePropertyChangedEvent("Hours");
        }

        private void FillTimeTypes()
        {
            if (timeTypes == null)
            {
                // The null check means repeated calls keep the first collection.
                timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
            }
        }

        /// <summary>
        /// Vacation Mode 'Start' and 'End' TimeClock events are not user creatable.
        /// This method loads the underlying domain objects from the model views and ensures 
        /// they are displayed correctly when the screen is loaded.
        /// </summary>
        private void InitializeTimeClockEvents()
        {
            // LoadedFromDB is true only while LoadTimeClockEventTimeType runs, then it is cleared
            // so later edits are not treated as loads. Keep this order of steps for both events.
            VacationModeStartEvent.LoadedFromDB = true;
            VacationModeStartEvent.LoadTimeClockEventTimeType(false);
            VacationModeStartEvent.LoadedFromDB = false;

            VacationModeEndEvent.LoadedFromDB = true;
            VacationModeEndEvent.LoadTimeClockEventTimeType(false);
            VacationModeEndEvent.LoadedFromDB = false;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Runs after base.Initialize, so the events are reloaded each time the view model is
            // initialized.
            InitializeTimeClockEvents();
        }

        protected override void ConfigureCommands()
        {
            // Both commands take a list of objects, but only SelectedTimeTypeChanged reads it.
            SelectedTimeTypeChangedCommand = new DelegateCommand<IList<object>>(SelectedTimeTypeChanged);
            OpenVacationModeEventsSummaryCommand = new DelegateCommand<IList<object>>(OpenVacationModeEventsSummary);
        }
    }
}
