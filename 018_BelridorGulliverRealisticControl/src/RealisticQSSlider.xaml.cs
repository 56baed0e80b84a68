/*
 * Draws a slider keypad whose number of sliders and optional switch strip follow two dependency
 * properties. Changing NumberOfSliders gives the items control a sequence of slider numbers to
 * render. Changing IsTakeSwitchVisible shows or hides the switch rectangle. Both callbacks run
 * only on a change of value and rely on the named elements that InitializeComponent creates.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSSlider.xaml
    /// </summary>
    public partial class RealisticQSSlider : RealisticControlBase
    {

        #region Private Constants
        /// <summary>
        /// The RealisticComponents ResourceDictionary name
        /// </summary>
        private const string ResourceDictionaryName = "QSSlider/QSSliderResources.xaml";

        #endregion

        #region Constructor

        /// <summary>
        /// RealisticQSSlider Constructor
        /// </summary>
        public RealisticQSSlider()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();

        }

        #endregion

        #region DependencyProperty

        public static readonly DependencyProperty IsTakeSwitchVisibleProperty =
        DependencyProperty.Register("IsTakeSwitchVisible", typeof(bool), typeof(RealisticQSSlider),
        new UIPropertyMetadata(true, TakeSwitchVisibilityChanged));

        public bool IsTakeSwitchVisible
        {
            get { return (bool)GetValue(IsTakeSwitchVisibleProperty); }
            set { SetValue(IsTakeSwitchVisibleProperty, value); }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the rectangle's layout space, so the sliders do not move
        /// when the switch strip is turned off.
        /// </summary>
        private static void TakeSwitchVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticQSSlider me = (RealisticQSSlider) d;
            if ((bool) e.NewValue)
            {
                me.TakeSwitchRectangle.Visibility = Visibility.Visible;
            }
            else if (!((bool) e.NewValue))
            {
                me.TakeSwitchRectangle.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The default of 0 never raises the callback, so the items control has no source until the
        /// count is first set to another value.
        /// </summary>
        public static readonly DependencyProperty NumberOfSliderssProperty =
        DependencyProperty.Register("NumberOfSliders", typeof(int), typeof(RealisticQSSlider),
        new UIPropertyMetadata(0, NumberOfSlidersChanged));

        public int NumberOfSliders
        {
            get { return (int)GetValue(NumberOfSliderssProperty); }
            set { SetValue(NumberOfSliderssProperty, value);  }
        }

        private static void NumberOfSlidersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticQSSlider me = (RealisticQSSlider)d;
            
            // Range(1, n) yields the slider numbers 1 to n. For example, 3 gives 1, 2, 3 and 0
            // gives an empty sequence, while a negative count throws ArgumentOutOfRangeException.
            // The sequence is handed over without being turned into a list.
            me.SlidersListBox.ItemsSource = Enumerable.Range(1, me.NumberOfSliders);
        }
        #endregion

    }
}
