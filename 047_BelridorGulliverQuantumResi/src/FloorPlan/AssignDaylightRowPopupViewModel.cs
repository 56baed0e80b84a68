/*
 * Supplies the list of daylighting rows for the popup and records the user's pick. The list is
 * built lazily from DaylightPreferences: numbered rows up to ChildGainGroupCount, then an
 * in-fixture row when supported, then a no-daylight row. Selecting a row writes it back to the
 * shared preferences, OnDaylightCommand raises the selection event there, and ShowMoreCommand
 * fills in numbered rows up to MaxNumberOfRows. ClearDaylightRows drops the cached list so the
 * next read rebuilds it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class AssignDaylightRowPopupViewModel : ViewModelBase
    {
        public ICommand OnDaylightCommand { get; private set; }
        public ICommand ShowMoreCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            OnDaylightCommand = new DelegateCommand<object>(HandleDaylightCommand);
            ShowMoreCommand = new DelegateCommand<object>(HandleShowMoreCommand);
        }

        private DaylightRow selectedDaylightRow;
        private ObservableCollection<DaylightRow> daylightRows;

        public ObservableCollection<DaylightRow> DaylightRows
        {
            get
            {
                if (daylightRows == null)
                {
                    daylightRows = GetDaylightRows();
                }

                return daylightRows;
            }
        }

        public bool CanShowAllDaylightRows
        {
            get
            {
                // Count less one leaves out the trailing no-daylight row. Example:
                // ChildGainGroupCount 4 with in-fixture support gives 6 rows; with MaxNumberOfRows
                // 8, 8 <= 5 is false, so true is returned and more rows can be shown.
                if (Singleton<DaylightPreferences>.Instance.MaxNumberOfRows <= DaylightRows.Count + -1)
                {
                    return false;
                }

                return true;
            }
        }

        public DaylightRow SelectedDaylightRow
        {
            get { return selectedDaylightRow; }
            set
            {
                selectedDaylightRow = value;

                // A null selection is kept locally but never pushed to the preferences, so the
                // last real pick stays there.
                if (selectedDaylightRow != null)
                {
                    Singleton<DaylightPreferences>.Instance.DaylightRow = selectedDaylightRow;
                }
            }
        }

        private ObservableCollection<DaylightRow> GetDaylightRows()
        {
            var rows = new ObservableCollection<DaylightRow>();
            var daylightPreferences = Singleton<DaylightPreferences>.Instance;

            for (uint i = 1; i <= daylightPreferences.ChildGainGroupCount; i++)
            {
                rows.Add(new DaylightRow(i));
            }

            if (daylightPreferences.InFixtureDaylightingSupported)
            {
                rows.Add(DaylightRow.GetInFixtureDaylightRow());
            }

            rows.Add(DaylightRow.GetNoDaylightRow());

            return rows;
        }

        private void HandleDaylightCommand(object args)
        {
            Singleton<DaylightPreferences>.Instance.RaiseDaylightRowSelected();
        }

        private void HandleShowMoreCommand(object args)
        {
            //for the current list of daylighting rows, the list may not always start at 1, we need to start inserting from next after the ChildGainGroupCount
            for (uint i = Singleton<DaylightPreferences>.Instance.ChildGainGroupCount; i < Singleton<DaylightPreferences>.Instance.MaxNumberOfRows; i++)
            {
                // Rows go in ahead of the in-fixture and no-daylight rows. Example:
                // ChildGainGroupCount 4 and MaxNumberOfRows 8 insert rows 5 to 8 at indices 4 to
                // 7.
                DaylightRows.Insert((int)i, new DaylightRow(i + 1));
            }
        }

        public void ClearDaylightRows()
        {
            daylightRows = null;
            selectedDaylightRow = null;
        }
    }
}
