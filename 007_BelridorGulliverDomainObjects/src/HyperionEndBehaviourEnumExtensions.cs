/*
 * Maps an end-of-day behaviour value to the preset byte that each shade layer takes at night. One
 * method handles sheer shades and the other handles blackouts. Both read the open and close preset
 * numbers from the shared DefaultAssignableObjectValues singleton on every call, narrow them to
 * byte, and use 255 for a layer that keeps its position.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
	public static class HyperionEndBehaviourEnumExtensions
	{
		#region Public Methods

		public static byte GetNightTimeSheerPosition(this HyperionEndBehaviourEnum hyperionEndBehaviour)
		{
			byte nightTimeSheerPosition;
			// 255 marks a layer the behaviour leaves alone. The blackout method uses the same
			// marker, so a caller can tell "unaffected" apart from a real preset.
			byte NonAffectedSheerOrBlackout = 255;
			switch (hyperionEndBehaviour)
			{
				case HyperionEndBehaviourEnum.OpenAll:
					nightTimeSheerPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.OpenPresetNumber;
					break;
				// CloseSheerAndOpenBlackouts closes the sheer here, and the blackout method opens
				// the blackouts. The pair is (close preset, open preset).
				case HyperionEndBehaviourEnum.CloseSheerAndOpenBlackouts:
					nightTimeSheerPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.ClosePresetNumber;
					break;
				case HyperionEndBehaviourEnum.CloseSheerOnly:
					nightTimeSheerPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.ClosePresetNumber;
					break;
				// UnAffected returns 255 from both methods, so neither layer is moved.
				case HyperionEndBehaviourEnum.UnAffected:
					nightTimeSheerPosition = NonAffectedSheerOrBlackout;
					break;
				// Any enum value not listed falls back to open, the same as OpenAll.
				default:
					nightTimeSheerPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.OpenPresetNumber;
					break;
			}
			return nightTimeSheerPosition;
		}

		public static byte GetNightTimeBlackoutPosition(this HyperionEndBehaviourEnum hyperionEndBehaviour)
		{
			byte nightTimeBlackoutPosition;
			byte NonAffectedSheerOrBlackout = 255;
			switch (hyperionEndBehaviour)
			{
				case HyperionEndBehaviourEnum.OpenAll:
					nightTimeBlackoutPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.OpenPresetNumber;
					break;
				case HyperionEndBehaviourEnum.CloseSheerAndOpenBlackouts:
					nightTimeBlackoutPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.OpenPresetNumber;
					break;
				case HyperionEndBehaviourEnum.CloseSheerOnly:
					// CloseSheerOnly leaves blackouts at 255, so the pair across both methods is
					// (close preset, 255).
					nightTimeBlackoutPosition = NonAffectedSheerOrBlackout;
					break;
				case HyperionEndBehaviourEnum.UnAffected:
					nightTimeBlackoutPosition = NonAffectedSheerOrBlackout;
					break;
				default:
					nightTimeBlackoutPosition = (byte)Singleton<DefaultAssignableObjectValues>.Instance.OpenPresetNumber;
					break;
			}
			return nightTimeBlackoutPosition;
		}

		#endregion Public Methods
	}
}
