/*
 * Draws the programmable-device form of the slider keypad, with the same switch strip and slider
 * count properties as the plain keypad. Its default count is 8, and it also offers a fixed default
 * list of slider numbers. Each property change runs a static callback that updates the named
 * rectangle or items control built by InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSSliderProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticQSSliderProgrammableDevice : RealisticProgrammableDevice
    {
        #region Private Constants
        /// <summary>
        /// The RealisticComponents ResourceDictionary name
        /// </summary>
        private const string ResourceDictionaryName = "QSSlider/QSSliderResources.xaml";

        #endregion
        #region Constructor

        /// <summary>
        /// RealisticQSSliderProgrammableDevice Constructor
        /// </summary>
        public RealisticQSSliderProgrammableDevice()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();

        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Builds a new list 1 to 8 on every read, so each caller gets its own copy that matches
        /// the default count.
        /// </summary>
        public IList<int> DefaultSlidersList
        {
            get
            {
                return Enumerable.Range(1, 8).ToList();
            }
        }
        #endregion

        #region DependencyProperty

        public static readonly DependencyProperty IsTakeSwitchVisibleProperty =
        DependencyProperty.Register("IsTakeSwitchVisible", typeof(bool), typeof(RealisticQSSliderProgrammableDevice),
        new UIPropertyMetadata(true, TakeSwitchVisibilityChanged));

        public bool IsTakeSwitchVisible
        {
            get { return (bool)GetValue(IsTakeSwitchVisibleProperty); }
            set { SetValue(IsTakeSwitchVisibleProperty, value); }
        }

        /// <summary>
        /// Hidden keeps the switch rectangle's layout space, so the sliders stay in place when it
        /// is turned off.
        /// </summary>
        private static void TakeSwitchVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered only on this type.
            RealisticQSSliderProgrammableDevice me = (RealisticQSSliderProgrammableDevice) d;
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
        /// The default of 8 does not raise the callback, so ItemsSource is assigned only once the
        /// count changes to another value.
        /// </summary>
        public static readonly DependencyProperty NumberOfSliderssProperty =
        DependencyProperty.Register("NumberOfSliders", typeof(int), typeof(RealisticQSSliderProgrammableDevice),
        new UIPropertyMetadata(8, NumberOfSlidersChanged));

        public int NumberOfSliders
        {
            get { return (int)GetValue(NumberOfSliderssProperty); }
            set { SetValue(NumberOfSliderssProperty, value);  }
        }

        private static void NumberOfSlidersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticQSSliderProgrammableDevice me = (RealisticQSSliderProgrammableDevice)d;
                // ToList gives the items control a fixed list. A count of 5 gives 1 to 5 and 0
                // gives an empty list, while a negative count throws ArgumentOutOfRangeException
                // from Range.
                me.SlidersListBox.ItemsSource = Enumerable.Range(1, me.NumberOfSliders).ToList();
        }
        #endregion

        #endregion
    }
}
