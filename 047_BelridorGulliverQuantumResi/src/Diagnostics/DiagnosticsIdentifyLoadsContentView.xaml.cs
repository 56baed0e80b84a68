/*
 * Supplies the WPF view for the identify-individual-loads page and the composer that assembles it.
 * The view keeps the UI context it is constructed with in its own resource dictionary under the
 * key UIContext. The composer ties the page's view model to that view and fills two named regions,
 * one with a left view composer and one with a right view composer, each given the name of its
 * view type.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsIdentifyLoadsContentView.xaml.
    /// </summary>
    public partial class DiagnosticsIdentifyLoadsContentView : IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsIdentifyLoadsContentView"/> class.
        /// DiagnosticsIdentifyLoadsContentView Constructor.
        /// </summary>
        /// <param name="uiContext">UIContext object.</param>
        public DiagnosticsIdentifyLoadsContentView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the UIContext resource entry already exists
            // while the view's markup is being loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UI context of Application view.
        /// </summary>
        public UIContext UIContext
        {
            // The resource dictionary is the only storage for this value; the as cast gives null
            // when the entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }

    /// <summary>
    /// DiagnosticsIdentifyLoadsContentViewComposer class.
    /// </summary>
    public class DiagnosticsIdentifyLoadsContentViewComposer : CompositeViewComposer<DiagnosticsIdentifyLoadsContentView>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsIdentifyLoadsContentViewComposer"/> class.
        /// Diagnostics Identify Loads Content ViewComposer Constructor.
        /// </summary>
        /// <param name="viewModel">DiagnosticsIdentifyLoadsContentViewModel object.</param>
        /// <param name="diagnosticsIdentifyLoadsLeftViewComposer">DiagnosticsIdentifyLoadsLeftViewComposer object.</param>
        /// <param name="diagnosticsIdentifyLoadsRightViewComposer">DiagnosticsIdentifyLoadsRightViewComposer object.</param>
        [SuppressMessage("Style", "IDE0290:Use primary constructor", Justification = "Primary constructors are not supported in C# 8.")]
        public DiagnosticsIdentifyLoadsContentViewComposer(DiagnosticsIdentifyLoadsContentViewModel viewModel, ViewComposer<DiagnosticsIdentifyLoadsLeftViewModel, DiagnosticsIdentifyLoadsLeftView> diagnosticsIdentifyLoadsLeftViewComposer, ViewComposer<DiagnosticsIdentifyLoadsRightViewModel, DiagnosticsIdentifyLoadsRightView> diagnosticsIdentifyLoadsRightViewComposer) : base(viewModel)
        {
            // The left and right composers are each attached to their own named region, and each
            // then gets its view name, the class name of the view it builds.
            AddViewComposerToRegion("DiagnosticsIdentifyLoadsLeftRegion", diagnosticsIdentifyLoadsLeftViewComposer);
            AddViewComposerToRegion("DiagnosticsIdentifyLoadsRightRegion", diagnosticsIdentifyLoadsRightViewComposer);
            diagnosticsIdentifyLoadsLeftViewComposer.ViewName = nameof(DiagnosticsIdentifyLoadsLeftView);
            diagnosticsIdentifyLoadsRightViewComposer.ViewName = nameof(DiagnosticsIdentifyLoadsRightView);
        }
    }
}
