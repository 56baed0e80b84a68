/*
 * Keeps the Edit commands enabled or disabled to match the current selection and clipboard, and
 * turns each executed command into a UI communication message that other views handle. Selection
 * events carry an EditOption bit set and a UIContext. Both are stored, and together they drive
 * every CanExecute check. Clipboard-clear messages and main tab deselection trigger a new check.
 * Executing Cut, Copy, Paste or Paste Special does no editing here: it only publishes a message
 * tagged with the stored context and the command parameter. The constructor builds the commands
 * before subscribing, so handlers that cast them never see null.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    public class EditMenuHandler : Singleton<EditMenuHandler>
    {
        private readonly IUIEventMessenger eventMessenger = ServiceLocator.Instance.GetEventMessenger();
        /// <summary>
        /// Starts as the application context and is replaced by the context of each selection
        /// event. Paste checks compare it with the clipboard's context.
        /// </summary>
        private UIContext currentlySelectedUIContext = UIContext.Application;
        /// <summary>
        /// Bit set of the edit operations the current selection allows. It starts at the enum's
        /// zero value, so each command stays disabled until a selection event sets its bit.
        /// </summary>
        private EditOption selectedEditOptions;
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        private EditMenuHandler()
        {
            ConfigureCommands();
            ConfigureEventSubscriptions();
        }

        private void ConfigureCommands()
        {
            CutCommand = new DelegateCommand<object>(Cut, CanCut);
            CopyCommand = new DelegateCommand<object>(Copy, CanCopy);
            PasteCommand = new DelegateCommand<object>(Paste, CanPaste);
            ShowPasteSpecialPopupCommand = new DelegateCommand<object>(ShowPasteSpecialPopup, CanShowPasteSpecialPopup);
        }

        private void ConfigureEventSubscriptions()
        {
            // Only selection events whose data is an EditOption are handled. Their UIContext
            // becomes the target for later cut, copy and paste messages.
            eventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                    this,
                    OnEditOptionsChange,
                    args => args.Data is EditOption,
                    false);

            // Deselecting an application main tab in the application context clears the clipboard;
            // see OnApplicationMainTabChanged.
            eventMessenger.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                    this,
                    OnApplicationMainTabChanged,
                    args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab,
                    false);

            eventMessenger.SubscribeToUICommunicationEvent(
                this,
                OnClipboardDataChanged,
                UICommunicationType.ClearClipboard);
        }

        public System.Windows.Input.ICommand CutCommand { get; private set; }
        private void Cut(object parameter)
        {
            var eventArgs = new UICommunicationEventArgs(this.currentlySelectedUIContext, QuantumResiUICommunicationType.CutObject, parameter);
            eventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Needs an open project and the Cut bit. For example, options Cut|Copy enable both Cut and
        /// Copy but leave Paste disabled.
        /// </summary>
        private bool CanCut(object parameter)
        {
            if (!ProjectModelView.IsProjectNull && (selectedEditOptions & EditOption.Cut) != 0)
            {
                return true;
            }
            return false;
        }

        public System.Windows.Input.ICommand CopyCommand { get; private set; }

        private bool CanCopy(object parameter)
        {
            if (!ProjectModelView.IsProjectNull && (selectedEditOptions & EditOption.Copy) != 0)
            {
                return true;
            }
            return false;
        }

        private void Copy(object parameter)
        {
            var eventArgs = new UICommunicationEventArgs(this.currentlySelectedUIContext, QuantumResiUICommunicationType.CopyObject, parameter);
            eventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        public System.Windows.Input.ICommand PasteCommand { get; private set; }

        /// <summary>
        /// Paste needs three things: an object on the clipboard, a clipboard filled in the same
        /// UIContext as the current selection, and the Paste bit. Copying in one context and then
        /// selecting in another keeps Paste disabled. No open-project check is made here.
        /// </summary>
        private bool CanPaste(object parameter)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null && Singleton<Clipboard>.Instance.CurrentUIContext == this.currentlySelectedUIContext && (selectedEditOptions & EditOption.Paste) != 0)
            {
                return true;
            }
            return false;
        }

        private void Paste(object parameter)
        {
            var eventArgs = new UICommunicationEventArgs(this.currentlySelectedUIContext, QuantumResiUICommunicationType.PasteObject, parameter);
            eventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        public System.Windows.Input.ICommand ShowPasteSpecialPopupCommand { get; private set; }

        private bool CanShowPasteSpecialPopup(object parameter)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null && Singleton<Clipboard>.Instance.CurrentUIContext == this.currentlySelectedUIContext && (selectedEditOptions & EditOption.PasteSpecial) != 0)
            {
                // Paste Special is offered only for objects that were not cut: the clipboard
                // object's IsCut entry for the current context must be false.
                if (!((ModelViewBase)Singleton<Clipboard>.Instance.CurrentClipboardObject).IsCut[this.currentlySelectedUIContext])
                {
                    return true;
                }
            }
            return false;
        }

        private void ShowPasteSpecialPopup(object parameter)
        {
            var eventArgs = new UICommunicationEventArgs(this.currentlySelectedUIContext, QuantumResiUICommunicationType.ShowPasteSpecialPopup, parameter);
            eventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        private void OnApplicationMainTabChanged(UIEventArgs args)
        {
            // Runs for every matching deselection, so the clipboard is emptied whichever tab it
            // was. Only the Design tab also resets the edit options.
            Singleton<Clipboard>.Instance.ClearClipboard();
            if (args.Data == ApplicationMainTab.Design)
            {
                // With no option bits set, Cut and Copy report false until the next selection
                // event.
                this.selectedEditOptions = EditOption.None;
                RaiseCanExecuteChanged();
            }
        }

        private void OnEditOptionsChange(UIEventArgs eventArgs)
        {
            // The context is stored before the refresh, because every CanExecute reads both
            // fields.
            this.selectedEditOptions = (EditOption)eventArgs.Data;
            this.currentlySelectedUIContext = eventArgs.UIContext;
            RaiseCanExecuteChanged();
            // Paste state depends on the selection as well as the clipboard, so the paste commands
            // are refreshed too. The handler ignores its argument, so null is passed.
            OnClipboardDataChanged(null);
        }

        /// <summary>
        /// Handles ClearClipboard messages and is reused after selection changes. It refreshes only
        /// the two paste commands.
        /// </summary>
        private void OnClipboardDataChanged(UICommunicationEventArgs eventArgs)
        {
            ((DelegateCommand<object>)PasteCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)ShowPasteSpecialPopupCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refreshes only Cut and Copy, whose state depends on the selection and the project, not
        /// on the clipboard.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            ((DelegateCommand<object>)CutCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)CopyCommand).RaiseCanExecuteChanged();
        }
    }
}
