/*
 * Produces the label text and drawing position for one switch leg of a zone on a wiring diagram
 * page. FillTextReplacementContext reads the switch leg and its parent zone, builds the zone, load
 * and fixture strings through the two static helpers, and registers them and a combined
 * description as template replacements. When a leg mixes emergency and ordinary fixtures, the same
 * code runs for either half, and the isEmergency flag picks the counts and wattage.
 * FillInsertionPointOfOneLineItem shifts the cell corner by page size and parent type, then adds
 * any container height offset of the parent device.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal class SwitchLegDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Fixture type strings compared against the switch leg's FixtureType; OverrideFixture is
        /// shown as UnspecifiedFixtureType.
        /// </summary>
        private const string OverrideFixture = "Override Fixture";
        private const string UnspecifiedFixtureType = "Unspecified Fixture Type";
        private const string MixedFixtureType = "Mixed";

        public SwitchLegDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        /// <summary>
        /// The parameterless entry always builds the non-emergency variant.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            FillTextReplacementContext(false);
        }

        /// <summary>
        /// The flag has effect only when IsMixedEmergencyLoadWithELCD is true; otherwise both this
        /// method and the helpers ignore it.
        /// </summary>
        internal void FillTextReplacementContext(bool isEmergency)
        {
            IOneLineSwitchLeg _thisOneLineObject = this.GetObjectOfType<IOneLineSwitchLeg>();
            // The cast assumes the switch leg's parent is a zone; any other parent type throws
            // InvalidCastException here.
            IOneLineZone _parentOneLineZone = (IOneLineZone)_thisOneLineObject.Parent;

            string Zone = _parentOneLineZone.ZoneName;
            // Mixed emergency legs always get the display name and a fixture count appended: zone
            // Z1, display name SL2 and 3 emergency fixtures give "Z1 (SL2)" followed by the
            // localized plural count text in a second pair of brackets.
            if (_thisOneLineObject.IsMixedEmergencyLoadWithELCD)
            {
                if (isEmergency)
                {
                    uint _numEmergencyFixtures = _thisOneLineObject.NumberOfEmergencyFixtures;
                    I18NStringKey quantity = I18NStringKey.IDS_NUMBER_OF_FIXTURES;
                    // The singular key is kept for 0 and 1 fixtures; only counts above 1 use the
                    // plural key.
                    if (_numEmergencyFixtures > 1)
                    {
                        quantity = I18NStringKey.IDS_NUMBER_OF_FIXTURES_PLURAL;
                    }
                    Zone = Zone + " (" + _thisOneLineObject.DisplayName + ") (" + VisualIdManager.GetManager().GetString(quantity, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, _numEmergencyFixtures) + ")";
                }
                else
                {
                    // Despite its name this holds the ordinary fixture count, so 10 merged minus 3
                    // emergency gives 7; the value is unsigned, so it relies on the emergency
                    // count never exceeding the merged quantity.
                    uint _numEmergencyFixtures = _thisOneLineObject.MergedFixtureQuantity - _thisOneLineObject.NumberOfEmergencyFixtures;
                    I18NStringKey quantity = I18NStringKey.IDS_NUMBER_OF_FIXTURES;
                    if (_numEmergencyFixtures > 1)
                    {
                        quantity = I18NStringKey.IDS_NUMBER_OF_FIXTURES_PLURAL;
                    }
                    Zone = Zone + " (" + _thisOneLineObject.DisplayName + ") (" + VisualIdManager.GetManager().GetString(quantity, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, _numEmergencyFixtures) + ")";
                }
            }
            else
            {
                // EcoSystem loads with an ELCD show the merged switch-leg count and the zones word
                // instead of the display name.
                if (_thisOneLineObject.LoadType.IsEcoSystem() && _thisOneLineObject.OneLineELCD != null)
                {
                    Zone = Zone + " (" + _thisOneLineObject.MergedSwitchLegQuantity + " " + VisualIdManager.GetManager().GetString(I18NStringKey.IDS_WORD_ZONES, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo) + ")";
                }
                else if (_parentOneLineZone.ChildSwitchLegs.Count > _thisOneLineObject.MergedSwitchLegQuantity)
                {
                    if (_thisOneLineObject.MergedSwitchLegQuantity == 1)
                    {
                        Zone = Zone + " (" + _thisOneLineObject.DisplayName + ")";
                    }
                    else
                    {
                        Zone = Zone + " (" + _thisOneLineObject.MergedSwitchLegQuantity + " "
                            + VisualIdManager.GetManager().GetString(I18NStringKey.IDS_WORD_ZONES, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo) + ")";
                    }
                }
            }
            AddTextReplacement("{X}", OneLineUtils.GetZoneSequenceNumberString(_parentOneLineZone.ZoneSequenceNumber));
            AddTextReplacement("{Area}", _parentOneLineZone.AreaName);
            AddTextReplacement("{Zone}", Zone, true);

            string LoadText = GetLoadTypeText(_thisOneLineObject, isEmergency);
            AddTextReplacement("{Load}", LoadText, true);

            string qtyFixtureNameType = GetQTYFixtureNameType(_thisOneLineObject, isEmergency);
            AddTextReplacement("{Fixture}", qtyFixtureNameType, true);


            // The description repeats the same four values in Area, Zone, Load, Fixture order, so
            // {Text} agrees with the separate placeholders.
            System.Collections.Generic.List<OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new System.Collections.Generic.List<OneLineItemDescriptionParameter>()
            {
                new OneLineItemDescriptionParameter(_parentOneLineZone.AreaName), //Area
                new OneLineItemDescriptionParameter(Zone), //Zone
                new OneLineItemDescriptionParameter(LoadText), //Load
                new OneLineItemDescriptionParameter(qtyFixtureNameType) //Fixture
            };

            AddTextReplacement("{Text}", GenerateOneLineDescription(oneLineItemDescriptionParameters), true);
        }

        /// <summary>
        /// D pages move the corner down by LoadInsertionPointY and all other sizes move it up; the
        /// ESN 0-10 dimming shift applies only off D pages. Point is a value type, so these changes
        /// stay local until stored in InsertionPoint.
        /// </summary>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            if (PageSizeType == PageSizeType.D)
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY;
            }
            else
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
                if (Parent.OneLineItemType == OneLineItemType.ESNZero_To_Ten_Dimming)
                {
                    bottmLeftCornerOfCell.X += OneLineDrawingConstants.ESNZeroToTenSwitchedZoneOffSet;
                }
            }
            InsertionPoint = SetInsertionPointWithOffset(bottmLeftCornerOfCell);
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Adds the container height offset to Y only when the switch leg's parent is a
        /// OneLineDevice inside a container with a non-zero offset; in every other case the point
        /// comes back unchanged.
        /// </summary>
        private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
        {
            IOneLineSwitchLeg switchLeg = GetObjectToDecorateOfType<IOneLineSwitchLeg>();
            if (switchLeg is not null && switchLeg.Parent is OneLineDevice oneLineDevice)
            {
                if (oneLineDevice.OneLineItemContainerData is not null && oneLineDevice.OneLineItemContainerData.IsPartOfContainer && oneLineDevice.OneLineItemContainerData.HeightOffsetForContainer != 0d)
                {
                    bottmLeftCornerOfCell.Y += oneLineDevice.OneLineItemContainerData.HeightOffsetForContainer;
                }
            }
            return bottmLeftCornerOfCell;
        }

        /// <summary>
        /// Builds the load label from wattage and load name through
        /// IDS_FORMAT_LOAD_TEXT_FOR_REPORTS, where later steps override earlier ones. Mixed
        /// emergency legs split wattage like the fixture counts: 500 total with 120 emergency gives
        /// 120 for the emergency half and 380 for the other.
        /// </summary>
        internal static string GetLoadTypeText(IOneLineSwitchLeg oneLineSwitchleg, bool isEmergency = false)
        {
            string LoadText = string.Empty;
            string wattage = string.Empty;

            if (oneLineSwitchleg.IsMixedEmergencyLoadWithELCD)
            {
                if (isEmergency)
                {
                    wattage = GetWattageString(oneLineSwitchleg.TotalWattageForEmergencyFixtures);
                }
                else
                {
                    wattage = GetWattageString(oneLineSwitchleg.TotalWattage - oneLineSwitchleg.TotalWattageForEmergencyFixtures);
                }
            }
            else
            {
                wattage = GetWattageString(oneLineSwitchleg.TotalWattage);
            }
            // Mixed loads use the localized words for mixed and load, joined by a space; all
            // others use the load type abbreviation.
            string loadName = oneLineSwitchleg.IsMixed ? string.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.IDS_WORD_MIXED, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo),
               VisualIdManager.GetManager().GetString(I18NStringKey.IDS_WORD_LOAD, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo)) : oneLineSwitchleg.LoadType.Abreviation();

            LoadText = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_FORMAT_LOAD_TEXT_FOR_REPORTS, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, wattage, loadName);

            // A wiring control type replaces the load name with its localized enum text and keeps
            // the wattage.
            if (oneLineSwitchleg.WiringControlType != WiringControlType.None)
            {
                LoadText = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_FORMAT_LOAD_TEXT_FOR_REPORTS, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, wattage, BelridorEnum.GetValueString(oneLineSwitchleg.WiringControlType, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
            }
            if (oneLineSwitchleg.IsWhiteTunableIntensityFixture)
            {
                LoadText += " " + VisualIdManager.GetManager().GetString(I18NStringKey.IDS_FORMAT_LOAD_TEXT_FOR_WHITE_TUNING_REPORTS, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(I18NStringKey.IDS_WORD_HYPEN, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
            }

            // CCO load types discard everything built above, including wattage and white-tuning
            // text, and show only the load name.
            if (oneLineSwitchleg.LoadType is LoadType.CCO_Mserver_Relay || oneLineSwitchleg.LoadType.IsCCOLoadType())
            {
                LoadText = loadName;
            }
            return LoadText;
        }

        /// <summary>
        /// Builds the fixture label from the fixture count and FixtureType, using the same
        /// emergency split as the load text. The wattage is used only for the mixed-wattage test at
        /// the end.
        /// </summary>
        internal static string GetQTYFixtureNameType(IOneLineSwitchLeg oneLineSwitchLeg, bool isEmergency = false)
        {
            string LoadText = string.Empty;
            I18NStringKey qty = I18NStringKey.IDS_NUMBER_OF_FIXTURES;
            uint _numFixtures = 0;

            string wattage = string.Empty;

            if (oneLineSwitchLeg.IsMixedEmergencyLoadWithELCD)
            {
                if (isEmergency)
                {
                    _numFixtures = oneLineSwitchLeg.NumberOfEmergencyFixtures;
                    wattage = GetWattageString(oneLineSwitchLeg.TotalWattageForEmergencyFixtures);
                }
                else
                {
                    _numFixtures = oneLineSwitchLeg.MergedFixtureQuantity - oneLineSwitchLeg.NumberOfEmergencyFixtures;
                    wattage = GetWattageString(oneLineSwitchLeg.TotalWattage - oneLineSwitchLeg.TotalWattageForEmergencyFixtures);
                }
            }
            else
            {
                _numFixtures = oneLineSwitchLeg.MergedFixtureQuantity;
                wattage = GetWattageString(oneLineSwitchLeg.TotalWattage);
            }

            string FixtureTypeText = oneLineSwitchLeg.FixtureType;

            if (_numFixtures > 1)
            {
                qty = I18NStringKey.IDS_NUMBER_OF_FIXTURES_PLURAL;
            }

            // A fixture type of "-" shows only the localized count.
            if (FixtureTypeText == "-")
            {
                LoadText = VisualIdManager.GetManager().GetString(qty, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, _numFixtures);
            }
            else if (FixtureTypeText == MixedFixtureType)
            {
                LoadText = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_NUMBER_OF_FIXTURES_MIXED, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, _numFixtures);
            }
            else
            {
                // The relabelled text is also what the mixed-wattage rebuild below uses.
                if (FixtureTypeText.Equals(OverrideFixture))
                {
                    FixtureTypeText = UnspecifiedFixtureType;
                }
                // White-tuning map info is joined directly after the type, with the count in
                // brackets: type A, info X and 4 fixtures give "AX (4)".
                if (!string.IsNullOrWhiteSpace(oneLineSwitchLeg.AdditionalFixtureMapInfoForWhiteTuning))
                {
                    LoadText = FixtureTypeText + oneLineSwitchLeg.AdditionalFixtureMapInfoForWhiteTuning + " (" + _numFixtures.ToString() + ")";
                }
                else
                {
                    LoadText = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_FORMAT_FIXTURE_TYPE_TEXT_FOR_REPORTS, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, FixtureTypeText, _numFixtures);
                }
            }

            // When the wattage string equals the localized mixed-wattage word, the fixture text is
            // blanked. If white-tuning info exists, it is rebuilt instead in the same type, info
            // and count form.
            if (wattage == VisualIdManager.GetManager().GetString(I18NStringKey.IDS_WORD_MIXED_WATTAGE, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo))
            {
                LoadText = string.Empty;
                if (!string.IsNullOrWhiteSpace(oneLineSwitchLeg.AdditionalFixtureMapInfoForWhiteTuning))
                {
                    LoadText = FixtureTypeText + oneLineSwitchLeg.AdditionalFixtureMapInfoForWhiteTuning + " (" + _numFixtures.ToString() + ")";
                }
            }
            return LoadText;
        }
    }
}
