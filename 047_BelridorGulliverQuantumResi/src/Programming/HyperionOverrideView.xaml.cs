/*
 * Builds the override view for its view model: the composer gets the view from the service
 * locator. The view keeps the UIContext passed to its constructor as the "UIContext" entry of its
 * own resource dictionary, where markup can look it up.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HyperionOverrideViewComposer : ViewComposer
    {
        public HyperionOverrideViewComposer(HyperionOverrideViewModel hyperionOverrideViewModel)
            : base(hyperionOverrideViewModel)
        { }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(HyperionOverrideView));
        }
    }

    /// <summary>
    /// Interaction logic for HyperionOverrideView.xaml
    /// </summary>
    public partial class HyperionOverrideView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext"></param>
        public HyperionOverrideView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource entry exists when the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// UIContext object
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the entry is missing or is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
