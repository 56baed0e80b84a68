/*
 * Draws a repeater with a combo box of phantom buttons. The combo's ItemsSource binds to
 * PhantomButtonModelViewCollection and its SelectedItem binds two-way to SelectedPhantomButton. A
 * user pick is forwarded to PhantomButtonSelectionChanged subscribers and records the picked
 * button's first engraving text. The file also has two text helpers. One measures the width of a
 * space in the control's font, and the other finds where two strings first differ.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using System.Windows.Media;
using System.Drawing;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Realistic view for a repeater with buttons.
	/// Note: These class is inherited from the RealisticProgrammableDevice in order to use some of the properites and functionalities that is already available.
	/// </summary>
	public partial class RealisticProgrammableRepeater : RealisticProgrammableDevice
	{
		#region Private Fields

		// Constants
		private const string ResourceDictionaryName = @"Repeater/RepeaterResources.xaml";

		/// <summary>
		/// Variable which has the engraving text that was changed recently.
		/// This Engraving Text is tracked only for the Phantom Buttons.
		/// </summary>
		private string lastEngravingTextValue = null;

		#endregion // Private Fields

		#region Public Event

		/// <summary>
		/// PhantomButtonSelectionChanged event for RealisticProgrammableRepeater.
		/// </summary>
		public event SelectionChangedEventHandler PhantomButtonSelectionChanged;

		#endregion // Public Event

		#region Dependency Properties

		/// <summary>
		/// The default is null, so the combo box lists nothing until a collection is assigned.
		/// </summary>
		public static readonly DependencyProperty PhantomButtonModelViewCollectionProperty =
			DependencyProperty.Register(
				"PhantomButtonModelViewCollection",					// The name of the DependencyProperty.
				typeof(KeypadButtonModelViewCollection),			// The type of the DependencyProperty.
				typeof(RealisticProgrammableRepeater),				// The class registering the DependencyProperty.
				new UIPropertyMetadata(null));						// No callback method specified.

		/// <summary>
		/// Has no metadata, so the default is null and there is no change callback. Picks in the
		/// combo box write back here through the two-way binding.
		/// </summary>
		public static readonly DependencyProperty SelectedPhantomButtonProperty =
			DependencyProperty.Register(
				"SelectedPhantomButton",							// The name of the DependencyProperty.
				typeof(KeypadButtonModelView),						// The type of the DependencyProperty.
				typeof(RealisticProgrammableRepeater));				// The class registering the DependencyProperty.

		/// <summary>
		/// The default is 0 and there is no change callback. The same holds for EndButtonNumber
		/// below.
		/// </summary>
		public static readonly DependencyProperty StartingButtonNumberProperty =
			DependencyProperty.Register(
				"StartingButtonNumber",			// The name of the DependencyProperty.
				typeof(int),					// The type of the DependencyProperty.
				typeof(RealisticProgrammableRepeater),	// The class registering the DependencyProperty.
				new UIPropertyMetadata(0));		// No callback method specified.

		public static readonly DependencyProperty EndButtonNumberProperty =
			DependencyProperty.Register(
				"EndButtonNumber",				// The name of the DependencyProperty.
				typeof(int),					// The type of the DependencyProperty.
				typeof(RealisticProgrammableRepeater),	// The class registering the DependencyProperty.
				new UIPropertyMetadata(0));		// No callback method specified.

        /// <summary>
        /// The default is false, and the null callback means changes trigger nothing in this class.
        /// </summary>
        public static readonly DependencyProperty ShowCustomToopTipProperty =
            DependencyProperty.Register(
                "ShowCustomToopTip",			// The name of the DependencyProperty.
                typeof(bool),					// The type of the DependencyProperty.
                typeof(RealisticProgrammableRepeater),	// The class registering the DependencyProperty.
                new UIPropertyMetadata(false, null));	// No callback method specified.

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register(
                "ToolTipText",					// The name of the DependencyProperty.
                typeof(string),					// The type of the DependencyProperty.
                typeof(RealisticProgrammableRepeater),	// The class registering the DependencyProperty.
                new UIPropertyMetadata(string.Empty, null));	// No callback method specified.

        #endregion // Dependency Properties

        #region Public Properties

        /// <summary>
        /// This Property will be bind with the Collection for the PhantomButtonCombobox.
        /// This is used only for the Repeater with phantom buttons.
        /// </summary>
        public KeypadButtonModelViewCollection PhantomButtonModelViewCollection
        {
            get { return (KeypadButtonModelViewCollection)GetValue(PhantomButtonModelViewCollectionProperty); }
            set { SetValue(PhantomButtonModelViewCollectionProperty, value); }
        }

        /// <summary>
        /// This Property will be used for the Getting and Setting the selected Phantom Button in the PhantomButtonCombobox.
        /// </summary>
        public KeypadButtonModelView SelectedPhantomButton
        {
            get { return (KeypadButtonModelView)GetValue(SelectedPhantomButtonProperty); }
            set { SetValue(SelectedPhantomButtonProperty, value); }
        }

        /// <summary>
        /// Starting Button number for setting the Button Numbers for the available Phantom Buttons in the Phantom combobox.
        /// </summary>
		public int StartingButtonNumber
		{
			get { return (int)(GetValue(StartingButtonNumberProperty)); }
			set { SetValue(StartingButtonNumberProperty, value); }
		}

        /// <summary>
        /// End Button Number for setting the Button Numbers for the available Phantom Buttons in the Phantom combobox.
        /// </summary>
        public int EndButtonNumber
        {
            get { return (int)(GetValue(EndButtonNumberProperty)); }
            set { SetValue(EndButtonNumberProperty, value); }
        }

        /// <summary>
        /// This property indicates whether to show the custom tooltip or not.
        /// </summary>
        public bool ShowCustomToopTip
        {
            get { return (bool)(GetValue(ShowCustomToopTipProperty)); }
            set { SetValue(ShowCustomToopTipProperty, value); }
        }

        /// <summary>
        /// This Property is meant for the custom tooltip text.
        /// </summary>
        public string ToolTipText
        {
            get { return (string)(GetValue(ToolTipTextProperty)); }
            set { SetValue(ToolTipTextProperty, value); }
        }
		#endregion // Public Properties

		#region Constructors

		/// <summary>
		/// Default ctor for the RealisticProgrammableRepeater.
		/// </summary>
		public RealisticProgrammableRepeater()
			: base(ResourceDictionaryName)
		{
			// Creates the combo box, hooks its SelectionChanged handler and resolves the
			// ElementName=UserControl bindings.
			InitializeComponent();
		}

		#endregion // Constructors

		#region Private Methods

		/// <summary>
		/// EventFunction that is to be triggered when the Selection in the Phantom button combobox is changed.
		/// </summary>
		private void PhantomButtonsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Raising the proper event based on the action.
			if (this.PhantomButtonSelectionChanged != null)
			{
				// Forwards the combo box's own sender and args, so subscribers receive the
				// ComboBox as sender. Because the recording below sits inside the subscriber
				// check, lastEngravingTextValue stays unchanged when nobody subscribes.
				PhantomButtonSelectionChanged(sender, e);
                // AddedItems is empty when the selection is cleared, for example when
                // SelectedPhantomButton is set to null. In that case the last text is kept.
                if (e.AddedItems.Count > 0)
                {
                    KeypadButtonModelView selectedPhantomButton = e.AddedItems[0] as KeypadButtonModelView;
                    if (selectedPhantomButton != null)
                    {
                        // Takes the text of the first engraving position, so the button must have
                        // at least one.
                        lastEngravingTextValue = selectedPhantomButton.EngravingPositionModelViewCollection[0].Text;
                    }
                }
			}
		}

        /// <summary>
        /// Function To get the space between the Letters.
        /// </summary>
        private float GetWidthOfSpace()
        {
            // Whole width of string
            SizeF totalSize;
            SizeF proposedSize;

            // The 1×1 bitmap only supplies a Graphics object to measure with; nothing is drawn.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphic = Graphics.FromImage(bitmap))
            using (Font font = new Font(this.FontFamily.Source, 10.0f, System.Drawing.FontStyle.Regular))
            {
                // Measuring in inches makes the returned width an inch value rather than pixels.
                graphic.PageUnit = GraphicsUnit.Inch;
                // The space sits between two bars so MeasureString does not drop it as trailing
                // whitespace. Any fixed padding also cancels out in the subtraction below.
                totalSize = graphic.MeasureString("||", font);
                proposedSize = graphic.MeasureString("| |", font);
            }
            // For example, if "||" measures 0.10 in and "| |" measures 0.14 in, the result is 0.04
            // in.
            return proposedSize.Width - totalSize.Width;
        }

        /// <summary>
        /// Function to Compare the 2 Strings Character by Character.
        /// </summary>
        private int CompareStrings(string s1, string s2)
        {
            // Walks s1 and returns the first index where the strings differ. If s2 ends first, it
            // returns s2.Length. If s1 fully matches the start of s2, it returns -1. For example,
            // ("abc","abd") gives 2, ("abc","ab") gives 2, and ("ab","abc") or ("abc","abc") gives
            // -1. Neither string may be null.
            for (int i = 0; i < s1.Length; i++)
            {
                if (i >= s2.Length)
                {
                    // The first position past the end of a shorter s2 counts as the difference.
                    return s2.Length;
                }
                else if (!s1[i].Equals(s2[i]))
                {
                    // char.Equals compares ordinally, so case differences count as mismatches.
                    return i;
                }
            }
            // Also reached when s2 is longer, so extra trailing characters in s2 are not reported.
            return -1;
        }


		#endregion // Private Methods
	}
}
