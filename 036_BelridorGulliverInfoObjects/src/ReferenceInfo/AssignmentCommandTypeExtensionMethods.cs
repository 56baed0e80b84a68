/*
 * Sorts lighting commands into kinds. CanBeChangedTo says whether a programmed command may be
 * swapped for another, CompareForLightLevelValue says whether two commands have comparable light
 * level values, and the Is... methods test a single command for one kind, such as flash, security,
 * occupancy, sequence or lock state. Every method is a pure switch or comparison on enum values,
 * so nothing is shared and calls can come in any order. A command that is not named gets false,
 * except in IsFadeSupported and IsCommandParameterResetSupported, which default to true.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public static class AssignmentCommandTypeExtensionMethods
	{
		/// <summary>
		/// Checks if sourceCommand can be changed to targetCommand
		/// </summary>
		/// <param name="sourceCommand"></param>
		/// <param name="targetCommand"></param>
		/// <returns></returns>
		public static bool CanBeChangedTo(this AssignmentCommandType sourceCommand, AssignmentCommandType targetCommand)
		{
			// Starts false, so a source command with no case below, or a target outside its case's
			// list, is refused.
			bool canBeAllowed = false;
			// Identity is checked first, so every command, even one the switch never names, may be
			// kept as itself.
			if(sourceCommand == targetCommand)
			{
				canBeAllowed = true;//any change allowed to itself
			}
			else
			{
				// The rules are not symmetric. GotoLevel may become GotoLevelWithOptions, and so
				// may GotoSwitchedLevel, yet GotoLevel may not become GotoSwitchedLevel. A caller
				// that needs both directions must call the method twice.
				switch(sourceCommand)
				{
					//------------level commands----------------
					case AssignmentCommandType.GotoLevelWithOptions:
						//Autogen: GotoLevelWithOptions --> GotoLevel or GotoSwitchedLevel
						canBeAllowed = (targetCommand == AssignmentCommandType.GotoLevel) ||
							(targetCommand == AssignmentCommandType.GotoSwitchedLevel) ||
							(targetCommand == AssignmentCommandType.GoToSecurityFlash) ||
							(targetCommand == AssignmentCommandType.GoToSecuritySwitchedFlash);
						break;

					case AssignmentCommandType.GotoLevel:
						//Autogen: GotoLevel --> GotoLevelWithOptions
						canBeAllowed = (targetCommand == AssignmentCommandType.GotoLevelWithOptions) || (targetCommand == AssignmentCommandType.GoToSecurityFlash);
						break;

					case AssignmentCommandType.GotoSwitchedLevel:
						//Autogen: GotoSwitchedLevel --> GotoLevelWithOptions
						canBeAllowed = (targetCommand == AssignmentCommandType.GotoLevelWithOptions) || (targetCommand == AssignmentCommandType.GoToSecuritySwitchedFlash);
						break;

					// Each flash pairs with its own level kind: GoToSecurityFlash reaches
					// GotoLevel and GoToSecuritySwitchedFlash reaches GotoSwitchedLevel. Either
					// one reaches GotoLevelWithOptions and the other flash.
					case AssignmentCommandType.GoToSecurityFlash:
						canBeAllowed = (targetCommand == AssignmentCommandType.GotoLevel) || (targetCommand == AssignmentCommandType.GotoLevelWithOptions) || (targetCommand == AssignmentCommandType.GoToSecuritySwitchedFlash);
						break;

					case AssignmentCommandType.GoToSecuritySwitchedFlash:
						canBeAllowed = (targetCommand == AssignmentCommandType.GotoSwitchedLevel) || (targetCommand == AssignmentCommandType.GotoLevelWithOptions) ||
							(targetCommand == AssignmentCommandType.GoToSecurityFlash);
						break;

					// Occupied and unoccupied commands swap only with their AndEvaluate partner,
					// so SetOccupiedLevel can never become SetUnOccupiedLevel.
					case AssignmentCommandType.SetOccupiedLevel:
						canBeAllowed = targetCommand == AssignmentCommandType.SetOccupiedLevelAndEvaluate;
						break;

					case AssignmentCommandType.SetOccupiedLevelAndEvaluate:
						canBeAllowed = targetCommand == AssignmentCommandType.SetOccupiedLevel;
						break;

					case AssignmentCommandType.SetUnOccupiedLevel:
						canBeAllowed = targetCommand == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate;
						break;

					case AssignmentCommandType.SetUnoccupiedLevelAndEvaluate:
						canBeAllowed = targetCommand == AssignmentCommandType.SetUnOccupiedLevel;
						break;

					// Because the two labels share one case, OpenMotor and CloseMotor can each
					// become the other.
					case AssignmentCommandType.OpenMotor:
					case AssignmentCommandType.CloseMotor:
						//Autogen: OpenMotor <--> CloseMotor
						canBeAllowed = targetCommand == AssignmentCommandType.CloseMotor || targetCommand == AssignmentCommandType.OpenMotor;
						break;

					//------------Sequence commands----------------
					case AssignmentCommandType.SequenceStop:
					// All six sequence commands share one case, so each may become any of the
					// others. These six are exactly the commands that IsSequenceCommand and
					// IsSequenceGoToCommand accept between them.
					case AssignmentCommandType.SequencePause:
					case AssignmentCommandType.SequenceStartNext:
					case AssignmentCommandType.SequencePrevious:
					case AssignmentCommandType.GoToSequenceStep:
					case AssignmentCommandType.SequenceContinue:
						//Autogen: No or Any << --> >> SequenceStop, SequencePause, SequenceStartNext, SequencePrevious, GoToSequenceStep, SequenceContinue
						canBeAllowed = (targetCommand == AssignmentCommandType.SequenceContinue) ||
							(targetCommand == AssignmentCommandType.SequencePause) ||
							(targetCommand == AssignmentCommandType.SequencePrevious) ||
							(targetCommand == AssignmentCommandType.SequenceStartNext) ||
							(targetCommand == AssignmentCommandType.SequenceStop) ||
							(targetCommand == AssignmentCommandType.GoToSequenceStep);
						break;

					//------------Kaleido commands----------------
					case AssignmentCommandType.GoToLoadState:
					case AssignmentCommandType.GoToNaturalShow:
					// ActivateKaleidoDisplay shares this case, so it, GoToLoadState and
					// GoToNaturalShow form one group of three that may all swap freely.
					case AssignmentCommandType.ActivateKaleidoDisplay:
						//Autogen: Kaleido commands : No or Any << --> >> GoToLoadState, GoToNaturalShow
						canBeAllowed = targetCommand == AssignmentCommandType.GoToNaturalShow || targetCommand == AssignmentCommandType.GoToLoadState || targetCommand == AssignmentCommandType.ActivateKaleidoDisplay;
						break;

					// Every other source command, such as a security level or lock state command,
					// can only be kept as itself.
					default:
						break;
				}
			}
			return canBeAllowed;
		}

		/// <summary>
		/// Checks if command falls inside same category of "LightLevelValue" compare
		/// </summary>
		public static bool CompareForLightLevelValue(this AssignmentCommandType firstCommand, AssignmentCommandType secondCommand)
		{
			// Equal commands always match; the switch only widens the match for pairs that differ.
			var result = firstCommand == secondCommand;

			if (!result)
			{
				// The relation is symmetric but not transitive. GotoLevel matches
				// GotoLevelWithOptions, which matches GotoSwitchedLevel, yet GotoLevel and
				// GotoSwitchedLevel do not match. A command with no case, such as a flash command,
				// matches only itself.
				switch (firstCommand)
				{
					case AssignmentCommandType.GoToLoadState:
						result = secondCommand == AssignmentCommandType.GotoLevel
						|| secondCommand == AssignmentCommandType.GoToNaturalShow
						|| secondCommand == AssignmentCommandType.GotoLevelWithOptions;
						break;
					case AssignmentCommandType.GoToNaturalShow:
						result = secondCommand == AssignmentCommandType.GotoLevel
						|| secondCommand == AssignmentCommandType.GoToLoadState
						|| secondCommand == AssignmentCommandType.GotoLevelWithOptions;
						break;
					case AssignmentCommandType.GotoLevelWithOptions:
						result = secondCommand == AssignmentCommandType.GotoLevel
						|| secondCommand == AssignmentCommandType.GotoSwitchedLevel
						|| secondCommand == AssignmentCommandType.GoToLoadState
						|| secondCommand == AssignmentCommandType.GoToNaturalShow;

						break;
					case AssignmentCommandType.GotoLevel:
						result = secondCommand == AssignmentCommandType.GotoLevelWithOptions
						|| secondCommand == AssignmentCommandType.GoToLoadState
						|| secondCommand == AssignmentCommandType.GoToNaturalShow;
						break;
					case AssignmentCommandType.GotoSwitchedLevel:
						result = secondCommand == AssignmentCommandType.GotoLevelWithOptions;
						break;

				}
			}

			return result;

		}

		/// <summary>
		/// Only the two flash commands count here. The security level commands are tested by
		/// IsSecurityLevelCommand, and no command is in both sets.
		/// </summary>
		public static bool IsFlashCommand(this AssignmentCommandType currentCommand)
		{
			return (currentCommand == AssignmentCommandType.GoToSecurityFlash ||
				currentCommand == AssignmentCommandType.GoToSecuritySwitchedFlash);
		}

		public static bool IsSecurityLevelCommand(this AssignmentCommandType currentCommand)
		{
			return (currentCommand == AssignmentCommandType.GoToSecurityLevel ||
				currentCommand == AssignmentCommandType.GoToSecurityShadeLevel ||
				currentCommand == AssignmentCommandType.GoToSecuritySwitchedLevel ||
				currentCommand == AssignmentCommandType.GoToSecurityShadeLevelWithTilt);
		}
		public static bool IsOccupiedLevelCommand(this AssignmentCommandType currentCommand)
		{
			return (currentCommand == AssignmentCommandType.SetOccupiedLevel ||
				currentCommand == AssignmentCommandType.SetOccupiedLevelAndEvaluate);
		}

		public static bool IsUnoccupiedLevelCommand(this AssignmentCommandType currentCommand)
		{
			return (currentCommand == AssignmentCommandType.SetUnOccupiedLevel ||
				currentCommand == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate);
		}

		/// <summary>
		/// SequencePause and GoToSequenceStep are left out here and accepted by
		/// IsSequenceGoToCommand instead, so no command is true for both.
		/// </summary>
		public static bool IsSequenceCommand(this AssignmentCommandType currentCommand)
		{
			return currentCommand == AssignmentCommandType.SequenceStartNext ||
				   currentCommand == AssignmentCommandType.SequenceStop ||
				   currentCommand == AssignmentCommandType.SequencePrevious ||
				   currentCommand == AssignmentCommandType.SequenceContinue;
		}

		public static bool IsSequenceGoToCommand(this AssignmentCommandType currentCommand)
		{
			return currentCommand == AssignmentCommandType.GoToSequenceStep || currentCommand == AssignmentCommandType.SequencePause;   
		}

		public static bool IsLockStateCommand(this AssignmentCommandType currentCommand)
		{
			return currentCommand == AssignmentCommandType.GoToLockState || currentCommand == AssignmentCommandType.GoToDeviceLockState;
		}

		/// <summary>
		/// Methods to generate fade UI on some command groups
		/// </summary>
		public static bool IsFadeSupported(this AssignmentCommandType commandType)
		{
			// Fade counts as supported unless the command is one of the four listed, so any enum
			// member not named here gets fade UI.
			bool out_result = true;

			switch(commandType)
			{
				case AssignmentCommandType.GotoSwitchedLevel:
				case AssignmentCommandType.GotoSpeed:
				case AssignmentCommandType.GoToShadeLevel:
				case AssignmentCommandType.GotoExhaust:
					out_result = false;
					break;
				default:
					break;
			}

			return out_result;
		}

		public static bool IsDeviceIntensityCommand(this AssignmentCommandType commandType)
		{
			return commandType == AssignmentCommandType.SetStatusIntensity ||
				   commandType == AssignmentCommandType.SetBacklightIntensity;
		}

		public static bool IsCommandParameterResetSupported(this AssignmentCommandType commandType, AssignmentCommandParameterType assignmentCommandParameterType)
		{
			bool isSupported = true;
			// Only a Delay parameter can be refused. Every other parameter type can be reset for
			// every command, and Delay can be reset for all but RaiseShadeLevel and
			// LowerShadeLevel.
			if (assignmentCommandParameterType == AssignmentCommandParameterType.Delay)
			{
				switch (commandType)
				{
					case AssignmentCommandType.RaiseShadeLevel:
					case AssignmentCommandType.LowerShadeLevel:
						isSupported = false;
						break;
					default:
						break;
				}
			}
			return isSupported;
		}
	}
}
