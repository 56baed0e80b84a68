/*
 * Adds a preset of a given type to a domain or to a shared scene parent. The preset may be named,
 * placed at an index and tied to a user. Every constructor chains to the five-argument one, using
 * an empty name, index -1 and a null user for anything not given. Execute checks whether the
 * target is a Domain, then whether there is a user, then the name and index, to pick one of the
 * parent's overloads. The command keeps the preset so that undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewPresetCommand : CommandBase
{
	private Preset child;

	private string childName;

	private int index;

	private PresetType presetType;

	private User user;

	private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

	/// <summary>
	/// Stays null until execute has run and one of its branches has matched.
	/// </summary>
	internal DomainObjectBase Child => child;

	internal string ChildName => childName;

	internal int Index => index;

	internal PresetType PresetType
	{
		get
		{
			return presetType;
		}
		private set
		{
			presetType = value;
		}
	}

	internal User User
	{
		get
		{
			return user;
		}
		private set
		{
			user = value;
		}
	}

	internal AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType)
		: this(parent, presetType, string.Empty, -1, (User)null)
	{
	}

	internal AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, User user)
		: this(parent, presetType, string.Empty, -1, user)
	{
	}

	internal AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, string childName)
		: this(parent, presetType, childName, -1, (User)null)
	{
	}

	internal AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, string childName, User user)
		: this(parent, presetType, childName, -1, user)
	{
	}

	internal AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, int index)
		: this(parent, presetType, string.Empty, index, (User)null)
	{
	}

	internal AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, int index, User user)
		: this(parent, presetType, string.Empty, index, user)
	{
	}

	public AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, string childName, int index)
		: this(parent, presetType, childName, index, (User)null)
	{
	}

	public AddNewPresetCommand(ProjectDomainObjectBase parent, PresetType presetType, string childName, int index, User user)
		: base(parent)
	{
		this.presetType = presetType;
		this.childName = childName;
		this.index = index;
		this.user = user;
	}

	protected override void ExecuteDo()
	{
		// Domain targets support every combination of name, index and user.
		if (base.Target is Domain domain)
		{
			// Without a user, the name and index pick one of four overloads. For example, an empty
			// name with index 0 calls the index-and-type form.
			if (user == null)
			{
				if (string.IsNullOrEmpty(childName) && index == -1)
				{
					child = domain.AddNewPresetInternal(presetType);
				}
				else if (string.IsNullOrEmpty(childName) && index != -1)
				{
					child = domain.AddNewPresetInternal(index, presetType);
				}
				else if (!string.IsNullOrEmpty(childName) && index == -1)
				{
					child = domain.AddNewPresetInternal(childName, presetType);
				}
				else if (!string.IsNullOrEmpty(childName) && index != -1)
				{
					child = domain.AddNewPresetInternal(index, childName, presetType);
				}
			}
			else if (string.IsNullOrEmpty(childName) && index == -1)
			{
				// With a user the same four cases apply, and each overload takes the user as its
				// last argument.
				child = domain.AddNewPresetInternal(presetType, user);
			}
			else if (string.IsNullOrEmpty(childName) && index != -1)
			{
				child = domain.AddNewPresetInternal(index, presetType, user);
			}
			else if (!string.IsNullOrEmpty(childName) && index == -1)
			{
				child = domain.AddNewPresetInternal(childName, presetType, user);
			}
			else if (!string.IsNullOrEmpty(childName) && index != -1)
			{
				child = domain.AddNewPresetInternal(index, childName, presetType, user);
			}
		}
		else if (string.IsNullOrEmpty(childName) && index == -1)
		{
			// Non-domain targets are cast to ISharedSceneParent and are never given the user. An
			// empty name combined with an index other than -1 matches no branch here, so nothing
			// is created.
			child = ((ISharedSceneParent)base.Target).AddNewPresetInternal(presetType);
		}
		else if (!string.IsNullOrEmpty(childName) && index == -1)
		{
			child = ((ISharedSceneParent)base.Target).AddNewPresetInternal(childName, presetType);
		}
		else if (!string.IsNullOrEmpty(childName) && index != -1)
		{
			child = ((ISharedSceneParent)base.Target).AddNewPresetInternal(index, childName, presetType);
		}
	}

	protected override void UndoDo()
	{
		child.Delete();
	}

	protected override string GetName()
	{
		return "AddNewPresetCommand";
	}

	/// <summary>
	/// Only the target and the preset type are reported; the name, index and user are not included.
	/// </summary>
	public override object[] CommandParameters => new object[2] { base.Target, presetType };
}
