/*
 * View model of the conversion conflict dialog (ConversionConflictMessageDialogView): the shell publishes the conflicts
 * of a failed old-project conversion (ConversionFailedDueToDBConflict, a list of messages per ConflictType) before it
 * shows the dialog, and the dialog lists them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Conversion;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ConversionConflictMessageViewModel : ViewModelBase
    {
        public ConversionConflictMessageViewModel()
        {
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnConversionFailedDueToDBConflict, (UICommunicationType)QuantumResiUICommunicationType.ConversionFailedDueToDBConflict);
        }

        /// <summary>Every conflict message, in the order of their conflict types.</summary>
        public ObservableCollection<string> ConversionConflictExceptionMessages { get; } = new ObservableCollection<string>();

        private void OnConversionFailedDueToDBConflict(UICommunicationEventArgs eventArgs)
        {
            ConversionConflictExceptionMessages.Clear();
            if (eventArgs.Data is SortedList<ConflictType, IList<string>> conflicts)
            {
                foreach (IList<string> messages in conflicts.Values)
                {
                    foreach (string message in messages)
                    {
                        ConversionConflictExceptionMessages.Add(message);
                    }
                }
            }
        }
    }
}
