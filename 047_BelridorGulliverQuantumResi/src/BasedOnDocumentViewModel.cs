/*
 * Backs a modeless dialog where the user edits the name and date of the document a floor plan
 * sheet is based on. Both values are read and written on the sheet's first floor plan image. A UI
 * communication event carrying the sheet opens the dialog, after its date is clamped to today. The
 * calendar's blackout range keeps later dates from being picked. Done closes the dialog. Apply to
 * project saves the two values as Quote preferences and copies them onto every other sheet in
 * GraphicalFloorPlans.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi
{
    public class BasedOnDocumentViewModel: ViewModelBase
    {
        #region Data Members

        /// <summary>
        /// Sheet currently shown in the dialog. If an open event arrives with no data, this keeps
        /// its previous value, so Apply works on the last sheet opened.
        /// </summary>
        GraphicalSheet selectedGraphicalFloorPlan;
        #endregion

        #region Binding properties

        public System.Windows.Input.ICommand DoneCommand { get; set; }
        public System.Windows.Input.ICommand ApplyToProjectCommand { get; set; }
       
        public BelridorObservableReadOnlyCollection<GraphicalSheet> GraphicalFloorPlans
        {
            get
            {
                return Project.Fetch().ObservableGraphicalFloorPlans;
            }
        }

        public GraphicalSheet SelectedGraphicalFloorPlan
        {
            get { return selectedGraphicalFloorPlan; }
            set
            {
                if(selectedGraphicalFloorPlan != value)
                {
                    selectedGraphicalFloorPlan = value;
                    RaisePropertyChangedEvent("SelectedGraphicalFloorPlan");
                }
            }
        }

        /// <summary>
        /// Builds a new one-item list on every read, blacking out DateTimeHelper.Tomorrow through
        /// DateTime.MaxValue so that only today and earlier can be chosen. The open handler raises
        /// a change for this property, so the range is rebuilt each time the dialog opens.
        /// </summary>
        public IEnumerable<CalendarDateRange> BlackoutDates
        {
            get
            {
                return new List<CalendarDateRange>(){
                    new CalendarDateRange(DateTimeHelper.Tomorrow, DateTime.MaxValue)};
            }
        }


        #endregion

        #region Configure Commands

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DoneCommand = new DelegateCommand<object>(OnDone);
            ApplyToProjectCommand = new DelegateCommand<object>(OnApplyToProject);

        }

        #endregion

        #region Event Suscriptions

        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewBasedOnDocumentButtonClicked, (UICommunicationType)QuantumResiUICommunicationType.ViewBasedOnDocument);
            
        }

        #endregion

        #region Event Handlers
        private void OnViewBasedOnDocumentButtonClicked(UICommunicationEventArgs obj)
        {
            if(obj.Data != null)
            {
                this.SelectedGraphicalFloorPlan = (GraphicalSheet)obj.Data;
                // Every read and write here goes through image index 0, so the sheet must hold at
                // least one floor plan image. A date that is missing or later than today is
                // replaced by today; for example, a stored date of tomorrow becomes today. This
                // keeps the value out of the blacked-out range.
                if (!SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate.HasValue || SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate > DateTime.Today)
                {
                    SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate = DateTime.Today;
                }
            }
            this.OnPropertyChanged("BlackoutDates");
            var handle = PrepareDialog("BasedOnDocumentView");
            // The dialog is shown even when the event carried no sheet.
            ShowViewAsModelessDialog(handle, BelridorI18NReader.GetReader().GetInstance().GetString((Infrastructure.I18N.I18NStringKey)30591));
        }

        private void OnDone(object obj)
        {
            ClosePopupView("BasedOnDocumentView");
        }

        private void OnApplyToProject(object obj)
        {

            // Without a selected sheet, nothing is saved or copied.
            if(SelectedGraphicalFloorPlan == null)
                return;
            
            // Name and date are written as Quote preferences before they are copied to the other
            // sheets.
            Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance
               .SetPreferenceValue(
               (PreferenceInfoType)(PreferenceInfoType.DefaultBasedOnDocumentName),
               (PreferenceTypes)PreferenceTypes.Quote,
               SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentName);
            Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance
                .SetPreferenceValue(
                    (PreferenceInfoType)(PreferenceInfoType.DefaultBasedOnDocumentDate),
                    (PreferenceTypes)PreferenceTypes.Quote,
                    SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate);


            GraphicalFloorPlans.ForEach(graphicalFloorPlan => {
                // The selected sheet is skipped because it already holds the source values. Every
                // other sheet's first image gets the same name and date, overwriting whatever it
                // had.
                if(graphicalFloorPlan != SelectedGraphicalFloorPlan)
                {
                    graphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentName = SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentName;
                    graphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate = SelectedGraphicalFloorPlan.ObservableFloorPlanImages[0].BasedOnDocumentDate;
                }
            });
        }
        #endregion


    }
}
