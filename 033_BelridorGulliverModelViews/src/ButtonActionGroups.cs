/*
 * Groups of related button actions. Each member is tied by I18NInformation to the string id named
 * in its trailing comment, and that id gives the group's localized name.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// used to group together button actions that relate to one another.
	/// It is used in <see cref="ButtonInfoModelView"/> and 
	/// <see cref="ButtonGroupInfoModelView"/> for group identification.
	/// </summary>
	public enum ButtonActionGroups
	{
		/// <summary>
		/// Unknown is value 0 and so is the default; a group that was never set shows the "none"
		/// string.
		/// </summary>
		[I18NInformation(893)]
		Unknown, //IDS_MT_BUTTON_ACTION_GROUP_NONE = 893

		[I18NInformation(894)]
		SingleAction, //IDS_MT_BUTTON_ACTION_GROUP_SINGLE = 894

		[I18NInformation(895)]
		AdvancedToggle, //IDS_MT_BUTTON_ACTION_GROUP_ADVANCED_TOGGLE = 895

		[I18NInformation(1686)]
		DualAction, //IDS_MT_BUTTON_ACTION_GROUP_DUAL_ACTION = 1686

		[I18NInformation(16648)]
		Raise,//IDS_MT_BUTTON_ACTION_GROUP_RAISE = 16648

		[I18NInformation(16649)]
		Lower, //IDS_MT_BUTTON_ACTION_GROUP_LOWER = 16649

		[I18NInformation(21016)]
		ShadeToggle, //IDS_MT_BUTTON_ACTION_GROUP_SHADE_TOGGLE = 21016

		[I18NInformation(35718)]
		SceneToggle,
		// members named by 047, written here; numbers not in the first commit
		Master_Lower = 8,
		Master_Raise = 9,
		Master_Raise_Lower = 10,
		Page = 11,
		Undefined = 12 //IDS_MT_BUTTON_ACTION_GROUP_SCENE_TOGGLE = 35718
	}
}
