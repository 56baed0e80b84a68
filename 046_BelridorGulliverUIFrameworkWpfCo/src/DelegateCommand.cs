/*
 * A generic ICommand that hands Execute and CanExecute over to delegates. Execute logs the user
 * action before and after it runs, at Info or Debug level depending on keywords in the command's
 * name. It runs the delegate inside a wait scope unless that is turned off, and logs and rethrows
 * any failure. CanExecute runs the predicate while CommandBase's predictive flag is set, and a
 * PreValidationException is handed to an optional violation delegate. CanExecuteChanged
 * subscribers are kept as DelegateReference entries, dead ones are pruned, and raising the event
 * is sent to the UI dispatcher when needed.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using ICommand = System.Windows.Input.ICommand;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This interface is implemented by DelegateCommands in order to aid discoverability of those commands for the
    /// command discoverer helper usage in XAML
    /// </summary>
    public interface IDelegateCommandCanExecute
    {
        /// <summary>
        /// Lets code that does not know T, such as CommandParameterBehavior, ask a command to raise
        /// CanExecuteChanged.
        /// </summary>
        void RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    [BelridorLogging]
    public class DelegateCommand<T> : ICommand, IActiveAware, IDelegateCommandCanExecute, IUserActionIdentifiable
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;
        /// <summary>
        /// Consulted only when the predicate throws a PreValidationException; its result decides
        /// whether the command stays enabled.
        /// </summary>
        private readonly Func<T, Exception, bool> canExecuteViolationMethod;

        /// <summary>
        /// Static members of a generic class exist once per closed type, so this flag is shared by
        /// every DelegateCommand with the same T; while it is true, no wait scope is created.
        /// </summary>
        public static bool IsWaitIndicatorAlreadyInUse { get; set; }

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null)
        {}

        /// <summary>
        /// Chains to the three-delegate constructor with no violation delegate.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod) : this(executeMethod, canExecuteMethod, null)
        {}

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool hideWaitIndicator)
            : this(executeMethod, canExecuteMethod)
        {
            // Set after the chained constructors have run; true makes Execute skip the wait scope
            // for this command.
            this.hideWaitIndicator = hideWaitIndicator;
        }

        /// <summary>
        /// An init-only factory so callers can supply another wait scope; the object it returns is
        /// disposed when the execute delegate returns or throws.
        /// </summary>
        public Func<IDisposable> CreateWaitScope { get; init; } = () => BusyAnimationIndicator.Instance;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, Func<T, Exception, bool> canExecuteViolationMethod)
        {
            // An exception is thrown only when both delegates are null; a null executeMethod alone
            // is allowed and makes Execute do nothing.
            if (executeMethod == null && canExecuteMethod == null)
                throw new ArgumentNullException("executeMethod", "Both executeMethod and canExecuteMethod cannot be null together.");

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
            this.canExecuteViolationMethod = canExecuteViolationMethod;
        }

        public bool CanExecute(T parameter)
        {
            // If there is no CanExecute method we will
            // always return true to indicate that the
            // command can always be executed.
            if (canExecuteMethod == null)
                return true;

            bool result = true;
            Exception exception = null;
            try
            {
                // The flag is static on CommandBase; the finally block clears it even when the
                // predicate throws.
                CommandBase.IsInPredictiveEvaluationMode = true;
                result = this.canExecuteMethod.Invoke(parameter);
            }
            catch (Exception e)
            {
                // The exception is swallowed here, and result stays true, so CanExecuteViolation
                // alone decides the outcome.
                exception = e;
            }
            finally
            {
                CommandBase.IsInPredictiveEvaluationMode = false;
            }
            // For example, a predicate that returns false gives false; one that throws
            // PreValidationException with no violation delegate also gives false.
            return result && CanExecuteViolation(parameter, exception);
        }

        private bool CanExecuteViolation(T parameter, Exception e)
        {
            // No exception gives true, and any exception other than PreValidationException also
            // gives true; a PreValidationException gives the violation delegate's answer, or false
            // when there is none.
            return e == null || !(e is PreValidationException) || this.canExecuteViolationMethod != null && this.canExecuteViolationMethod(parameter, e);
        }

        public void Execute(T parameter)
        {
            if (this.executeMethod == null)
                return;

            try
            {
                // Mouse-event parameters are not logged at all, neither before nor after
                // execution.
                if (parameter is not MouseEventArgs)
                    this.LogExecution(parameter, false);

                // Runs without a new wait scope when one is already marked in use for this T, or
                // when the command was built with hideWaitIndicator.
                if (DelegateCommand<T>.IsWaitIndicatorAlreadyInUse || this.hideWaitIndicator)
                {
                    this.executeMethod(parameter);
                }
                else
                {
                    using(this.CreateWaitScope())
                    {
                        this.executeMethod(parameter);
                    }
                }

                // Reached only when the delegate returns normally; a thrown exception skips this
                // log and goes to the catch block.
                if (parameter is not MouseEventArgs)
                    this.LogExecution(parameter, true);
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "An error occured while executing {CommandName} with parameters: {Parameters}", this, parameter);
                // The bare throw rethrows the same exception with its stack intact, after the log
                // entry has recorded the command's ToString and the parameter.
                throw;
            }
        }

        private void LogExecution(T parameter, bool hasExecuted)
        {
            // For example: "Executing Command[Vm.Save, Vm.CanSave] with parameters: 5", where the
            // prefix is inserted after the rest is built.
            StringBuilder message = new StringBuilder(this.ToString()).Append(parameter != null ? " with parameters: " + parameter.ToString() : "");

            if (hasExecuted)
                message.Insert(0, "Executed ");
            else
                message.Insert(0, "Executing ");
            
            if (parameter != null && !hasExecuted)
            {
                Type type = parameter.GetType();

                // Adds a hint, only on the "Executing" message, when the parameter type keeps
                // object.ToString and so logs only a type name; enums are exempt because their
                // ToString gives the member name.
                if (!type.IsAbstract &&
                     type.GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object) &&
                     (type.BaseType != typeof(Enum)))
                {
                    message.Append(Environment.NewLine).Append("No override for toString() was defined on type: " + parameter.ToString())
                           .Append(". Please define a toString() override with appropriate information that you would like to see logged.");
                }
            }



            // Info level for keyword-matched commands, Debug for all others.
            if (CommandIsImportantToLogAtTheInfoLevel())
                Log.LogInformation("UI Action: {Message}", message);
            else
                Log.LogDebug("UI Action: {Message}", message);
        }

        bool CommandIsImportantToLogAtTheInfoLevel()
        {
            // ToString includes the delegate targets' own ToString and the method names, so the
            // keywords are matched against all of them.
            string lowerCaseCommandName = ToString().ToLower();

            //do not log commands in that contain these at the Info level.... these are events that are too noisy during an Ad Hoc Unit Test
            if (lowerCaseCommandName.Contains("updateassignedtopopupvalue") ||
                lowerCaseCommandName.Contains("showassignedtopopup") ||
                lowerCaseCommandName.Contains("movetonextpage") ||
                lowerCaseCommandName.Contains(".edit") ||
                lowerCaseCommandName.Contains(".mouse") || 
                lowerCaseCommandName.Contains("selecteditemchanged"))
                return false;


            //log the commands that have these words in their name at the Info level because they may affect UI on disk data
            if (lowerCaseCommandName.Contains("save") ||
                lowerCaseCommandName.Contains("delete") ||
                lowerCaseCommandName.Contains("add") ||
                lowerCaseCommandName.Contains("create") ||
                lowerCaseCommandName.Contains("update") ||
                lowerCaseCommandName.Contains("modify") ||
                lowerCaseCommandName.Contains("remove") ||
                lowerCaseCommandName.Contains("move") ||
                lowerCaseCommandName.Contains("paste") ||
                lowerCaseCommandName.Contains("duplicate") ||
                lowerCaseCommandName.Contains("import") ||
                lowerCaseCommandName.Contains("export") ||
                lowerCaseCommandName.Contains("activate") ||
                lowerCaseCommandName.Contains("assignunassignitemfromlink"))
                return true;


            //nothing caught the log message above, so fallback to the default log level
            return false;
        }

        /// <summary>
        /// ICommand.CanExecute implementation
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            // With no predicate the command is enabled whatever the parameter is, even one of the
            // wrong type.
            if (canExecuteMethod == null)
                return true;

            if (parameter != null && !(parameter is T))
                return false;

            // default(T) is non-null only for non-nullable value types, where a null parameter
            // cannot be cast to T, so it reports false.
            if (default(T) != null && parameter == null)
                return false;

            return this.CanExecute((T)parameter);
        }

        /// <summary>
        /// ICommand.CanExecuteChanged implementation
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscriptions go through the DelegateReference list instead of a plain multicast
            // delegate.
            add { this.AddCanExecuteChangedEventHandler(value); }
            remove { this.RemoveCanExecuteChangedEventHandler(value); }
        }


        #region CanExecuteChanged helpers

        private void AddCanExecuteChangedEventHandler(EventHandler handler)
        {
            // The list is created on the first subscription only.
            if(this._canExecuteChangedHandlers == null)
            {
                this._canExecuteChangedHandlers = new List<DelegateReference>();
            }

            this._canExecuteChangedHandlers.Add(new DelegateReference(handler, false));
        }

        private void RemoveCanExecuteChangedEventHandler(EventHandler handler)
        {
            if (this._canExecuteChangedHandlers != null)
            {
                // The loop runs backward so RemoveAt does not shift entries that have not been
                // visited yet; it removes every matching entry and every dead entry it finds.
                for (int i = this._canExecuteChangedHandlers.Count - 1; i >= 0; i--)
                {
                    EventHandler existingHandler = this._canExecuteChangedHandlers[i].Target as EventHandler;

                    // Clean up if the handler is null, or if they match
                    if (existingHandler == null || existingHandler == handler)
                    {
                        this._canExecuteChangedHandlers.RemoveAt(i);
                    }
                }
            }
        }

        private void CallCanExecuteChangedEventHandler(EventHandler eventHandler)
        {
            if(eventHandler != null)
            {
                Application app = Application.Current;
                Dispatcher dispatcher = null;

                if(app != null)
                {
                    dispatcher = app.Dispatcher;
                }

                // When called off the UI thread, the call is posted to the dispatcher with the
                // same method, so the handler runs later on the dispatcher's thread; with no
                // Application it runs directly.
                if(dispatcher != null && !dispatcher.CheckAccess())
                {
                    dispatcher.RunOnUIThreadAsync(new Action<EventHandler>(CallCanExecuteChangedEventHandler), DispatcherPriority.Normal, eventHandler);

                    return;
                }

                eventHandler(this, EventArgs.Empty);
            }
        }

        private void CallCanExecuteChangedEventHandlers()
        {
            if (this._canExecuteChangedHandlers != null)
            {
                // Live handlers are copied first, so a handler that subscribes or unsubscribes
                // during the callback does not change the list being walked; collecting them
                // backward calls the newest subscriber first.
                var handlers = new List<EventHandler>();

                for (int i = this._canExecuteChangedHandlers.Count - 1; i >= 0; i--)
                {
                    EventHandler target = this._canExecuteChangedHandlers[i].Target as EventHandler;
                    
                    if (target == null)
                    {
                        this._canExecuteChangedHandlers.RemoveAt(i);
                    }
                    else
                    {
                        handlers.Add(target);
                    }
                }

                for(int i = 0; i < handlers.Count; i++)
                {
                    this.CallCanExecuteChangedEventHandler(handlers[i]);
                }
            }
        }
        #endregion

        /// <summary>
        /// ICommand.Execute implementation
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            // A parameter of another type is ignored without error; null is passed through as
            // default input.
            if (parameter == null || parameter is T)
            {
                this.Execute(parameter == null ? default(T) : (T) parameter);
            }
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/> so every
        /// command invoker can requery <see cref="CanExecute"/>.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            this.OnCanExecuteChanged();
        }

        public event EventHandler IsActiveChanged;
        bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // IsActiveChanged is raised only on a real change, so setting the same value again
                // is silent.
                if(_isActive != value)
                {
                    _isActive = value;
                    this.OnIsActiveChanged();
                }
            }
        }
        
        protected virtual void OnIsActiveChanged()
        {
            EventHandler handler = this.IsActiveChanged;

            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnCanExecuteChanged()
        {
            this.CallCanExecuteChangedEventHandlers();
        }


        /// <summary>
        ///     Return a string representation of this object
        /// </summary>
        public override string ToString()
        {
            // Built as "Command[Target.Method, Target.Predicate, Target.Violation]", leaving out
            // absent delegates and omitting the target part for static methods.
            return "Command[" +
                    (executeMethod != null ?
                        (executeMethod.Target != null ? executeMethod.Target.ToString() + "." : string.Empty) + executeMethod.Method.Name :
                        string.Empty) +
                    (canExecuteMethod != null ?
                        ", " + (canExecuteMethod.Target != null ? canExecuteMethod.Target.ToString() + "." : string.Empty) + canExecuteMethod.Method.Name :
                        string.Empty) +
                    (canExecuteViolationMethod != null ?
                        ", " + (canExecuteViolationMethod.Target != null ? canExecuteViolationMethod.Target.ToString() + "." : string.Empty) + canExecuteViolationMethod.Method.Name :
                        string.Empty) +
                    "]";
        }


        public string GetActionIdentifier()
        {
            // User actions are identified by the same string the logs use.
            return ToString();
        }

        /// <summary>
        /// Each closed generic type gets its own logger category.
        /// </summary>
        static ILogger<DelegateCommand<T>> Log => BelridorLogging<DelegateCommand<T>>.Log;

        private bool hideWaitIndicator;
        /// <summary>
        /// Created on the first subscription; stays null until then.
        /// </summary>
        private List<DelegateReference> _canExecuteChangedHandlers;
    }
}
