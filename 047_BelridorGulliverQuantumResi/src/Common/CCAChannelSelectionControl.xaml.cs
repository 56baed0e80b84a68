/*
 * WPF user control whose code-behind loads its markup and exposes the chosen channel as a bindable
 * nullable byte.
 */
using System.Windows;
using System.Windows.Controls;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// A control that provides CCA channel selection.
    /// </summary>
    public partial class CCAChannelSelectionControl : UserControl
    {
        public CCAChannelSelectionControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Gets or sets the selected CCA channel.
        /// </summary>
        public byte? SelectedCCAChannel
        {
            // Reads and writes go through the dependency property. It is registered without
            // metadata, so its value defaults to null and bindings to it are one-way unless they
            // set another mode.
            get => (byte?)GetValue(SelectedCCAChannelProperty);
            set => SetValue(SelectedCCAChannelProperty, value);
        }

        /// <summary>
        /// Identifies the <see cref="SelectedCCAChannel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedCCAChannelProperty =
                               DependencyProperty.Register(nameof(SelectedCCAChannel), typeof(byte?), typeof(CCAChannelSelectionControl));
    }
}
