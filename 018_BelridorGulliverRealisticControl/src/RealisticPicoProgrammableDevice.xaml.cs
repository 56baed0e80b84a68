/*
 * Configures the remote-control drawing for its model. It reads PicoType from the control passed
 * in, sets that model's buttons to Visible, picks one of them as SelectedComponent, and decides
 * whether IsCustomEngravingSupported is true. All state lives on the passed-in control, so the
 * method is static and works only through the csd argument. Models are grouped by stacked case
 * labels that share one button layout, and several groups reuse the same on/open and off/close
 * controls with different middle buttons. The engraving flag is reset before the switch, so its
 * final value always depends on the current PicoType alone.
 */
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPicoProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Every read and write goes through csd rather than this, and the only result is side
        /// effects on that control. The method only ever sets Visibility to Visible and never
        /// collapses a button. It decides which buttons appear for a model but does not by itself
        /// hide buttons that belong to other layouts. SelectedComponent is always one of the
        /// buttons just made visible, except in the default branch, where it is left untouched.
        /// </summary>
        private static void SetupProgrammableButtons(RealisticPicoProgrammableDevice csd)
        {
            // Reset first so that only the first scene-keypad group below can turn engraving on.
            // Without it, changing PicoType from GrafikEyeKeypad123 to Button2Pico and calling
            // again would leave the flag true from the earlier call.
            csd.IsCustomEngravingSupported = false;
            // Each run of stacked case labels falls through to one shared body. Duplicate case
            // labels do not compile, so each PicoType value maps to at most one layout. Example:
            // PicoType Switch3pico lands in the on/preset/off group, giving three visible buttons
            // with on/open selected and engraving false.
            switch (csd.PicoType)
            {
                // Five-button layout made of on, off, raise, lower and favorite, drawn with the
                // PicoSeeTouch controls.
                case ModelAppearanceType.PicoKits.Button3Pico:
                case ModelAppearanceType.PicoKits.Button4Pico:
                case ModelAppearanceType.PicoKits.Op3Pico:
                case ModelAppearanceType.PicoKits.LED3Pico:
                case ModelAppearanceType.PicoKits.LED5Pico:
                case ModelAppearanceType.PicoKits.LED4Pico:
                case ModelAppearanceType.PicoKits.LED6Pico:
                case ModelAppearanceType.PicoKits.ButtonCeiling3Pico:
                case ModelAppearanceType.PicoKits.ButtonCeiling4Pico:
                case ModelAppearanceType.PicoKits.Switch3Pico:
                case ModelAppearanceType.PicoKits.Switch4Pico:
                case ModelAppearanceType.PicoKits.ButtonCeiling5Pico:
                case ModelAppearanceType.PicoKits.Button6Pico:
                case ModelAppearanceType.PicoKits.Button5PicoFlush:
                case ModelAppearanceType.PicoKits.ButtonCeiling5PicoFlush:
                case ModelAppearanceType.PicoKits.Button6PicoFlush:
                case ModelAppearanceType.PicoKits.Button6PicoPlain:
                case ModelAppearanceType.PicoKits.Button4PicoFlush:
                    // Visibility is written fully qualified as System.Windows.Visibility because
                    // only System.Windows.Controls is imported at the top.
                    csd.PicoSeeTouchRaiseButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouchLowerButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouchOnButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouchOffButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouchFavoriteButton.Visibility = System.Windows.Visibility.Visible;
                    // Raise rather than on is the default selection here, as in the four-button
                    // 2BRL group further down; every other group selects its on button.
                    csd.SelectedComponent = csd.PicoSeeTouchRaiseButton;
                    break;
                // Three-button layout using the separate 3B controls, with on, a preset button in
                // the middle, and off; the on button is selected.
                case ModelAppearanceType.PicoKits.Button2Pico3B:
                case ModelAppearanceType.PicoKits.Kurei3Pico:
                case ModelAppearanceType.PicoKits.Switch3pico3B:
                case ModelAppearanceType.PicoKits.Switch3picoFlush3B:
                case ModelAppearanceType.PicoKits.ButtonCeiling4PicoIllum:
                case ModelAppearanceType.PicoKits.Kurei3PicoFlush:
                    csd.PicoSeeTouch3BOnButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouch3BPresetButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouch3BOffButton.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.PicoSeeTouch3BOnButton;
                    break;
                // Two-button layout showing only the 2B on and off controls, with on selected.
                case ModelAppearanceType.PicoKits.Button2Pico:
                case ModelAppearanceType.PicoKits.Kurei2Pico:
                case ModelAppearanceType.PicoKits.Switch2pico:
                case ModelAppearanceType.PicoKits.ButtonCeilingFlush3Pico:
                case ModelAppearanceType.PicoKits.Switch2picoFlush:
                    csd.PicoSeeTouch2BOnButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouch2BOffButton.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.PicoSeeTouch2BOnButton;
                    break;
                // Four-button layout built from the 2BRL on, off, raise and lower controls;
                // SwitchCustom shares this layout unchanged.
                case ModelAppearanceType.PicoKits.Button2PicoRL3B3:
                case ModelAppearanceType.PicoKits.ButtonCeilingFlush2PicoIllum:
                case ModelAppearanceType.PicoKits.Switch2PicoIllum:
                case ModelAppearanceType.PicoKits.Switch2PicoFltIllum:
                case ModelAppearanceType.PicoKits.SwitchCustom:
                    csd.PicoSeeTouch2BRLOnButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouch2BRLOffButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouch2BRLRaiseButton.Visibility = System.Windows.Visibility.Visible;
                    csd.PicoSeeTouch2BRLLowerButton.Visibility = System.Windows.Visibility.Visible;

                    csd.SelectedComponent = csd.PicoSeeTouch2BRLRaiseButton;
                    break;
                // Largest two-button group, drawn with the VA2B on/open and off/close controls.
                // These are different controls from the 2B pair above, even though both layouts
                // show two buttons.
                case ModelAppearanceType.PicoKits.PicoOnOff2OP:
                case ModelAppearanceType.PicoKits.PicoOnOff2OPFlush:
                case ModelAppearanceType.PicoKits.PicoOnOff2OPIllum:
                case ModelAppearanceType.PicoKits.PicoOnOff1OP:
                case ModelAppearanceType.PicoKits.Switch1pico:
                case ModelAppearanceType.PicoKits.Button1Pico:
                case ModelAppearanceType.PicoKits.Button1PicoSeTouch:
                case ModelAppearanceType.PicoKits.ButtonCeiling1Pico:
                case ModelAppearanceType.PicoKits.ButtonCeiling2Pico:
                case ModelAppearanceType.PicoKits.Button2PicoPlain:
                case ModelAppearanceType.PicoKits.Button2PicoFlush:
                case ModelAppearanceType.PicoKits.Button2PicoFlushPlain:
                case ModelAppearanceType.PicoKits.Button2PicoPushLrg:
                case ModelAppearanceType.PicoKits.Futon21Pico:
                case ModelAppearanceType.PicoKits.PicoOnOff2OPRev:
                case ModelAppearanceType.PicoKits.STBRB1PicoKit:
                case ModelAppearanceType.PicoKits.Button2PicoIllum:
                case ModelAppearanceType.PicoKits.Button2PicoCeilingFlush:
                case ModelAppearanceType.PicoKits.Switch2picoFlushPlain:
                case ModelAppearanceType.PicoKits.Switch2picoPlain:
                case ModelAppearanceType.PicoKits.Switch2picoPushLarge:
                case ModelAppearanceType.PicoKits.PicoOnOff2OPPlain:
                case ModelAppearanceType.PicoKits.Button1PicoFlush:
                case ModelAppearanceType.PicoKits.Button1PicoPlain:
                case ModelAppearanceType.PicoKits.ButtonCeiling2PicoFlush:
                case ModelAppearanceType.PicoKits.Futon21PicoFlush:
                case ModelAppearanceType.PicoKits.Switch1picoFlush:
                    csd.OnOpenButton_VA2B.Visibility = System.Windows.Visibility.Visible;
                    csd.OffCloseButton_VA2B.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnOpenButton_VA2B;
                    break;
                // Four-button layout in which the shared on/open and off/close controls frame the
                // VA2BRL raise and lower buttons.
                case ModelAppearanceType.PicoKits.PicoOnOff3OP:
                case ModelAppearanceType.PicoKits.Switch2PicoRL3:
                case ModelAppearanceType.PicoKits.Switch2picoSailingShip:
                case ModelAppearanceType.PicoKits.ButtonCeiling1PicoFlush3:
                case ModelAppearanceType.PicoKits.Kurei2PicoFlush3:
                case ModelAppearanceType.PicoKits.Switch2PicoFlushRL3:
                case ModelAppearanceType.PicoKits.KeypadKit3PicoRL3B3:
                case ModelAppearanceType.PicoKits.Switch3picoSailingShip:
                    // OnOpenButton_VA2BRL3B3BRL and OffCloseButton_VA2BRL3B3BRL are reused by this
                    // group and the next two, and only the middle buttons differ. Editing either
                    // shared control therefore changes all three layouts at once.
                    csd.OnOpenButton_VA2BRL3B3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.RaiseButton_VA2BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.LowerButton_VA2BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.OffCloseButton_VA2BRL3B3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnOpenButton_VA2BRL3B3BRL;
                    break;
                // Same outer on/open and off/close buttons with the VA3B preset button between
                // them, for three visible buttons in total.
                case ModelAppearanceType.PicoKits.KeypadKit3PicoPB3BRLUK:
                case ModelAppearanceType.PicoKits.KeypadKit3PicoPB3UK:
                case ModelAppearanceType.PicoKits.KeypadKit3PicoPB3USA:
                case ModelAppearanceType.PicoKits.Switch3pico:
                case ModelAppearanceType.PicoKits.Switch3picoSBB3UK:
                case ModelAppearanceType.PicoKits.Switch3picoFlush:
                case ModelAppearanceType.PicoKits.Switch3picoSBB3USA:
                    csd.OnOpenButton_VA2BRL3B3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.PresetButton_VA3B.Visibility = System.Windows.Visibility.Visible;
                    csd.OffCloseButton_VA2BRL3B3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnOpenButton_VA2BRL3B3BRL;
                    break;
                // Five-button layout made of the shared outer buttons plus VA3BRL raise, lower and
                // favorite. These raise and lower controls are distinct from the VA2BRL ones used
                // two groups above, so the two layouts can place them differently.
                case ModelAppearanceType.PicoKits.PicoOnOff3OPFlush:
                case ModelAppearanceType.PicoKits.PicoOnOff3OPIllum:
                case ModelAppearanceType.PicoKits.PicoOnOff3OPRev:
                case ModelAppearanceType.PicoKits.Switch2PicoFlushRL:
                case ModelAppearanceType.PicoKits.Button2PicoFlushRL:
                case ModelAppearanceType.PicoKits.Switch2PicoRL:
                case ModelAppearanceType.PicoKits.Button2PicoLED:
                case ModelAppearanceType.PicoKits.Switch2picoIllum:
                case ModelAppearanceType.PicoKits.Button2PicoRL3B3Plain:
                case ModelAppearanceType.PicoKits.Button2PicoRLPushLrg:
                case ModelAppearanceType.PicoKits.Switch2picoRLIllum:
                case ModelAppearanceType.PicoKits.MiniPicoRL3P3B:
                case ModelAppearanceType.PicoKits.MiniPicoFlushRL3P3B:
                case ModelAppearanceType.PicoKits.MiniPicoIllumRL3P3B:
                case ModelAppearanceType.PicoKits.Button2PicoFlushPlainRL3B3:
                case ModelAppearanceType.PicoKits.Button2PicoFlushRL3B3:
                case ModelAppearanceType.PicoKits.Button2PicoIllumRL3B3:
                case ModelAppearanceType.PicoKits.Button2PicoIllumRL3B3Prec:
                case ModelAppearanceType.PicoKits.Button2PicoCeiling2Prec:
                case ModelAppearanceType.PicoKits.Button2PicoCeilingRL3B3:
                case ModelAppearanceType.PicoKits.Button2PicoCeilingRL3B3Portrait:
                case ModelAppearanceType.PicoKits.Button2PicoCeilingRL3B3PrecPortrait:
                case ModelAppearanceType.PicoKits.Button2PicoRLPushLrg3B:
                case ModelAppearanceType.PicoKits.Button2PicoPushLargeRL3B3Plain:
                case ModelAppearanceType.PicoKits.Switch2picoRLCeiling:
                case ModelAppearanceType.PicoKits.Switch2picoRLFlush:
                case ModelAppearanceType.PicoKits.Switch2picoRLPlain:
                case ModelAppearanceType.PicoKits.Switch2picoRLPushLarge:
                case ModelAppearanceType.PicoKits.PedestalPicoButton:
                case ModelAppearanceType.PicoKits.PIMultiZone:
                case ModelAppearanceType.PicoKits.Switch2picoRLIlluminate:
                case ModelAppearanceType.PicoKits.Futon52PicoRL3B3PlainCntr:
                case ModelAppearanceType.PicoKits.Button2PicoPushLargeCvrRL3B3:
                case ModelAppearanceType.PicoKits.PIMultiZoneCoupler:
                case ModelAppearanceType.PicoKits.ButtonCeilingFlush2PIllumPortrait:
                    csd.OnOpenButton_VA2BRL3B3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.RaiseButton_VA3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.LowerButton_VA3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.FavoriteButton_VA3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.OffCloseButton_VA2BRL3B3BRL.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnOpenButton_VA2BRL3B3BRL;
                    break;
                // VingCard2B shows only its own on and off pair, with on selected.
                case ModelAppearanceType.PicoKits.VingCard2B:
                    csd.OnButton_VingCard2B.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_VingCard2B.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnButton_VingCard2B;
                    break;
                // Three-button VingCard layout made of favourite plus the VingCard3B on and off
                // controls. These are separate from the VingCard2B pair, so the two-button and
                // three-button models do not share buttons.
                case ModelAppearanceType.PicoKits.VingCard3B:
                case ModelAppearanceType.PicoKits.Pico3BVCUS:
                    csd.FavouriteButton_VingCard.Visibility = System.Windows.Visibility.Visible;
                    csd.OnButton_VingCard3B.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_VingCard3B.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnButton_VingCard3B;
                    break;
                // Pico2BVC sets exactly the same controls and selection as VingCard2B, so the two
                // models draw identically.
                case ModelAppearanceType.PicoKits.Pico2BVC:
                    csd.OnButton_VingCard2B.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_VingCard2B.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnButton_VingCard2B;
                    break;
                // Scene keypad with two on/off pairs, four buttons in all. This is the only branch
                // that sets IsCustomEngravingSupported to true.
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123KM:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234KM:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123V:
                    csd.OnButton_ScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_ScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.OnButton_SecondScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_SecondScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnButton_ScenePresetKeypad;
                    // Set only within this branch. For example, GrafikEyeKeypad123V ends here with
                    // engraving true, while GrafikEyeKeypad123KMV in the next group shows the same
                    // four buttons with engraving left false.
                    csd.IsCustomEngravingSupported = true;
                    break;
                // Same four scene-keypad buttons and the same selection as the group above, but
                // the engraving flag keeps the false value set at the top of the method.
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12KM:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12V:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12KMV:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123KMV:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234V:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234KMV:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12Flush:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123Flush:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234Flush:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12Plain:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123Plain:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234Plain:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12Illum:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123Illum:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234Illum:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad12Portrait:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad123Portrait:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypad1234Portrait:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypadCustom:
                case ModelAppearanceType.PicoKits.GrafikEyeKeypadCustomKM:
                    csd.OnButton_ScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_ScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.OnButton_SecondScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.OffButton_SecondScenePresetKeypad.Visibility = System.Windows.Visibility.Visible;
                    csd.SelectedComponent = csd.OnButton_ScenePresetKeypad;
                    break;
                // Any PicoType without a case label lands here. No button is made visible,
                // SelectedComponent keeps whatever value it already had, and engraving stays false
                // from the reset.
                default:
                    break;
            }
        }
    }
}
