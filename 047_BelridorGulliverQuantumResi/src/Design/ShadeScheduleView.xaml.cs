/*
 * Hosts the shade schedule grid for one UIContext, which it keeps in the control's resources under
 * the key "UIContext" so the markup can reach it. The constructor subscribes to
 * BringNewShadeIntoView messages, keeping only those whose context matches this view's. Each
 * matching message names a row and a column, and BringCellIntoFocus asks ShadeGrid to show that
 * cell. The GetVisualChild helper searches the visual tree depth-first.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for ShadeScheduleView.xaml
    /// </summary>
    public partial class ShadeScheduleView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Creates an instance of <see cref="ShadeScheduleView"/>.
        /// </summary>
        /// <param name="uiContext">The UIContext indicating whether this view is meant for Panel or Design or Workflow</param>
        public ShadeScheduleView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource already holds the context when
            // the markup loads and when the subscription filter reads it.
            this.UIContext = uiContext;
            InitializeComponent();

            //Subscribe for the UICommunication events
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this,
                BringCellIntoFocus, QuantumResiUICommunicationType.BringNewShadeIntoView,
                args => args.UIContext == this.UIContext,
                true);
        }

        /// <summary>
        /// The current in-context (set by resources)
        /// </summary>
        public UIContext UIContext
        {
            get => (UIContext)Resources["UIContext"];
            private set => Resources["UIContext"] = value;
        }

        /// <summary>
        /// Method for bringing the proper cell into focus (using the passed in row/column)
        /// </summary>
        /// <param name="args">The passed-in event args (contains row/column)</param>
        private void BringCellIntoFocus(UIEventArgs args)
        {
            // Data must be an object array whose first two items are boxed ints, row then column.
            // Other payloads are ignored, and items of another type make the casts throw.
            if (args.Data is object[] data)
                ShadeGrid.BringCellIntoFocus((int)data[0], (int)data[1]);
        }

        /// <summary>
        /// Get the first visual child element of type T in the Visual Tree
        /// </summary>
        /// <typeparam name="T">The specified type (which type of element to look for)</typeparam>
        /// <param name="parent">The current parent VisualElement which we are searching</param>
        /// <returns>The first instance found of the sought-after object</returns>
        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Stays null when parent has no children or no match, and that null is the return
            // value.
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            // Depth-first: a child is tested before its descendants, and the whole subtree of
            // child 0 is searched before child 1. For a tree Grid → [Border → TextBox, TextBox],
            // the TextBox inside the Border is returned.
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
