/*
 * Runs a delegate and, when it throws, reports the exception through ExceptionProcessor at high
 * severity before rethrowing it to the caller. The typed Invoke overloads all pass through
 * InvokeInternal, which calls the delegate with DynamicInvoke. That call wraps any thrown
 * exception in a TargetInvocationException, so the wrapper is removed and the original exception
 * rethrown. A PreValidationException is rethrown without being reported.
 */
using System;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// MethodInvokerWithLoggingUtility
    /// </summary>
    public class MethodInvokerWithLoggingUtility
    {
        /// <summary>
        /// Invokes the method passed as parameter and logs exceptions if any.
        /// </summary>
        /// <param name="action">method to be called</param>
        public static void Invoke(Action action)
        {
            // With no arguments, params passes an empty array, which matches a parameterless
            // Action.
            InvokeInternal(action);
        }

        /// <summary>
        /// Invokes the method passed as parameter and logs exceptions if any.
        /// </summary>
        /// <param name="action">method to be called</param>
        /// <param name="parameter">first parameter</param>
        public static void Invoke<T>(Action<T> action, T parameter)
        {
            // The generic overloads pack arguments whose types match the delegate, so
            // DynamicInvoke receives the right count and types.
            InvokeInternal(action,parameter);
        }

        /// <summary>
        /// Invokes the method passed as parameter and logs exceptions if any.
        /// </summary>
        /// <param name="action">method to be called</param>
        /// <param name="parameterT1">first parameter</param>
        /// <param name="parameterT2">second parameter</param>
        public static void Invoke<T1,T2>(Action<T1,T2> action, T1 parameterT1, T2 parameterT2)
        {
            InvokeInternal(action, parameterT1,parameterT2);
        }

        /// <summary>
        /// Preserves the stack trace.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        private static Exception PreserveStackTrace(Exception exception)
        {
            // Calls the runtime's non-public InternalPreserveStackTrace by reflection so the stack
            // trace recorded so far is kept when the exception is thrown again below.
            MethodInfo preserveStackTrace = typeof(Exception).GetMethod("InternalPreserveStackTrace",
                BindingFlags.Instance | BindingFlags.NonPublic);
            preserveStackTrace.Invoke(exception, null);
            return exception;
        }

        /// <summary>
        /// Invokes the method and processes the exception it throws.
        /// </summary>
        /// <param name="methodToInvoke">Method to be executed</param>
        /// <param name="parameters">The parameters for execution</param>
        private static void InvokeInternal(Delegate methodToInvoke, params object[] parameters)
        {
            try
            {
                methodToInvoke.DynamicInvoke(parameters);
            }
            catch (TargetInvocationException ex)
            {
                //Do not process pre validations since those are handled in consumers cs: SavedDesignDataManager
                if (ex.InnerException != null &&
                   (ex.InnerException.GetType() != typeof(PreValidationException)))
                {
                    PreserveStackTrace(ex.InnerException);
                    ExceptionProcessor.ProcessException(ex.InnerException, ExceptionSeverity.High);
                }

                // Runs for every inner exception; a PreValidationException skipped the preserve
                // step, so its stack trace restarts at this throw.
                throw ex.InnerException;
            }
        }        
    }
}
