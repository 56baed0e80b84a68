/*
 * Picks the Style resource for a control station list box from a multi-binding whose values are
 * the list box, a column count, a faceplate system and, optionally, a model info or device model.
 * Missing inputs or a zero count return null. Otherwise the faceplate system from the first device
 * in the list box's DataContext replaces the bound one. Model info comes from the first item, or
 * else from the fourth value. A switch on the faceplate system then builds a resource key from the
 * column count and the list box's engraving mode. Some branches also set ShowBelridorLogo or
 * ShowFaceplateEngraving on the list box while converting, so a conversion can change its display.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Most keys follow the pattern '{columns}-{family}-ListBoxTemplate'. For example, 3 columns
    /// with a Rectangular faceplate in AlwaysEngravable mode resolves to
    /// '3-Designer-Engravable-ListBoxTemplate'. FindResource throws when a key is absent, while the
    /// branches that use TryFindResource yield null instead.
    /// </summary>
    [ValueConversion(typeof(object[]), typeof(ItemsPanelTemplate))]
    public class PanelConverter : IMultiValueConverter
    {
        /// <summary>
        /// The result is the Style found on the list box, or null when the first two values are
        /// missing, unset or give zero columns. Every branch that returns a style resolves it
        /// through the list box, so the key must be reachable from its resource lookup chain.
        /// </summary>
        public virtual object Convert(
            object[] value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Stays null when value[0] or value[1] is missing or unset, so the binding receives
            // null.
            Style style = null;

            // Inside this block value[2] is read unconditionally, so the array must hold at least
            // three entries even when the third is null.
            if (value[0] != null &&
                value[0] != DependencyProperty.UnsetValue &&
                value[1] != null &&
                value[1] != DependencyProperty.UnsetValue)
            {
                // value[1] must be a boxed int, or the cast throws InvalidCastException.
                int totalDeviceColumns = (int)value[1];
                // Zero columns means there is nothing to lay out, so no template is chosen, even
                // when a faceplate system is bound.
                if (totalDeviceColumns == 0)
                {
                    return null;
                }

                // value[0] must be a RealisticControlStationListBox. Its items, DataContext,
                // finish and engraving mode drive every branch below.
                RealisticControlStationListBox cs = (RealisticControlStationListBox)value[0];

                if (value[2] == null ||
                    value[2] == DependencyProperty.UnsetValue)
                {
                    // Without a faceplate system the plain non-faceplate template is returned
                    // before any model info is examined.
                    return (Style)cs.FindResource("NonFaceplateListBoxTemplate");
                }

                FaceplateSystem faceplateSystem = (FaceplateSystem)value[2];

                // When the DataContext is not a ControlStationModelView, csmv is null. The
                // null-conditional comparison then yields false, and the bound faceplate system is
                // kept.
                ControlStationModelView csmv = cs.DataContext as ControlStationModelView;

                if (csmv?.DeviceModelViewCollection.Count > 0)
                {
                    // The first device's FaceplateStyle wins over the bound value, so the switch
                    // below follows that device rather than the binding.
                    faceplateSystem = csmv.DeviceModelViewCollection[0].PropertiesModelView.FaceplateStyle;
                }

                // Only the first item is consulted. A fourth value that is a device model rather
                // than a ModelInfo leaves modelInfo null here.
                ModelInfo.ModelInfo modelInfo = GetModelInfo(cs);
                // If modelinfo is null, and 4th argument is present, use it to get modelInfo
                if (modelInfo == null &&
                    value.Length > 3)
                {
                    modelInfo = value[3] as ModelInfo.ModelInfo;
                }

                switch (faceplateSystem)
                {
                    // The engraving mode is ignored here. The key depends only on the column
                    // count, e.g. 2 columns gives '2-Designer-ListBoxTemplate'.
                    case FaceplateSystem.SmallSingleFaceplate:
                        {
                            // Single Gang Vertical Keypads and oval keypads
                            style =
                                (Style)cs.FindResource(
                                    $"{totalDeviceColumns:d}-Designer-ListBoxTemplate");
                        }
                        break;
                    case FaceplateSystem.GrafikTHybrid:
                        {
                            // Grafik T 3x3
                            // Show Logo Class based faceplate only under specific scenarios - hence this property is being reset
                            cs.ShowBelridorLogo = cs.Finish != ColorFinish.TEKTONIC
                                ? true : false;

                            // True when any item, or failing that the model info, is a Grafik T
                            // hybrid keypad. Otherwise the Tektonic template for the same column
                            // count is used.
                            if (HasGrafikTHybrid(cs, modelInfo))
                            {
                                style = (Style)cs.FindResource(
                                    $"{totalDeviceColumns:d}-GrafikTHybrid-ListBoxTemplate");
                            }
                            else
                            { 
                                // Tektonic variant for GrafikTHybrid
                                style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Tektonic-ListBoxTemplate");
                            }
                        }
                        break;
                    // Checks are ordered: a hybrid device anywhere gives the hybrid template. A
                    // model whose own faceplate system is GrafikTHybrid, but without a hybrid
                    // keypad, gives the Tektonic template. Anything else goes to the Palladiom
                    // helper, which may fall back to the non-faceplate template.
                    case FaceplateSystem.TektonicStandard:
                    case FaceplateSystem.TektonicReverseBevel:
                        {
                            // Single Gang Vertical Keypads - Tektonic Duplex
                            // Have to show the faceplate in case of Vertical keypads for matching the backplate color
                            if (HasGrafikTHybrid(cs, modelInfo))
                            {
                                style = (Style)cs.FindResource(
                                    $"{totalDeviceColumns:d}-GrafikTHybrid-ListBoxTemplate");
                            }

                            else if (modelInfo?.ControlStationDeviceInfo?.FaceplateSystemInfo?.FaceplateSystem ==
                                FaceplateSystem.GrafikTHybrid)
                            {
                                style =
                                (Style)cs.FindResource(
                                    $"{totalDeviceColumns:d}-Tektonic-ListBoxTemplate");
                            }
                            else
                            {
                                style = GetFaceplateStyleForPalladiom(cs, totalDeviceColumns, modelInfo);
                            }
                        }
                        break;
                    case FaceplateSystem.ViertiSingleColumn:
                    case FaceplateSystem.ViertiTwoColumnLefted:
                        {
                            // Single-gang engraving mode always uses the fixed '1-' single-gang
                            // key, whatever the column count.
                            if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                            {
                                style =
                                    (Style)cs.FindResource(
                                        "1-ViertiSingleColumn-Single-Gang");
                            }
                            else
                            {
                                style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-ViertiSingleColumn-ListBoxTemplate");
                            }
                        }
                        break;
                    case FaceplateSystem.ViertiTwoColumn:
                        {
                            // This family always uses the single-gang template, so the column
                            // count plays no part.
                            style =
                                (Style)cs.FindResource(
                                    "1-ViertiTwoColumn-Single-Gang");
                        }
                        break;
                    case FaceplateSystem.ViertiTwoColumnRighted:
                        {
                            // Either condition picks the single-gang template. For example, 2
                            // columns in a non-single-gang mode resolve to
                            // '2-ViertiTwoColumn-ListBoxTemplate'.
                            if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate ||  
                                totalDeviceColumns == 1)
                            {
                                style =
                                    (Style)cs.FindResource(
                                        "1-ViertiTwoColumn-Single-Gang");
                            }
                            else
                            {
                                style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-ViertiTwoColumn-ListBoxTemplate");
                            }
                            
                        }
                        break;
                    case FaceplateSystem.ThirdParty:                        
                        {
                            // The helper's result depends only on the column count.
                            style = GetFaceplateStyleForThirdPartyAccessory(cs, totalDeviceColumns, modelInfo);
                        }
                        break;
                    case FaceplateSystem.Rectangular:
                    case FaceplateSystem.RectangularWithBevel:
                        {
                            // The engraving mode selects among four Designer templates, and only
                            // the always-engravable one can also switch engraving off.
                            if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.NotEngravable)
                            {
                                style =
                                   (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Designer-ListBoxTemplate");
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.EngravableOnMouseOver)
                            {
                                style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Designer-Programmable-ListBoxTemplate");
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.AlwaysEngravable)
                            {
                                style =
                                   (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Designer-Engravable-ListBoxTemplate");

                                // Any() guards the [0] index. Engraving is only switched off here
                                // and is never set back to true in this branch, so the flag stays
                                // as it was for families that support engraving.
                                if (modelInfo != null &&
                                    modelInfo.FamilyCategoryInfoList.Any() &&
                                    !modelInfo.FamilyCategoryInfoList[0].FamilyType.IsFaceplateEngravingSupported())
                                {
                                    // The list box is changed after its template has been chosen,
                                    // so the display depends on both the returned style and this
                                    // flag.
                                    cs.ShowFaceplateEngraving = false;
                                }
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                                {
                                style =
                                    (Style)cs.FindResource(
                                           @"1-Designer-Single-Gang");
                                }
                        }
                        break;
                    case FaceplateSystem.STAC_DimmerTraditional:
                    case FaceplateSystem.STAC_DimmerDecorator:
                    case FaceplateSystem.STAC_DimmerMinimal:
                    case FaceplateSystem.STAC_DimmerDeco:
                    case FaceplateSystem.GrafikT:
                    case FaceplateSystem.Row:
                    case FaceplateSystem.TaskTune:
                    case FaceplateSystem.Caseta:
                        {
                            // A device model is needed before any model info checks. Unlike the
                            // model-info fallback above, the binding value is accepted only when
                            // the array has exactly four entries and the list box has no items.
                            IDeviceModel deviceModelView = null;
                            // We need deviceModelView for ModelInfo interrogation below.
                            // Prefer the first child device model view that is already present in the listbox.
                            if (cs.Items.Count > 0)
                            {
                                deviceModelView = cs.Items[0] as IDeviceModel;
                            }
                            // If none are present, accept one passed in on the binding extended values.
                            else if (value.Length == 4)
                            {
                                deviceModelView = value[3] as IDeviceModel;
                            }
                            
                            // QSSlider devices get a slider faceplate. More than one column uses a
                            // column-prefixed key, while one column uses the unprefixed
                            // 'QSSliderFaceplate'.
                            if (deviceModelView != null &&
                                    deviceModelView.ModelInfo.FamilyCategoryInfoList.Any() && deviceModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.QSSlider)
                            {
                                if (totalDeviceColumns > 1)
                                {
                                    style = (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-QSSliderFaceplate");
                                }
                                else
                                {
                                    style = (Style)cs.FindResource("QSSliderFaceplate");
                                }
                            }
                            else if (deviceModelView != null &&
                                     deviceModelView.ModelInfo.ControlStationDeviceInfo != null &&
                                     deviceModelView.ModelInfo.ControlStationDeviceInfo.DeviceProductType == DeviceProduct.STAC &&
                                     deviceModelView.ModelInfo.FamilyCategoryInfoList.Any() && deviceModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SeeTouch)
                            {
                                // STAC SeeTouch devices always get the one-gang Euro template,
                                // whatever the column count.
                                style = (Style)cs.FindResource(
                                    "1-SeeTouchEuro-ListBoxTemplate");
                            }
                            else
                            {
                                // In the two engravable modes the list box keeps its current
                                // engraving flag. In the other modes the flag is recomputed, which
                                // can only keep it or turn it off.
                                if (cs.FaceplateEngravingMode != FaceplateEngravingModeType.EngravableOnMouseOver && 
                                    cs.FaceplateEngravingMode != FaceplateEngravingModeType.AlwaysEngravable)
                                {
                                    cs.ShowFaceplateEngraving = ShowFaceplateEngraving(faceplateSystem, deviceModelView, cs);
                                }

                                // The engraving mode picks the Architectural variant. Single-gang
                                // mode uses a fixed '1-' key, and any other mode uses the plain
                                // column-keyed template.
                                if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.EngravableOnMouseOver)
                                {
                                    style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Architectural-Programmable-ListBoxTemplate");
                                }  
                                else if(cs.FaceplateEngravingMode == FaceplateEngravingModeType.AlwaysEngravable)
                                {
                                    style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Architectural-Engravable-ListBoxTemplate");
                                }
                                else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                                {
                                    style =
                                        (Style)cs.FindResource(
                                               @"1-Architectural-Single-Gang");
                                }
                                else
                                {
                                    style =
                                    (Style)cs.FindResource(
                                        $"{totalDeviceColumns:d}-Architectural-ListBoxTemplate");
                                }
                            }
                        }
                        break;
                    case FaceplateSystem.DualColumn:
                    case FaceplateSystem.NarrowDualColumn:
                    case FaceplateSystem.Classic:
                        {
                            // Have to show the faceplate in case of Remote Plug for matching the backplate color
                            ControlStationDeviceInfo deviceInfo = null;
                            // Model info found earlier is preferred. The fourth binding value is
                            // used only when none was found.
                            if (modelInfo != null)
                            {
                                deviceInfo = modelInfo.ControlStationDeviceInfo;
                            }
                            else
                            {
                                // If none are present, accept one passed in on the binding extended values.
                                if (value.Length > 3 && value[3] is ModelInfo.ModelInfo)
                                {
                                    deviceInfo = (value[3] as ModelInfo.ModelInfo).ControlStationDeviceInfo;
                                }
                            }

                            if (deviceInfo != null)
                            {
                                // Architrave-appearance keypads get the plain Architectural
                                // template with engraving turned off.
                                if (deviceInfo.ModelInfo.ModelAppearance is ModelAppearanceType.ArchitraveKeypads)
                                {
                                    cs.ShowFaceplateEngraving = false;
                                    style =
                                    (Style)cs.FindResource(
                                    $"{totalDeviceColumns:d}-Architectural-ListBoxTemplate");
                                    // Leaves the switch at once, so the Euro choice below is
                                    // skipped for architrave-appearance keypads.
                                    break;
                                }
                            }

                            // Any count above one maps to the two-column key, e.g. 3 columns still
                            // resolve to '2-SeeTouchEuro-ListBoxTemplate'.
                            if (totalDeviceColumns == 1)
                            {
                                style = (Style)cs.FindResource(
                                    "1-SeeTouchEuro-ListBoxTemplate");
                            }
                            else
                            {
                                style = (Style)cs.FindResource(
                                    "2-SeeTouchEuro-ListBoxTemplate");
                            }
                        }
                        break;
                    case FaceplateSystem.Architrave:
                    case FaceplateSystem.LargeArchravePicolike:
                        {
                            // The column count is not part of this key. Only the engraving mode
                            // decides it, e.g. EngravableOnMouseOver gives
                            // 'ProgrammableArchitrave-ListBoxTemplate'.
                            string faceplateForEngraving;
                            if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.AlwaysEngravable)
                            {
                                faceplateForEngraving = "EngravableArchitrave";
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.EngravableOnMouseOver)
                            {
                                faceplateForEngraving = "ProgrammableArchitrave";
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                            {
                                faceplateForEngraving = "Architrave-Single-Gang-PopUp";
                            }
                            else
                                faceplateForEngraving = "Architrave";

                            style =
                                (Style)cs.FindResource(
                                    $"{faceplateForEngraving}-ListBoxTemplate");
                        }
                        break;
                    case FaceplateSystem.LargeArchrave:
                        {
                            // Same scheme as the Architrave case with the large prefixes. For
                            // example, single-gang mode gives
                            // 'LargeArchitrave-Single-Gang-ListBoxTemplate'.
                            string faceplateForEngraving;
                            if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.AlwaysEngravable)
                            {
                                faceplateForEngraving = "EngravableLargeArchitrave";
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.EngravableOnMouseOver)
                            {
                                faceplateForEngraving = "ProgrammableLargeArchitrave";
                            }
                            else if (cs.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                            {
                                faceplateForEngraving = "LargeArchitrave-Single-Gang";
                            }
                            else
                                faceplateForEngraving = "LargeArchitrave";

                            style =
                                (Style)cs.FindResource(
                                    $"{faceplateForEngraving}-ListBoxTemplate");
                        }
                        break;
                    case FaceplateSystem.SignatureE:
                    case FaceplateSystem.SignatureWithPlasticFaceplate:
                        {
                            // Both Signature systems share one fixed template, whatever the
                            // columns and engraving mode.
                            style =
                                (Style)cs.FindResource(
                                    "Signature-ListBoxTemplate");
                        }
                        break;
                    case FaceplateSystem.Architectural:
                    case FaceplateSystem.SignatureBTOWithPlasticFaceplate:
                    case FaceplateSystem.SeeTouchWallbutton:
                    case FaceplateSystem.SignatureLightergyWithPlasticFaceplate:
                        {
                            // TryFindResource yields null instead of throwing when no Pico
                            // template exists for this column count.
                            style =
                                (Style)cs.TryFindResource(
                                    $"{totalDeviceColumns:d}-Pico-ListBoxTemplate");
                        }
                        break;
                    case FaceplateSystem.OslaEuro:
                    case FaceplateSystem.FourGangPico:
                    case FaceplateSystem.Vive3GangPico:
                    case FaceplateSystem.Vive6GangPico:
                        {
                            // Without model info these systems always fall back to the
                            // non-faceplate template.
                            if (modelInfo != null)
                            {
                                ModelInfo.ControlStationDeviceInfo controlStationDeviceInfo =
                                    modelInfo.ControlStationDeviceInfo;
                                // familyType is left at the enum's zero value when the family list
                                // is empty, so only the device-info checks can then match.
                                FamilyType familyType = 0;
                                if (modelInfo.FamilyCategoryInfoList.Count > 0)
                                {
                                    familyType = modelInfo.FamilyCategoryInfoList[0].FamilyType;
                                }

                                // Checks are ordered: a standard Pico device type wins first, then
                                // the Nautilus families, then international keypads or SeeTouch
                                // families. Anything else gets the non-faceplate template.
                                if (controlStationDeviceInfo != null && controlStationDeviceInfo.ControlStationDeviceType.IsStandardPico())
                                {
                                    style =
                                       (Style)cs.TryFindResource(
                                                    $"{totalDeviceColumns:d}-Euro-ListBoxTemplate");
                                }
                                else if (familyType == FamilyType.Nautilus || familyType == FamilyType.Nautilus2)
                                {
                                    style =
                                     (Style)cs.TryFindResource(
                                              $"{totalDeviceColumns:d}-Euro-ListBoxTemplate");
                                }
                                else if ((controlStationDeviceInfo != null && controlStationDeviceInfo.DeviceClassType.IsInternationalKeypad()) ||
                                                (familyType == FamilyType.SeeTouch || familyType == FamilyType.TimeclockSeeTouch))
                                {
                                    style =
                                       (Style)cs.TryFindResource(
                                                     $"{totalDeviceColumns:d}-SeeTouchEuro-ListBoxTemplate");
                                }
                                else
                                {
                                    style =
                                          (Style)cs.FindResource(
                                                          "NonFaceplateListBoxTemplate");
                                }
                            }
                            else
                            {
                                style =
                                       (Style)cs.FindResource(
                                                     "NonFaceplateListBoxTemplate");
                            }
                        }
                        break;
                    case FaceplateSystem.EwallCapture:
                        {
                            // Have to show the faceplate in case of Remote Plug for matching the backplate color
                            if (cs.Items.Count > 0)
                            {
                                ControlStationDeviceInfo deviceInfo = null;
                                if (cs.Items[0] is ControlStationDeviceModelView)
                                {
                                    deviceInfo = (cs.Items[0] as ControlStationDeviceModelView).ControlStationDeviceInfo;
                                }
                                else if (cs.Items[0] is DeviceDefaultModelView)
                                {
                                    deviceInfo = (cs.Items[0] as DeviceDefaultModelView).ModelInfo.ControlStationDeviceInfo;
                                }

                                // Only a standard Pico device gets a Euro faceplate here. Empty
                                // lists and all other devices fall back to the non-faceplate
                                // template.
                                if (deviceInfo != null && deviceInfo.ControlStationDeviceType.IsStandardPico())
                                {
                                    style =
                                        (Style)cs.TryFindResource(
                                                      $"{totalDeviceColumns:d}-Euro-ListBoxTemplate");
                                }
                                else
                                {
                                    style =
                                          (Style)cs.FindResource(
                                                          "NonFaceplateListBoxTemplate");
                                }
                            }
                            else
                            {
                                style =
                                    (Style)cs.FindResource(
                                                    "NonFaceplateListBoxTemplate");
                            }
                        }
                        break;
                    default:
                        {
                            // Faceplate systems without a case above render without a faceplate.
                            style =
                            (Style)cs.FindResource(
                                            "NonFaceplateListBoxTemplate");
                        }
                        break;
                }
            }

            return style;
        }

        private static ModelInfo.ModelInfo GetModelInfo(RealisticControlStationListBox controlStationListBox)
        {
            // Returns null when the list box is empty or its first item is not an IDeviceModel.
            ModelInfo.ModelInfo modelInfo = null;
            if (controlStationListBox.Items.Count > 0)
            {
                if (controlStationListBox.Items[0] is IDeviceModel deviceModelView)
                {
                    modelInfo = deviceModelView.ModelInfo;
                }
            }
            return modelInfo;
        }

        private static bool HasGrafikTHybrid(RealisticControlStationListBox controlStationListBox, ModelInfo.ModelInfo modelInfo)
        {
            // Every item is scanned, and the first hybrid keypad found ends the loop. The passed
            // model info is consulted only when no item matches.
            bool hasGrafikTHybrid = false;
            // Determine if first child device is GrafikTHybrid
            for (int iDevice = 0; iDevice < controlStationListBox.Items.Count; iDevice++)
            {
                if (controlStationListBox.Items[iDevice] is IDeviceModel deviceModelView &&
                    deviceModelView.ModelInfo.IsGrafikTHybridKeypad())
                {
                    hasGrafikTHybrid = true;
                    break;
                }
            }

            // If no device in list yet, check passed-in model info
            if (!hasGrafikTHybrid && 
                modelInfo != null &&
                modelInfo.IsGrafikTHybridKeypad())
            {
                hasGrafikTHybrid = true;
            }

            return hasGrafikTHybrid;
        }

        /// <summary>
        /// Returns faceplate data template for legacy Palladiom products
        /// </summary>
        private Style GetFaceplateStyleForPalladiom(
            RealisticControlStationListBox controlStationListBox, int gangCount, ModelInfo.ModelInfo modelInfo)
        {
            // The non-faceplate template is the fallback. It is returned unchanged unless the
            // model is a Palladiom keypad or an architectural receptacle.
            Style style =
              (Style)controlStationListBox.FindResource(
                              "NonFaceplateListBoxTemplate");

            if (modelInfo == null || (!modelInfo.IsPalladiomKeypad() && !modelInfo.IsArchitecturalReceptacle()))
            {
                return style;
            }

            // Kits and accessories use the Palladiom template keyed by gang count, or the
            // Architectural single-gang template in single-gang mode.
            if( modelInfo.ModelAppearance is ModelAppearanceType.PalladiomKits || modelInfo.ModelAppearance is ModelAppearanceType.PalladiomAccessories )
            {
                if (controlStationListBox.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                {
                    style =
                (Style)controlStationListBox.FindResource(
                    "1-Architectural-Single-Gang");
                }
                else
                {
                    style =
                        (Style)controlStationListBox.FindResource(
                            $"{gangCount}-Palladiom-ListBoxTemplate");
                }
            }
            else
            {
                // OfType keeps only ControlStationDeviceModelView items, so other items cannot
                // trigger the dual-column choice below.
                var childrenCsdmv = controlStationListBox.Items?.OfType<ControlStationDeviceModelView>();

                if (gangCount > 1 &&
                    childrenCsdmv != null)
                {
                    // With more than one gang, any two-gang child forces the dual-column template.
                    // For example, gangCount 3 with one two-gang device gives
                    // 'PalladiomIntlDualColumn-ListBoxTemplate', and the model's own gang count is
                    // not checked.
                    if (childrenCsdmv.Any(d => d.NumberOfGangs == 2))
                    {
                        style =
                            (Style)controlStationListBox.FindResource(
                                "PalladiomIntlDualColumn-ListBoxTemplate");
                        return style;
                    }
                }

                // single column
                if (modelInfo.ControlStationDeviceInfo.NumberOfGangs == 1)
                {
                    // A one-gang model uses the single-column template keyed by gangCount, or the
                    // fixed single-gang variant in single-gang mode. Models with other gang counts
                    // use the dual-column single-gang template.
                    if (controlStationListBox.FaceplateEngravingMode == FaceplateEngravingModeType.SingleGangFaceplate)
                    {
                        style =
                    (Style)controlStationListBox.FindResource(
                @"1-PalladiomIntlSingleColumn-Single-Gang");
                    }
                    else
                    {
                        style =
                            (Style)controlStationListBox.FindResource(
                                $"{gangCount}-PalladiomIntlSingleColumn-ListBoxTemplate");
                    }
                }
                else
                {
                    // dual column single gang
                    style =
                   (Style)controlStationListBox.FindResource(
       @"1-PalladiomIntlDualColumn-Single-Gang");
                }
            }

            return style;
        }

        private Style GetFaceplateStyleForThirdPartyAccessory(
            RealisticControlStationListBox controlStationListBox, int gangCount, ModelInfo.ModelInfo modelInfo)
        {
            Style style =
              (Style)controlStationListBox.FindResource("NonFaceplateListBoxTemplate");

            // The first lookup is overwritten here, so the result depends only on gangCount, e.g.
            // 2 gives '2-ThirdPartySingleColumn-ListBoxTemplate'.
            style =
                   (Style)controlStationListBox.FindResource(
                       $"{gangCount}-ThirdPartySingleColumn-ListBoxTemplate");

            return style;
        }

        private bool ShowFaceplateEngraving(
            FaceplateSystem faceplateSystem,
            IDeviceModel deviceModel,
            RealisticControlStationListBox controlStationListBox)
        {
            // Starts from the list box's current flag and can only turn it off. Row and Caseta
            // faceplates, and devices with the seeTouch wall button kit appearance, force false.
            bool showFaceplateEngraving = controlStationListBox.ShowFaceplateEngraving;

            if (faceplateSystem == FaceplateSystem.Row ||
                faceplateSystem == FaceplateSystem.Caseta)
            {
                showFaceplateEngraving = false;
            }

            if (showFaceplateEngraving && deviceModel != null)
            {
                if (deviceModel.ModelAppearance is ModelAppearanceType.seeTouchWallButtonKits)
                {
                    showFaceplateEngraving = false;
                }
            }

            return showFaceplateEngraving;
        }

        /// <summary>
        /// Convert back method doing nothing
        /// </summary>
        public object[] ConvertBack(
            object value,
            Type[] targetType,
            object parameter,
            CultureInfo culture)
        {
            // Binding.DoNothing tells the binding engine to leave the sources unchanged.
            return new object[] { Binding.DoNothing };
        }
    }
}
