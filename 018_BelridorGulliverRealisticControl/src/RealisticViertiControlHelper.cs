/*
 * Maps a keypad appearance value to a ButtonKit: the resource key of the background drawing plus
 * the column layouts to show, taken from a ColumnButtonsGroup the caller builds. Each layout name
 * comes in three appearance variants, StartingImage, RecentlyAdded and Offline, and all three give
 * the same kit. The class also offers a lookup of the RadioButton inside a button grid.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.RealisticControls
{
	public static class RealisticViertiControlHelper
	{
		public static ButtonKit? GetButtonKit(object? modelAppearance,
			ColumnButtonsGroup buttonGroup)
		{
			// Takes object?, so a null or a value of another type returns null instead of failing
			// on a cast.
			if (modelAppearance is not ModelAppearanceType.ViertiKeypads viertiModelAppearance)
			{
				return null;
			}

			// Single layouts use only column 1 (index 0). Two-gang layouts take their first part
			// from column 1 and their second from column 2 (index 1). When both parts match, the
			// whole two-column array is passed. For example,
			// Vierti_4BGang3BRL2B_OfflineImagePullDownMenu gives key ViertiKeypad3BRL2B with
			// Buttons3RL[0] and Buttons2B[1], so two columns are drawn. Any value not listed gives
			// null, and the keypad then shows no buttons.
			return viertiModelAppearance switch
			{
				ModelAppearanceType.ViertiKeypads.Vierti_2B_StartingImagePullDownMenu
				or ModelAppearanceType.ViertiKeypads.Vierti_2B_RecentlyAddedImagePullDownMenu
				or ModelAppearanceType.ViertiKeypads.Vierti_2B_OfflineImagePullDownMenu => new(
					"ViertiKeypad2B", buttonGroup.Buttons2B[0]
				),
				ModelAppearanceType.ViertiKeypads.Vierti_3BRL_StartingImagePullDownMenu
				or ModelAppearanceType.ViertiKeypads.Vierti_3BRL_RecentlyAddedImagePullDownMenu
				or ModelAppearanceType.ViertiKeypads.Vierti_3BRL_OfflineImagePullDownMenu => new(
					"ViertiKeypad3BRL", buttonGroup.Buttons3RL[0]
				),
				ModelAppearanceType.ViertiKeypads.Vierti_4B_StartingImagePullDownMenu
				or ModelAppearanceType.ViertiKeypads.Vierti_4B_RecentlyAddedImagePullDownMenu
				or ModelAppearanceType.ViertiKeypads.Vierti_4B_OfflineImagePullDownMenu => new(
					"ViertiKeypad4B", buttonGroup.Buttons4B[0]
				),

				ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad2B2B", buttonGroup.Buttons2B),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B3BRL_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B3BRL_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B3BRL_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad2B3BRL", buttonGroup.Buttons2B[0], buttonGroup.Buttons3RL[1]),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B4B_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B4B_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang2B4B_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad2B4B", buttonGroup.Buttons2B[0], buttonGroup.Buttons4B[1]),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL2B_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL2B_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL2B_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad3BRL2B", buttonGroup.Buttons3RL[0], buttonGroup.Buttons2B[1]),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL3BRL_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL3BRL_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL3BRL_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad3BRL3BRL", buttonGroup.Buttons3RL),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL4B_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL4B_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang3BRL4B_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad3BRL4B", buttonGroup.Buttons3RL[0], buttonGroup.Buttons4B[1]),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B2B_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B2B_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B2B_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad4B2B", buttonGroup.Buttons4B[0], buttonGroup.Buttons2B[1]),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B3BRL_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B3BRL_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B3BRL_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad4B3BRL", buttonGroup.Buttons4B[0], buttonGroup.Buttons3RL[1]),
				ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B4B_StartingImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B4B_RecentlyAddedImagePullDownMenu or ModelAppearanceType.ViertiKeypads.Vierti_4BGang4B4B_OfflineImagePullDownMenu => new ButtonKit(
					"ViertiKeypad4B4B", buttonGroup.Buttons4B),
				_ => null
			};
		}

		/// <summary>
		/// Finds the RadioButton in a button grid through UtilityFunctions.FindVisualChild, passing
		/// false. The return type is nullable, so callers must handle a grid that has no
		/// RadioButton.
		/// </summary>
		public static RadioButton? GetRadioButton(Grid buttonGrid)
		{
			return UtilityFunctions.FindVisualChild<RadioButton>(buttonGrid, false);
		}
	}
}
