/*
 * Sets up the view-only remote faceplate picture for the model held in PicoType: which engraving
 * spots show, where some of them sit, where the status light sits, and whether custom engraving is
 * allowed. A single static method first restores three defaults: custom engraving off, the
 * status-light margin, and the top-button top-right spot's margin. It then switches on the model
 * and makes a model-specific set of named engraving elements visible, moving some of them. Many
 * enum values fall through to one shared case body, and unlisted models reach the default with
 * only the defaults applied. One group also finds the enclosing RealisticControlStationListBox in
 * the visual tree and may ask EngravingHelper to select a faceplate engraving slot.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for ViewOnlyRealisticPicoDevice.xaml
    /// </summary>
    public partial class ViewOnlyRealisticPicoDevice : RealisticControlBase
    {
        #region Private Method
        /// <summary>
        /// Set Engraving Locations on the faceplate as per PicoType
        /// </summary>
        private static void SetupEngravingLocations(ViewOnlyRealisticPicoDevice csd)
        {
            // Reset to false on every call, so only the HQPMP_HM4M group below ends with custom
            // engraving allowed; every other model, including any that reaches the default,
            // reports it as unsupported.
            csd.IsCustomEngravingSupported = false;
            // Default status-light position: left 8.065, top 21.858, no right or bottom margin.
            // Two groups below shift it to left 2.065, and this reset stops that shift from
            // carrying over if the method runs again for a model outside those groups.
            csd.Led_On.Margin = new Thickness(8.065, 21.858, 0, 0);
            // Default left 47 and top 20 for the top button's top-right spot. Only AUDIOPICO2BRL
            // moves it (to left 67), so resetting it here undoes that 20-unit shift for every
            // other model on a later call.
            csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Margin = new Thickness(47, 20, 0, 0);

            // Each case only sets Visibility to Visible and sometimes a Margin; no case sets a
            // spot to Collapsed or Hidden, so this method never hides a spot. Adjacent case labels
            // with no body fall through to one shared body.
            switch (csd.PicoType)
            {

                #region Aesthetic Picos
                // These models use the numbered locations 1, 2, 3 and 5, the same set shown by
                // PHW3BDWH and the L12WD group further down.
                case ModelAppearanceType.PicoKits.E23PHWSQ3:
                case ModelAppearanceType.PicoKits.E23PHWSQ3H:
                case ModelAppearanceType.PicoKits.E23PHWSQ3V:
                case ModelAppearanceType.PicoKits.E23PHWSQ3W:
                case ModelAppearanceType.PicoKits.E23PHWSQ4:
                case ModelAppearanceType.PicoKits.E23PHWSQ4H:
                case ModelAppearanceType.PicoKits.E23PHWSQ4V:
                case ModelAppearanceType.PicoKits.E23PHWSQ4W:
                case ModelAppearanceType.PicoKits.E23PHWSQ6:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation2.Visibility = Visibility.Visible;
                    csd.EngravingLocation3.Visibility = Visibility.Visible;
                    csd.EngravingLocation5.Visibility = Visibility.Visible;
                    break;

                // Two-spot layout: locations 8 and 10 share left 49.45 and are placed at top 50
                // and top 170, 120 units apart.
                case ModelAppearanceType.PicoKits.HPASPICO2S:
                case ModelAppearanceType.PicoKits.HPASPICO2SS:
                case ModelAppearanceType.PicoKits.HQP2S2RL3RLBXLAP:
                case ModelAppearanceType.PicoKits.HQP2S2RL3RLXLAP:
                case ModelAppearanceType.PicoKits.HQP2S2RLXLAP:
                    csd.EngravingLocation8.Visibility = Visibility.Visible;
                    csd.EngravingLocation10.Visibility = Visibility.Visible;
                    // The margins of 8 and 10 are set in every case that uses a custom position
                    // for them, because the defaults before the switch do not touch these two and
                    // other groups place them at different heights.
                    csd.EngravingLocation8.Margin = new Thickness(49.45, 50, 0, 0);
                    csd.EngravingLocation10.Margin = new Thickness(49.45, 170, 0, 0);
                    break;

                // Four-spot layout using locations 3, 8, 10 and 11.
                case ModelAppearanceType.PicoKits.HQP4S3M3RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S3RL3RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S4RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S4RL4RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S4RLM4RLXLAP:
                    csd.EngravingLocation3.Visibility = Visibility.Visible;
                    csd.EngravingLocation8.Visibility = Visibility.Visible;
                    csd.EngravingLocation10.Visibility = Visibility.Visible;
                    csd.EngravingLocation11.Visibility = Visibility.Visible;
                    // Here 8 and 10 sit farther apart than in the two-spot group: top 25.8 and
                    // 188.25 instead of 50 and 170, a gap of 162.45 instead of 120.
                    csd.EngravingLocation8.Margin = new Thickness(49.45, 25.8, 0, 0);
                    csd.EngravingLocation10.Margin = new Thickness(49.45, 188.25, 0, 0);
                    break;

                // Three stacked spots, 8, 9 and 10, all at left 49.45.
                case ModelAppearanceType.PicoKits.HQP4S6S3RL3RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6S4RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6S4RLM4RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6S4RL4RLXLAP:
                    csd.EngravingLocation8.Visibility = Visibility.Visible;
                    csd.EngravingLocation9.Visibility = Visibility.Visible;
                    csd.EngravingLocation10.Visibility = Visibility.Visible;
                    csd.EngravingLocation8.Margin = new Thickness(49.45, 25.8, 0, 0);
                    // Spot 9 goes between the other two at top 110.25, which is 84.45 below spot 8
                    // (25.8) and 78 above spot 10 (188.25).
                    csd.EngravingLocation9.Margin = new Thickness(49.45, 110.25, 0, 0);
                    csd.EngravingLocation10.Margin = new Thickness(49.45, 188.25, 0, 0);
                    break;

                // Shows the same four locations (3, 8, 10, 11) as the HQP4S...XLAP group above,
                // with the same positions for 8 and 10.
                case ModelAppearanceType.PicoKits.HQP4M3RL3RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4M4RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4M4RLM4RLXLAP:
                case ModelAppearanceType.PicoKits.HQP4M4RL4RLXLAP:
                    csd.EngravingLocation3.Visibility = Visibility.Visible;
                    csd.EngravingLocation8.Visibility = Visibility.Visible;
                    csd.EngravingLocation10.Visibility = Visibility.Visible;
                    csd.EngravingLocation11.Visibility = Visibility.Visible;
                    csd.EngravingLocation8.Margin = new Thickness(49.45, 25.8, 0, 0);
                    csd.EngravingLocation9.Margin = new Thickness(49.45, 110.25, 0, 0);
                    csd.EngravingLocation10.Margin = new Thickness(49.45, 188.25, 0, 0);
                    break;

                // Only location 1 is shown for this model, the same single-spot layout as L12WRLJ
                // below.
                case ModelAppearanceType.PicoKits.HQP4S6CR2RLAP:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    break;

                // Locations 1, 6 and 7, the same set as the PHW3RLJ group and HQP3CWRLJ below.
                case ModelAppearanceType.PicoKits.HQP4S6CR3RLJ:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation6.Visibility = Visibility.Visible;
                    csd.EngravingLocation7.Visibility = Visibility.Visible;

                    break;
                // Locations 1, 2, 5 and 12; location 12 appears in no other case.
                case ModelAppearanceType.PicoKits.HQP4S6CR4RLJ:
                case ModelAppearanceType.PicoKits.HQP4S6CR4RLJAP:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation2.Visibility = Visibility.Visible;
                    csd.EngravingLocation5.Visibility = Visibility.Visible;
                    csd.EngravingLocation12.Visibility = Visibility.Visible;
                    break;

                // Same four locations as the first group of this switch.
                case ModelAppearanceType.PicoKits.PHW3BDWH:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation2.Visibility = Visibility.Visible;
                    csd.EngravingLocation3.Visibility = Visibility.Visible;
                    csd.EngravingLocation5.Visibility = Visibility.Visible;
                    break;

                // Same three locations as HQP4S6CR3RLJ above and HQP3CWRLJ below.
                case ModelAppearanceType.PicoKits.PHW3RLJ:
                case ModelAppearanceType.PicoKits.HQP3CWLAP:
                case ModelAppearanceType.PicoKits.PHW3RLJAP:
                case ModelAppearanceType.PicoKits.HQP3CWLBXLAP:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation6.Visibility = Visibility.Visible;
                    csd.EngravingLocation7.Visibility = Visibility.Visible;
                    break;

                // Same four locations as PHW3BDWH and the first group.
                case ModelAppearanceType.PicoKits.L12WD:
                case ModelAppearanceType.PicoKits.Pico3BD:
                case ModelAppearanceType.PicoKits.L12WH:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation2.Visibility = Visibility.Visible;
                    csd.EngravingLocation3.Visibility = Visibility.Visible;
                    csd.EngravingLocation5.Visibility = Visibility.Visible;
                    break;

                // Single spot, matching HQP4S6CR2RLAP.
                case ModelAppearanceType.PicoKits.L12WRLJ:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    break;

                // Same body as the PHW3RLJ group, kept as its own case.
                case ModelAppearanceType.PicoKits.HQP3CWRLJ:
                    csd.EngravingLocation1.Visibility = Visibility.Visible;
                    csd.EngravingLocation6.Visibility = Visibility.Visible;
                    csd.EngravingLocation7.Visibility = Visibility.Visible;
                    break;

                // From here the cases use elements named by button and position instead of
                // numbered EngravingLocation elements, and the _VA2B2BRL3B3BRL elements are shared
                // by many groups. This group shows three: top-button top-left, bottom-button
                // top-left and bottom-button bottom-left.
                case ModelAppearanceType.PicoKits.HQRYKITS3W1DO:
                case ModelAppearanceType.PicoKits.HQRYKITS3W3DO:
                case ModelAppearanceType.PicoKits.HQRYKITS3W3BRL3RL:
                case ModelAppearanceType.PicoKits.HQRYKITS3W3BRLXLAP:
                case ModelAppearanceType.PicoKits.REPEATERVCLEAR:
                case ModelAppearanceType.PicoKits.HQP4S2W6BRLXLAP:
                case ModelAppearanceType.PicoKits.HQRYKITS3W3BRLVXLREV:
                case ModelAppearanceType.PicoKits.HQP6M2W6CR1DO4SXLAP:
                case ModelAppearanceType.PicoKits.HQP6M2W6CR3RLJ:
                case ModelAppearanceType.PicoKits.HQP4S6CR4RLJ6FSEXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR4RLJ6FSKXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR4RLJ6FS3KXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR4RLJ6FS1EXLAP:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Centered spots instead of left-aligned ones: the top-button center spot plus the
                // _VA2BH and _VA2BL bottom-button spots.
                case ModelAppearanceType.PicoKits.HQP4S2M6CR3RLJ:
                    csd.TopButtonCenterEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonCenterEngravingLocation_VA2BH.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomCenterEngravingLocation_VA2BL.Visibility = Visibility.Visible;
                    break;

                // Also centered, but with the _2BH and _2BL bottom-button elements in place of the
                // _VA2BH and _VA2BL pair used by HQP4S2M6CR3RLJ.
                case ModelAppearanceType.PicoKits.HQP7CWRLBXL_S:
                case ModelAppearanceType.PicoKits.HQP7CWRLBXL_SL:
                case ModelAppearanceType.PicoKits.HQP7CWRLBXL_SR:
                    csd.TopButtonCenterEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonCenterEngravingLocation_2BH.Visibility = Visibility.Visible;
                    csd.BottomButtonCenterEngravingLocation_2BL.Visibility = Visibility.Visible;
                    break;

                // The three left-aligned spots of the HQRYKITS group plus the top-button center
                // spot, four in all.
                case ModelAppearanceType.PicoKits.HQP7CW6CR4RLJAP:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonCenterEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Four left-aligned spots: top and bottom of the top button, and top and bottom of
                // the bottom button.
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJ:
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJSAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJFAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6FSEXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6FSKXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6FS3KXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6FS1EXLAP:
                case ModelAppearanceType.PicoKits.HQP6M2W6CR6E:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonBottomLeftEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Like the group above, but the top button's top-right spot replaces its
                // bottom-left one; that spot keeps the left 47 set before the switch.
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJ3FWOXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJ3FWOMEXL:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2B.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Adds centered spots on the raise and lower buttons between the top-button and
                // bottom-button spots.
                case ModelAppearanceType.PicoKits.HQP7S6CR1DO6RLJ6SAP:
                case ModelAppearanceType.PicoKits.HQP7S6CR1DO6RLJ6SMP:
                case ModelAppearanceType.PicoKits.HQP7S6CR1DO6RLJ6SWH:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // The raise spot sits on the left and the lower spot on the right instead of both
                // centered, and a bottom-button top-left spot is added, five in all.
                case ModelAppearanceType.PicoKits.HQP7S6CR2AM2DO6RLJ6SAXL:
                case ModelAppearanceType.PicoKits.HQP7S6CR1DO6RLJ6SAXL:
                case ModelAppearanceType.PicoKits.HQP7S6CR3DO6RLJ6SAXL:
                case ModelAppearanceType.PicoKits.HQP7S6CR2AM2DO6RLJ6SMEXL:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Six spots: two on the top button, centered raise and lower, and two on the
                // bottom button; the HQP8CWCR group further down shows the same six.
                case ModelAppearanceType.PicoKits.HQP7S6CR1DO6RLJ6SWRM:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // These models use their own _4B family of elements and also move the status
                // light.
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_4B3BTS:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_M_4B3BTS:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_P_4B3BTSAP:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_4B3BTS:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_4B3BTSAP:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_4B3BTSXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_M_4B3BTSAP:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_M_4B3BTS:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_M_4B3BTSAP:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_P_4B3BTSAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_4B3BTSAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_4B3BTSXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_M_4B3BTSXLAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR_LINEAR_RAISER_P_4B3BTS:
                case ModelAppearanceType.PicoKits.HQP4S6MR_LINEAR_RAISER_P_4B3BTS:
                // Walks up the visual tree from this control to the nearest
                // RealisticControlStationListBox; the null check below covers the case where none
                // is found.
                RealisticControlStationListBox controlStationListBox1 = UIHelper.FindVisualParent<RealisticControlStationListBox>(csd);
                // A faceplate engraving slot is selected only when a list box was found and its
                // FaceplateEngravingMode is AlwaysEngravable. That call runs before the _4B spots
                // below are made visible.
                if(controlStationListBox1 != null && controlStationListBox1.FaceplateEngravingMode == FaceplateEngravingModeType.AlwaysEngravable)
                    EngravingHelper.SelectFaceplateEngravingSlot(controlStationListBox1);
                // Five _4B spots: top-button top-left, centered raise and lower, and bottom-button
                // top-left and bottom-left.
                csd.TopButtonTopLeftEngravingLocation_4B.Visibility = Visibility.Visible;
                csd.RaiseButtonCenterEngravingLocation_4B.Visibility = Visibility.Visible;
                csd.LowerButtonCenterEngravingLocation_4B.Visibility = Visibility.Visible;
                csd.BottomButtonTopLeftEngravingLocation_4B.Visibility = Visibility.Visible;
                csd.BottomButtonBottomLeftEngravingLocation_4Button.Visibility = Visibility.Visible;
                // Moves the status light 6 units left, from left 8.065 to 2.065, at the same top
                // 21.858; the reset before the switch restores 8.065 for other models.
                csd.Led_On.Margin = new Thickness(2.065, 21.858, 0, 0);
                break;

                // No spot is made visible for this group; it is the only case that sets
                // IsCustomEngravingSupported to true.
                case ModelAppearanceType.PicoKits.HQPMP_HM4M_POS:
                case ModelAppearanceType.PicoKits.HQPMP_HM4M_PM:
                case ModelAppearanceType.PicoKits.HQPMP_HM4M_NEG:
                case ModelAppearanceType.PicoKits.HQPMP_HM4M_POSAP:
                case ModelAppearanceType.PicoKits.HQPMP_HM4M_NEG_WH:
                    csd.IsCustomEngravingSupported = true;
                    // Same status-light shift to left 2.065 as the _4B group.
                    csd.Led_On.Margin = new Thickness(2.065, 21.858, 0, 0);
                    break;

                // Uses the _4BH family of centered spots, with two bottom-button center elements
                // (_4BH and _4BL), five spots in all.
                case ModelAppearanceType.PicoKits.HQP4S6RW2CD6RLJAYA:
                case ModelAppearanceType.PicoKits.HQP6RW2CD6RLJAYA:
                case ModelAppearanceType.PicoKits.HQP4S6RW2CD6RLJAYA01:
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJAP:
                case ModelAppearanceType.PicoKits.HQP6CR6RLJAP:
                case ModelAppearanceType.PicoKits.HQP4S6CR6RLJDYPSAP:
                    csd.TopButtonCenterEngravingLocation_4BH.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation_4BH.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation_4BH.Visibility = Visibility.Visible;
                    csd.BottomButtonCenterEngravingLocation_4BH.Visibility = Visibility.Visible;
                    csd.BottomButtonCenterEngravingLocation_4BL.Visibility = Visibility.Visible;
                    break;

                // Adds the middle-button top-left spot (_VA3B) between the top-button and
                // bottom-button spots, four in all.
                case ModelAppearanceType.PicoKits.HQP3D6RLJAYA:
                case ModelAppearanceType.PicoKits.HQP3D6RLJAYA01:
                case ModelAppearanceType.PicoKits.HQP3D6RLJSAP:
                case ModelAppearanceType.PicoKits.HQP4S6MR1DO6CRJAP:
                case ModelAppearanceType.PicoKits.HQP4S6MR1DO6RLJLMT:
                case ModelAppearanceType.PicoKits.HQP8CWCR6RLJAP:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.MiddleButtonTopLeftEngravingLocation_VA3B.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // The four spots of the group above plus the top button's bottom-left spot, five
                // in all.
                case ModelAppearanceType.PicoKits.HQP3DAM6RLJSAP:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.MiddleButtonTopLeftEngravingLocation_VA3B.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Five spots with the raise spot on the left and the lower spot on the right; the
                // next group shows exactly the same set.
                case ModelAppearanceType.PicoKits.HQP2D6RLJAYA:
                case ModelAppearanceType.PicoKits.HQP2D6RLJAYA01:
                case ModelAppearanceType.PicoKits.HQP2D6RLJSAP:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Same five spots as the HQP2D6RLJ group above.
                case ModelAppearanceType.PicoKits.HQP2RW1DOD6RLJSAP:
                case ModelAppearanceType.PicoKits.HQPRW2PDN_WH_1FAP:
                case ModelAppearanceType.PicoKits.HQPRW2PDN_1FEXL:
                case ModelAppearanceType.PicoKits.HQP2RW1DOD6RLJSAXL:
                case ModelAppearanceType.PicoKits.HQPRW2PDN_SXL:
                case ModelAppearanceType.PicoKits.R2RW1DO6RLJAPSMXLlE6:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Audio models use the _3BRLAudioPico elements for the lower-button and both
                // bottom-button spots, six spots here with the top-right one.
                case ModelAppearanceType.PicoKits.AUDIOPICO2BRL:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    // Only this case moves the top-right spot, from the default left 47 to 67 at
                    // the same top 20; the reset before the switch puts it back to 47 for every
                    // other model.
                    csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Margin = new Thickness(67, 20, 0, 0);
                    break;

                // The same five spots as AUDIOPICO2BRL without the top-right spot, so that spot's
                // margin stays at the default.
                case ModelAppearanceType.PicoKits.AUDIOPICO1DO:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    break;

                // Same body as AUDIOPICO1DO.
                case ModelAppearanceType.PicoKits.AUDIOPICO1DO2BRL:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Visible;
                    break;

                // Adds a centered middle-button spot (_VA3BRL) to the layout with the raise spot
                // on the left and the lower spot on the right, six in all.
                case ModelAppearanceType.PicoKits.RLOPICOM:
                    csd.MiddleButtonCenterEngravingLocation_VA3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Same six-spot layout as HQP7S6CR1DO6RLJ6SWRM: two on the top button, centered
                // raise and lower, and two on the bottom button.
                case ModelAppearanceType.PicoKits.HQP8CWCR1RW1DO6RLJAP:
                case ModelAppearanceType.PicoKits.HQP8CWCR2RW6RLJAP:
                case ModelAppearanceType.PicoKits.HQP8CWCR1RW1DO6RLJAP2:
                case ModelAppearanceType.PicoKits.HQPRW2PDCCN_1F:
                case ModelAppearanceType.PicoKits.HQP7S2RW1RO4DOXR:
                case ModelAppearanceType.PicoKits.HQLP2RL5ASHAP:
                case ModelAppearanceType.PicoKits.HQP2RW2CD8DO6RLJAP2:
                case ModelAppearanceType.PicoKits.HQP2RW2CD8DO6RLJAP:
                case ModelAppearanceType.PicoKits.HQP2RW2CD8DO6RLJAP3:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Six spots: both top-edge spots of the top button (left and right), raise on the
                // left, lower on the right, and two on the bottom button. The top-right spot keeps
                // left 47.
                case ModelAppearanceType.PicoKits.HQP6S3RW2CD2AM4RLJAYA:
                case ModelAppearanceType.PicoKits.HQP7CW3RW2CD2AM4RLJSAP:
                case ModelAppearanceType.PicoKits.HQP6S3RW2CD2AM4RLJAYA01:
                case ModelAppearanceType.PicoKits.HQPRW1DOCD8DO4RLJAAP:
                case ModelAppearanceType.PicoKits.HQP2RW2CD8DO4RLJAP:
                case ModelAppearanceType.PicoKits.HQPRW1DOBCD8DO4RLJAP:
                case ModelAppearanceType.PicoKits.HQP2RW2CD8DO4RLJAYA:
                case ModelAppearanceType.PicoKits.HQP2RW2CD8DO4RLJAYA01:
                case ModelAppearanceType.PicoKits.HQP4S6BCWCR8DO6RLJAP:
                case ModelAppearanceType.PicoKits.HQP4S6BCWCR8DO6RLJROWAP:
                case ModelAppearanceType.PicoKits.HQP4S6CWCR8DO6RLJROWAP:
                case ModelAppearanceType.PicoKits.HQP7CWCR8DO6RLJROWXL:
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // The six spots of the group above plus the centered middle-button spot, seven in
                // all, the most of any case.
                case ModelAppearanceType.PicoKits.HQP3BRW2CD6RLJSAP:
                    csd.MiddleButtonCenterEngravingLocation_VA3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Visible;
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;

                // Only the bottom button's bottom-left spot is shown.
                case ModelAppearanceType.PicoKits.HQP2S2BXLAP:
                case ModelAppearanceType.PicoKits.HQP3S3BXLAP:
                    csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Visible;
                    break;
                #endregion

                // Any model not listed keeps only the defaults set before the switch: no spot made
                // visible here, custom engraving off, status light at left 8.065 and the top-right
                // spot at left 47.
                default:
                    break;
            }
        }
        #endregion
    }
}
