/*
 * Binding exception filters that turn a failed source update into feedback for the user. Both
 * callbacks first copy the source value back into the control, unless a ValidatableBinding has
 * turned this off. They then skip business rule errors that their binding is set to ignore. One
 * callback returns a ValidationError, with localized text for format and overflow errors; the
 * other shows the same message in a warning dialog and returns null, so no validation error stays
 * on the control.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;
using ValidationError = System.Windows.Controls.ValidationError;
 
namespace Belridor.Gulliver.UIFramework.WpfCore.Validation
{
    public class ExceptionFilterCallbacks
    {
        /// <summary>
        /// This is the callback routine for unwrapping validation exception.
        /// </summary>
        public static UpdateSourceExceptionFilterCallback ExceptionUnwrapperFilterCallback = ValidationExceptionUnwrapHandler;

        /// <summary>
        /// This is the callback routine for unwrapping validation exception, showing in message box.
        /// </summary>
        public static UpdateSourceExceptionFilterCallback ExceptionUnwrappedInMessageBoxFilterCallback = ValidationExceptionUnwrappedInMessageBoxHandler;

        /// <summary>
        /// The revert happens before the error is built, so the control shows the last valid source
        /// value alongside the error.
        /// </summary>
        private static object ValidationExceptionUnwrapHandler(object bindingExpression, Exception exception)
        {
            HandleRevertBackToOriginalValueOnException(bindingExpression);
            return HandleError(bindingExpression, exception);
        }

        private static object ValidationExceptionUnwrappedInMessageBoxHandler(object bindingExpression, Exception exception)
        {
            HandleRevertBackToOriginalValueOnException(bindingExpression);
            return HandleErrorViaMessageDialog(bindingExpression, exception);
        }

        /// <summary>
        /// Example: a FormatException, even when wrapped once in a TargetInvocationException, gives
        /// the InputInvalidFormat text; any other exception shows its own Message.
        /// </summary>
        static string GetMessage(Exception exception)
        {
            string customMessage = string.Empty;

            exception = UnwrapException(exception);

            if (exception is FormatException)
            {
                customMessage = VisualIdManager.GetManager().GetString(I18NStringKey.InputInvalidFormat);
            }
            else if (exception is System.OverflowException)
            {
                customMessage = VisualIdManager.GetManager().GetString(I18NStringKey.InputOutOfRange);
            }
            else
            {
                customMessage = exception.Message;
            }

            return customMessage;
        }

        private static Exception UnwrapException(Exception exception)
        {
            // Removes only one TargetInvocationException layer, the kind reflection invocation
            // wraps around a thrown exception; deeper nesting is returned as it is.
            if (exception.InnerException != null && exception is TargetInvocationException)
            {
                exception = exception.InnerException;
            }

            return exception;
        }

        private static Binding GetUnderlyingBinding(object bindingExpression)
        {
            return (bindingExpression as BindingExpression).ParentBinding;
        }

        /// <summary>
        /// A plain Binding always reverts, while a ValidatableBinding reverts only when its flag is
        /// set. The argument must be a BindingExpression or the cast throws.
        /// </summary>
        private static bool ShouldRevertBackToOriginalValueOnException(object bindingExpression)
        {
            var binding = ((BindingExpression)bindingExpression).ParentBinding as ValidatableBinding;
            if (binding != null)
            {
                if (!binding.RevertBackToOriginalValueOnException)
                    return false;
            }

            return true;
        }

        private static void HandleRevertBackToOriginalValueOnException(object bindingExpression)
        {
            if (ShouldRevertBackToOriginalValueOnException(bindingExpression))
            {
                (bindingExpression as BindingExpression).UpdateTarget();
            }
        }

        /// <summary>
        /// Hides the error only when a ValidatableBinding's ignore list contains the
        /// BusinessRuleException's error code; every other exception is shown.
        /// </summary>
        static bool ShouldShowTheError(object bindingExpression, Exception exception)
        {
            // filter to be used
            var binding = ((BindingExpression)bindingExpression).ParentBinding as ValidatableBinding;
            if (binding != null)
            {
                var exceptionToFilter = UnwrapException(exception) as BusinessRuleException;
                if (exceptionToFilter != null && binding.BusinessRulesErrorCodesToIgnore.Contains(exceptionToFilter.BusinessRulesErrorCodeEnum))
                {
                    return false;
                }
            }

            return true;
        }

        private static object HandleError(object bindingExpression, Exception exception)
        {
            if (ShouldShowTheError(bindingExpression, exception))
            {
                // For a ValidatableBinding, index 0 holds the ExceptionValidationRule inserted by
                // its Initialize, so the error is attributed to that rule.
                return new ValidationError(
                    (bindingExpression as BindingExpression).ParentBinding.ValidationRules[0],
                    bindingExpression,
                    GetMessage(exception),
                    exception);
            }
            else
            {
                // Returning null from an update-source exception filter tells WPF to record no
                // validation error.
                return null;
            }
        }

        static private object HandleErrorViaMessageDialog(object bindingExpression, Exception exception)
        {
            if (ShouldShowTheError(bindingExpression, exception))
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowWarning(GetMessage(exception));
            }

            return null;
        }
    }
}
