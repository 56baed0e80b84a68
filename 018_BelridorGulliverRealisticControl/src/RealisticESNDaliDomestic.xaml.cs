/*
 * Shows an ESN DALI Domestic device as a device rectangle with a selection outline, and carries
 * the device's ModelInfo as a bindable dependency property. The property has no change callback,
 * so setting it stores the value and triggers nothing in this code.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Interaction logic for RealisticESNDaliDomestic.xaml
    /// </summary>
    public partial class RealisticESNDaliDomestic
    {
        /// <summary>
        /// Loads the XAML tree that holds Device and SelectionHighlight.
        /// </summary>
        public RealisticESNDaliDomestic() => this.InitializeComponent();

        /// <summary>
        /// Gets or sets the ESN Dali do mestic model.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "Dali",
            Justification = "Named for DALI Protocol. Breaking API.")]
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1720:IdentifiersShouldNotContainTypeNames",
            MessageId = "int",
            Justification = "ESNDALIDomesticModelProperty is correct. Breaking API.")]
        public ModelInfo ESNDALIDomesticModel
        {
            // Reads through the dependency property system, so it returns null until something
            // sets or binds a value.
            get => (ModelInfo)this.GetValue(ESNDALIDomesticModelProperty);
            set => this.SetValue(ESNDALIDomesticModelProperty, value);
        }

        /// <summary>
        /// Registered with a null default and no callback, and the suppressions keep the public
        /// names unchanged.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "Dali",
            Justification = "Named for DALI Protocol. Breaking API.")]
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1720:IdentifiersShouldNotContainTypeNames",
            MessageId = "int",
            Justification = "ESNDALIDomesticModelProperty is correct. Breaking API.")]
        public static readonly DependencyProperty ESNDALIDomesticModelProperty = DependencyProperty.Register(
            nameof(ESNDALIDomesticModel),
            typeof(ModelInfo),
            typeof(RealisticESNDaliDomestic),
            new PropertyMetadata(null));
    }
}
