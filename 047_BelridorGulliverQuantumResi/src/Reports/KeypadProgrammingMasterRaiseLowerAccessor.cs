/*
 * Supplies the Master column of the keypad programming report. The header and every cell come from
 * localized strings that are looked up again on each call, so the accessor holds no state. Each
 * DataRow gets the same master-row text, any other input gets null, and every row has a fixed
 * width.
 */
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
using Belridor.Gulliver.UIFramework.WpfCore.Converters; 
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet; 
using CommonDomainReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{ 
    /// <summary> 
    /// Defines the Accessor that is to be used to populate the 'Master' column 
    /// </summary> 
    public class KeypadProgrammingMasterRaiseLowerAccessor : ReportColumnAccessor 
    { 

        /// <summary>
        /// Fixed column width in device-independent units, returned for every row;
        /// AddendumHeaderAccessor uses the same 920.
        /// </summary>
        private const int LoadNumberWidth = 920;

        /// <summary> 
        /// Gets the name of the header for the column which displays the Master information 
        /// </summary> 
        public override string Name 
        { 
            get 
            { 
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeypadProgReportMasterString); 
            } 
        } 
        public double Width { get; set; }

        /// <summary> 
        /// The Column Value to be displayed in the respective row. In this case, this is the Master row text 
        /// </summary> 
        /// <param name="parameter">A DataRow instance.</param> 
        /// <returns></returns> 
		public override object GetValue(object parameter) 
        { 

            // The row's contents are never read, so every DataRow shows the identical localized
            // master-row string.
            if (parameter is System.Data.DataRow)
            {
				return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeypadProgReportMasterRowStringWith_N_Suffix); 
            } 

            // Any other input, including null, yields null rather than text.
            return null; 
        } 

        /// <summary> 
        /// Retrieves the width of the column. 
        /// </summary> 
        /// <param name="parameter"></param> 
        /// <returns></returns> 
        public override GridLength GetColumnWidth(object parameter) 
        { 
            // The parameter is ignored; the width is the same constant for every row.
            return new GridLength(LoadNumberWidth); 
        } 
    } 
}
