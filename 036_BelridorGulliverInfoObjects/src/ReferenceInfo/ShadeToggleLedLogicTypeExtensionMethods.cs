/*
 * Converts between the three shade-toggle "while moving" LED logic types and an equivalent pair:
 * the StateDependent programming model plus a per-step LedState. One method collapses any of the
 * three types to StateDependent. Another gives the step state: FlashFast, FlashSlow, or On for
 * everything else. The third rebuilds the shade-toggle type from StateDependent plus that state.
 * Running a shade-toggle type through the first two methods and then the third returns the
 * original type. For example, ShadeToggleFlashWhileMoving becomes StateDependent with FlashSlow,
 * and then becomes ShadeToggleFlashWhileMoving again.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public static class ShadeToggleLedLogicTypeExtensionMethods
	{
		/// <summary>
		/// This requires that object we are extending is a shade toggle <see cref="LedLogicType"/> that we are trying to convert to the programming model <see cref="LedLogicType"/>.
		/// </summary>
		/// <returns>Returns the programming model <see cref="LedLogicType"/> the passed in <paramref name="type"/> represents.</returns>
		public static LedLogicType GetLedLogicTypeOfShadeToggleProgrammingModel(
			this LedLogicType type)
		{
            LedLogicType logicType = type;

            // Only these three values change. Every other LedLogicType, StateDependent included,
            // is returned unchanged.
            if (type == LedLogicType.ShadeToggleOnWhileMoving ||
                type == LedLogicType.ShadeToggleFlashWhileMoving ||
                type == LedLogicType.ShadeToggleRapidFlashWhileMoving)
            {
                logicType = LedLogicType.StateDependent;
            }

            return logicType;
		}

		/// <summary>
		/// This requires that object we are extending is a <see cref="LedLogicType"/> that we are trying to convert to a <see cref="LedState"/>.
		/// </summary>
		/// <returns>Returns the <see cref="LedState"/> the passed in <paramref name="type"/> represents.</returns>
		public static LedState GetLedStateOfShadeToggleSequenceStep(
			this LedLogicType type)
		{
			// On is the fallback for every type except the two flash types. That includes
			// ShadeToggleOnWhileMoving and any type that is not a shade-toggle type.
			var ledState = LedState.On;

            if (type == LedLogicType.ShadeToggleRapidFlashWhileMoving)
			{
				ledState = LedState.FlashFast;
			}
			else if(type == LedLogicType.ShadeToggleFlashWhileMoving)
			{
				ledState = LedState.FlashSlow;
			}

			return ledState;
		}

		/// <summary>
		/// This extension requires that whatever object we are extending is an existing <see cref="LedLogicType"/> and we wish to return
		/// the equivalent of given <paramref name="state"/> <see cref="LedState"/>.
		/// </summary>
		/// <param name="type">
		/// The existing programming model <see cref="LedLogicType"/> that the 
		/// <see cref="LedState"/> sequence will transfer to.  Because we have to support when a System integrator
		/// starts adding physical LED controllers to the system, it's possible that we could
		/// have a sequence dependent on an <see cref="EntityType.AreaController"/> and then 
		/// we add <see cref="EntityType.GRX_3PBD"/>'s (which are not dependent) and would have to convert
		/// the sequences to non-state dependent based on the <see cref="LedLogicType"/> as we convert the model.
		/// </param>
		public static LedLogicType GetLedLogicOfProgrammingModelFromSequenceStep(
			this LedLogicType type,
			LedState state)
		{
            LedLogicType logicType = type;

			// Only StateDependent is rewritten, and any other type is returned as is whatever the
			// state. A state other than On, FlashSlow or FlashFast leaves StateDependent
			// unchanged.
			if (type == LedLogicType.StateDependent)
			{
				if (state == LedState.On)
				{
                    logicType = LedLogicType.ShadeToggleOnWhileMoving;
				}
				else if(state == LedState.FlashSlow)
				{
                    logicType = LedLogicType.ShadeToggleFlashWhileMoving;
				}
				else if(state == LedState.FlashFast)
				{
                    logicType = LedLogicType.ShadeToggleRapidFlashWhileMoving;
				}
			}

			return logicType;
		}
	}
}
