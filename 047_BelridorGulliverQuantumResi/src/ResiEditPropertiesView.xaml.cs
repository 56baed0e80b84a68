/*
 * Maps the IView DataContext explicitly onto the control's own DataContext, so code that holds the
 * view as an IView reads and sets the same binding source.
 */
namespace Belridor.Gulliver.QuantumResi {

    public partial class ResiEditPropertiesView : Belridor.Gulliver.UIFramework.WpfCore.IView {
        /// <summary>
        /// Gets/Sets the DataContext of the ResiEditPropertiesView
        /// </summary>
        object Belridor.Gulliver.UIFramework.WpfCore.IView.DataContext {
            get {
                return base.DataContext;
            }
            set {
                base.DataContext = value;
            }
        }
    }

}
