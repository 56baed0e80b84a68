/*
 * Runs the quick entry popup. An open event picks a strategy object that either duplicates a load
 * or moves it to a zone, and Value holds the number the user types. The execute command closes the
 * popup and hands Value to that strategy. The same strategy also validates Value through
 * IDataErrorInfo. Open events are accepted only from the Design or Application context.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QuickEntryViewModel : ViewModelBase, IDataErrorInfo
    {

        /// <summary>
        /// Every open resets Value to this, so the popup starts at "1" rather than showing the
        /// previous entry.
        /// </summary>
        private const string DEFAULT_VALUE = "1";
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.CloseCommand = new DelegateCommand<object>(Close);
            this.ExecuteActionCommand = new DelegateCommand<object>(ExecuteAction); 
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand ExecuteActionCommand { get; private set; }

        private string value;

        public string Value
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    RaisePropertyChangedEvent("Value");
                }
            }
        }

        public IQuickEntry QuickEntry { get; set; }


        private void Close(object parameter)
        {
            ClosePopupView(ViewNames.QuickEntryView);
        }

        private void ExecuteAction(object parameter)
        {
            // The popup closes before the action runs, so it is already gone when the action
            // reports an error.
            ClosePopupView(ViewNames.QuickEntryView);
            // When auto assignment is supported, the action is passed as a delegate to
            // QuantumResiUtilities.AddDeviceToNextProcessor together with Value, instead of being
            // called directly.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                QuantumResiUtilities.AddDeviceToNextProcessor(new Action<string>(QuickEntry.ExecuteAction), Value);
            }
            else
            {
                QuickEntry.ExecuteAction(Value);
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnQuickEntryOpen,
              QuantumResiUICommunicationType.QuickEntry,
              (args) => args.UIContext == UIContext.Design || args.UIContext == UIContext.Application);
        }

        private void OnQuickEntryOpen(UICommunicationEventArgs eventArgs)
        {
            Value = DEFAULT_VALUE;
            QuickActionType quickAction;
            // Data is expected to be an object array. Its first item names the action, and its
            // second is the argument: PasteTypes for a duplicate, or an IZonableModelView for a
            // move.
            object[] args = eventArgs.Data as object[];
            // If the first item does not parse as a QuickActionType, QuickEntry keeps whatever it
            // held before.
            if (Enum.TryParse(args[0].ToString(), out quickAction))
            {
                switch (quickAction)
                {
                    case QuickActionType.DuplicateLoad:
                        this.QuickEntry = new DuplicateLoadQuickEntry((Belridor.Gulliver.DomainObjects.Preferences.PasteTypes)args[1]);
                        break;

                    case QuickActionType.MoveLoadToZone:
                        this.QuickEntry = new MoveToZoneQuickEntry((ModelViews.IZonableModelView)args[1]);
                        break;
                }
            }
            // This is raised even when no new entry was created, so bindings refresh after every
            // open.
            this.OnPropertyChanged("QuickEntry");
        }

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only "Value" is validated. A null result means valid, and when QuickEntry is null the
        /// message is also null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string message = null;
                switch (columnName)
                {
                    case "Value":
                        message = QuickEntry?.ValidateValue(this.Value);
                        return message;
                }
                return message;
            }
        }
    }

    public enum QuickActionType
    {
        DuplicateLoad,
        MoveLoadToZone,
    }
}
