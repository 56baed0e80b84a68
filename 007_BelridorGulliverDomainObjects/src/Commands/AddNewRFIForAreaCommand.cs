/*
 * Adds a request for information about an area to a project, with its details in a parameter
 * object. The request may be named and placed at an index. The created item is not kept, and no
 * undo is defined here.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
public class AddNewRFIForAreaCommand : CommandBase
{
	/// <summary>
	/// The value -1 means no position was given; the constructors without an index pass it.
	/// </summary>
	private int index;

	private string childName;

	private Area area;

	private RFICommandParameters rfiCommandParameters;

	public AddNewRFIForAreaCommand(Project parent, Area area, RFICommandParameters rfiCommandParameters)
		: this(parent, -1, string.Empty, area, rfiCommandParameters)
	{
	}

	public AddNewRFIForAreaCommand(Project parent, int index, Area area, RFICommandParameters rfiCommandParameters)
		: this(parent, index, string.Empty, area, rfiCommandParameters)
	{
	}

	public AddNewRFIForAreaCommand(Project parent, string childName, Area area, RFICommandParameters rfiCommandParameters)
		: this(parent, -1, childName, area, rfiCommandParameters)
	{
	}

	public AddNewRFIForAreaCommand(Project parent, int index, string childName, Area area, RFICommandParameters rfiCommandParameters)
		: base(parent)
	{
		this.index = index;
		this.childName = childName;
		this.area = area;
		this.rfiCommandParameters = rfiCommandParameters;
	}

	protected override void ExecuteDo()
	{
		// Name emptiness and index pick the overload. For example, the name "Ceiling" with index
		// -1 calls the name-only form, and an empty name with index 0 calls the index-only form.
		if (string.IsNullOrEmpty(childName))
		{
			if (index == -1)
			{
				((Project)base.Target).AddNewChildInternalRFI(area, rfiCommandParameters);
			}
			else
			{
				((Project)base.Target).AddNewChildInternalRFI(index, area, rfiCommandParameters);
			}
		}
		else if (index == -1)
		{
			((Project)base.Target).AddNewChildInternalRFI(childName, area, rfiCommandParameters);
		}
		else
		{
			((Project)base.Target).AddNewChildInternalRFI(index, childName, area, rfiCommandParameters);
		}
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
		return "AddNewRFIForAreaCommand";
	}

	/// <summary>
	/// Only the area is reported, not the project or the parameters.
	/// </summary>
	public override object[] CommandParameters => new object[1] { area };
}
