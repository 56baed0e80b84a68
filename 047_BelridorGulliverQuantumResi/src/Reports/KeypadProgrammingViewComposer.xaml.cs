/*
 * Assembles the keypad programming report screen from three pieces given to the constructor. The
 * container's view model and the report view composer go to the base class, and the parameter view
 * composer is placed into a named region. The inner report composer and this container are then
 * given the same view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Keypad Programming Report ViewComposer which inherits ReportContainerViewComposer
    /// </summary>
    public class KeypadProgrammingViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initilize KeypadProgrammingViewComposer and passing Parameter View with the KeypadProgrammingReportParameterViewModel and KeypadProgrammingReportParameterViewComposer
        /// and passing the Report view with keypadProgrammingViewModel and reportViewComposer.
        /// </summary>
        /// <param name="keypadProgrammingViewModel">The Keypad Programming ViewModel</param>
        /// <param name="keypadProgrammingReportParametersViewComposer">The Keypad Programming Report Parametet ViewComposer</param>
        /// <param name="reportViewComposer">The Report ViewComposer</param>
        public KeypadProgrammingViewComposer(KeypadProgrammingViewModel keypadProgrammingViewModel,
            ViewComposer<KeypadProgrammingReportParametersViewModel, KeypadProgrammingReportParametersView> keypadProgrammingReportParametersViewComposer,
            ReportViewComposer reportViewComposer)
            : base(keypadProgrammingViewModel, reportViewComposer)
        {
            // The parameter panel is attached after the base constructor has run, under the region
            // key ReportParameterRegion.
            AddViewComposerToRegion("ReportParameterRegion", keypadProgrammingReportParametersViewComposer);
            // The inner report composer and this container share one view name, so changing it
            // means changing both lines.
            reportViewComposer.ViewName = "KeypadProgrammingReportView";
            ViewName = "KeypadProgrammingReportView";

        }
    }
}
