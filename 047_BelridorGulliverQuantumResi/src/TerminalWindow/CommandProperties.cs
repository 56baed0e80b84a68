/*
 * Holds the state of one selection level of the terminal window: the items offered, the item
 * picked and whether the control can be used. Each setter stores the value and then raises a
 * property change so bound controls refresh. Handlers keep one instance per SelectionLevel in a
 * shared dictionary.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    [BelridorLogging]
    public class CommandProperties : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Assigning replaces the whole collection and notifies once; adding to the current
        /// collection relies on ObservableCollection's own change events instead.
        /// </summary>
        public ObservableCollection<object> DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
                this.RaisePropertyChangedEvent(nameof(DataSource));
            }
        }

        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                this.RaisePropertyChangedEvent(nameof(SelectedItem));
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                this.RaisePropertyChangedEvent(nameof(IsEnabled));
            }
        }

        private static ILogger<CommandProperties> Log => BelridorLogging<CommandProperties>.Log;

        /// <summary>
        /// A level starts disabled with an empty list until a handler enables and fills it.
        /// </summary>
        private bool isEnabled = false;
        ObservableCollection<object> dataSource = new ObservableCollection<object>();
        private object selectedItem;
    }
}
