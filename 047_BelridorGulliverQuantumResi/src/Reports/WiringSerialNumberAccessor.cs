/*
 * Produces the number column of the wiring report. By default it shows the row's raw SerialNum,
 * but for certain RPM kits, and for DPM kits in modular panels, it replaces that with a translated
 * label built from the row's Position and SerialNum. The width comes from the header text plus
 * fixed padding and is kept in the instance, so it never shrinks between calls. Name is empty
 * here; the breaker and output number subclasses override it, and because GetColumnWidth reads the
 * virtual Name, their translated header is what gets measured.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring serial number accessor
    /// </summary>
    public class WiringSerialNumberAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// The column width.
        /// </summary>
        private double columnWidth;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Stays null for non-row input; for a row it is set to the raw SerialNum, which
            // remains the result whenever no kit case below matches.
            object retValue = null;

            if (parameter is System.Data.DataRow)
            {
                var dataRow = parameter as System.Data.DataRow;
                retValue = dataRow["SerialNum"];

                // The DeviceModelAppearance cell must hold either an RPMKits member name as a
                // string or a value of the enum's underlying type; Enum.IsDefined throws for any
                // other type and for a null reference.
                if(Enum.IsDefined(typeof(ModelAppearanceType.RPMKits), dataRow["DeviceModelAppearance"]))
                {
                    // Parsing the ToString() form works for both cases, because Enum.Parse accepts
                    // a member name or a numeric string.
                    var checkModelAppearance = (ModelAppearanceType.RPMKits)Enum.Parse(typeof(ModelAppearanceType.RPMKits), dataRow["DeviceModelAppearance"].ToString());
                    switch (checkModelAppearance)
                    {
                        case ModelAppearanceType.RPMKits.RPMKit_4_HV_1:
                        case ModelAppearanceType.RPMKits.RPMKit_3_HV_1:
                        case ModelAppearanceType.RPMKits.RPMKit_2_HV_1:
                            // The label index counts four per position: Position 2 with SerialNum
                            // 3 gives 4 * (2 - 1) + 3 = 7. Both cells go through Convert.ToInt32,
                            // which throws if either one is not numeric.
                            var lcIndex = (4 * (Convert.ToInt32(dataRow["Position"]) - 1)) + Convert.ToInt32(dataRow["SerialNum"]);
                            retValue = VisualIdManager.GetManager().GetString(DeviceModelViewBase.GetValidStringKeyOnBasisOfLocation(I18NStringKey.DEVICE_SERIAL_NUMBER_BASED_ON_LP_POSITION), ReportUtilities.ReportCultureInfo, lcIndex);
                            break;
                        case ModelAppearanceType.RPMKits.RPMKit_1_HV_1:
                            retValue = VisualIdManager.GetManager().GetString(I18NStringKey.DEVICE_SERIAL_NUMBER_DOWN_LIGHTING, ReportUtilities.ReportCultureInfo, dataRow["SerialNum"]);
                            break;
                        case ModelAppearanceType.RPMKits.RPMKit_1_HV_2:
                            // The raw SerialNum is the format argument, as in the previous case,
                            // but the key is first passed through
                            // DeviceModelViewBase.GetValidStringKeyOnBasisOfLocation.
                            retValue = VisualIdManager.GetManager().GetString(DeviceModelViewBase.GetValidStringKeyOnBasisOfLocation(I18NStringKey.DEVICE_SERIAL_NUMBER_UP_LIGHTING), ReportUtilities.ReportCultureInfo, dataRow["SerialNum"]);
                            break;
                    }
                }
                else if(Enum.IsDefined(typeof(ModelAppearanceType.DPMKits), dataRow["DeviceModelAppearance"]) && Convert.ToBoolean(dataRow["IsModularPanel"]))
                {
                    // DPM kits are relabelled only when IsModularPanel converts to true;
                    // otherwise, and for kits not listed below, the raw SerialNum is kept.
                    var dimLightingIndex = 0;
                    var checkModelAppearance = (ModelAppearanceType.DPMKits)Enum.Parse(typeof(ModelAppearanceType.DPMKits), dataRow["DeviceModelAppearance"].ToString());
                    switch (checkModelAppearance)
                    {
                        case ModelAppearanceType.DPMKits.DPMKit_4_TE_2:
                        case ModelAppearanceType.DPMKits.DPMKit_2_TE_2:
                        case ModelAppearanceType.DPMKits.DPMKit_4_LV_3:
                        case ModelAppearanceType.DPMKits.DPMKit_3_LV_3:
                        case ModelAppearanceType.DPMKits.DPMKit_2_LV_3:
                        case ModelAppearanceType.DPMKits.DPMKit_5_TE_2:
                        case ModelAppearanceType.DPMKits.DPMKit_3_TE_2:
                        case ModelAppearanceType.DPMKits.DPMKit_6_TE_2:
                        case ModelAppearanceType.DPMKits.DPMKit_1_TE_2:
                        case ModelAppearanceType.DPMKits.DPMKit_8_LV:
                        case ModelAppearanceType.DPMKits.DPMKit_2_DV_1:
                            // TryParse lets a non-numeric SerialNum fall back to the raw value
                            // instead of throwing. A numeric one uses the same four-per-position
                            // index, so Position 1 with SerialNum 4 gives 4.
                            if (int.TryParse(dataRow["SerialNum"].ToString(), out dimLightingIndex))
                            {
                                var lcIndex = (4 * (Convert.ToInt32(dataRow["Position"]) - 1)) + dimLightingIndex;
                                retValue = VisualIdManager.GetManager().GetString(I18NStringKey.DIMMING_LIGHTING_TEXT_UP, ReportUtilities.ReportCultureInfo, lcIndex);
                            }
                            else
                            {
                                retValue = dataRow["SerialNum"];
                            }
                            break;
                        case ModelAppearanceType.DPMKits.DPMKit_1_DV_1:
                            retValue = VisualIdManager.GetManager().GetString(I18NStringKey.DEVICE_SERIAL_NUMBER_DOWN_LIGHTING, ReportUtilities.ReportCultureInfo, dataRow["SerialNum"]);
                            break;
                        case ModelAppearanceType.DPMKits.DPMKit_1_DV_2:
                            // Both cells are converted here with no fallback, so non-numeric input
                            // throws. Position 3 with SerialNum 2 gives 4 * 2 + 2 = 10, and the
                            // result is the translated text for 10 followed by ", +2/-2".
                            var lightingPositionIndex = Convert.ToInt32(dataRow["Position"]);
                            var serialNumber = Convert.ToInt32(dataRow["SerialNum"]);
                            var fixtureIndex = (4 * (lightingPositionIndex - 1)) + serialNumber;

                            retValue = string.Format("{0}, +{1}/-{1}", VisualIdManager.GetManager().GetString(I18NStringKey.DIMMING_LIGHTING_TEXT_UP, ReportUtilities.ReportCultureInfo, fixtureIndex), serialNumber);
                            break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Measures the virtual Name, so a subclass's header drives the width. Padding of 30
            // and then 45 is added, so a header measuring 60 needs 135.
            double requiredWidth = ReportUtility.GetTextWidth(Name);
            requiredWidth += 30;
            requiredWidth += 45;

            // columnWidth only ever grows: a later call that needs 120 after 135 was stored still
            // returns 135.
            if (columnWidth < requiredWidth)
            {
                columnWidth = requiredWidth;
            }

            return new GridLength(columnWidth);
        }

        /// <summary>
        /// Gets the style.
        /// </summary>
        /// <value>The style.</value>
        public override string Style
        {
            get
            {
                return "LeftCornerCellStyle";
            }
        }
    }
}
