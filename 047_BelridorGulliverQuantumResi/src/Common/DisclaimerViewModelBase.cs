/*
 * Base for disclaimer view models: it creates the accept, close and open-link commands and routes
 * each to an overridable method, so a subclass supplies only the disclaimer text and what
 * accepting or closing does.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// base class for viewModel classes of all disclaimer views
    /// </summary>
    public abstract class DisclaimerViewModelBase : ViewModelBase
    {
        #region property

        public abstract string Disclaimer { get; }
        /// <summary>
        /// Null unless overridden, so a disclaimer without a heading or link text simply leaves
        /// these unset.
        /// </summary>
        public virtual string Heading { get { return null; } }
        public virtual string HyperlinkDisplayText { get { return null; } }

        #endregion property

        #region commands

        public ICommand AcceptAgreementCommand { get; private set; }
        public ICommand OpenHyperlinkCommand { get; private set; }
        public ICommand CloseDisclaimerViewCommand { get; private set; }

        #endregion commands

        #region overrides

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AcceptAgreementCommand = new DelegateCommand<object>(AcceptAgreement);
            CloseDisclaimerViewCommand = new DelegateCommand<object>(CloseDisclaimerView);
            OpenHyperlinkCommand = new DelegateCommand<object>(OpenHyperlink);
        }
        #endregion overrides

        #region Abstract methods

        protected abstract void CloseDisclaimerView(object paramters);
        protected abstract void AcceptAgreement(object paramters);

        #endregion Abstract methods

        #region virtual methods

        /// <summary>
        /// Opening the link does nothing unless overridden, unlike accept and close, which every
        /// subclass must implement.
        /// </summary>
        protected virtual void OpenHyperlink(object paramters) { }

        #endregion virtual methods

    }
}
