/*
 * Scope and kind of a programming variable, each member with display text. VariableScope starts at
 * Unknown 0 with a numeric resource id; VariableType runs Manual 0, TimeBased 1, VacationMode 2 by
 * position.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum VariableScope
	{
		[I18NInformationAttribute(14410)]
		Unknown = 0,
		[I18NInformationAttribute(ResourceConstants.VARIABLE_ALL_SUBSYSTEMS)]
		AllSubsystems,
		[I18NInformationAttribute(ResourceConstants.VARIABLE_SINGLE_SUBSYSTEM)]
		SingleSubsystem,
	}

	public enum VariableType
	{
		[I18NInformationAttribute(ResourceConstants.VARIABLE_TYPE_MANUAL)]
		Manual,
		[I18NInformationAttribute(ResourceConstants.VARIABLE_TYPE_TIME_BASED)]
		TimeBased,
		[I18NInformationAttribute(ResourceConstants.VARIABLE_TYPE_VACATION_MODE)]
		VacationMode,
		// named by 033 (ModelViews), written here; numbers not in the first commit
		Logic = 3,
		QsDistributed = 4
	}
}
