/*
 * Abstract contract for an object's validation state: a list of validation errors that internal
 * code adds and clears, a broken-rules flag, a count of broken direct descendants, and an IsValid
 * flag that outside code may read but only this assembly may set.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    public abstract class ValidationStateBase
    {
        #region Validation Methods

        internal abstract void AddValidationError(ValidationError error);

        internal abstract void ClearValidationErrors();

        public abstract ReadOnlyCollection<ValidationError> GetValidationErrors();

        #endregion

        #region Protected Member Variables

        internal abstract bool HasBrokenRules { get; set; }

        internal abstract int NumberOfBrokenDirectDescendants { get; set; }

        #endregion

        #region Public Properties

        public abstract bool IsValid { get; internal set; }

        #endregion
    }
}
