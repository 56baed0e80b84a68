/*
 * Base class for the wizard's step view models. Each exposes its AsBuiltWizardStep and a single
 * Error string, which ShowError sets and ClearError resets to null. A change notification is
 * raised only when the Error value differs from the current one.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Unity;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Represent the base class for all the As-Built wizard step view model
    /// </summary>
    public abstract class AsBuiltWizardStepViewModelBase : ViewModelBase
    {
        string error;
        /// <summary>
        /// Error messsage,set if any error to be shown in this step
        /// </summary>
        public string Error
        {
            get { return error; }
            private set
            {
                if (error != value)
                {
                    error = value;
                    OnPropertyChanged(nameof(Error));
                }
            }
        }

        /// <summary>
        /// AsBuilt Wizard step for this step view model
        /// </summary>
        protected AsBuiltWizardStep asBuiltWizardStep;

        /// <summary>
        /// AsBuilt wizard step.
        /// </summary>
        public abstract AsBuiltWizardStep AsBuiltWizardStep { get; }

        /// <summary>
        /// Sets the text in Error variable
        /// </summary>
        /// <param name="errorMessage"></param>
        public void ShowError(string errorMessage)
        {
            Error = errorMessage;
        }

        /// <summary>
        /// Clears the value in Error variable
        /// </summary>
        public void ClearError()
        {
            Error = null;
        }
    }
}
