/*
 * Pairs a text block with a combo box for picking a channel. The markup binds to this control's
 * own dependency properties through an ancestor lookup, so a parent supplies the channel list and
 * the width, and gets the chosen channel back through SelectedChannel, which the combo box writes
 * two way.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ChannelsSelectionControl.xaml
    /// </summary>
    public partial class ChannelsSelectionControl : UserControl
    {
        #region Dependency Properties
        public byte? SelectedChannel
        {
            get { return (byte?)GetValue(SelectedChannelProperty); }
            set { SetValue(SelectedChannelProperty, value); }
        }
        public static readonly DependencyProperty SelectedChannelProperty =
            DependencyProperty.Register("SelectedChannel", typeof(byte?), typeof(ChannelsSelectionControl));

        public ListCollectionView ChannelsCollection
        {
            get { return (ListCollectionView)GetValue(ChannelsCollectionProperty); }
            set { SetValue(ChannelsCollectionProperty, value); }
        }
        public static readonly DependencyProperty ChannelsCollectionProperty =
            DependencyProperty.Register("ChannelsCollection", typeof(ListCollectionView), typeof(ChannelsSelectionControl));

        public double ChannelNumberTextBoxWidth
        {
            get { return (double)GetValue(ChannelNumberTextBoxWidthProperty); }
            set { SetValue(ChannelNumberTextBoxWidthProperty, value); }
        }
        /// <summary>
        /// With no metadata the default width is 0.0, so the channel number text block takes no
        /// space until a parent sets a width.
        /// </summary>
        public static readonly DependencyProperty ChannelNumberTextBoxWidthProperty =
            DependencyProperty.Register("ChannelNumberTextBoxWidth", typeof(double), typeof(ChannelsSelectionControl));
        #endregion
        public ChannelsSelectionControl()
        {
            InitializeComponent();
        }
    }
}
