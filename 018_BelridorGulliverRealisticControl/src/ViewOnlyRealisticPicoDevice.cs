/*
 * Fills the named engraving slots of a read-only keypad picture with the text, icons or label
 * blocks that belong to the control's model type. The static method takes the control and returns
 * at once when the control is null or its type is the blank value. Otherwise it builds a few
 * styled TextBlocks up front, then runs one large switch on the type. Each case leaves every slot
 * alone or writes into a fixed set of slots for that layout: localized strings looked up by key,
 * resources found through FindResource, or new EngravingTextBlock labels. Nothing is cleared
 * first, so a slot that a case does not touch keeps whatever content it already held.
 */
using System.Text;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    // UI Control to display Pico based on Pico type
    public partial class ViewOnlyRealisticPicoDevice : RealisticControlBase
    {
        #region Engraving setup

        /// <summary>
        /// The method is static, so every slot it writes is reached through csd, never through
        /// this. Each case reads the named slot members of csd directly, so those members must
        /// exist before this runs. csd.FindResource searches the control's own resources, then its
        /// ancestors and the application resources. It throws ResourceNotFoundException for an
        /// unknown key, and a throw part way through a case leaves that case's earlier slots
        /// already filled.
        /// </summary>
        private static void SetupEngravings(ViewOnlyRealisticPicoDevice csd)
        {
            // Both guards end the method without writing anything. A null control or the blank
            // type therefore shows exactly what the slots held before the call. No TextBlocks are
            // created on that path.
            if (csd != null && csd.PicoType != ModelInfo.ModelAppearanceType.PicoKits.None)
            {
                // iconLued carries the first scene label in every text case and always ends up in
                // slot 1. It gets its own Arial FontFamily object and size 12, which is larger
                // than the size 9 that the other styled blocks get below.
                TextBlock iconLued = new TextBlock();
                iconLued.FontFamily = new FontFamily("Arial");
                iconLued.FontSize = 12;

                // These blocks are built on every non-blank call, even when the chosen case places
                // only resources; unused blocks are simply dropped when the method returns. In the
                // text cases raise, lower and off hold scene labels 2, 3 and 4, and add holds the
                // third label of the two favorite layouts.
                TextBlock raise = new TextBlock();
                TextBlock lower = new TextBlock();
                TextBlock off = new TextBlock();
                TextBlock preset = new TextBlock();
                TextBlock toggle = new TextBlock();
                TextBlock add = new TextBlock();

                // Chained assignment evaluates from the right, so new FontFamily("Arial") runs
                // once and the same instance is stored in toggle, preset, off, lower and raise in
                // turn. iconLued already has its own FontFamily object, and add is not part of
                // this chain.
                raise.FontFamily = lower.FontFamily = off.FontFamily = preset.FontFamily = toggle.FontFamily = new FontFamily("Arial");

                {
                    // Five blocks get size 9, which WPF measures in device-independent units of
                    // 1/96 inch. add is not in the chain and gets no size here. When a favorite
                    // case places it in slot 12, it takes the TextBlock default or a value
                    // inherited from its parent element.
                    raise.FontSize = lower.FontSize = off.FontSize = preset.FontSize = toggle.FontSize = 9;
                }

                // Each case writes into the group of named slots that fits one keypad layout. The
                // groups are the numbered EngravingLocation slots, the _VA2B and _VA2BRL3B3BRL
                // slot family, the _4B, _4BH and _4BL family, and a few others. A WPF element can
                // have only one logical parent, so every TextBlock built above goes into at most
                // one slot per call. The switch matches on exact enum values, and each value may
                // appear in only one case label or the code does not compile.
                switch (csd.PicoType)
                {
                    // These no-engraving types break without writing anything. For them the result
                    // is the same as for an unlisted type that reaches the default branch: every
                    // slot keeps its prior content.
                    case ModelInfo.ModelAppearanceType.PicoKits.None:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico1ButtonToggle:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonOnOff:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico3ButtonRaiseLower:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico5Button:
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoNoEngraving:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonNoEngraving:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico3ButtonNoEngraving:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonNoEngraving:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico5ButtonNoEngraving:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonNoEngravingType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico3ButtonNoEngravingType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonNoEngravingType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico1ButtonNoEngraving:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico5ButtonNoEngravingType2:
                        break;

                    // Only this case reads IsLightPico. When it is true the four labels are the
                    // all-Style_1 XisNoRestuse keys, the same keys the light-scene cases use. When
                    // it is false the labels are the same four keys the first window-scene case
                    // uses. Either way the blocks land in slots 1, 2, 3 and 5, and slot 4 is never
                    // used by any case in this method.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonScene:
                        if (csd.IsLightPico)
                        {
                            // Each lookup goes through the manager chain at call time and stores a
                            // plain string in Text. The block is not bound to the string table, so
                            // its text stays as fetched until this method runs again. Every lookup
                            // in the method passes null as the second argument.
                            iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisNoRestuse__, null);
                            raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisNoRestuse__, null);
                            lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                            off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisNoRestuse__, null);

                        }
                        else
                        {
                            // In the false branch labels 1, 2 and 4 use XisWindowType keys and
                            // label 3 uses an XisNoRestuse key. That is the same mix every
                            // window-scene style below uses.
                            iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisWindowType__, null);
                            raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                            lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                            off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);

                        }

                        // The slot order is fixed for the four-label scene layouts: scene 1 to
                        // slot 1, scene 2 to slot 2, scene 3 to slot 3 and scene 4 to slot 5. Both
                        // branches of the if fall through to these four assignments.
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // This light variant fills the same slots with the same keys as the true
                    // branch above. It does not read IsLightPico, so that flag has no effect for
                    // this type.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneLightType2:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisNoRestuse__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisNoRestuse__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisNoRestuse__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // First of the window-scene styles. In the following cases only the label 1
                    // key changes, to its Style_2, 3, 4, 5, 7 and then 6 form. Labels 2, 3 and 4
                    // and the slots 1, 2, 3 and 5 are identical in all of them, so a new style
                    // needs one copied case with a single changed key.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindow:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 2 changes only the label 1 key to
                    // SceneNumbers_1_Style_2_XisWindowType__. The other three lookups and all four
                    // slot assignments match the first window case.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindowStyle2:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_2_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 3 follows the same pattern: label 1 uses its Style_3 window key and
                    // everything after it is the common window body.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindowStyle3:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_3_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 4 changes only the first lookup; raise, lower and off still use the
                    // shared Style_1 keys.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindowStyle4:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_4_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 5 changes only the label 1 key. A trace for this type gives slot 1 the
                    // Style_5 window string, slot 2 the Style_1 window string for scene 2, slot 3
                    // the XisNoRestuse scene 3 string and slot 5 the window string for scene 4.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindowStyle5:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_5_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 7 sits before Style 6 in the switch. Case order does not change which
                    // body runs, because each enum value maps to exactly one label.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindowStyle7:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_7_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Kit layouts put icon resources, not text, into the numbered slots 8 and 10,
                    // with 9 added by the WithMid kits and 3 and 11 by the RaiseLower kits. The
                    // bulk group and light kits share one body. FindResource returns object, and
                    // that object goes straight into Content, where the slot's content
                    // presentation decides how to render it.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitBulkGroup:
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitLight:
                        // For both types slot 8 gets BulbOn and slot 10 gets BulbOff. Slot 9 is
                        // not written, so it keeps its earlier content.
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        break;
                    // The shade kit uses the same two slots as the light kit, with the one-third
                    // roller-blind resource on slot 8 and the full one on slot 10.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitShade:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        break;
                    // The drape kit follows the same two-slot pattern, using the one-third and
                    // full curtain resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitDrape:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        break;

                    // WithMid kits add slot 9 to slots 8 and 10. For the light and bulk group kits
                    // that gives BulbOn in 8, BulbMedium in 9 and BulbOff in 10.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitBulkGroupWithMid:
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitLightWithMid:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation9.Content = csd.FindResource("BulbMedium");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        break;
                    // The shade WithMid kit fills 8, 9 and 10 with the one-third, two-third and
                    // full roller-blind resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitShadeWithMid:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation9.Content = csd.FindResource("RollerBlindTwoThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        break;
                    // The drape WithMid kit uses the same three slots, with the curtain one-third,
                    // two-third and full resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitDrapeWithMid:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation9.Content = csd.FindResource("CurtainTwoThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        break;

                    // RaiseLower kits write slot 3, which the scene cases use for text, and slot
                    // 11. Here slot 3 gets an icon resource instead of the lower TextBlock, so
                    // that block stays unplaced. For the light types the result is BulbOn in 8,
                    // BulbOff in 10, UpArrowIcon in 3 and DownArrowIcon in 11.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitBulkGroupWithRaiseLower:
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitLightWithRaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The shade raise/lower kit keeps the up and down arrows in slots 3 and 11 and
                    // puts the roller-blind resources in 8 and 10.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitShadeWithRaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The drape raise/lower kit uses the two horizontal arrow resources in slots 3
                    // and 11 instead of the up and down arrows. The two-button drape case further
                    // down uses the same pair of horizontal arrows.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitDrapeWithRaiseLower:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        csd.EngravingLocation3.Content = csd.FindResource("HorizontalUpDownArrowSameBaseIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("HorizontalUpDownArrowSamePointIcon");
                        break;

                    // The Type2 kit cases fill the same four slots with the same resources as the
                    // matching non-Type2 cases above. Each type value still needs its own label to
                    // be matched.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitBulkGroupWithRaiseLowerType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitLightWithRaiseLowerType2:
                        csd.EngravingLocation8.Content = csd.FindResource("BulbOn");
                        csd.EngravingLocation10.Content = csd.FindResource("BulbOff");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The shade Type2 kit repeats the shade raise/lower body exactly: roller-blind
                    // resources in 8 and 10, arrows in 3 and 11.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitShadeWithRaiseLowerType2:
                        csd.EngravingLocation8.Content = csd.FindResource("RollerBlindOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("RollerBlindFull");
                        csd.EngravingLocation3.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("DownArrowIcon");
                        break;
                    // The drape Type2 kit repeats the drape raise/lower body, including the
                    // horizontal arrows in slots 3 and 11.
                    case ModelInfo.ModelAppearanceType.PicoKits.PicoKitDrapeWithRaiseLowerType2:
                        csd.EngravingLocation8.Content = csd.FindResource("CurtainOneThird");
                        csd.EngravingLocation10.Content = csd.FindResource("CurtainFull");
                        csd.EngravingLocation3.Content = csd.FindResource("HorizontalUpDownArrowSameBaseIcon");
                        csd.EngravingLocation11.Content = csd.FindResource("HorizontalUpDownArrowSamePointIcon");
                        break;

                    // The favorite layout puts its third label in add and slot 12 instead of lower
                    // and slot 3, so slot 3 is left as it was. Labels 1, 2 and 4 use Style_1 keys,
                    // and label 3 uses SceneNumbers_3_Style_2_XisNoRestuse__.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneFavorite:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisNoRestuse__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisNoRestuse__, null);
                        add.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_2_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisNoRestuse__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation12.Content = add;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 2 favorite switches labels 1, 2 and 4 to their Style_2 keys. The third
                    // label is the Favorite_STR string instead of a scene-number key. The slots
                    // are 1, 2, 12 and 5, the same as the first favorite case.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneFavoriteStyle2:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_2_XisNoRestuse__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_2_XisNoRestuse__, null);
                        add.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Favorite_STR, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_2_XisNoRestuse__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation12.Content = add;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Style 6 window changes only the label 1 key; the remaining lookups and the
                    // slots 1, 2, 3 and 5 are the shared window pattern.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneWindowStyle6:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_6_XisWindowType__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisWindowType__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisWindowType__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // Two-button raise/lower layouts use slots 1, 6 and 7: a device icon in 1 and
                    // the up and down arrows in 6 and 7. The three type values listed share this
                    // one body.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonRaiseLower:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonRaiseLowerType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonRaiseLowerType3:
                        csd.EngravingLocation1.Content = csd.FindResource("BulbIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("DownArrowIcon");
                        break;

                    // The shade variant changes only slot 1, to ShadeIcon. Slots 6 and 7 keep the
                    // up and down arrows.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonShadeRaiseLower:
                        csd.EngravingLocation1.Content = csd.FindResource("ShadeIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("DownArrowIcon");
                        break;

                    // The drape variant puts DrapeIcon in slot 1 and the horizontal arrow pair in
                    // slots 6 and 7. The drape kits place the same pair in slots 3 and 11.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonDrapeOpenClose:
                        csd.EngravingLocation1.Content = csd.FindResource("DrapeIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("HorizontalUpDownArrowSameBaseIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("HorizontalUpDownArrowSamePointIcon");
                        break;

                    // The record layout matches the light-scene labels except label 3, which uses
                    // its Style_2 key. Unlike the favorite layout, that label goes through lower
                    // into slot 3, not through add into slot 12.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneRecord:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisNoRestuse__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisNoRestuse__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_2_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisNoRestuse__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // The record Style 2 layout uses the Style_2 key for all four labels and keeps
                    // slots 1, 2, 3 and 5.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneRecordStyle2:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_2_XisNoRestuse__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_2_XisNoRestuse__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_2_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_2_XisNoRestuse__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // The two light-scene types share the all-Style_1 XisNoRestuse labels. Their
                    // output equals the true branch of the first scene case: scene 1 to 4 in slots
                    // 1, 2, 3 and 5.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneLight:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneLightType3:
                        iconLued.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_1_Style_1_XisNoRestuse__, null);
                        raise.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_2_Style_1_XisNoRestuse__, null);
                        lower.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_3_Style_1_XisNoRestuse__, null);
                        off.Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SceneNumbers_4_Style_1_XisNoRestuse__, null);
                        csd.EngravingLocation1.Content = iconLued;
                        csd.EngravingLocation2.Content = raise;
                        csd.EngravingLocation3.Content = lower;
                        csd.EngravingLocation5.Content = off;
                        break;

                    // One-button light types write only slot 1, with BulbIcon. Every other slot
                    // keeps its earlier content.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico1ButtonLight:
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico1ButtonLightType2:
                        csd.EngravingLocation1.Content = csd.FindResource("BulbIcon");
                        break;

                    // This case writes the same three resources to the same slots 1, 6 and 7 as
                    // the two-button raise/lower group above, under its own label.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico2ButtonRaiseLowerLight:
                        csd.EngravingLocation1.Content = csd.FindResource("BulbIcon");
                        csd.EngravingLocation6.Content = csd.FindResource("UpArrowIcon");
                        csd.EngravingLocation7.Content = csd.FindResource("DownArrowIcon");
                        break;

                    // From here the two-button layouts write into the _VA2B slot family, not the
                    // numbered slots. The common shape is an open or on icon in the top button's
                    // top-left slot, the matching close or off icon in the bottom button's
                    // top-left _VA2B slot, and the VABelridorLogo resource in the bottom button's
                    // bottom-left slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VADrapeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The light type follows the common two-button shape with VALightOnIcon on top
                    // and VALightOffIcon below.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The appliance type uses the appliance open and close resources in the same
                    // top and bottom slots, with the same logo slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonAppliance:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("AppliancePicoOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("AppliancePicoCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Type4 light repeats the two-button light body exactly.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonLightType4:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Type2 and Type3 light share one body, which is identical to the other
                    // two-button light cases.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonLightType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonLightType3:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The power type follows the common shape with the power on and off resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonPower:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAPowerOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VAPowerOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Night light adds a fourth slot, the top button's center _VA2B slot, for
                    // VANightLightCircleIcon. The on, off and logo trio stays in the common slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonNightLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("VANightLightCircleIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The shade type uses the shade open and close resources in the common
                    // two-button slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("VAShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Sun, moon and drape-icon types use center slots instead of top-left ones.
                    // The top icon goes in the top button's center slot and the bottom icon in
                    // BottomButtonCenterEngravingLocation_2BH. The small logo goes in the _2BL
                    // slot instead of the bottom-left logo slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonSunPower:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.BottomButtonCenterEngravingLocation_2BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_2BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // The moon type keeps the sun type's slots and resources except the top center
                    // slot, which gets MoonIcon.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonMoonPower:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("MoonIcon");
                        csd.BottomButtonCenterEngravingLocation_2BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_2BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // The drape-icon type puts the open and close drape icons in the top center
                    // and _2BH slots, with the small logo in _2BL.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonDrapeIcon:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("DrapeIconOpen");
                        csd.BottomButtonCenterEngravingLocation_2BH.Content = csd.FindResource("DrapeIconClose");
                        csd.BottomButtonCenterEngravingLocation_2BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // Home/away places ButtonHomeIcon and ButtonAwayIcon in the common top-left
                    // slots with the usual logo.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonHomeAway:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ButtonHomeIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("ButtonAwayIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Alert/good night follows the same three-slot shape with its two button
                    // icons.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonAlertGoodNight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ButtonAlertIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("ButtonGoodNightIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The text versions of home/away still come from resources, whose keys end in
                    // TextButtonIcon, not from EngravingTextBlock objects built in code.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonHomeAwayText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("HomeTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("AwayTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Alert/good night text uses the TextButtonIcon resources in the same three
                    // slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonAlertGoodNightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("AlertTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("GoodNightTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Text variants build new EngravingTextBlock labels from literal strings, not
                    // keyed lookups. The heading uses the two-argument form with 13, and the Open
                    // and Close labels use the one-argument form. The heading goes in the top-left
                    // slot, Open in the top button's bottom-left _VA2B slot, Close in the bottom
                    // button's top-left slot, and the logo still comes from resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonBlackoutText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blackout", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Drape text uses the same four slots as the blackout text case; only the
                    // heading string differs.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonDrapeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Drape", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Light text uses On and Off instead of Open and Close in the two one-argument
                    // labels.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("On");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Screen text is the blackout text layout with the heading changed to Screen.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonScreenText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The two screen-icon types put Icon69 top-left and Icon70 in the bottom
                    // button's top-left slot. The Screen heading goes in the top-right slot, not
                    // below the icon as in the text cases.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonScreenIcon:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonScreenIconType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon69");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("Icon70");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade text uses the Open and Close text layout with a Shade heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonShadeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade 1 and Shade 2 differ only in the heading string. Each call creates new
                    // label objects, so no label is shared between controls.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonShade1Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 1", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The Shade 2 heading uses the same 13 argument and slot as Shade 1.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonShade2Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 2", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Sheer text repeats the Open and Close text layout with a Sheer heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonSheerText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Sheer", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Open");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Four-button drape uses the raise and lower center slots of the _VA2BRL3BRL
                    // family for the spread and cover resources. No icon is written to any bottom
                    // top-left slot for this type.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeSpreadIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeCoverIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Four-button light places the raise and lower resources in the center slots.
                    // Like the drape case, it sets no off icon.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // LeftRight variants move the raise and lower icons to the left and right
                    // slots instead of the center ones. They also add the off icon in
                    // BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL, a different element from
                    // the _VA2B bottom slot used by two-button layouts.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonLightLeftRightType3:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // This open/close type uses the LeftRight slots with Icon72 on top and Icon71
                    // in the bottom top-left slot. The raise and lower resources are the same as
                    // for light.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonOpenCloseLeftRight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Two LeftRight light types share the Type3 body exactly: on, raise, lower,
                    // off and logo in five slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonLightLeftRight:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonLightLeftRightType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Four-button shade uses the center raise and lower slots and the shade open
                    // icon, with no bottom top-left icon.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Four-button light text mixes code-built labels and resources. The Light
                    // heading and On go in the top slots, the raise and lower icons come from
                    // resources, and Off goes in the _VA2BRL3B3BRL bottom top-left slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA4ButtonLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("On");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Four-button scene layouts write a separate _4B family of five slots: top
                    // top-left, raise center, lower center, bottom top-left, and a logo slot whose
                    // name ends in _4Button rather than _4B.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneRaiseLower:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The power-numbers type fills the four _4B slots with the PowerWithOne to
                    // PowerWithFour resources from top to bottom, plus the logo.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonPowerNumbers:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("PowerWithOne");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("PowerWithTwo");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("PowerWithThree");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("PowerWithFour");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Light/shade puts the two on-button icons in the top and raise slots and the
                    // shade open and close icons in the lower and bottom slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonLightShade:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade raise/lower puts shade open on top, the raise and lower resources in
                    // the middle slots, and shade close at the bottom.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonShadeRaiseLower:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The on-levels type uses the six, five and four on-button icons in the top
                    // three slots and OffButtonIcon at the bottom.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSceneOnLevels:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonFiveIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonFourIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade presets trace as open, 75 percent, 25 percent and close, in that slot
                    // order from top to bottom.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonShadePresets:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("Shade75PercentOpenIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("Shade25PercentOpenIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Two-zones looks up OnButtonIcon once for the raise slot and again for the
                    // bottom slot. OnButtonOneIcon and OnButtonTwoIcon go in the top and lower
                    // slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonTwoZones:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonOneIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("OnButtonTwoIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Two-shades puts the numbered shade open icons in the top and lower slots and
                    // looks up ShadeCloseIcon for both the raise and bottom slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonTwoShades:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIconWithOne");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ShadeOpenIconWithTwo");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The _4BH and _4BL family uses a center slot on each of the four buttons,
                    // with the small logo in the _4BL slot instead of the _4Button logo slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSunLevels:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VACustomSunIconLarge");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("LowSunIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // Sun raise/lower keeps the sun and power resources of the previous case and
                    // uses RaiseIcon and LowerIcon in the middle slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSunRaiseLower:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("RaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("LowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // Sun/moon differs from sun levels only in the lower slot, which gets
                    // MoonIcon.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonSunMoon:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VAInternationalSunIconLarge");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("VACustomSunIconLarge");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("MoonIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("PowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // The blind type puts the blind open and close resources on the top and bottom
                    // center slots, with raise and lower between them.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonBlind:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindOpen");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("RaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("LowerIcon");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindClose");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // The drape type uses the drape icon open and close resources on the outer
                    // buttons and DrapeOpen and DrapeClose on the middle ones.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonDrape:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconOpen");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeOpen");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeClose");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconClose");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // Drape/blind puts the two drape icons on the top two buttons and the blind
                    // open and close resources on the lower two.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonDrapeBlind:
                        csd.TopButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconOpen");
                        csd.RaiseButtonCenterEngravingLocation_4BH.Content = csd.FindResource("DrapeIconClose");
                        csd.LowerButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindOpen");
                        csd.BottomButtonCenterEngravingLocation_4BH.Content = csd.FindResource("BlindClose");
                        csd.BottomButtonCenterEngravingLocation_4BL.Content = csd.FindResource("VABelridorLogoSmall");
                        break;

                    // The scene-icon types share one shape: OnButtonSixIcon on top, two scene
                    // icons in the raise and lower slots, OnButtonIcon at the bottom, and the
                    // logo.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonEntertainMovie:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonEntertainIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonMovieIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Cooking/dining follows the scene-icon shape with the cooking and dining
                    // icons in the middle slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonCookingDining:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonCookingIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonDiningIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Entertain/relax keeps ButtonEntertainIcon in the raise slot and puts
                    // ButtonRelaxIcon in the lower slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonEntertainRelax:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonSixIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonEntertainIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonRelaxIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OnButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The numbers type places the one-to-four number resources from top to bottom;
                    // the first one is the resource that also carries a light.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonNumbers:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ButtonOneWithLightIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonTwoIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("ButtonThreeIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("ButtonFourIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The text versions of the scene layouts still come from resources ending in
                    // TextButtonIcon. The top slot gets the bright text and the bottom slot the
                    // off text, with the two scene texts between them.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonEntertainMovieText:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("BrightTextButtonIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("EntertainTextButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("MovieTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Cooking/dining text uses the same slots with the cooking and dining text
                    // resources in the middle.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonCookingDiningText:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("BrightTextButtonIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("CookingTextButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("DiningTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Entertain/relax text changes only the lower slot, to RelaxTextButtonIcon.
                    case ModelInfo.ModelAppearanceType.PicoKits.Pico4ButtonEntertainRelaxText:
                        csd.TopButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("BrightTextButtonIcon");
                        csd.RaiseButtonCenterEngravingLocation_4B.Content = csd.FindResource("EntertainTextButtonIcon");
                        csd.LowerButtonCenterEngravingLocation_4B.Content = csd.FindResource("RelaxTextButtonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_4B.Content = csd.FindResource("OffTextButtonIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_4Button.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Three-button layouts add MiddleButtonTopLeftEngravingLocation_VA3B for the
                    // preset icon. They write the bottom icon into the _VA2BRL3B3BRL bottom
                    // top-left slot, not the _VA2B one.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VADrapePresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VADrapeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Three-button light puts on, preset and off icons top to bottom, with the
                    // logo in its usual slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VALightPresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The on/on type looks up VALightOnIcon for both the top and middle slots and
                    // keeps off at the bottom.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonLightOnOn:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VALightOnIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Type2 and Type3 three-button light share one body, identical to the plain
                    // three-button light case.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonLightType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonLightType3:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VALightPresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Three-button shade uses the shade open, preset and close resources in the
                    // three button slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = csd.FindResource("VAShadePresetIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VAShadeCloseIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Three-button light text builds four labels in code. Light is the heading
                    // with the 13 argument, and On, Preset and Off are one-argument labels; the
                    // logo comes from resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA3ButtonLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("On");
                        csd.MiddleButtonTopLeftEngravingLocation_VA3B.Content = new EngravingTextBlock("Preset");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Five-button drape writes the same four slots with the same resources as the
                    // four-button drape case. The middle button slot is not set.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonDrape:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VADrapeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeSpreadIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeCoverIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Five-button light uses the LeftRight slot pattern: on icon, raise left,
                    // lower right, off icon and logo.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Type4 five-button light repeats the five-button light body exactly.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonLightType4:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The audio type writes its lower, bottom top-left and logo content into the
                    // audio-suffixed slot family instead of the usual bottom slots. The Audio
                    // heading goes in the top-right slot next to the play/pause icon.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonAudio:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("PlayPauseIcon");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Audio", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("NextTrackIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // The fan type reuses the audio slots, with the fan on and off resources in
                    // place of play/pause and next track. There is no heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonFan:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("FanOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("FanOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Audio without text is the audio case minus the top-right heading; all other
                    // slots and resources match.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonAudioNoText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("PlayPauseIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("NextTrackIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Type2 and Type3 five-button light share the plain five-button light body.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonLightType2:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonLightType3:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Five-button night light adds MiddleButtonCenterEngravingLocation_VA3BRL for
                    // the moon resource on top of the five-button light slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonNightLight:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VALightOnIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.MiddleButtonCenterEngravingLocation_VA3BRL.Content = csd.FindResource("VANightLightMoonIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("VALightOffIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Five-button shade uses the center raise and lower slots and sets no bottom
                    // top-left icon, like the four-button shade.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShade:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VAShadeOpenIcon");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Open/close and its Type2 put Icon72 on top and Icon71 in the bottom top-left
                    // slot, with raise and lower in the LeftRight slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Blackout text uses code-built labels: a Blackout heading with 13, Open below
                    // it, and Close in the _VA2BRL3B3BRL bottom slot. The raise and lower icons
                    // come from resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlackoutText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blackout", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Blackout open/close combines the Icon72 and Icon71 pair with a Blackout
                    // heading in the top-right slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlackoutOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlackoutOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blackout", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Blind text uses the blind-specific raise and lower resources in the center
                    // slots instead of the shared light and shade ones.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlindText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blind", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VABlindRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VABlindLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Blind open/close places Icon68 and Icon67 in the raise and lower slots,
                    // where most open/close cases use the shared raise and lower resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlindOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlindOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blind", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon68");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon67");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade/blind puts ShadeBlindIcon on top, with the same Icon68, Icon67 and
                    // Icon71 slots as blind open/close and no heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShadeBlind:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ShadeBlindIcon");
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon68");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("Icon67");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Drape text uses the drape spread and cover resources between the Open and
                    // Close labels.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonDrapeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Drape", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeSpreadIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VADrapeCoverIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Five-button light text mirrors the four-button light text case in the same
                    // slots.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonLightText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Light", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("On");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Off");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Screen text is the five-button text layout with a Screen heading and the
                    // shared raise and lower resources.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonScreenText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Screen", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade text repeats the same layout with a Shade heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShadeText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade open/close and its Type2 pair the Icon72 and Icon71 resources with a
                    // Shade heading in the top-right slot.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShadeOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShadeOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // This type matches blind open/close in its top and bottom slots but uses the
                    // shared raise and lower resources and adds VABrownThrasherIcon in the middle
                    // center slot. Each slot is distinct, so assigning the middle slot last has no
                    // effect on the others.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonBlindWithMiddleIcon:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Blind", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        csd.MiddleButtonCenterEngravingLocation_VA3BRL.Content = csd.FindResource("VABrownThrasherIcon");
                        break;

                    // Shade 1 text differs from shade text only in the heading string.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShade1Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 1", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Shade 2 text changes only the heading string compared with Shade 1.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonShade2Text:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Shade 2", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Sheer text uses the five-button text layout with a Sheer heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonSheerText:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Sheer", 13);
                        csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Open");
                        csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = new EngravingTextBlock("Close");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Sheer open/close and its Type2 follow the open/close pattern with a Sheer
                    // heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonSheerOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonSheerOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Sheer", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Skylight open/close uses the same six slots with a Skylight heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonSkylightOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonSkylightOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Skylight", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Drapery open/close, with its Type2, is the open/close pattern with a Drapery
                    // heading.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonDraperyOpenClose:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA5ButtonDraperyOpenCloseType2:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("Icon72");
                        csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Content = new EngravingTextBlock("Drapery", 13);
                        csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeRaiseIcon");
                        csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Content = csd.FindResource("VALightShadeLowerIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Content = csd.FindResource("Icon71");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        break;

                    // Besides the three icon slots, this case replaces the whole Margin of
                    // Led_Off, so its right and bottom parts become 0. Nothing in this method sets
                    // that margin back, so the element keeps it for any later call on the same
                    // control.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonServicePrivacy:
                        csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("ServiceIcon");
                        csd.BottomButtonTopLeftEngravingLocation_VA2B.Content = csd.FindResource("PrivacyIcon");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        csd.Led_Off.Margin = new Thickness(8.065, 142.858, 0, 0);
                        break;

                    // Blank types show only the logo. The logo slot's Margin becomes 5 on the left
                    // and 18 at the bottom, and its HorizontalAlignment becomes Center. No other
                    // case in this method sets either property, so these values stay on the
                    // element for later calls on the same control.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonBlank:
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonBlankType2:
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Content = csd.FindResource("VABelridorLogo");
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Margin = new Thickness(5, 0, 0, 18);
                        csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.HorizontalAlignment = HorizontalAlignment.Center;
                        break;

                    // Corridor/privacy uses a different slot set from the other two-button cases:
                    // the top center slot, the bottom center _VA2BH slot, and a bottom-center
                    // _VA2BL slot for the logo. It gives Led_Off the same margin as the
                    // service/privacy case.
                    case ModelInfo.ModelAppearanceType.PicoKits.VA2ButtonCorridorPrivacy:
                        csd.TopButtonCenterEngravingLocation_VA2B.Content = csd.FindResource("CoridorLight");
                        csd.BottomButtonCenterEngravingLocation_VA2BH.Content = csd.FindResource("PrivacyIcon");
                        csd.BottomButtonBottomCenterEngravingLocation_VA2BL.Content = csd.FindResource("VABelridorLogo");
                        csd.Led_Off.Margin = new Thickness(8.065, 142.858, 0, 0);
                        break;

                    // Any type value without its own case lands here and leaves every slot as it
                    // was, so such a model shows no engravings until it gets a case above.
                    default:
                        break;
                        
                }
            }
        }
        #endregion
    }
}
