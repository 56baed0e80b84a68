/*
 * Drives the timeclock branch of the terminal window, where the user picks a timeclock at level
 * Third, then an action at level Fifth, then an event at level Fourth, in that order. Each handler
 * opens, fills or switches off later levels through the shared dictionary of CommandProperties and
 * returns an empty string. The event step is the exception: it sets LeapActionID and returns the
 * built request text. Switching off later levels on each earlier choice keeps a stale event or
 * action out of the next request.
 */
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal class TimeclockTerminalWindowCommandHandler : TerminalWindowCommandHandlerBase, ISecondLevelSelectionHandler, IThirdLevelSelectionHandler, IFourthLevelSelectionHandler, IFifthLevelSelectionHandler
    {
        /// <summary>
        /// The dictionary comes from the caller, so every level change made here reaches the
        /// controls bound to it.
        /// </summary>
        public TimeclockTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary)
        {
            CommandPropertiesWithLevelDictionary = commandPropertiesWithLevelDictionary;
        }

        public string HandleSecondLevelSelection()
        {
            EnableLevel(SelectionLevel.Third);
            PopulateDataSourceForLevel(SelectionLevel.Third);

            return EmptyString;
        }

        public string HandleThirdLevelSelection()
        {
            // A new timeclock makes any chosen event stale, so level Fourth stays off until an
            // action is picked again.
            DisableLevel(SelectionLevel.Fourth);
            DisableLevel(SelectionLevel.Sixth);
            PopulateDataSourceForLevel(SelectionLevel.Fifth);

            return EmptyString;
        }

        public string HandleFourthLevelSelection()
        {
            return PopulateCommandText();
        }

        public string HandleFifthLevelSelection()
        {
            DisableLevel(SelectionLevel.Sixth);
            // Level Third must still hold a TimeClockModelView here; its events become the choices
            // at level Fourth.
            FillTimeclockEvents((TimeClockModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem, SelectionLevel.Fourth);
            EnableLevel(SelectionLevel.Fourth);

            return EmptyString;
        }

        private void PopulateDataSourceForLevel(SelectionLevel selectionLevel)
        {
            switch (selectionLevel)
            {
                case SelectionLevel.Third:
                    PopulateDataSourceForThirdLevel();
                    break;
                case SelectionLevel.Fifth:
                    PopulateDataSourceForFifthLevel();
                    break;
                default:
                    break;
            }
        }

        private void PopulateDataSourceForFifthLevel()
        {
            FillCommandActions();
            EnableLevel(SelectionLevel.Fifth);
        }

        private void PopulateDataSourceForThirdLevel()
        {
            ClearDataSource(SelectionLevel.Third);

            List<TimeClockModelView> timeclockList = new List<TimeClockModelView>();

            // In XAR2023.2, only Timeclock Mapping type is supported. So excluding Vacation Mode timeclocks here.
            timeclockList.AddRange(ProjectModelView.GetInstance.DomainModelView.TimeClockModelViewCollectionWithoutVacationMode.ToList());

            // Fourth and Fifth are switched off after refilling, so the user has to pick a
            // timeclock before an action or an event.
            CommandPropertiesWithLevelDictionary[SelectionLevel.Third].DataSource = new System.Collections.ObjectModel.ObservableCollection<object>(timeclockList);

            DisableLevel(SelectionLevel.Fourth);
            DisableLevel(SelectionLevel.Fifth);
        }

        private void FillTimeclockEvents(TimeClockModelView timeClockModelView, SelectionLevel selectionLevel)
        {
            ClearDataSource(selectionLevel);

            // Reset selectionlevel fourth before assigning datasource
            CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = null;

            List<TimeClockEventModelView> timeClockEventModelViewCollection = timeClockModelView.TimeClockEventModelViewCollection.ToList<TimeClockEventModelView>();

            CommandPropertiesWithLevelDictionary[selectionLevel].DataSource = new System.Collections.ObjectModel.ObservableCollection<object>(timeClockEventModelViewCollection);
        }

        /// <summary>
        /// For an event with Id 7, LeapActionID becomes "/timeclockevent/7". If level Fourth holds
        /// no event, the earlier LeapActionID is kept and the message is built from it.
        /// </summary>
        private string PopulateCommandText()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem is TimeClockEventModelView)
            {
                TimeClockEventModelView selectedTimeClockEventModelView = CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem as TimeClockEventModelView;
                LeapActionID = "/timeclockevent/" + selectedTimeClockEventModelView.Id;
            }

            return PopulateLEAPRequestMessage();
        }
    }
}
