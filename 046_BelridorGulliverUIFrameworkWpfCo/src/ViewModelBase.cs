/*
 * Provides the shared base for view models. The constructor stores a context whose lazily resolved
 * event messenger backs every publish and subscribe helper, then immediately calls the
 * ConfigureEventSubscriptions hook. Initialize must be called afterwards to build the two commands
 * and set Initialized to true. Every subscription registers this object as the subscriber, and
 * queued UI-thread operations are kept in a list, so Dispose can abort pending work and
 * unsubscribe everything in one pass once TryToRemove allows it. Dialog, file and prompt helpers
 * only forward to services fetched from the service locator, and prompts use localized strings
 * from the shared language reader.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class is the base class for all view models, this encapsulates properties that are shared and
    /// common and are not part of a specific viewmodel.
    /// This makes use of the <c>PRISM</c> library <c>Composite</c>, which has a set of utilities that
    /// allow for the MVVM pattern to be implement.
    /// </summary>
    [BelridorLogging]
    public abstract class ViewModelBase : NotifiableDependencyObjectBase, IViewModel, IDisposable, IRemoveCallable
    {
        /// <summary>
        /// Passed unchanged to UtilityFunctions.StartProcessWithURL by OpenTroubleshootingLink.
        /// </summary>
        /// <summary>
        /// The key under which views keep their UI context in their resources (047's views write
        /// Resources[ViewModelBase.UiContext]; the others write the same key as "UIContext").
        /// </summary>
        public const string UiContext = "UIContext";

        private const string TroubleshootingGuideLink = "https://support.example/athenaitguide";

        /// <summary>
        /// Supplies the event messenger and the CreateWaitScope factory given to every command
        /// built in ConfigureCommands; it is assigned once, in the constructor.
        /// </summary>
        private readonly ViewModelContext context;
        private bool initialized;

        // To detect redundant calls
        private bool isDisposed;

        /// <summary>
        /// The messenger is wrapped in Lazy, so the service locator is consulted only when
        /// EventMessenger is first read, not while the view model is being constructed. The second
        /// argument always yields the shared WaitIndicator instance.
        /// </summary>
        protected ViewModelBase() : this(new ViewModelContext(new Lazy<IUIEventMessenger>(Singleton<ServiceLocator>.Instance.GetEventMessenger), () => BusyAnimationIndicator.Instance))
        {
        }

        private const int DUPLICATE_EVENT_SUBSCRIPTION_STRING_ID = 14077;
        /// <summary>
        /// Holds every operation queued through EnqueDispatcherOperation, completed or not, until
        /// ClearDispatcherOperations aborts the pending ones and empties the list.
        /// </summary>
        private IList<DispatcherOperation> dispatcherOperations = new List<DispatcherOperation>();

        protected ViewModelBase(ViewModelContext context)
        {
            this.context = context;
            // This virtual call runs inside the base constructor, so an override executes before
            // the derived constructor body and must not rely on state that body assigns.
            ConfigureEventSubscriptions();
        }

        /// <summary>
        /// Commands are built here rather than in the constructor, so ChangeEditOptionsCommand and
        /// OpenTroubleshootingLinkCommand stay null until this runs. Overrides should call the base
        /// to keep both commands and the Initialized notification.
        /// </summary>
        public virtual void Initialize()
        {
            ConfigureCommands();
            Initialized = true;
        }

        public void Destroy()
        {
            this.Dispose();
        }

        protected virtual void ConfigureEventSubscriptions()
        {
            //Left empty so derived classes may override as needed.
        }

        /// <summary>
        /// Both commands share the context's wait-scope factory. An override that skips the base
        /// leaves them null, which the RaiseCanExecuteChanged helpers tolerate.
        /// </summary>
        protected virtual void ConfigureCommands()
        {
            ChangeEditOptionsCommand = new DelegateCommand<object>(ChangeEditOptions) { CreateWaitScope = context.CreateWaitScope };
            OpenTroubleshootingLinkCommand = new DelegateCommand<object>(OpenTroubleshootingLink) { CreateWaitScope = context.CreateWaitScope };
        }

        /// <summary>
        /// This method identifies the edit capabilities supported by the view model, at the moment we only support <c>Cut</c> and <c>Paste</c>
        /// and we do not need to support <c>Copy</c>
        /// </summary>
        /// <returns> Flags of edit options, you can combine both <c>Cut</c> and <c>Paste</c> using bitwise flags. </returns>
        protected virtual EditOption GetEditOptions()
        {
            // Example: the default yields both flags, while a view that only pastes would override
            // this to return EditOption.Paste alone.
            return EditOption.Cut | EditOption.Paste;
        }

        /// <summary>
        /// These service properties go back to the service locator on every read; nothing is cached
        /// in the view model.
        /// </summary>
        protected IMessageDialogService MessageDialogService => Singleton<ServiceLocator>.Instance.GetMessageDialogService();

        protected ISaveFileService SaveFileService => Singleton<ServiceLocator>.Instance.GetSaveFileService();

        protected IOpenFileService OpenFileService => Singleton<ServiceLocator>.Instance.GetOpenFileService();

        protected IFolderBrowserService FolderBrowserService => Singleton<ServiceLocator>.Instance.GetFolderBrowserService();

        protected IDialogService DialogService => Singleton<ServiceLocator>.Instance.GetDialogService();

        /// <summary>
        /// Stays null until SetUIContext is called, and ChangeEditOptions publishes whatever value
        /// it holds at that moment.
        /// </summary>
        public UIContext UIContext { get; private set; }

        /// <summary>
        /// Reading this forces the context's Lazy, and every later read returns the same messenger
        /// instance.
        /// </summary>
        protected virtual IUIEventMessenger EventMessenger { get { return context.EventMessenger.Value; } }

        internal void SetUIContext(UIContext uiContext)
        {
            this.UIContext = uiContext;
        }

        /// <summary>
        /// Publishes a ShowingModalDialog message on ModalDialogOpenClose. EnableUI publishes the
        /// matching ClearModalDialog message on the same event.
        /// </summary>
        public virtual void DisableUI()
        {
            UICommunicationEventArgs message = new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog);
            EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(message);
        }

        public virtual void EnableUI()
        {
            UICommunicationEventArgs message = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
            EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(message);
        }

        /// <summary>
        /// This property is used to keep track of initialization state of view models, init code can then set this as 
        /// <c>true</c> when all init code of the view model has completed.
        /// This is useful, since view models are lazily initialized.
        /// </summary>
        public bool Initialized
        {
            get { return this.initialized; }
            private set
            {
                // The notification is raised only when the value actually changes, so repeated
                // Initialize calls notify only once.
                if (this.initialized != value)
                {
                    this.initialized = value;
                    RaisePropertyChangedEvent(nameof(Initialized));
                }
            }
        }

        public ICommand ChangeEditOptionsCommand { get; private set; }

        public ICommand OpenTroubleshootingLinkCommand { get; private set; }

        /// <summary>
        /// This method is used to broadcast the edit options supported by the view model, since none of our view models support
        /// the same combination and the menu needs to disable menu options that are not supported by the current view.
        /// </summary>
        /// <param name="parameter"> Passed parameter is unused. </param>
        protected virtual void ChangeEditOptions(object parameter)
        {
            // Listeners of ObjectSelectedEvent receive both the current UIContext and the
            // supported flags, for example Cut|Paste from the default GetEditOptions.
            UIEventArgs args = new UIEventArgs(this.UIContext, GetEditOptions());
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }

        /// <summary>
        /// This method is used to open the Athena troubleshooting link in the web browser
        /// </summary>
        /// <param name="parameter"> Passed parameter is unused. </param>
        protected virtual void OpenTroubleshootingLink(object parameter)
        {
            UtilityFunctions.StartProcessWithURL(TroubleshootingGuideLink);
        }

        #region [-----------InotifyPropertyChanged----------]

        private event DependencyPropertyChangedEventHandler dependencyPropertyChanged;
        /// <summary>
        /// A private wrapper over the backing delegate. OnPropertyChanged below invokes it after
        /// the base handling for every dependency property change.
        /// </summary>
        private event DependencyPropertyChangedEventHandler DependencyPropertyChanged
        {
            add { dependencyPropertyChanged += value; }
            remove { dependencyPropertyChanged -= value; }
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The null check skips the invoke when no handler is attached.
            if (dependencyPropertyChanged != null)
            {
                dependencyPropertyChanged(this, e);
            }
        }

        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            _ = TypeDescriptor.GetProperties(this)[propertyName];
        }

        #endregion [-----------InotifyPropertyChanged----------]

        #region [-----------IDisposable----------]
        public void Dispose()
        {
            // TryToRemove gates disposal. When it returns false nothing is torn down and
            // isDisposed stays false, so a later Dispose call can try again. When it is null,
            // disposal always proceeds.
            if (this.RemoveFromLifetimeManager())
            {
                this.Dispose(isDisposing: true);
                // We shouldn't need to do this as we don't have a finalizer.
                // Instead, keep the call in case we add a finalizer in the future.
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // The isDisposed flag makes repeated calls no-ops. With isDisposing false no cleanup
            // runs, but the object is still marked disposed.
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    // Pending UI-thread operations are aborted first, then all messenger
                    // subscriptions are dropped, and the OnDispose hook runs last.
                    ClearDispatcherOperations();
                    ClearEventSubscriptions();
                    OnDispose();
                }

                isDisposed = true;
            }
        }

        #endregion [-----------IDisposable----------]

        protected void ClearEventSubscriptions()
        {
            // Removes every subscription made with this object as the subscriber. That covers all
            // the Subscribe and listener helpers below, since each of them passes this.
            this.EventMessenger.UnsubscribeAll(this);
        }

        #region Dispatcher operation queues

        protected DispatcherOperation EnqueDispatcherOperation(Delegate action, DispatcherPriority priority, params object[] args)
        {
            // RunOnUIThreadAsync may return null; in that case nothing is tracked and null is
            // returned to the caller.
            var operation = RunOnUIThreadAsync(action, priority, args);
            if (operation != null)
            {
                dispatcherOperations.Add(operation);
            }

            return operation;
        }

        protected void ClearDispatcherOperations()
        {
            foreach (DispatcherOperation operation in dispatcherOperations)
            {
                // Operations that have already completed are skipped and pending ones are aborted;
                // every entry is removed from the list either way.
                if (operation.Status != DispatcherOperationStatus.Completed)
                {
                    operation.Abort();
                }
            }

            dispatcherOperations.Clear();
        }

        #endregion Dispatcher operation queues

        #region [-------- Dialog Services --------]
        private FreeTask<T> DispatchModalAsync<T>(Func<T> func)
        {
            // Passes this object's Dispatcher, so the dialog function runs through that dispatcher
            // and its result surfaces in the returned FreeTask.
            return DialogService.DispatchModalAsync(Dispatcher, func);
        }

        protected DialogHandle PrepareDialog(string key)
        {
            // The key given here is the same one that CloseDialog and IsDialogOpen use to find the
            // dialog later.
            return DialogService.PrepareDialog(key);
        }

        /// <summary>
        /// This method allows viewmodels to show their view as non-modal dialogs, it is important to note that this should be
        /// avoided unless its necessary, since the dialog box will not block access to the viewmodel owning the view and other associated classes.  The method will return <c>TRUE</c> if the view was actually displayed
        /// or <c>FALSE</c> if an error occurs.
        /// </summary>
        /// <param name="handle">The view that needs to be shown.</param>
        /// <param name="title">Title that should be displayed in the view.</param>
        /// <returns> TRUE if view is displayed successfully, FALSE if an error occurs. </returns>
        protected bool ShowViewAsModelessDialog(DialogHandle handle, string title)
        {
            // This overload always passes true for the owner flag; the three-argument overload
            // lets the caller choose.
            return DialogService.Show(handle, true, title);
        }

        /// <summary>
        /// This method allows viewmodels to show the associated view as modeless dialog window. The default modeless dialog window start position is MousePosition.
        /// </summary>
        /// <param name="handle">The view that needs to be shown.</param>
        /// <param name="setOwner">The boolean to determine setting Owner property to the current window.</param>
        /// <param name="title">Title that should be displayed in the view</param>
        /// <returns> TRUE if view is displayed successfully, FALSE if an error occurs.</returns>
        protected bool ShowViewAsModelessDialog(DialogHandle handle, bool setOwner, string title)
        {
            return DialogService.Show(handle, setOwner, title);
        }

        protected void CloseDialog(string key)
        {
            DialogService.Close(key);
        }

        /// <summary>
        /// This method allows viewmodels to show the associated view as a modal dialog window, this has
        /// the affect of blocking access to the viewmodel and all other views as well while the dialog is
        /// shown, so this has to be used with caution.
        /// </summary>
        /// <param name="handle"> The handle of the requested view.</param>
        /// <param name="hideCloseButton"> Flag to indicate if close window button should be hidden or not.</param>
        /// <param name="title"> Title that should be displayed in the view. </param>
        protected bool? ShowViewAsModalDialog(DialogHandle handle, string title, bool hideCloseButton = false, DialogStyle style = null)
        {
            return DialogService.ShowDialog(handle, title, hideCloseButton, style);
        }

        protected FreeTask<bool?> ShowViewAsModalDialogAsync(DialogHandle handle, string title, bool hideCloseButton = false, DialogStyle style = null)
        {
            // The async variants wrap the synchronous modal call in a lambda and hand it to
            // DispatchModalAsync, which yields the dialog's nullable result.
            return DispatchModalAsync(() => ShowViewAsModalDialog(handle, title, hideCloseButton, style));
        }

        /// <summary>
        /// This method allows viewmodels to show the associated view as a modal dialog window, this has
        /// the affect of blocking access to the viewmodel and all other views as well while the dialog is
        /// shown, so this has to be used with caution.
        /// </summary>
        /// <param name="handle"> An instance of a view you want to show modally. </param>
        /// <param name="setCurrentWindowAsOwner"> Flag to set if current window should be owner of the dialog window or not. </param>
        /// <param name="title"> Title that should be displayed in the view. </param>
        protected bool? ShowViewAsModalDialog(DialogHandle handle, bool setCurrentWindowAsOwner, string title)
        {
            return DialogService.ShowDialogAndSetOwner(handle, setCurrentWindowAsOwner, title);
        }

        protected FreeTask<bool?> ShowViewAsModalDialogAsync(DialogHandle handle, bool setCurrentWindowAsOwner, string title)
        {
            return DispatchModalAsync(() => ShowViewAsModalDialog(handle, setCurrentWindowAsOwner, title));
        }

        /// <summary>
        ///  This method allows viewmodels to show the associated view as a popup dialog window which will close automatically depending on if the user clicks away from the popup.
        /// </summary>
        /// <param name="handle">An instance of a view that needs to be modal.</param>
        /// <param name="referencePoint">The point where popup window is displayed.</param>
        protected bool? ShowPopup(DialogHandle handle, Point referencePoint)
        {
            return DialogService.ShowPopup(handle, referencePoint);
        }

        /// <summary>
        /// This method allows consumers of the API to programmatically close the popup.
        /// </summary>
        /// <param name="key">The key for the view which needs to be closed</param>
        protected void ClosePopupView(string key)
        {
            // Popups and dialogs share one close path: this method and CloseDialog both call
            // DialogService.Close with the key.
            DialogService.Close(key);
        }

        #endregion [-------- Dialog Services --------]

        protected bool IsDialogOpen(string key)
        {
            return DialogService.IsDialogOpen(key);
        }

        #region [-------- Event Services --------]

        public void AddPropertyChangeListener(INotifyPropertyChanged source, Action<PropertyChangeEventArgs> action)
        {
            // The listener helpers pass this as the subscriber, so ClearEventSubscriptions during
            // Dispose removes them without a matching Remove call.
            this.EventMessenger.SubscribeToPropertyChange(this, source, action);
        }

        public void RemovePropertyChangeListener(INotifyPropertyChanged source, Action<PropertyChangeEventArgs> action)
        {
            EventMessenger.UnsubscribeFromPropertyChange(this, source, action);
        }

        public void AddCollectionChangeListener(INotifyCollectionChanged source, Action<CollectionChangeEventArgs> action)
        {
            EventMessenger.SubscribeToCollectionChange(this, source, action);
        }

        public void RemoveCollectionChangeListener(INotifyCollectionChanged source, Action<CollectionChangeEventArgs> action)
        {
            EventMessenger.UnsubscribeFromCollectionChange(this, source, action);
        }

        /// <summary>
        /// A null command is ignored. A command of any type other than DelegateCommand&lt;T&gt;
        /// makes the cast throw InvalidCastException.
        /// </summary>
        protected void RaiseCanExecuteChanged<T>(ICommand? command)
        {
            if (command != null)
            {
                ((DelegateCommand<T>)command).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The non-generic overload assumes DelegateCommand&lt;object&gt;, which is the type
        /// ConfigureCommands creates.
        /// </summary>
        protected void RaiseCanExecuteChanged(ICommand command)
        {
            if (command != null)
            {
                ((DelegateCommand<object>)command).RaiseCanExecuteChanged();
            }
        }

        protected bool WarnUserOnPropertyChange(I18NStringKey messageStringKey)
        {
            // Returns true only for OK; Cancel or any other dialog result counts as false. The
            // Yes/No helpers below likewise return true only for Yes.
            var userResponse = MessageDialogService.ShowOkCancel(languageManager.GetString(messageStringKey), CustomDialogIcons.Warning);
            return userResponse == CustomDialogResults.OK;
        }

        protected bool WarnUserOnPropertyChange(I18NStringKey messageStringKey, I18NStringKey captionStringKey)
        {
            var userResponse = MessageDialogService.ShowOkCancel(languageManager.GetString(messageStringKey), CustomDialogIcons.Warning, languageManager.GetString(captionStringKey));
            return userResponse == CustomDialogResults.OK;
        }

        protected bool AskUserOnPropertyChange(I18NStringKey messageStringKey, I18NStringKey captionStringKey)
        {
            var userResponse = MessageDialogService.ShowYesNo(languageManager.GetString(messageStringKey), CustomDialogIcons.Warning, languageManager.GetString(captionStringKey));
            return userResponse == CustomDialogResults.Yes;
        }

        protected bool AskUserQuestion(I18NStringKey messageStringKey, params object[] args)
        {
            // The args are formatted into the localized message. The question icon is used and no
            // caption is passed.
            var message = languageManager.GetString(messageStringKey, args);
            var userResponse = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
            return userResponse == CustomDialogResults.Yes;
        }

        protected bool AskUserOnPropertyChange(I18NStringKey messageStringKey, I18NStringKey captionStringKey, CustomDialogIcons icon)
        {
            var userResponse = MessageDialogService.ShowYesNo(languageManager.GetString(messageStringKey), icon, languageManager.GetString(captionStringKey));
            return userResponse == CustomDialogResults.Yes;
        }

        /// <summary>
        /// Set by whatever tracks this view model's lifetime. RemoveFromLifetimeManager treats a
        /// null value as a successful removal.
        /// </summary>
        public Func<bool> TryToRemove { get; set; }

        protected void SubscribeToEvent<TEventType, TArgs>(Action<TArgs> action, Predicate<TArgs>? filter = null, bool runOnUIThread = false)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
        {
            // The filter and runOnUIThread settings are passed straight through to the messenger,
            // along with this as the subscriber.
            EventMessenger.SubscribeToEvent<TEventType, TArgs>(this, action, filter, runOnUIThread);
        }

        protected void SubscribeToEvent<TEventType, TArgs, TToken>(Action<TArgs> action, TToken token, Predicate<TArgs>? filter = null, bool runOnUIThread = false)
            where TEventType : UIEventBase<TArgs>
            where TToken : IEquatable<TToken>
            where TArgs : EventArgs
        {
            EventMessenger.SubscribeToEvent<TEventType, TArgs, TToken>(this, action, token, filter, runOnUIThread);
        }

        protected void SubscribeToUICommunicationEvent<TEventType>(Action<UICommunicationEventArgs> action, UICommunicationType communicationType, Predicate<UICommunicationEventArgs>? filter = null, bool runOnUIThread = false, bool useLoosePubSub = false)
            where TEventType : UIEventBase<UICommunicationEventArgs>
        {
            // useLoosePubSub asks for a subscription that does not keep this view model alive; the
            // messenger here (a weak-reference messenger) subscribes every recipient that way.
            // The communication type is supplied as the TToken of the tokenized messenger
            // overload.
            EventMessenger.SubscribeToEvent<TEventType, UICommunicationEventArgs, UICommunicationType>(this, action, communicationType, filter, runOnUIThread);
        }

        /// <summary>
        /// The same through the plain UI communication event (UICommunicationEvent), the form 047's
        /// view models call without a type argument.
        /// </summary>
        protected void SubscribeToUICommunicationEvent(Action<UICommunicationEventArgs> action, UICommunicationType communicationType, Predicate<UICommunicationEventArgs>? filter = null, bool runOnUIThread = false)
        {
            SubscribeToUICommunicationEvent<UICommunicationEvent>(action, communicationType, filter, runOnUIThread);
        }

        private bool RemoveFromLifetimeManager()
        {
            // Defaults to true, so that without a TryToRemove callback Dispose always proceeds.
            var removed = true;

            if (TryToRemove != null)
            {
                removed = this.TryToRemove();
            }

            return removed;
        }

        #endregion [-------- Event Services --------]

        private static ILogger<ViewModelBase> Log => BelridorLogging<ViewModelBase>.Log;

        /// <summary>
        /// Static, so a single reader instance is created when the type is first used and is shared
        /// by all view models for the prompt helpers.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
    }
}
