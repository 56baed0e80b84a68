/*
 * Defines the base for model commands that change a domain object, and the fixed sequence every
 * execution follows. Execute first pre-validates the command against its Target through the shared
 * BusinessRuleManager. It then opens or joins a transaction on the shared CommandManager, runs the
 * subclass's ExecuteDo, closes the transaction and post-validates the Target. CanExecute,
 * CanExecuteAll and ValidateExecute run the same pre-validation without changing anything and turn
 * its failures into return values. Undo runs the subclass's UndoDo and post-validates, without the
 * transaction calls.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommandFramework;

/// <summary>
/// Base class that model commands perform on domain objects.
/// Key features:
/// validates that command can be performed on the target
/// </summary>
[BelridorLogging]
public abstract class CommandBase : ICommand
{
    /// <summary>
    /// Per-thread switch: while it is true on the calling thread, Execute only pre-validates and
    /// returns Target, skipping ExecuteDo, the transaction calls and post-validation.
    /// </summary>
    [ThreadStatic] internal static bool IsInPredictiveEvaluationMode;
    /// <summary>
    /// rule exceptions
    /// </summary>
    /// <exception cref="CommandException"></exception>
    protected abstract void ExecuteDo();

    /// <summary>
    /// The undo command for the derived object
    /// </summary>
    /// <exception cref="CommandException"></exception>
    protected abstract void UndoDo();

    #region Protected Members

    /// <summary>
    /// Suspend validations
    /// </summary>
    protected void SuspendValidations()
    {
        // Sets a flag on the one shared BusinessRuleManager, so it applies to every later
        // validation, not just this command's, until ResumeValidations clears it.
        Singleton<BusinessRuleManager>.Instance.SuspendValidations = true;
    }

    /// <summary>
    /// Resume Validations
    /// </summary>
    protected void ResumeValidations()
    {
        Singleton<BusinessRuleManager>.Instance.SuspendValidations = false;
    }

    #endregion

    protected CommandBase(IDomainObject target)
    {
        Target = target;
    }

    #region Properties

    /// <summary>
    /// Target of the command
    /// </summary>
    protected IDomainObject Target { get; set; }

    private static ILogger<CommandBase> Log => BelridorLogging<CommandBase>.Log;

    #endregion

    #region Public Members

    /// <summary>
    /// Called when executing the command
    /// </summary>
    /// <returns>IDomainObject</returns>
    public IDomainObject Execute()
    {
        // Pre-validation runs before the predictive-mode check and before any state changes, so a
        // rule failure thrown here leaves Execute before a transaction is opened.
        VerifyCanExecute();
        if (!IsInPredictiveEvaluationMode)
        {
            Singleton<CommandManager>.Instance.BeforeExecute(this);
            try
            {
                ExecuteDo();
                Log.LogDebug("Domain Command Executed: {CommandName}", GetName());
            }
            catch (CommandException e)
            {
                // A CommandException is reported and swallowed. The manager clears its
                // in-transaction flag, but AfterExecute below still matches this command and
                // closes the transaction, and Target is returned as usual.
                Singleton<CommandManager>.Instance.HandleException(this, e);
            }
            catch (Exception e)
            {
                // Any other exception clears the manager's in-transaction flag, AfterExecute closes
                // the transaction, and the exception is rethrown, so post-validation does not run for it.
                Singleton<CommandManager>.Instance.HandleException(this, e);
                Singleton<CommandManager>.Instance.AfterExecute(this);
                throw;
            }
            // The transaction ends only if this command opened it; a command executed while
            // another command's transaction is open leaves the closing to that outer command.
            Singleton<CommandManager>.Instance.AfterExecute(this);
            
            // A deleted Target is not post-validated.
            if (!Target.IsDeleted)
            {
                Singleton<BusinessRuleManager>.Instance.PostValidate(Target);
            }
        }
        return Target;
    }

    /// <summary>
    /// Verifies if the command can be executed
    /// </summary>
    private void VerifyCanExecute()
    {
        Singleton<BusinessRuleManager>.Instance.PreValidate(this, Target);
    }

    /// <summary>
    /// Verifies if the command can be executed
    /// </summary>
    /// <param name="validationRuleType"></param>
    private void VerifyCanExecute(Type validationRuleType)
    {
        Singleton<BusinessRuleManager>.Instance.PreValidate(this, Target, validationRuleType);
    }

    /// <summary>
    /// Only PreValidationException maps to false; any other exception from validation reaches the
    /// caller.
    /// </summary>
    public bool CanExecute()
    {
        try
        {
            VerifyCanExecute();
        }
        catch (PreValidationException)
        {
            return false;
        }
        return true;
    }

    public bool CanExecute(Type validationType)
    {
        try
        {
            VerifyCanExecute(validationType);
        }
        catch (PreValidationException)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Executes all validation rules on this command causing no exception.
    /// </summary>
    /// <returns></returns>
    public List<BusinessRulesErrorCodeEnum> CanExecuteAll()
    {
        return Singleton<BusinessRuleManager>.Instance.PreValidateAll(this, Target);
    }

    /// <summary>
    /// Unlike CanExecute, any BusinessRuleException is captured and returned with a false result;
    /// on success the exception slot is null.
    /// </summary>
    public BusinessRuleValidationResult ValidateExecute()
    {
        try
        {
            VerifyCanExecute();
            return new BusinessRuleValidationResult(true, null);
        }
        catch (BusinessRuleException e)
        {
            return new BusinessRuleValidationResult(false, e);
        }
    }

    /// <summary>
    /// Runs UndoDo without the BeforeExecute/AfterExecute calls that Execute makes. A
    /// CommandException is reported and swallowed, and Target is post-validated even when it is
    /// deleted.
    /// </summary>
    internal IDomainObject Undo()
    {
        try
        {
            UndoDo();
        }
        catch (CommandException e)
        {
            Singleton<CommandManager>.Instance.HandleException(this, e);
        }
        Singleton<BusinessRuleManager>.Instance.PostValidate(Target);
        return Target;
    }

    /// <summary>
    /// Gets the name of the command.
    /// </summary>
    /// <returns></returns>
    protected virtual string GetName()
    {
        // Runtime type name, so a subclass named RenameCommand yields "RenameCommand" unless it
        // overrides this.
        return GetType().Name;
    }

    public override string ToString()
    {
        // Target's own string, a colon, then GetName, e.g. "Zone1:RenameCommand" when Target
        // prints as Zone1.
        return Target.ToString() + ":" + GetName();
    }

    /// <summary>
    /// Empty array unless a subclass overrides it.
    /// </summary>
    public virtual object[] CommandParameters => [];

    #endregion
}
