/*
 * Adds a natural light optimizer show to a domain. The show may be named, and it is built either
 * from an optional template id or from a parameter set. The command keeps the created show so that
 * undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewNaturalLightOptimizerShowCommand : CommandBase
{
	private NaturalLightOptimizerShow child;

	private readonly string nloShowName;

	private readonly uint? naturalLightOptimizerTemplateId;

	private readonly NLOShowParameters nloShowParameters;

	/// <summary>
	/// Each constructor fills either the template id or the parameter set, never both, so any field
	/// a constructor skips stays null.
	/// </summary>
	internal AddNewNaturalLightOptimizerShowCommand(Domain parent, string nloShowName, uint? naturalLightOptimizerTemplateId = null)
		: base(parent)
	{
		this.nloShowName = nloShowName;
		this.naturalLightOptimizerTemplateId = naturalLightOptimizerTemplateId;
	}

	internal AddNewNaturalLightOptimizerShowCommand(Domain parent, string nloShowName, NLOShowParameters nloShowParameters)
		: base(parent)
	{
		this.nloShowName = nloShowName;
		this.nloShowParameters = nloShowParameters;
	}

	internal AddNewNaturalLightOptimizerShowCommand(Domain parent, uint? naturalLightOptimizerTemplateId = null)
		: base(parent)
	{
		this.naturalLightOptimizerTemplateId = naturalLightOptimizerTemplateId;
	}

	internal AddNewNaturalLightOptimizerShowCommand(Domain parent, NLOShowParameters showParameters)
		: base(parent)
	{
		nloShowParameters = showParameters;
	}

	protected override void ExecuteDo()
	{
		// A null or empty name selects the unnamed overloads. Parameters take priority over the
		// template id, which may itself be null. For example, a name of "Shade A" with parameters
		// set calls the named overload that takes parameters.
		if (string.IsNullOrEmpty(nloShowName))
		{
			child = ((nloShowParameters == null) ? ((Domain)base.Target).AddNewNaturalLightOptimizerShowInternal(naturalLightOptimizerTemplateId) : ((Domain)base.Target).AddNewNaturalLightOptimizerShowInternal(nloShowParameters));
		}
		else
		{
			child = ((nloShowParameters == null) ? ((Domain)base.Target).AddNewNaturalLightOptimizerShowInternal(nloShowName, naturalLightOptimizerTemplateId) : ((Domain)base.Target).AddNewNaturalLightOptimizerShowInternal(nloShowName, nloShowParameters));
		}
	}

	protected override void UndoDo()
	{
		// Deletion is skipped when the show was already deleted elsewhere, so undo does not delete
		// it a second time.
		if (!child.IsDeleted)
		{
			child.Delete();
		}
	}

	protected override string GetName()
	{
		return "AddNewNaturalLightOptimizerShowCommand";
	}
}
