/*
 * Adds a report template for a report function to either a user or a project. The template may be
 * named, and the command keeps it so that undo can delete it.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewReportTemplateChildCommand : CommandBase
{
	private ProjectDomainObjectBase child;

	private ReportFunctionInfo reportfunction;

	private string childName;

	public string ChildName => childName;

	/// <summary>
	/// Chains with an empty name, which execute treats as unnamed.
	/// </summary>
	internal AddNewReportTemplateChildCommand(ProjectDomainObjectBase parent, ReportFunctionInfo reportfunction)
		: this(parent, reportfunction, string.Empty)
	{
	}

	internal AddNewReportTemplateChildCommand(ProjectDomainObjectBase parent, ReportFunctionInfo reportfunction, string name)
		: base(parent)
	{
		this.reportfunction = reportfunction;
		childName = name;
	}

	protected override void ExecuteDo()
	{
		// An empty name selects the unnamed overloads. A User target then uses the user's method,
		// and any other target is cast to Project. For example, a Project target with the name
		// "Energy" calls the project's named overload.
		if (string.IsNullOrEmpty(childName))
		{
			if (base.Target is User)
			{
				child = (ProjectDomainObjectBase)(object)((User)base.Target).AddNewReportTemplateInternal(reportfunction);
			}
			else
			{
				child = (ProjectDomainObjectBase)(object)((Project)base.Target).AddNewReportTemplateInternal(reportfunction);
			}
		}
		else if (base.Target is User)
		{
			child = (ProjectDomainObjectBase)(object)((User)base.Target).AddNewReportTemplateInternal(reportfunction, childName);
		}
		else
		{
			child = (ProjectDomainObjectBase)(object)((Project)base.Target).AddNewReportTemplateInternal(reportfunction, childName);
		}
	}

	protected override void UndoDo()
	{
		child.Delete();
	}

	protected override string GetName()
	{
		return "AddNewReportTemplateChildCommand";
	}

	/// <summary>
	/// Reports the target, the name and the report function.
	/// </summary>
	public override object[] CommandParameters => new object[3] { base.Target, childName, reportfunction };
}
