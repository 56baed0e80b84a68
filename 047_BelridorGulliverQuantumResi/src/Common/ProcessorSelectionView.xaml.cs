/*
 * Lets a bound domain object reach the processor-selection logic: the SelectedDOModelView
 * dependency property forwards each new value to a view model that the factory creates when the
 * view is constructed. The combo box in the markup is the only visual part.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ProcessorSelectionView.xaml
    /// </summary>
    public partial class ProcessorSelectionView : UserControl, IView
    {
        private readonly IProcessorSelectionViewModel viewModel;

        public static readonly DependencyProperty SelectedDOModelViewProperty = DependencyProperty.Register(
            "SelectedDOModelView",
            typeof(DomainObjectModelViewBase),
            typeof(ProcessorSelectionView),
            new UIPropertyMetadata(SelectedDOModelViewChanged));

        /// <summary>
        /// Runs on every change of the property, including changes made by a binding. Clearing the
        /// property forwards null to the view model.
        /// </summary>
        static void SelectedDOModelViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProcessorSelectionView).ViewModel.SelectedDOModelView = e.NewValue as DomainObjectModelViewBase;
        }

        public DomainObjectModelViewBase SelectedDOModelView
        {
            get
            {
                return (DomainObjectModelViewBase)GetValue(SelectedDOModelViewProperty);
            }
            set
            {
                SetValue(SelectedDOModelViewProperty, value);
            }
        }

        public ProcessorSelectionView()
        {
            InitializeComponent();

            // Each view gets its own view model, because the factory returns a new object on every
            // call.
            viewModel = Singleton<ProcessorSelectionViewModelFactory>.Instance.GetProcessorSelectionViewModel();
        }

        public IProcessorSelectionViewModel ViewModel
        {
            get
            {
                return viewModel;
            }
        }

        /// <summary>
        /// Explicit IView member backed by the element's own DataContext, so a value set through
        /// the interface is inherited by child elements as usual in WPF.
        /// </summary>
        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
