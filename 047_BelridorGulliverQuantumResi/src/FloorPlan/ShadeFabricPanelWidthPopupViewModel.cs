/*
 * Holds the ShadePopupParameters for the width popup and remembers the width at assignment, so
 * DoneCommand can report whether it changed. The view's binding writes edits straight into
 * ShadeParameters.Width. OnDone sets IsWidthAltered and passes the current width to PopupCallback.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadeFabricPanelWidthPopupViewModel : ViewModelBase
    {
        private ShadePopupParameters _shadeParameters;
        /// <summary>
        /// Width captured when ShadeParameters is assigned. Example: assigned with 48 and edited to
        /// 52, OnDone sets IsWidthAltered to true and calls back with 52.
        /// </summary>
        private double _width;

        #region IViewModel

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DoneCommand = new DelegateCommand<object>(this.OnDone);
        }      

        #endregion IViewModel

        #region ShadeParameters
        public ShadePopupParameters ShadeParameters
        {
            get
            {
                return _shadeParameters;
            }
            // Reads Width from the new value, so it must not be null.
            set
            {
                _shadeParameters = value;
                _width = _shadeParameters.Width;
            }
        }
        #endregion ShadeParameters
        #region Command Properties

        public ICommand DoneCommand { get; set; }

        #endregion Command Properties

        #region Public Methods

        /// <summary>
        /// Done button click handler
        /// </summary>
        /// <param name="parameter">
        /// </param>
        private void OnDone(object parameter)
        {
            ShadeParameters.IsWidthAltered = _width!=ShadeParameters.Width;
            ShadeParameters.PopupCallback(ShadeParameters.Width);
        }

        #endregion Public Methods

    }
}
