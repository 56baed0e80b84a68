/*
 * Result of a business-rule check: a message, a reason, a severity, and either an error code or
 * processor system names, plus a list of suggested fix commands. An instance with no severity and
 * no text counts as empty; CreateEmpty produces one and IsEmpty detects it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    public class ValidationError
    {
        #region Member Variables

        List<FixCommand> fixCommands;

        #endregion

        #region Public Properties

        public BusinessRuleSeverity Severity { get; private set; }

        public string ErrorMessage { get; private set; }

        public string Reason { get; private set; }

        public BusinessRulesErrorCodeEnum BusinessRulesErrorCode { get; private set; }

        public IEnumerable<string> ProcessorSystemsName { get; private set; }

        /// <summary>
        /// Created on first access, so errors without fixes never allocate a list; the field is
        /// reached only through this property.
        /// </summary>
        private List<FixCommand> FixCommands
        {
            get
            {
                if (fixCommands == null)
                {
                    fixCommands = new List<FixCommand>();
                }
                return fixCommands;
            }
        }

        #endregion

        #region Constructors

        internal ValidationError(string errorMessage, string reason, BusinessRuleSeverity severity)
        {
            this.ErrorMessage = errorMessage;
            this.Reason = reason;
            this.Severity = severity;
        }

        internal ValidationError(string errorMessage, string reason, BusinessRuleSeverity severity, BusinessRulesErrorCodeEnum businessRuleErrorCode) : this(errorMessage, reason, severity)
        {
            this.BusinessRulesErrorCode = businessRuleErrorCode;
        }

        /// <summary>
        /// This overload and the error-code overload each chain to the base constructor, so an
        /// instance gets either an error code (otherwise the enum's default) or system names
        /// (otherwise null), never both.
        /// </summary>
        internal ValidationError(string errorMessage, string reason, BusinessRuleSeverity severity, IEnumerable<string> procesorSystemsName):this(errorMessage, reason, severity)
        {
            this.ProcessorSystemsName = procesorSystemsName;
        }

        public static ValidationError CreateEmpty()
        {
            return new ValidationError(String.Empty, String.Empty, BusinessRuleSeverity.None);
        }

        #endregion

        #region Fixes command Methods

        internal void AddFixCommand(ICommand command, string description)
        {
            FixCommands.Add(new FixCommand(command, description));
        }

        /// <summary>
        /// Returns a read-only wrapper over the live list, so fixes added later also show through a
        /// collection returned earlier.
        /// </summary>
        public ReadOnlyCollection<FixCommand> GetFixCommands()
        {
            return FixCommands.AsReadOnly();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// All three conditions must hold: an error with severity None that still carries a message
        /// or a reason is not empty.
        /// </summary>
        internal static bool IsEmpty(ValidationError error)
        {
            return (error.Severity == BusinessRuleSeverity.None) && (String.IsNullOrEmpty(error.ErrorMessage)) && (String.IsNullOrEmpty(error.Reason));
        }

        #endregion
    }
}
