/*
 * Wraps one ColorSwatchTemplate for the preset list, keeping the template's ColorModel at hand and
 * a view or edit mode that starts as View.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    ///<summary>
    /// ViewModel for ColorSwatchListItemView.
    ///</summary>
    public class ColorSwatchListItemViewModel : ViewModelBase
    {
        private ModelViewModes mode = ModelViewModes.View;

        public ColorSwatchTemplate ColorSwatchTemplate { get; private set; }

        public ColorModel ColorModel { get; private set; }

        public ColorSwatchListItemViewModel(ColorSwatchTemplate colorSwatchTemplate)
        {
            ColorSwatchTemplate = colorSwatchTemplate;
            ColorModel = ColorSwatchTemplate.ColorModel;
        }

        /// <summary>
        /// Disposes the ColorModel read from the template and clears both references. The provider
        /// disposes an item once its template leaves the project.
        /// </summary>
        protected override void OnDispose()
        {
            ColorSwatchTemplate = null;
            ColorModel.Dispose();
            ColorModel = null;
        }

        /// <summary>
        /// Notifies only on a real change; the main view model sets this to switch an item between
        /// display and editing.
        /// </summary>
        public ModelViewModes CurrentMode
        {
            get { return mode; }
            set
            {
                if (value != mode)
                {
                    mode = value;
                    OnPropertyChanged(nameof(CurrentMode));
                }
            }
        }
    }
}
