/*
 * Records a natural light optimizer as the target, plus a facade and three stages (view, privacy,
 * fade fighter). On execute it passes all four to the optimizer's internal add method. The command
 * keeps no reference to what gets created, and it defines no undo step of its own.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
public class AddNewNaturalLightOptimizerFadeFighterProgrammigCommand : CommandBase
{
	private Facade associatedFacade;

	private NaturalLightOptimizerStage viewStage;

	private NaturalLightOptimizerStage privacyStage;

	private NaturalLightOptimizerStage fadeFighterStage;

	public AddNewNaturalLightOptimizerFadeFighterProgrammigCommand(NaturalLightOptimizer parent, Facade facade, NaturalLightOptimizerStage viewStage, NaturalLightOptimizerStage privacyStage, NaturalLightOptimizerStage fadeFighterStage)
		: base(parent)
	{
		associatedFacade = facade;
		this.viewStage = viewStage;
		this.privacyStage = privacyStage;
		this.fadeFighterStage = fadeFighterStage;
	}

	protected override void ExecuteDo()
	{
		((NaturalLightOptimizer)base.Target).AddNewNaturalLightOptimizerFadeFighterProgrammingInternal(associatedFacade, viewStage, privacyStage, fadeFighterStage);
	}

	/// <summary>
	/// No undo step is defined for this command; it throws as the other commands without one do.
	/// </summary>
	protected override void UndoDo()
	{
		throw new BelridorException(BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode);
	}

	protected override string GetName()
	{
		return "AddNewNaturalLightOptimizerFadeFighterProgrammigCommand";
	}

	/// <summary>
	/// Reports the target first, then the facade and the three stages in constructor order.
	/// </summary>
	public override object[] CommandParameters => new object[5] { base.Target, associatedFacade, viewStage, privacyStage, fadeFighterStage };
}
