/*
 * Draws a repeater whose body art is chosen by a string RepeaterType. "MainRepeater" and
 * "AuxRepeater" each select a drawing brush, and any other string leaves the current art. The
 * "MainRepeater" default matches the XAML's initial Fill, so the first render needs no callback.
 */
using System;
using System.Windows;
using Belridor.Gulliver.ModelViews;
using System.Windows.Controls;
using System.Windows.Media;


namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// RealisticView for a repeater. matches closely with Shape mode.
	/// </summary>
    public partial class RealisticRepeater : RealisticControlBase
	{
		#region Private Fields

        private const string ResourceDictionaryName = @"Repeater/RepeaterResources.xaml";


		#endregion // Private Fields

		#region Constructors

		/// <summary>
		/// Default ctor for the RealisticRepeater.
		/// </summary>
        public RealisticRepeater()
			: base(ResourceDictionaryName)
		{
			InitializeComponent();
		}

		#endregion // Constructors

        #region Dependency Properties

        /// <summary>
        /// The lambda only forwards to RepeaterTypeChanged, which runs only when the value actually
        /// changes.
        /// </summary>
        public static readonly DependencyProperty RepeaterTypeProperty =
			DependencyProperty.Register(
				"RepeaterType",					// The name of the DependencyProperty.
				typeof(String),					// The type of the DependencyProperty.
				typeof(RealisticRepeater),			// The class registering the DependencyProperty.
				new UIPropertyMetadata("MainRepeater", (d, e) => RepeaterTypeChanged(d,e)));

		#endregion // Dependency Properties

		#region Public Properties

		public string RepeaterType
		{
			get { return (String)GetValue(RepeaterTypeProperty); }
			set { SetValue(RepeaterTypeProperty, value); }
		}

		#endregion // Public Properties


		private static void RepeaterTypeChanged(DependencyObject d,
						DependencyPropertyChangedEventArgs e)
		{
			RealisticRepeater repeater = (RealisticRepeater)d;
			string repeater2BString = (string)e.NewValue;
			// The match is exact and case-sensitive. A null value, or "mainrepeater", falls to the
			// default branch and keeps the current brush.
			switch (repeater2BString)
			{
				case "MainRepeater":
					repeater.Device.Fill = repeater.FindResource("MainRepeaterDrawingBrush") as System.Windows.Media.DrawingBrush;
					break;
				case "AuxRepeater":
					// The as cast yields null if the resource is not a DrawingBrush, which leaves
					// Device unpainted.
					repeater.Device.Fill = repeater.FindResource("AuxiliaryRepeaterDrawingBrush") as System.Windows.Media.DrawingBrush;
					break;
				default:
					break;
			}
		}
	}
}
