/*
 * Fills the shared-scene column, choosing what each row shows from the ProgrammingType fixed at
 * construction. Scene rows look up their preset through the model view cache and show its name.
 * Sequence and shade rows show a fixed localized label whatever the row holds. Non-row input
 * yields null, while a recognised row always yields a string, possibly empty.
 */
using System.Linq; 
using System.Text; 
using System.Windows; 
using System.Windows.Controls; 
using System.Data; 
using Belridor.Gulliver.Infrastructure; 
using Belridor.Gulliver.Infrastructure.I18N; 
using Belridor.Gulliver.DomainObjects; 
using Belridor.Gulliver.ModelViews; 
using Belridor.Gulliver.InfoObjects.ReferenceInfo; 
using Belridor.Gulliver.InfoObjects.ModelInfo; 
using Belridor.Gulliver.CommonWpfControls; 
using Belridor.Gulliver.DomainObjects.Reports; 
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports; 
using Belridor.Gulliver.UIFramework.WpfCore.Converters; 
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet; 
using CommonDomainReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{ 
    /// <summary> 
    /// Defines the Accessor that is to be used to populate the shared scene column 
    /// </summary> 
    public class KeypadProgrammingSharedSceneAccessor : ReportColumnAccessor 
    { 

        /// <summary>
        /// Fixed column width returned by GetColumnWidth for every row, whatever the parameter.
        /// </summary>
        private const int LoadNumberWidth = 920;

        /// <summary>
        /// Holds informaiton on Programming type
        /// </summary>
        private ProgrammingType programmingType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="programmingType">programmingType</param>
        public KeypadProgrammingSharedSceneAccessor(ProgrammingType programmingType)
        {
            // Set once here and read by GetValue on every row, so one instance serves a single
            // programming type for the whole report.
            this.programmingType = programmingType;
        }

        /// <summary> 
        /// Gets the name of the header for the column which displays the shared scene information 
        /// </summary> 
        public override string Name
        {
            get
            {
                // The header uses the same localized key as the Master column header.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeypadProgReportMasterString);
            }
        }

        public double Width { get; set; }

        /// <summary> 
        /// The Column Value to be displayed in the respective row. In this case, this is the shared scene name 
        /// </summary> 
        /// <param name="parameter">A KeypadProgrammingReportRow instance.</param> 
        /// <returns></returns> 
		public override object GetValue(object parameter)
        {
					// Stays empty when a Scenes row has no cached preset model view, and for any
					// programming type other than Scenes, Sequence or Shades.
					string sharedSceneName = string.Empty;

             // Only KeypadProgrammingReportRow inputs are handled; everything else, including
             // null, falls through to the final null.
             if (parameter is KeypadProgrammingReportRow)
             {
                KeypadProgrammingReportRow report = parameter as KeypadProgrammingReportRow;

                // For Scenes, the row's PresetId is fetched as a Preset and resolved to its cached
                // PresetModelView so the scene's display name can be shown.
                if (programmingType == ProgrammingType.Scenes)
                {
                    //Get presetModelView from preset id.
                    PresetModelView presetModelView = ModelViewCache.GetModelView<PresetModelView>(Preset.Fetch(report.PresetId));

                    // A missing model view leaves the empty default, so the cell shows no name
                    // instead of failing.
                    if (presetModelView != null)
                    {
                        // The preset's Name becomes the cell text, so each scene row shows its own
                        // shared scene name.
                        sharedSceneName = presetModelView.Name;
                    }
                }
                else if (programmingType == ProgrammingType.Sequence)
                {
                    //if sequence get the shared sequence name.. "Standard Sequence"
                    sharedSceneName = VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReportHeaderStringWith_N_Suffix);
                }
                else if (programmingType == ProgrammingType.Shades)
                {
                    //if shades get the shared shade name
                    sharedSceneName = VisualIdManager.GetManager().GetString(I18NStringKey.KeypadProgReportShadeStringWith_N_Suffix);
                }

                // Returns the possibly empty string, which keeps a recognised row (empty string)
                // apart from unrecognised input (null).
                return sharedSceneName;
             }

			return null;
        }




		/// <summary>
		/// Retrieves the width of the column.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public override GridLength GetColumnWidth(object parameter)
		{
			// The same fixed width is returned for every row; the parameter is not read.
			return new GridLength(LoadNumberWidth);
		}
    } 
}
