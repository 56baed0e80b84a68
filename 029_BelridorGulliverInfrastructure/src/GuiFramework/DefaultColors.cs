/*
 * Central palette for grids, wizards, navigation buttons, sliding panels and selected items, so
 * controls share one look. The fixed named colours stay the same under any Windows theme. The
 * SystemColors-based ones follow the user's current system colour scheme.
 */
namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// Declares the default colors 
    /// </summary>
    public static class DefaultColors
    {
        public static System.Drawing.Color StandardGridRowColor
        {
            get { return System.Drawing.Color.White; }
        }
        /// <summary>
        /// Pairs with StandardGridRowColor, which is white, for alternate grid rows.
        /// </summary>
        public static System.Drawing.Color AlternatingGridRowColor
        {
            get { return System.Drawing.Color.LightSteelBlue; }
        }
        public static System.Drawing.Color WizardLeftTaskPaneBackColor
        {
            get { return System.Drawing.Color.MediumBlue; }
        }

        public static System.Drawing.Color DisabledGridTextColor
        {
            get { return System.Drawing.Color.DarkCyan; }
        }

        public static System.Drawing.Color SelectedNavigationButtonTextColor
        {
            get { return System.Drawing.Color.DarkBlue; }
        }

        public static System.Drawing.Color DisabledGridRowBackColor
        {
            get { return System.Drawing.Color.LightGray; }
        }

        /// <summary>
        /// Defines default colors for like a user mouse hover affect
        /// </summary>
        public static System.Drawing.Color SlidingPanelBarMouseOverHighlightColor
        {
            // Follows the system's active caption gradient, so the hover highlight changes with
            // the Windows theme.
            get { return System.Drawing.SystemColors.GradientActiveCaption; }
        }

        public static System.Drawing.Color SlidingPanelBarResizeModeHighlightColor
        {
            get { return System.Drawing.SystemColors.ControlDarkDark; }
        }

        public static System.Drawing.Color SelectedItemColor
        {
            // Highlight and HighlightText are the system selection pair, so text in
            // SelectedItemTextColor stays readable on a SelectedItemColor background under any
            // theme.
            get { return System.Drawing.SystemColors.Highlight; }
        }

        public static System.Drawing.Color SelectedItemTextColor
        {
            get { return System.Drawing.SystemColors.HighlightText; }
        }

        /// <summary>
        /// Retrieves default color for when the user has selected a one touch, sensor or switch
        /// </summary>
        public static System.Drawing.Color SelectedSensorButtonColor
        {
            get { return System.Drawing.Color.DarkGray; }
        }        
    }
}
