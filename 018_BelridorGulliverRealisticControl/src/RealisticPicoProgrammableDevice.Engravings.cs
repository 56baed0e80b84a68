/*
 * Fills the engraving slots of a realistic handheld-remote control with labels that match its
 * appearance type. The single static method reads the appearance type from the control instance it
 * is given, and for one type also a light flag. It builds any text it needs as localized
 * TextBlocks, fixed-word EngravingTextBlocks or named resources found through the instance's
 * FindResource. It then assigns each result as the Content of named slots on that same instance,
 * and a few cases also change a slot's or Details' layout. Only the slots a case names are written
 * and none are cleared, so what the control shows also depends on what those slots held before the
 * call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPicoProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Static, so it never uses this; every read and every write goes through csd. There is no
        /// return value: the result is the changed Content of slots on csd, plus Margin or
        /// HorizontalAlignment in the security cases. A second call with a different appearance
        /// type overwrites only the slots that the new case names. Any slot that only the earlier
        /// case wrote keeps that case's element, and any layout change made by the earlier case
        /// also stays in place.
        /// </summary>
        private static void SetupEngravings(RealisticPicoProgrammableDevice csd)
        {
            // A null control or the Unknown type builds nothing and assigns nothing, so every slot
            // keeps its current content. The null test comes first, and && stops as soon as it
            // fails, so the appearance type is never read from a null reference. Any other value
            // passes the guard, including types that no case below lists.
            if (csd != null && csd.PicoType != ModelAppearanceType.PicoKits.Unknown)
            {
                //
                // set the engravings for the control based on type and the number of buttons
                //
                var control1 = new TextBlock();
                // control1 holds the label for EngravingLocation1, which is always the first slot
                // in the text cases. It gets 12-point Arial, while the other blocks get 9 points
                // below. New TextBlocks are made on every call because a WPF element can have only
                // one parent. Reusing a block that already sits in one slot and placing it in a
                // second slot would throw instead of showing the text twice.
                control1.FontFamily = new FontFamily("Arial");
                control1.FontSize = 12;

                // Button engravings
                var control2 = new TextBlock();
                // The number in each block's name matches the EngravingLocation slot it is
                // assigned to in the text cases: control2 goes to slot 2, control3 to slot 3 and
                // control5 to slot 5. No block is made for slot 4, and no case in this method ever
                // writes EngravingLocation4.
                var control3 = new TextBlock();
                var control5 = new TextBlock();

                // Arrow engravings
                var control6 = new TextBlock();
                var control7 = new TextBlock();
                // The chained assignment gives every block the same FontFamily object. It is
                // evaluated right to left, so the single new FontFamily made on the next line ends
                // up on all five blocks. The font size line after it works the same way with the
                // value 9.
                control2.FontFamily = control3.FontFamily = control5.FontFamily = control6.FontFamily = control7.FontFamily =
                    new FontFamily("Arial");

                // FontSizes
                control2.FontSize = control3.FontSize = control5.FontSize = control6.FontSize = control7.FontSize = 9;

                // Each case writes a fixed set of slots for one appearance type. The families can
                // be told apart by the names of the slots they write. One family uses the numbered
                // EngravingLocation slots, another the _VA2B, _VA2BRL, _VA3B and _VA3BRL slots,
                // another the _4B and _4BH slots, and another the _3BRLAudioPico slots. An
                // appearance type with no case here falls through the switch and behaves like the
                // guard above: nothing is assigned. Where two case labels are stacked, both types
                // share one body.
                switch (csd.PicoType)
                {
                    case ModelAppearanceType.PicoKits.Unknown:
                        break;
                    // This is the only case that reads the light flag. When the flag is set, slots
                    // 1 and 2 get the on and off keys; otherwise they get the open and close keys.
                    // Slot 3 takes the 2BRL less key in both branches. Slot 5 takes the 2BRL more
                    // key in the light branch and the 2B more key in the other. The four slot
                    // assignments come after the if/else so that both branches share them, and
                    // each block is placed only once.
                    case ModelAppearanceType.PicoKits.PicoRimScence:
                        if (csd.IsLightPico)
                        {
                            // Each label is fetched through the manager chain, with the string key
                            // and null as the second argument, and stored as plain text. The text
                            // is fixed when this line runs. If the manager later serves another
                            // language, the slot does not change until this method runs again and
                            // builds new blocks.
                            control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_ON, null);
                            control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_RIGHT_OFF, null);
                            control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                            control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_UPPER_CENTER_MORE, null);
                        }
                        else
                        {
                            // In the non-light branch, slots 1, 2 and 5 use 2B keys: open, close
                            // and more. Slot 3 still uses the 2BRL less key, the same key the
                            // light branch uses. Every 2B-style text case further down keeps this
                            // same mix, with the less key from the 2BRL set.
                            control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_TOP_LEFT_OPEN, null);
                            control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                            control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                            control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        }
                        // The blocks go to the slots by number: control1 to slot 1, control2 to
                        // slot 2, control3 to slot 3 and control5 to slot 5. Slots 6 and 7 are not
                        // touched in this case, so any arrow icons they held from an earlier call
                        // stay visible.
                        csd.EngravingLocation1.Content = control1;
                        csd.EngravingLocation2.Content = control2;
                        csd.EngravingLocation3.Content = control3;
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // This case uses exactly the four keys of the light branch above: on and off
                    // for slots 1 and 2, and the 2BRL less and more keys for slots 3 and 5. It
                    // does not check the light flag. Here each block is placed right after its
                    // text is set. That order does not change the result, because the block is
                    // finished before the method returns.
                    case ModelAppearanceType.PicoKits.Pico2BRLOpenClose:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_ON, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_RIGHT_OFF, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // Same keys as the non-light branch of the first case: open and close on slots
                    // 1 and 2, the 2BRL less key on slot 3 and the 2B more key on slot 5. The flag
                    // is not read, so the result depends only on the appearance type.
                    case ModelAppearanceType.PicoKits.PicoRimOpenClose:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_TOP_LEFT_OPEN, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // From here through the blackout case, the text cases differ only in the key
                    // for slot 1. Slot 2 always takes the 2B close key, slot 3 the 2BRL less key
                    // and slot 5 the 2B more key. A further type of this kind would copy one block
                    // and change only its first key.
                    case ModelAppearanceType.PicoKits.Pico2BRLRollerShade:
                        // The slot 1 key for this roller-shade type is named for a bottom-left
                        // deploy label. It still goes into EngravingLocation1, the same slot that
                        // the top-left keys of the neighbouring cases use.
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_ENGRAVING_BOTTOM_LEFT_BLIND_DEPLOY, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // For the drape type, slot 1 takes the drape-open key. Like the roller-shade
                    // key, it is named for a bottom-left position. Slots 2, 3 and 5 are as in the
                    // cases around it.
                    case ModelAppearanceType.PicoKits.Pico2BRLDrape:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_LEFT_DRAPE_OPEN, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // For the shade type, slot 1 takes the top-left shade-open key. The close,
                    // less and more labels on slots 2, 3 and 5 are the same as in the other cases
                    // of this run.
                    case ModelAppearanceType.PicoKits.Pico2BRLShade:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_SHADE_OPEN, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // For the screen type, slot 1 takes the top-left screen-open key. The
                    // remaining three slots use the shared close, less and more keys.
                    case ModelAppearanceType.PicoKits.Pico2BRLScreen:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_SCREEN_OPEN, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // For the sheer type, slot 1 takes the top-left sheer-open key. The other
                    // three slots are unchanged from the pattern above.
                    case ModelAppearanceType.PicoKits.Pico2BRLSheer:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_SHEER_OPEN, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // For the blackout type, slot 1 takes the top-left blackout-open key. This is
                    // the last case that follows the one-key-varies pattern.
                    case ModelAppearanceType.PicoKits.Pico2BRLBlackout:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_BLACKOUT_OPEN, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_BOTTOM_RIGHT_CLOSE, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2B_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // Two stacked labels, a two-button and a three-button light/shade type, share
                    // this body. These icon cases write slots 1, 6 and 7 from resources, so the
                    // text blocks built above are not placed anywhere. FindResource searches csd
                    // and its parents, then the application resources, and throws if it finds the
                    // key nowhere. A misspelt key therefore stops the method partway, after the
                    // earlier slots in the case have already changed.
                    case ModelAppearanceType.PicoKits.Pico2BRLLightShade:
                    case ModelAppearanceType.PicoKits.Pico3BRLLightShade:
                        // Slot 1 shows the bulb icon, and slots 6 and 7 show the up and down
                        // arrows. The three-button light case below uses the same three resources.
                        csd.EngravingLocation1.Content = csd.FindResource("BulbIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // Same three slots as the light/shade case, with the shade icon on slot 1 in
                    // place of the bulb. The arrows in slots 6 and 7 are the same up and down
                    // resources.
                    case ModelAppearanceType.PicoKits.Pico2BRLRollerShadeRaiseLower:
                        csd.EngravingLocation1.Content = csd.FindResource("ShadeIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The drape raise/lower type swaps the vertical arrows for the two horizontal
                    // arrow resources, one named for arrows sharing a base and one for arrows
                    // sharing a point. The drape raise/lower cases near the end of the switch use
                    // the same pair, there in slots 3 and 11.
                    case ModelAppearanceType.PicoKits.Pico2BRLDrapeRaiseLower:
                        csd.EngravingLocation1.Content = csd.FindResource("DrapeIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("HorizontalUpDownArrowSameBaseIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("HorizontalUpDownArrowSamePointIcon");
                        break;
                    // A text case that uses the on and off keys for slots 1 and 2. Slot 3 gets the
                    // lower-center on key rather than the less key most text cases use, and slot 5
                    // keeps the 2BRL more key.
                    case ModelAppearanceType.PicoKits.PicoRimSceneOnlyDye:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_ON, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_RIGHT_OFF, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_ON, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // Four different keys: shade-up and shade-down for slots 1 and 2, and
                    // lower-center on and upper-center off for slots 3 and 5. It is the only case
                    // in this method that uses the upper-center off key.
                    case ModelAppearanceType.PicoKits.PicoRimSmartBulb:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_LEFT_SHADE_UP, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_RIGHT_SHADE_DOWN, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_ON, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_UPPER_CENTER_OFF, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // Writes the same four keys as the light branch of the first case, and the
                    // same keys as the open/close light case above it, each placed right after its
                    // text is set.
                    case ModelAppearanceType.PicoKits.PicoRimSceneRaiseLower:
                        control1.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_TOP_LEFT_ON, null);
                        csd.EngravingLocation1.Content = control1;
                        control2.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_BOTTOM_RIGHT_OFF, null);
                        csd.EngravingLocation2.Content = control2;
                        control3.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_LOWER_CENTER_LESS, null);
                        csd.EngravingLocation3.Content = control3;
                        control5.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PICO_CONFIG_2BRL_UPPER_CENTER_MORE, null);
                        csd.EngravingLocation5.Content = control5;
                        break;
                    // Only slot 1 is written, with the bulb icon. Slots 6 and 7 are left as they
                    // are, so arrows placed there by an earlier call on the same control remain.
                    case ModelAppearanceType.PicoKits.Pico2BRLLightfan:
                        csd.EngravingLocation1.Content = csd.FindResource("BulbIcon");
                        break;
                    // Same three icons in the same slots as the stacked light/shade pair above:
                    // the bulb on slot 1, and the up and down arrows on slots 6 and 7.
                    case ModelAppearanceType.PicoKits.Pico3BRLLight:
                        csd.EngravingLocation1.Content = csd.FindResource("BulbIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The kits type leaves every slot unchanged. The blocks built before the
                    // switch are simply dropped when the method returns.
                    case ModelAppearanceType.PicoKits.PicoKits:
                        break;
                    // The architectural two-button family writes three slots. The first is the top
                    // button's top-left slot. The second is the bottom button's top-left slot with
                    // the _VA2B suffix. The third is the bottom button's bottom-left slot, which
                    // the 2B, 2BRL, 3B and 3BRL layouts share and which always gets the logo
                    // resource. The suffix lists the layouts that use a slot. The three-button
                    // cases put their bottom icon in the _VA2BRL3B3BRL top-left slot, not the
                    // _VA2B one.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VADrapeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Light-on icon on top, light-off icon on the bottom, and the same logo
                    // resource in the shared bottom-left slot.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The appliance open/close type uses its own open and close resources in the
                    // same two top-left slots as the architectural cases, with the same logo.
                    case ModelAppearanceType.PicoKits.PicoApplianceOpenClose:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("AppliancePicoOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("AppliancePicoCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The appliance light type is identical to the architectural light case: on
                    // and off icons plus the logo in the same three slots.
                    case ModelAppearanceType.PicoKits.PicoApplianceLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel light types share this body, which matches the
                    // plain architectural light case slot for slot.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BLightInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BLightHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Adds a fourth slot, the top button's center slot with the _VA2B suffix,
                    // which gets the nightlight circle icon. The top-left on icon, bottom off icon
                    // and logo are the same as in the plain light case.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BLightNightlight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("VANightLightCircleIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Power-on and power-off resources take the two top-left positions, and the
                    // logo goes in the usual shared bottom-left slot.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BPower:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAPowerOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VAPowerOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade open and close icons on the top and bottom buttons, plus the logo, in
                    // the same three slots as the rest of this family.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VAShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international two-button layout uses center slots instead of top-left
                    // ones. The bottom button has two center slots: _2BH for the main icon and
                    // _2BL for the logo. The logo resource here is the small variant, not the one
                    // the architectural cases use.
                    case ModelAppearanceType.PicoKits.PicoInternational2BSun:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.BottomButtonCenterEngravingLocation_2BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_2BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Same layout as the sun case: the moon icon replaces the sun in the top
                    // center slot, and the power icon and small logo are unchanged.
                    case ModelAppearanceType.PicoKits.PicoInternational2BMoon:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("MoonIcon");
                        csd.BottomButtonCenterEngravingLocation_2BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_2BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Drape open and close icons go in the top and bottom center slots, with the
                    // small logo below them in the _2BL slot.
                    case ModelAppearanceType.PicoKits.PicoInternational2BDrape:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("DrapeIconOpen");
                        csd.BottomButtonCenterEngravingLocation_2BH.Content = csd.FindResource("DrapeIconClose");
                        csd.BottomButtonCenterEngravingLocation_2BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Home and away icons on the architectural two-button slots, with the
                    // full-size logo on the shared bottom-left slot.
                    case ModelAppearanceType.PicoKits.Pico2BHomeAway:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ButtonHomeIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("ButtonAwayIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Alert and good-night icons on the same two slots as the home/away case, plus
                    // the logo.
                    case ModelAppearanceType.PicoKits.Pico2BAlertGoodNight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ButtonAlertIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("ButtonGoodNightIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Home and away shown through resources whose names say they are text images.
                    // Unlike the text cases further down, they are not EngravingTextBlocks, so the
                    // words are whatever those resources contain.
                    case ModelAppearanceType.PicoKits.Pico2BHomeAwayText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("HomeTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("AwayTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Alert and good-night as text-image resources, in the same slots as the
                    // home/away text case.
                    case ModelAppearanceType.PicoKits.Pico2BAlertGoodNightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("AlertTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("GoodNightTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The text family builds new EngravingTextBlock objects with fixed English
                    // words, not localized keys, so these labels do not follow the I18N manager.
                    // The heading word uses the two-argument constructor with size 13. The action
                    // words use the one-argument constructor and whatever size it sets. The action
                    // word under the heading goes in a fourth slot, the top button's bottom-left
                    // slot with the _VA2B suffix.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BBlackoutText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blackout", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Drape heading with the Open and Close words, in the same four slots as the
                    // blackout text case.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BDrapeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Drape", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Light heading with the words On and Off instead of Open and Close. The slots
                    // are the same as in the other two-button text cases.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("On");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Screen heading with Open and Close, in the same slot layout.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BScreenText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international screen type puts the resources named Icon69 and Icon70 on
                    // the top-left and bottom top-left slots. The heading word moves to the top
                    // button's top-right slot at size 13, and no action words are written. The
                    // hotel case below repeats this body instead of sharing it through a stacked
                    // label.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BScreenInternational:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon69");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("Icon70");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same four assignments as the international screen case just above, written
                    // out again for the hotel type.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BScreenHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon69");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("Icon70");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade heading with the Open and Close words, in the usual text-family slots.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BShadeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The digit is part of the literal heading string "Shade 1". Changing the
                    // number means editing the string; nothing is computed from it.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BShade1Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 1", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same as the case above with the heading "Shade 2".
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BShade2Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 2", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Sheer heading with Open and Close. This is the last of the two-button text
                    // cases.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BSheerText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Sheer", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The architectural 2BRL family keeps the top-left icon and logo of the 2B
                    // family and adds the raise and lower buttons. Cases without an off button,
                    // like this one, use the center slots of those buttons. The OnOff,
                    // international and hotel variants instead use the raise button's left slot
                    // and the lower button's right slot. They put the off or close icon in the
                    // bottom top-left slot with the _VA2BRL3B3BRL suffix.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeSpreadIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeCoverIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Light-on icon on top, the shared raise and lower icons in the center slots,
                    // and the logo at the bottom.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Adds an off icon on the bottom button, and moves the raise and lower icons
                    // to the left and right slots. The bottom slot is the _VA2BRL3B3BRL one, not
                    // the _VA2B slot used by the two-button cases.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLLightOnOff:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international shade type uses the resources named Icon72 on top and
                    // Icon71 on the bottom button. Several international and hotel 3BRL cases
                    // further down use the same pair in the same slots.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLShadeInternational:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel light types share this body, which matches the
                    // OnOff light case above slot for slot.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLLightInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLLightHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade-open icon on top, raise and lower in the center slots, and the logo.
                    // There is no bottom icon, like the plain drape and light cases of this
                    // family.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // 2BRL light text case. The On word goes to the top button's bottom-left slot
                    // with the _VA2BRL3B3BRL suffix, not the _VA2B slot used by the two-button
                    // text cases. Off goes to the matching _VA2BRL3B3BRL bottom slot. The raise
                    // and lower center icons sit between the two.
                    case ModelAppearanceType.PicoKits.PicoArchitectural2BRLLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("On");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The four-button family writes top, raise, lower and bottom slots with the
                    // _4B suffix, and puts the logo in the bottom-left slot named with _4Button.
                    // The raise and lower slots often hold scene, preset or group icons, so their
                    // names mark a position on the remote, not what the button does.
                    case ModelAppearanceType.PicoKits.Pico4BLightScene:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    case ModelAppearanceType.PicoKits.Pico4BPowerGroups:
                        // Four power resources named one to four, one per button from top to
                        // bottom, with the logo below.
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("PowerWithOne");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("PowerWithTwo");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("PowerWithThree");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("PowerWithFour");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Scene icon on top, the on icon on the raise position, and shade open and
                    // close icons on the lower and bottom positions.
                    case ModelAppearanceType.PicoKits.Pico4BLightShade:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade open and close on the top and bottom positions, with the shared raise
                    // and lower icons between them.
                    case ModelAppearanceType.PicoKits.Pico4BShadeRaiseLower:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Three preset icons named six, five and four from the top down, followed by
                    // the off icon on the bottom position.
                    case ModelAppearanceType.PicoKits.Pico4BLightPreset:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonFiveIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonFourIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade presets from fully open at the top, through the resources named for 75
                    // and 25 percent open, to closed at the bottom.
                    case ModelAppearanceType.PicoKits.Pico4BShadePreset:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("Shade75PercentOpenIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("Shade25PercentOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Group-one and group-two icons on the top and lower positions. The plain
                    // on-button resource is requested for both the raise and the bottom positions.
                    case ModelAppearanceType.PicoKits.Pico4BLightTwoGroup:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonOneIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonTwoIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade open icons for group one and group two on the top and lower positions.
                    // The close resource is requested for both the raise and bottom positions.
                    case ModelAppearanceType.PicoKits.Pico4BShadeTwoGroup:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIconWithOne");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIconWithTwo");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international four-button layout uses the _4BH center slots, one per
                    // button, and the small logo in the _4BL slot. The slots and the order of
                    // buttons are the same in the other international four-button cases.
                    case ModelAppearanceType.PicoKits.Pico4BInternationalSun:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VACustomSunIconLarge");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("LowSunIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Sun icon on top, the raise and lower icons in the middle, and power on the
                    // bottom button.
                    case ModelAppearanceType.PicoKits.Pico4BInternationalRaiseLower:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("RaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("LowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Same as the international sun case, except that the moon icon takes the
                    // lower position.
                    case ModelAppearanceType.PicoKits.Pico4BInternationalSunMoon:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VACustomSunIconLarge");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("MoonIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Blind open and close on the top and bottom buttons, with the raise and lower
                    // icons between them.
                    case ModelAppearanceType.PicoKits.Pico4BInternationalBlind:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindOpen");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("RaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("LowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindClose");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Drape open and close icons on the outer buttons, and the drape open and
                    // drape close resources on the raise and lower positions.
                    case ModelAppearanceType.PicoKits.Pico4BInternationalDrape:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconOpen");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeOpen");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeClose");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconClose");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Drape open on top, drape close on the raise position, blind open on the
                    // lower position and drape close again on the bottom.
                    case ModelAppearanceType.PicoKits.Pico4BInternationalDrapeBlind:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconOpen");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconClose");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindOpen");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconClose");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;
                    // Scene types of the four-button layout: the six-style on icon on top and the
                    // plain on icon at the bottom. The middle two positions change from case to
                    // case.
                    case ModelAppearanceType.PicoKits.Pico4BSceneEntertainMovie:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonEntertainIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonMovieIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Cooking and dining icons on the middle two positions. The top, bottom and
                    // logo are the same as in the entertain/movie case.
                    case ModelAppearanceType.PicoKits.Pico4BSceneCookingDining:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonCookingIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonDiningIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Entertain and relax icons on the middle positions, with the rest as in the
                    // other scene cases.
                    case ModelAppearanceType.PicoKits.Pico4BSceneEntertainRelax:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonEntertainIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonRelaxIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Numbered icons one to four from top to bottom, the first one combined with a
                    // light. The logo goes below.
                    case ModelAppearanceType.PicoKits.Pico4BNumbered:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ButtonOneWithLightIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonTwoIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonThreeIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ButtonFourIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The text variants of the scene cases use text-image resources: bright on
                    // top, off at the bottom, and the scene words on the middle positions.
                    case ModelAppearanceType.PicoKits.Pico4BTextEntertainMovie:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("BrightTextButtonIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("EntertainTextButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("MovieTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Cooking and dining words on the middle positions, with bright and off as in
                    // the case above.
                    case ModelAppearanceType.PicoKits.Pico4BTextCookingDining:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("BrightTextButtonIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("CookingTextButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("DiningTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Entertain and relax words on the middle positions, with the same outer
                    // words.
                    case ModelAppearanceType.PicoKits.Pico4BTextEntertainRelax:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("BrightTextButtonIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("EntertainTextButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("RelaxTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The architectural three-button family adds a middle button whose top-left
                    // slot has the _VA3B suffix. The bottom button's icon goes in the
                    // _VA2BRL3B3BRL top-left slot shared with the 2BRL cases. The logo slot is the
                    // same shared bottom-left one.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VADrapePresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VADrapeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Light on, light preset and light off, from top to bottom.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VALightPresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The favorite variant requests the light-on resource for both the top and
                    // middle slots. Only the bottom off icon and the logo differ from the top one.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BLightFavorite:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel light types share this body, which matches the
                    // plain three-button light case.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BLightInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BLightHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VALightPresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade open, shade preset and shade close, plus the logo.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VAShadePresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VAShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Three-button text case with a size-13 Light heading and the words On, Preset
                    // and Off. On uses the _VA2BRL3B3BRL bottom-left slot of the top button, and
                    // Preset uses the middle button's _VA3B slot.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("On");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = new EngravingTextBlock("Preset");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The 3BRL cases use the same slot names as the 2BRL ones, so this body writes
                    // exactly what the 2BRL drape case writes.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeSpreadIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeCoverIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same four slots and resources as the 2BRL light case: on icon, center raise
                    // and lower, and the logo.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same as the 2BRL OnOff light case: the raise and lower icons sit in the left
                    // and right slots, and the off icon goes on the bottom button.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLLightOnOff:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // An audio layout with two variants. The lower, bottom and logo slots use the
                    // _3BRLAudioPico suffix instead of the shared architectural slots, while
                    // top-left and raise-left stay shared. This variant also writes the word Audio
                    // at size 13 in the top-right slot. That word is the only difference from the
                    // other audio case below.
                    case ModelAppearanceType.PicoKits.Pico3BRLAudio2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("PlayPauseIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("NextTrackIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VABelridorLogo");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Audio", 13);
                        break;
                    // The ceiling-fan type reuses the audio slots: fan on and fan off in the
                    // top-left and audio bottom slots, the raise and lower icons, and the logo in
                    // the audio logo slot.
                    case ModelAppearanceType.PicoKits.Pico3BRLLightCeilingFan:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("FanOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("FanOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same five assignments as the first audio case, without the Audio word. The
                    // top-right slot is left as it was.
                    case ModelAppearanceType.PicoKits.Pico3BRLAudioPico:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("PlayPauseIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("NextTrackIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel light types share this body. It matches the 3BRL
                    // OnOff light case.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLLightInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLLightHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Like the OnOff light case, plus the middle button's center slot with the
                    // _VA3BRL suffix, which gets the nightlight moon icon.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLLightNightlight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.MiddleButtonCenterEngravingLocation_VA3BRL.Content = csd.FindResource("VANightLightMoonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade open on top, raise and lower in the center slots, and the logo, as in
                    // the 2BRL shade case.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel shade types share this body: Icon72 and Icon71
                    // on the outer buttons, with the raise and lower icons in the left and right
                    // slots.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShadeInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShadeHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Blackout heading at size 13 with the words Open and Close, and the shared
                    // raise and lower icons in the center slots.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlackoutText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blackout", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel blackout types put the resource named Icon72
                    // top-left and the word Blackout top-right. Raise and lower go in the left and
                    // right slots, and Icon71 on the bottom button.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlackoutInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlackoutHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blackout", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The blind text type uses the blind raise and lower resources instead of the
                    // light/shade ones used by the other text cases of this family.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlindText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blind", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VABlindRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VABlindLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel blind types use the resources named Icon68 and
                    // Icon67 on the raise and lower slots in place of the shared raise and lower
                    // icons.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlindInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlindHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blind", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon68");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon67");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Drape heading with Open and Close, and the drape spread and cover icons on
                    // the center slots, as in the drape icon cases.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLDrapeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Drape", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeSpreadIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeCoverIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Light heading with On and Off in the same slots as the 2BRL light text case,
                    // with raise and lower in the centers.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("On");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Screen heading with Open and Close, and the shared raise and lower icons.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLScreenText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade heading with Open and Close, and the shared raise and lower icons.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShadeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel shade-text types share this body. It matches the
                    // international blackout case with the word Shade in place of Blackout.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShadeTextInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShadeTextHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The custom blind type matches the international blind layout with two
                    // differences. It adds the resource named VABrownThrasherIcon in the middle
                    // button's center slot. It uses the shared raise and lower icons, not Icon68
                    // and Icon67.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLBlindCustom:
                        csd.MiddleButtonCenterEngravingLocation_VA3BRL.Content = csd.FindResource("VABrownThrasherIcon");
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blind", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Shade/blind combination icon on top, the resources named Icon68 and Icon67
                    // on the raise and lower slots, and Icon71 on the bottom button, like the
                    // international blind case.
                    case ModelAppearanceType.PicoKits.Pico3BRLShadeBlind:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ShadeBlindIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon68");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon67");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The heading string "Shade 1" includes its number, with Open and Close and
                    // the center raise and lower icons.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShade1Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 1", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same layout as the case above with the heading "Shade 2".
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLShade2Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 2", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Sheer heading with Open and Close and the shared center icons.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLSheerText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Sheer", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The international and hotel sheer types share this body. It is the
                    // international text pattern with the word Sheer.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLSheerInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLSheerHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Sheer", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same pattern with the word Skylight in the top-right slot.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLSkylightInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLSkylightHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Skylight", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // Same pattern with the word Drapery. This is the last of the international
                    // and hotel 3BRL cases.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLDraperyInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BRLDraperyHotel:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Drapery", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;
                    // The numbered preset layout uses EngravingLocation 8, 9 and 10. Two-preset
                    // types such as this one write 8 and 10 and leave 9 untouched. Three-preset
                    // types write all three. Each body here is shared by two stacked types.
                    case ModelAppearanceType.PicoKits.Pico3BRLLight2:
                    case ModelAppearanceType.PicoKits.PicoRimSceneOnly2:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        break;
                    // Roller blind at one third and fully lowered, on slots 8 and 10. Slot 9 keeps
                    // its previous content.
                    case ModelAppearanceType.PicoKits.Pico3BRLShade2BlindSingleDouble:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        break;
                    // The curtain version of the case above: one third and full curtain on slots 8
                    // and 10.
                    case ModelAppearanceType.PicoKits.Pico3BRLDrape2BlindSingleDouble:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        break;
                    // Three presets: bulb on, bulb medium and bulb off, on slots 8, 9 and 10 from
                    // first to last.
                    case ModelAppearanceType.PicoKits.Pico3BRLScene2:
                    case ModelAppearanceType.PicoKits.PicoRimSceneOnlyDye2:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation9.Content = csd.FindResource("BulbMedium");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        break;
                    // Roller blind at one third, two thirds and full, on slots 8, 9 and 10.
                    case ModelAppearanceType.PicoKits.Pico3BRLShade2:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation9.Content = csd.FindResource("RollerBlindTwoThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        break;
                    // Curtain at one third, two thirds and full, on slots 8, 9 and 10.
                    case ModelAppearanceType.PicoKits.Pico3BRLDrape2:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation9.Content = csd.FindResource("CurtainTwoThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        break;
                    // The raise/lower variants add arrows in slots 3 and 11. Slot 3 is the same
                    // EngravingLocation3 that holds control3's text in the text cases, so that
                    // slot shows text or an arrow depending on the appearance type.
                    case ModelAppearanceType.PicoKits.Pico3BRLLight2RaiseLower:
                    case ModelAppearanceType.PicoKits.PicoRimSceneOnly2RaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // Roller blind one-third and full on slots 8 and 10, with up and down arrows
                    // on slots 3 and 11.
                    case ModelAppearanceType.PicoKits.Pico3BRLShade2BlindSingleDoubleRaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The curtain variant uses the horizontal arrow pair on slots 3 and 11 instead
                    // of the vertical arrows.
                    case ModelAppearanceType.PicoKits.Pico3BRLDrape2BlindSingleDoubleRaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        csd.EngravingLocation3.Content = csd.FindResource("HorizontalUpDownArrowSameBaseIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("HorizontalUpDownArrowSamePointIcon");
                        break;
                    // Bulb on and bulb off on slots 8 and 10, plus the up and down arrows on slots
                    // 3 and 11. Two stacked types share this body.
                    case ModelAppearanceType.PicoKits.Pico3BRLScene2RaiseLower:
                    case ModelAppearanceType.PicoKits.PicoRimSceneOnlyDye2RaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // Roller blind one-third and full with vertical arrows, in the same four slots
                    // as the other raise/lower cases.
                    case ModelAppearanceType.PicoKits.Pico3BRLShade2RaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // Curtain one-third and full with the horizontal arrow pair, in the same four
                    // slots.
                    case ModelAppearanceType.PicoKits.Pico3BRLDrape2RaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        csd.EngravingLocation3.Content = csd.FindResource("HorizontalUpDownArrowSameBaseIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("HorizontalUpDownArrowSamePointIcon");
                        break;
                    // The security type puts service and privacy icons on the two-button top-left
                    // slots, adds the logo, and then gives Details a fixed margin. No case in this
                    // method restores that margin, so it stays after a later call for another
                    // type.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BSecurity:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ServiceIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("PrivacyIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        // Thickness takes left, top, right and bottom in that order, so the left
                        // edge is zero and the other three take the listed values.
                        csd.Details.Margin = new Thickness(0, 5.111, 5.811, 3.848);
                        break;
                    // Writes only the logo, then changes that same slot's margin and horizontal
                    // alignment. Every architectural case uses this slot for its logo and none
                    // resets these two properties. A later call on the same control therefore
                    // draws the logo centred, with this margin.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BSecurityInternational:
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BHotelSecurity:
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        // Left margin 5 and bottom margin 18; the top and right margins are zero.
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Margin = new Thickness(5, 0, 0, 18);
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    // The hotel-security international type uses center slots of its own: the top
                    // center, the bottom center with the _VA2BH suffix, and a bottom-center logo
                    // slot with the _VA2BL suffix. It sets Details to the same fixed margin values
                    // as the security case.
                    case ModelAppearanceType.PicoKits.PicoArchitectural3BHotelSecurityInternational:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("CoridorLight");
                        csd.BottomButtonCenterEngravingLocation_VA2BH.Content = csd.FindResource("PrivacyIcon");
                        csd.BottomButtonBottomCenterEngravingLocation_VA2BL.Content = csd.FindResource("VABelridorLogo");
                        csd.Details.Margin = new Thickness(0, 5.111, 5.811, 3.848);
                        break;
                }
            }
        }
    }
}
