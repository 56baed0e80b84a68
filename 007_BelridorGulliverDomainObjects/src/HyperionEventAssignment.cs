/*
 * Links one shade group to a level and a preset number within an event. All three values are fixed
 * at construction, and the preset's display name is looked up on demand.
 */

namespace Belridor.Gulliver.DomainObjects
{
	public class HyperionEventAssignment
	{
		#region Private Fields

		private ShadeGroup shadeGroup;
		private ushort level;
		private ushort presetNumber;

		#endregion Private Fields


		#region Constructors

		public HyperionEventAssignment(ShadeGroup shadeGroup, ushort level, ushort presetNumber)
		{
			this.level = level;
			this.shadeGroup = shadeGroup;
			this.presetNumber = presetNumber;
		}

		#endregion Constructors

		#region Public Properties

		public ShadeGroup ShadeGroup
		{
			get { return shadeGroup; }
		}

		public ushort Level
		{
			get { return level; }
		}

		public ushort PresetNumber
		{
			get { return presetNumber; }
		}

		public string PresetName
		{
			get
			{
				// The scene is looked up in the group's scene controller on every read. A preset
				// number with no matching scene yields an empty string rather than null.
				Scene shadeGroupPreset = shadeGroup.SceneController.GetChildSceneByNumber(presetNumber);
				if (shadeGroupPreset != null)
					return shadeGroupPreset.Name;
				else
					return string.Empty;
			}
		}

		#endregion Public Properties
	}
}
