/*
 * Sets the drawn remote's status LED and its per-button programming-target labels from the model
 * held in PicoType. Two static helpers each take the control instance, read its properties and
 * write straight to its named child elements, so those elements must exist before either runs.
 * SetupLeds only toggles the two LED images. SetupProgrammingTargetAnnotation builds fresh text
 * blocks and fills them with localized strings from the VisualIdManager I18N manager. It then
 * places them into up to five TargetLocation slots, positioned by which of five button layouts the
 * model falls into. The two helpers share no state and can run in either order.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.ModelViews;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPicoProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticPicoProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Setup status LEDs.
        /// </summary>
        /// <param name="csd">Pico or DIVA device.</param>
        private static void SetupLeds(RealisticPicoProgrammableDevice csd)
        {
            // Led_Off is collapsed on every path below, so the unlit image is never shown; the
            // model only decides whether Led_On is visible.
            switch (csd.PicoType)
            {
                // The D_ models and every P_ model listed down to the first break end with both
                // images collapsed, so no LED appears for them.
                case PicoKits.D_PICO:
                case PicoKits.D_PICO2:
                case PicoKits.D_PICO3:
                case PicoKits.D_PICO4:
                case PicoKits.D_PICO3H:
                case PicoKits.D_PICO4H:
                case PicoKits.D_PICO3H2:
                case PicoKits.D_PICO3HCI:
                case PicoKits.D_PICO3SCLI:
                case PicoKits.D_PICO3SCL:
				case PicoKits.D_PICO3SLEE:

				case PicoKits.P_HALF_DOME_BUTTON_POLISHED_NICKEL:
				case PicoKits.P_HALF_DOME_BUTTON_ANTIQUE_PEWTER:
				case PicoKits.P_HALF_DOME_BUTTON_REAL_DARK_BRONZE:
				case PicoKits.P_HALF_DOME_BUTTON_ANTIQUE_BRONZE:
				case PicoKits.P_HALF_DOME_BUTTON_IVORY:
                case PicoKits.P_HALF_DOME_BUTTON_LIGHT_ALMOND:
				case PicoKits.P_HALF_DOME_BUTTON_BRIGHT_BRASS:
				case PicoKits.P_HALF_DOME_BUTTON_WALNUT:
				case PicoKits.P_HALF_DOME_BUTTON_DARK_WALNUT:
				case PicoKits.P_HALF_DOME_BUTTON_WHITE:
                case PicoKits.P_HALF_DOME_BUTTON_GLOSSY_WHITE:
				case PicoKits.P_HALF_DOME_BUTTON_GLOSSY_LIGHT_ALMOND:
				case PicoKits.P_HALF_DOME_BUTTON_GLOSSY_DARK_WALNUT:

                // P_PICO_2B_R_SQUARE is in this no-LED group, while its _AS variant further down
                // shows the LED.
                case PicoKits.P_PICO_4B:
                case PicoKits.P_PICO_5B:
                case PicoKits.P_HALF_DOME_BUTTON_2B_RAISE_LOWER:
                case PicoKits.P_PICO_2B_R_SQUARE:

					case PicoKits.P_HD_BUTTON_SIMPLE_WALNUT:
					case PicoKits.P_HD_BUTTON_SIMPLE_DARK_WALNUT:
					case PicoKits.P_HD_BUTTON_SIMPLE_LIGHT_ALMOND:
					case PicoKits.P_HD_BUTTON_SIMPLE_BRIGHT_BRASS:
					case PicoKits.P_HD_BUTTON_SIMPLE_ANTIQUE_BRONZE:
					case PicoKits.P_HD_BUTTON_SIMPLE_REAL_DARK_BRONZE:
					case PicoKits.P_HD_BUTTON_SIMPLE_ANTIQUE_PEWTER:
					case PicoKits.P_HD_BUTTON_SIMPLE_IVORY:
					case PicoKits.P_HD_BUTTON_SIMPLE_POLISHED_NICKEL:

					case PicoKits.P_4_BUTTON_RAISE_LOWER:
					case PicoKits.P_HD_BUTTON_RAISE_LOWER:
					case PicoKits.P_4_BUTTON_SIMPLE_RAISE_LOWER:
					case PicoKits.P_4_BUTTON_TOP_BOTTOM_LEVER:
					case PicoKits.P_4_BUTTON_LEFT_RIGHT_LEVER:

                    // These devices show no status LED.
                    csd.Led_On.Visibility = System.Windows.Visibility.Collapsed;
                    csd.Led_Off.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                // These two cases have no body and fall through to default, so they behave exactly
                // like any model not named in this switch, BLANK included, and show the lit LED.
                case PicoKits.P_PICO_2B_R_SQUARE_AS:
                case PicoKits.P_PICO_2B_ROUND_AS:

                default:
                    csd.Led_On.Visibility = System.Windows.Visibility.Visible;
                    csd.Led_Off.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Slots 2 to 4 are collapsed on every call. The grid ends visible only when PicoType is
        /// not BLANK and IsShowProgrammingTarget is true; otherwise it stays collapsed and no
        /// label is touched.
        /// </summary>
        private static void SetupProgrammingTargetAnnotation(RealisticPicoProgrammableDevice csd)
        {
            // Collapsing first means clearing IsShowProgrammingTarget or switching to BLANK hides
            // the whole annotation. The grid and slots 2 to 4 are reset here, so a slot an earlier
            // call made visible is hidden when the new layout does not use it.
            csd.ProgrammingTargetGrid.Visibility = Visibility.Collapsed;
            csd.TargetLocation2.Visibility = Visibility.Collapsed;
            csd.TargetLocation3.Visibility = Visibility.Collapsed;
            csd.TargetLocation4.Visibility = Visibility.Collapsed;
            if (csd.PicoType != PicoKits.BLANK && csd.IsShowProgrammingTarget)
            {
                // A separate TextBlock per slot is needed because a WPF element can have only one
                // parent, so one block cannot be the Content of two slots. New blocks are made on
                // every call and replace the old ones only in the slots that get new content.
                TextBlock center = new TextBlock();
                TextBlock leftTop = new TextBlock();
                TextBlock leftBottom = new TextBlock();
                TextBlock rightTop = new TextBlock();
                TextBlock rightBottom = new TextBlock();

                // All five blocks share Arial at 12 device-independent units, so changing these
                // two values changes every label at once.
                double fontSize = 12;
                FontFamily fontFamily = new FontFamily("Arial");
                center.FontFamily = leftTop.FontFamily = leftBottom.FontFamily = rightTop.FontFamily = rightBottom.FontFamily = fontFamily;
                center.FontSize = leftTop.FontSize = leftBottom.FontSize = rightTop.FontSize = rightBottom.FontSize = fontSize;
                // Only this block wraps; it is the one placed in slot 3 by layouts 3 and 5.
                leftBottom.TextWrapping = TextWrapping.Wrap;

                // The zone flag picks the keys for the two labels every layout uses, slot 1 and
                // slot 5: zone target keys when true, local target 1 and global target 5 when
                // false.
                if (csd.IsShowZoneProgrammingTarget)
                {
                    center.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_ENUM_ZONE_TARGET_1);
                    rightBottom.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_ENUM_ZONE_TARGET_5);
                }
                else
                {
                    center.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_ENUM_LOCAL_TARGET_1);
                    rightBottom.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_5);
                }

                // Each group of cases below is one layout, and the sketch above each group shows
                // where buttons 1 to 5 sit. A model named in no case sets no slot, yet the grid is
                // still made visible at the end.
                switch (csd.PicoType)
                {
                    /// Pico layout 1:
                    ///			1								
                    ///		5
                    case PicoKits.P_PICO_2B:
                    // Layout 1 fills only slots 1 and 5.
                    case PicoKits.D_PICO:
                    case PicoKits.D_PICO3:
                    case PicoKits.D_PICO3H:
                    case PicoKits.D_PICO3H2:
                    case PicoKits.D_PICO3HCI:
                    case PicoKits.D_PICO3SCL:

                    case PicoKits.P_PICO_2B_ROUND:
                    case PicoKits.P_PICO_2B_R_SQUARE_AS:
                    case PicoKits.P_PICO_2B_ROUND_AS:

                    case PicoKits.P_PICO_2B_AS:
                    case PicoKits.P_HALF_DOME_BUTTON_AS:

                            // Thickness takes left, top, right and bottom, so 80-15 puts slot 1 at
                            // 40 across and 65 down, and slot 5 is set 50 in from the left and 60
                            // from the bottom.
                            csd.TargetLocation1.Content = center;
                        csd.TargetLocation1.Visibility = Visibility.Visible;
                        csd.TargetLocation1.Margin = new Thickness( 40, 80-15, 0, 0);

                        csd.TargetLocation5.Content = rightBottom;
                        csd.TargetLocation5.Visibility = Visibility.Visible;
                        csd.TargetLocation5.Margin = new Thickness(50, 0, 0, 60);
                        break;
                    
                    /// Pico layout 2:
                    ///			1								
                    ///	2					4				
                    /// 
                    /// 		5
                    case PicoKits.P_HALF_DOME_BUTTON_3B:
                    // Layout 2; its code is identical to layout 4 below.
                    case PicoKits.P_HALF_DOME_BUTTON_4B:

                    case PicoKits.P_HALF_DOME_BUTTON_3B_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_4B_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_3B_AS:
                    case PicoKits.P_HALF_DOME_BUTTON_4B_AS:
                    case PicoKits.P_HALF_DOME_BUTTON_3B_POWER_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_4B_POWER_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_3B_AS_POWER_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_4B_AS_POWER_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_3B_POWER_REVERSE_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_4B_POWER_REVERSE_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_3B_AS_POWER_REVERSE_SCENE_CENTER:
                    case PicoKits.P_HALF_DOME_BUTTON_4B_AS_POWER_REVERSE_SCENE_CENTER:
					case PicoKits.P_4_BUTTON_1_LEVER:
					case PicoKits.P_4_BUTTON_1_LEVER_AS:
					case PicoKits.P_4_BUTTON_2_LEVERS:
					case PicoKits.P_4_BUTTON_2_LEVERS_AS:
					case PicoKits.P_4_BUTTON_TALLMOST_SQUARE:
                            // 55-20 places slot 1 at 45 across and 35 down, the value shared by
                            // layouts 2 to 5.
                            csd.TargetLocation1.Content = center;
                        csd.TargetLocation1.Visibility = Visibility.Visible;
                        csd.TargetLocation1.Margin = new Thickness(45, 55-20, 0, 0);

        				// Slots 2 and 4 always get global target keys, even when
        				// IsShowZoneProgrammingTarget is true. Their margins are never set here,
        				// so they keep whatever margin they already had.
        				leftTop.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_2);
    	    			csd.TargetLocation2.Content = leftTop;
		        		csd.TargetLocation2.Visibility = Visibility.Visible;

		        	    rightTop.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_4);
        				csd.TargetLocation4.Content = rightTop;
        				csd.TargetLocation4.Visibility = Visibility.Visible;

                        // In layouts 2 to 5 slot 5 gets a bottom margin of 40, which is 20 less
                        // than the 60 used by layout 1.
                        csd.TargetLocation5.Content = rightBottom;
                        csd.TargetLocation5.Visibility = Visibility.Visible;
                        csd.TargetLocation5.Margin = new Thickness(50, 0, 0, 40);
                        break;

                    /// Pico layout 3:
                    ///			1								
                    /// 
                    /// 				3
                    /// 		5
					case PicoKits.P_HALF_DOME_BUTTON_2B_RAISE_LOWER:
                    // Layout 3 uses slot 3 for button 3 instead of slots 2 and 4.
                    case PicoKits.P_HALF_DOME_BUTTON_2B_RAISE_LOWER_AS:
						csd.TargetLocation1.Content = center;
                        csd.TargetLocation1.Visibility = Visibility.Visible;
                        csd.TargetLocation1.Margin = new Thickness(45, 55-20, 0, 0);

                        // The zone text for button 3 is placed 20 further right than the global
                        // text, with a left margin of 50 versus 30. Both are 140-20 = 120 down.
                        if (csd.IsShowZoneProgrammingTarget)
                        {
                            leftBottom.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_ENUM_ZONE_TARGET_3);
                            csd.TargetLocation3.Margin = new Thickness(50, 140-20, 0, 0);
                        }
                        else
                        {
                            leftBottom.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_3);
                            csd.TargetLocation3.Margin = new Thickness(30, 140-20, 0, 0);
                        }
    	        		csd.TargetLocation3.Content = leftBottom;
        				csd.TargetLocation3.Visibility = Visibility.Visible;

                        csd.TargetLocation5.Content = rightBottom;
                        csd.TargetLocation5.Visibility = Visibility.Visible;
                        csd.TargetLocation5.Margin = new Thickness(50, 0, 0, 40);
                        break;

                    /// Pico layout 4:
                    ///			1								
                    ///	2							4				
                    /// 
                    /// 		5
					case PicoKits.P_PICO_4B:
                    // Layout 4 runs the same code as layout 2.
                    case PicoKits.P_6_BUTTON:

                    case PicoKits.P_HD_BUTTON_SQUARE:
					case PicoKits.P_HD_BUTTON_SQUARE_AS:
					case PicoKits.P_HD_BUTTON_SQUARE_AS_SCENE:
					case PicoKits.P_HD_BUTTON_SQUARE_SCENE:

					case PicoKits.P_HD_BUTTON_SQUARE_NO_RELEASE:
					case PicoKits.P_HD_BUTTON_SQUARE_AS_NO_RELEASE:
					case PicoKits.P_HD_BUTTON_SQUARE_AS_SCENE_NO_RELEASE:
					case PicoKits.P_HD_BUTTON_SQUARE_SCENE_NO_RELEASE:
                        csd.TargetLocation1.Content = center;
                        csd.TargetLocation1.Visibility = Visibility.Visible;
                        csd.TargetLocation1.Margin = new Thickness(45, 55-20, 0, 0);

        				leftTop.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_2);
    	    			csd.TargetLocation2.Content = leftTop;
		        		csd.TargetLocation2.Visibility = Visibility.Visible;

                        rightTop.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_4);
        				csd.TargetLocation4.Content = rightTop;
        				csd.TargetLocation4.Visibility = Visibility.Visible;

                        csd.TargetLocation5.Content = rightBottom;
                        csd.TargetLocation5.Visibility = Visibility.Visible;
                        csd.TargetLocation5.Margin = new Thickness(50, 0, 0, 40);
                        break;

                    /// 5 Button layout:
                    ///			1								
                    ///	2				4			3		5				
                    case PicoKits.P_PICO_5B:
					// The five-button layout fills all five slots.
					case PicoKits.P_HALF_DOME_BUTTON_5B:
					case PicoKits.P_HALF_DOME_BUTTON_5B_AS:
					case PicoKits.P_HALF_DOME_BUTTON_5B_POWER:
					case PicoKits.P_HALF_DOME_BUTTON_5B_AS_POWER:
					case PicoKits.P_HALF_DOME_BUTTON_5B_POWER_REVERSE:
                            csd.TargetLocation1.Content = center;
                        csd.TargetLocation1.Visibility = Visibility.Visible;
                        csd.TargetLocation1.Margin = new Thickness(45, 55-20, 0, 0);

        				leftTop.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_2);
    	    			csd.TargetLocation2.Content = leftTop;
		        		csd.TargetLocation2.Visibility = Visibility.Visible;

                        // The non-zone key here is IDS_ENUM_GLOBAL_TARGET_3, which is a different
                        // key from the IDS_GLOBAL_TARGET_3 used for button 3 in layout 3.
                        if (csd.IsShowZoneProgrammingTarget)
                        {
                            leftBottom.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_ENUM_ZONE_TARGET_3);
                        }
                        else
                        {
                            leftBottom.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_ENUM_GLOBAL_TARGET_3);
                        }
    	        		// Unlike layout 3, this layout sets no margin on slot 3. It keeps whatever
    	        		// margin it last had, which may be a layout 3 value if the model changed.
    	        		csd.TargetLocation3.Content = leftBottom;
        				csd.TargetLocation3.Visibility = Visibility.Visible;

        				rightTop.Text = VisualIdManager.GetManager().GetI18NManager().GetString(Gulliver.Infrastructure.I18N.I18NStringKey.IDS_GLOBAL_TARGET_4);
        				csd.TargetLocation4.Content = rightTop;
        				csd.TargetLocation4.Visibility = Visibility.Visible;

                        csd.TargetLocation5.Content = rightBottom;
                        csd.TargetLocation5.Visibility = Visibility.Visible;
                        csd.TargetLocation5.Margin = new Thickness(50, 0, 0, 40);
                        break;
                }

                // Reached for every non-BLANK model once the flag is set, whether or not a case
                // above matched.
                csd.ProgrammingTargetGrid.Visibility = Visibility.Visible;
            }// end if (csd.PicoType != PicoKits.BLANK)
        }// end SetupProgrammingTargetAnnotation
    }
}
