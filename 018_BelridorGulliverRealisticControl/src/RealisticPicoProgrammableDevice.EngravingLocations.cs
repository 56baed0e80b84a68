/*
 * Turns on the engraving text spots that suit a realistic Pico keypad control's PicoType, and
 * leaves every other spot as it was. The single static method reads only csd.PicoType and changes
 * only csd's named elements. It first puts the top-button top-right spot back at a left margin of
 * 47, then runs one switch whose case groups make a fixed set of spots Visible and, for the
 * numbered-spot models, give a few of them new margins. Nothing here ever sets Visibility to
 * anything other than Visible, so hiding spots that don't apply depends on the state the elements
 * were in before the call.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPicoProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Depending on the Pico model, make all appropriate engraving locations visisble
        /// </summary>
        /// <param name="csd"></param>
        private static void SetupEngravingLocations(RealisticPicoProgrammableDevice csd)
        {
            (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Margin = new System.Windows.Thickness(47, 20, 0, 0);
            // PicoType picks exactly one block. Each block gathers model variants that share one
            // set of engraving spots, often the same layout at 0, 90, 180 and 270 degrees.
            // Fall-through happens only across empty case labels, so no block runs into the next.
            // There is no default, so a PicoType missing from every label turns nothing on, and
            // the only change the call makes is the top-right margin reset just above.
            switch (csd.PicoType)
            {
                // Blue switch kits, the two-button hold/double kit and the raise-over-lower kit
                // share numbered spots 1, 2, 3 and 5. All seven BorderTextLine variants are listed
                // here too, so in this method they get the same four spots as the plain blue
                // switch.
                case ModelAppearanceType.PicoKits.PicoKits1ButtonRaiseOverLower:
                case ModelAppearanceType.PicoKits.PicoKits2ButtonHoldDouble:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlue:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine1Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine2Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine3Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine4Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine5Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine6Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchBlueWithBorderTextLine7Different:
                    (csd.EngravingLocation1).Visibility = Visibility.Visible;
                    (csd.EngravingLocation2).Visibility = Visibility.Visible;
                    (csd.EngravingLocation3).Visibility = Visibility.Visible;
                    (csd.EngravingLocation5).Visibility = Visibility.Visible;

                    // The raise and raise/lower block below turns on the same four spots as this
                    // one in its own case.
                    break;
                // Two- and four-button switch kits, including the two BorderTextLine variants,
                // show spot 1 with 6 and 7 instead of 2, 3 and 5, which gives three spots in place
                // of four.
                case ModelAppearanceType.PicoKits.PicoKits2ButtonSwitch:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitch:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchWithBorderTextLine1Different:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonSwitchWithBorderTextLine2Different:
                    (csd.EngravingLocation1).Visibility = Visibility.Visible;
                    (csd.EngravingLocation6).Visibility = Visibility.Visible;
                    (csd.EngravingLocation7).Visibility = Visibility.Visible;
                    // PicoKits1ButtonSwitch further down turns on the same 1, 6, 7 set in a
                    // separate case.
                    break;
                // The one-button raise and three-button raise/lower models use the same 1, 2, 3, 5
                // combination as the first block.
                case ModelAppearanceType.PicoKits.PicoKits1ButtonRaise:
                case ModelAppearanceType.PicoKits.Pico3ButtonRaiseLower:
                    (csd.EngravingLocation1).Visibility = Visibility.Visible;
                    (csd.EngravingLocation2).Visibility = Visibility.Visible;
                    (csd.EngravingLocation3).Visibility = Visibility.Visible;
                    (csd.EngravingLocation5).Visibility = Visibility.Visible;
                    break;
                // The one-button raise theme model is the smallest numbered layout here and shows
                // only spot 1.
                case ModelAppearanceType.PicoKits.Pico1ButtonRaiseTheme:
                    (csd.EngravingLocation1).Visibility = Visibility.Visible;
                    break;
                // The one-button switch kit gets the same 1, 6 and 7 spots as the two- and
                // four-button switch block above.
                case ModelAppearanceType.PicoKits.PicoKits1ButtonSwitch:
                    (csd.EngravingLocation1).Visibility = Visibility.Visible;
                    (csd.EngravingLocation6).Visibility = Visibility.Visible;
                    (csd.EngravingLocation7).Visibility = Visibility.Visible;
                    break;
                // The three-button vertical, quiz-horizontal, switch-circle and master-bedroom
                // horizontal families, in every rotation, share three left-aligned spots. These
                // are the top-left of the top button and the top-left and bottom-left of the
                // bottom button. None of them shows a centred or raise/lower spot.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVertical:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVertical90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVertical180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVertical270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonSwitchWhiteCircleBlue:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonSwitchWhiteCircleBlueRaised:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonRaiseOffZoneTap:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonWhiteQuizHorz:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonWhiteQuizHorz90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonMasterBedroomStyleHorz:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonMasterBedroomStyleHorz90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonMasterBedroomStyleHorz180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonMasterBedroomStyleHorz270Degrees:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // This horizontal three-button model uses centred spots instead of left-aligned
                // ones. Its bottom-button pair comes from the _VA2BH and _VA2BL elements.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonLeftNonIneHorizontal:
                    (csd.TopButtonCenterEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_VA2BH).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomCenterEngravingLocation_VA2BL).Visibility = Visibility.Visible;
                    break;
                // The vertical white quiz model uses the same centred top spot as the case above.
                // It takes its bottom pair from the _2BH and _2BL elements rather than _VA2BH and
                // _VA2BL.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonWhiteQuizVert:
                    (csd.TopButtonCenterEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_2BH).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_2BL).Visibility = Visibility.Visible;
                    break;
                // The 180 and 90 degree quiz variants get exactly the same three spots as the
                // unrotated quiz model in the case above.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonWhiteQuizVert180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonWhiteQuizVert90Degrees:
                    (csd.TopButtonCenterEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_2BH).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_2BL).Visibility = Visibility.Visible;
                    break;
                // This 180-degree rotated vertical model adds the centred top-button spot to the
                // three left-aligned spots of the BelridorVertical block, four spots in all.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonVertical180DegreesRotation:
                    (csd.TopButtonCenterEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The keypad-border-style variants, with or without the off zone and in all four
                // rotations, add the top button's bottom-left spot to the three left-aligned ones.
                // Both the top and bottom buttons therefore carry two lines each.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone270Degrees:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonBottomLeftEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The four-button border style shows six spots. The top button gets both top
                // corners and its bottom-right spot, and the bottom button gets top-left,
                // bottom-left and bottom-right.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalWithKeypadBorderStyle:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.TopButtonBottomRightEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomRightEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The NoRightEngrave variant keeps both top corners of the top button. It drops
                // the top button's bottom-right and the bottom button's bottom-right spots,
                // leaving four of the six spots in the case above.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalWithKeypadBorderStyleNoRightEngrave:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2B).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The vertical master-bedroom and white quiz four-button layouts show two left
                // spots on the top button, one centred spot each on the raise and lower buttons,
                // and two left spots on the bottom button. The NoBottomLeftEngrave variants are
                // grouped here, but this method does not turn on BottomButtonBottomLeft for them.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyle:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyle90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyle180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyle270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuiz:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuiz90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuiz180Degrees:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    if (csd.PicoType != ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave
                        && csd.PicoType != ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave90Degrees
                        && csd.PicoType != ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave180Degrees)
                    {
                        (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    }
                    // Up to six spots are now visible for this block; every one of them is the
                    // _VA2B-style element, not the _4B set used just below.
                    break;
                // The horizontal four-button layouts, in every rotation, use the separate
                // _4B/_4Button element set. That is one top-left spot on the top button, centred
                // raise and lower spots, and two left spots on the bottom button, five in all. The
                // NoBottomLeftEngrave horizontal variants sit in this block and receive all of
                // these spots except the bottom-left one.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontal:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontal180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontal90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontal270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizHorz:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizHorz90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizHorz180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizHorz270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleHorz:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleHorz90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleHorz180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleHorz270Degrees:
                    (csd.TopButtonTopLeftEngravingLocation_4B).Visibility = Visibility.Visible;
                    (csd.RaiseButtonCenterEngravingLocation_4B).Visibility = Visibility.Visible;
                    (csd.LowerButtonCenterEngravingLocation_4B).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_4B).Visibility = Visibility.Visible;
                    if (csd.PicoType != ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave
                        && csd.PicoType != ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave180Degrees
                        && csd.PicoType != ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave90Degrees)
                    {
                        (csd.BottomButtonBottomLeftEngravingLocation_4Button).Visibility = Visibility.Visible;
                    }
                    break;
                // The vertical quiz and master-bedroom four-button layouts use the centred _4BH
                // elements, one per button. The bottom button also gets the _4BL element as a
                // second line, giving five spots.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizVert:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizVert90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizVert180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteQuizVert270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleVert:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonMasterBedroomStyleVert90Degrees:
                    (csd.TopButtonCenterEngravingLocation_4BH).Visibility = Visibility.Visible;
                    (csd.RaiseButtonCenterEngravingLocation_4BH).Visibility = Visibility.Visible;
                    (csd.LowerButtonCenterEngravingLocation_4BH).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_4BH).Visibility = Visibility.Visible;
                    (csd.BottomButtonCenterEngravingLocation_4BL).Visibility = Visibility.Visible;
                    break;
                // The three-button Belridor and zone models and the horizontal IconX4 four-button
                // models show four spots. These are top-left on the top button, top-left on the
                // middle button, and two left spots on the bottom button. Only this block and
                // PicoKits3ButtonBelridorHz turn on the middle button's top-left spot.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridor:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonZone:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridor180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonZone180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalIconX4:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorHorizontalIconX4180Degrees:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.MiddleButtonTopLeftEngravingLocation_VA3B).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The Hz model shows the previous block's four spots plus the top button's
                // bottom-left spot, five in all.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorHz:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.MiddleButtonTopLeftEngravingLocation_VA3B).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The four-button Belridor and zone models in their base, 270 and vertical forms
                // show four spots. These are one top-left spot on the top button, one centred spot
                // on each of raise and lower, and one bottom-left spot on the bottom button.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridor:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridor270:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVert:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonZone:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonZone270:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonZoneVert:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The three-button vertical and zone families, the white theme switch and the
                // horizontal izon model share five spots. These are top-left of the top button,
                // the raise spot on the left, the lower spot on the right, and top-left and
                // bottom-left of the bottom button.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonVertical:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonVertical90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonVertical180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonVertical270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonZoneVertical:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonZoneVertical90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonZoneVertical180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonZoneVerticalWithOff:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonSwitchThemeWhite:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonWhiteIzonHorz:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // This double-rocker model uses the _3BRLAudioPico elements for its lower and
                // bottom-button spots and also shows the top-right spot. It is the only case that
                // moves that spot, changing its left margin from 47 to 67, 20 units further right.
                // Because the margin is overwritten here, the reset before the switch is what
                // brings it back to 47 when a later call on the same control handles another
                // model.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonDoubleRockerLeftLeftRaiseLower:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Margin = new System.Windows.Thickness(67, 20, 0, 0);
                    break;
                // This double-rocker model shows the same five spots as the case above but not the
                // top-right one. Its top-right margin therefore stays at the 47 set before the
                // switch.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonDoubleRockerLeftRaiseLower:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    break;
                // The 90-degree variant turns on exactly the same five spots as the unrotated
                // double rocker in the case above.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonDoubleRockerLeftRaiseLower90Degrees:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico).Visibility = Visibility.Visible;
                    break;
                // The rotated raise-off-lower double rocker adds the centred middle-button spot to
                // the five spots of the three-button vertical block, six in all. Its lower spot
                // comes from the _VA2BRL3BRL element, not the _3BRLAudioPico one.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonDoubleRockerVerticalRotatedLeftRaiseOffLower:
                    (csd.MiddleButtonCenterEngravingLocation_VA3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The four-button vertical Belridor models, with and without subtitles, and the
                // izon variants listed here show six spots. These are both top corners of the top
                // button, the left raise and right lower spots, and top-left and bottom-left of
                // the bottom button. The top-right spot appears at the left margin of 47 set
                // before the switch.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalNoSubtitles:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalNoSubtitles90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalNoSubtitles180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalNoSubtitles270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVertical:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVertical90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVertical180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVertical270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteIzonHorz90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteIzonHorz270Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteIzonVert180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits4ButtonWhiteIzonVert:
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The rising shade model shows the previous block's six spots plus the centred
                // middle-button spot, seven in all.
                case ModelAppearanceType.PicoKits.PicoKits4ButtonBelridorVerticalRisingShade:
                    (csd.MiddleButtonCenterEngravingLocation_VA3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.LowerButtonRightEngravingLocation_VA2BRL3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL).Visibility = Visibility.Visible;
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
                // The five-button models in all rotations show only numbered spots 8 and 10 and
                // place them directly. Thickness takes left, top, right, bottom, so both sit 49.45
                // from the left with tops at 50 and 170, 120 units apart.
                case ModelAppearanceType.PicoKits.PicoKits5Button:
                case ModelAppearanceType.PicoKits.PicoKits5Button90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits5Button180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits5Button270Degrees:
                    (csd.EngravingLocation8).Visibility = Visibility.Visible;
                    (csd.EngravingLocation10).Visibility = Visibility.Visible;
                    (csd.EngravingLocation8).Margin = new System.Windows.Thickness(49.45, 50, 0, 0);
                    (csd.EngravingLocation10).Margin = new System.Windows.Thickness(49.45, 170, 0, 0);
                    break;
                // The graphic five-button models add spots 3 and 11 and spread 8 and 10 wider than
                // the plain five-button case. Their tops are 25.8 and 188.25, a gap of 162.45
                // instead of 120.
                case ModelAppearanceType.PicoKits.PicoKits5ButtonGraphic:
                case ModelAppearanceType.PicoKits.PicoKits5ButtonGraphic90Degrees:
                case ModelAppearanceType.PicoKits.PicoKits5ButtonGraphic180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits5ButtonGraphic270Degrees:
                    (csd.EngravingLocation3).Visibility = Visibility.Visible;
                    (csd.EngravingLocation8).Visibility = Visibility.Visible;
                    (csd.EngravingLocation10).Visibility = Visibility.Visible;
                    (csd.EngravingLocation11).Visibility = Visibility.Visible;
                    (csd.EngravingLocation8).Margin = new System.Windows.Thickness(49.45, 25.8, 0, 0);
                    (csd.EngravingLocation10).Margin = new System.Windows.Thickness(49.45, 188.25, 0, 0);
                    break;
                // The six-button IconX4 models stack spots 8, 9 and 10 at a left of 49.45. Their
                // tops are 25.8, 110.25 and 188.25, so the gaps are 84.45 and then 78.
                case ModelAppearanceType.PicoKits.PicoKits6ButtonWhiteIconX4:
                case ModelAppearanceType.PicoKits.PicoKits6ButtonWhiteIconX490Degrees:
                case ModelAppearanceType.PicoKits.PicoKits6ButtonWhiteIconX4180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits6ButtonWhiteIconX4270Degrees:
                    (csd.EngravingLocation8).Visibility = Visibility.Visible;
                    (csd.EngravingLocation9).Visibility = Visibility.Visible;
                    (csd.EngravingLocation10).Visibility = Visibility.Visible;
                    (csd.EngravingLocation8).Margin = new System.Windows.Thickness(49.45, 25.8, 0, 0);
                    (csd.EngravingLocation9).Margin = new System.Windows.Thickness(49.45, 110.25, 0, 0);
                    (csd.EngravingLocation10).Margin = new System.Windows.Thickness(49.45, 188.25, 0, 0);
                    break;
                // The seven-button scene models, left or right and legacy or not, show spots 3, 8,
                // 10 and 11. Spots 8 and 10 are placed at the same tops as in the graphic
                // five-button case, 25.8 and 188.25.
                case ModelAppearanceType.PicoKits.PicoKits7ButtonLScenes:
                case ModelAppearanceType.PicoKits.PicoKits7ButtonRScenes:
                case ModelAppearanceType.PicoKits.PicoKits7ButtonLegacyLScenes:
                case ModelAppearanceType.PicoKits.PicoKits7ButtonLegacyRScenes:
                    (csd.EngravingLocation3).Visibility = Visibility.Visible;
                    (csd.EngravingLocation8).Visibility = Visibility.Visible;
                    (csd.EngravingLocation10).Visibility = Visibility.Visible;
                    (csd.EngravingLocation11).Visibility = Visibility.Visible;
                    (csd.EngravingLocation8).Margin = new System.Windows.Thickness(49.45, 25.8, 0, 0);
                    (csd.EngravingLocation9).Margin = new System.Windows.Thickness(49.45, 110.25, 0, 0);
                    (csd.EngravingLocation10).Margin = new System.Windows.Thickness(49.45, 188.25, 0, 0);
                    break;
                // The bordered three-button vertical model, unrotated or at 180 degrees, shows
                // only the bottom button's bottom-left spot.
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVertWithBorder180Degrees:
                case ModelAppearanceType.PicoKits.PicoKits3ButtonBelridorVertWithBorder:
                    (csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL).Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}
