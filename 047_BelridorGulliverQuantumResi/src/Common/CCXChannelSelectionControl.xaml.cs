/*
 * Holds a nullable byte channel number as a bindable dependency property, so a parent view can set
 * or read the selected channel through data binding; the code-behind only registers that property
 * and builds the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for CCXChannelSelectionControl.xaml
    /// </summary>
    public partial class CCXChannelSelectionControl : UserControl
    {
        #region Dependency Properties
        public byte? SelectedChannel
        {
            get { return (byte?)GetValue(SelectedChannelProperty); }
            set { SetValue(SelectedChannelProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so the default is null and no change or coerce callback
        /// runs.
        /// </summary>
        public static readonly DependencyProperty SelectedChannelProperty =
            DependencyProperty.Register("SelectedChannel", typeof(byte?), typeof(CCXChannelSelectionControl));

        #endregion
        public CCXChannelSelectionControl()
        {
            InitializeComponent();
        }
    }
}
