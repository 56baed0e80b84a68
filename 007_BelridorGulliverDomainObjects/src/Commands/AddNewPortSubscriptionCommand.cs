/*
 * Adds a subscription to a port for a domain control object. The subscription can have an optional
 * name and an optional insertion index. Execute chooses among four overloads of the port's
 * internal add method based on which of those were given.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewPortSubscriptionCommand : CommandBase
{
	private string name;

	private ObjectType childType;

	private DomainControlBase domainObject;

	/// <summary>
	/// The value -1 marks that no index was given; only the constructors that take an index replace
	/// it.
	/// </summary>
	private int index = -1;

	public AddNewPortSubscriptionCommand(Port parent, ObjectType childObjectType, string name, DomainControlBase domainObject)
		: base(parent)
	{
		childType = childObjectType;
		this.name = name;
		this.domainObject = domainObject;
	}

	/// <summary>
	/// Chains to the main constructor with an empty name, which execute treats the same as a
	/// missing name.
	/// </summary>
	public AddNewPortSubscriptionCommand(Port parent, ObjectType childObjectType, DomainControlBase domainObject)
		: this(parent, childObjectType, string.Empty, domainObject)
	{
	}

	public AddNewPortSubscriptionCommand(Port parent, ObjectType childObjectType, string name, int index, DomainControlBase domainObject)
		: this(parent, childObjectType, name, domainObject)
	{
		this.index = index;
	}

	public AddNewPortSubscriptionCommand(Port parent, ObjectType childObjectType, int index, DomainControlBase domainObject)
		: this(parent, childObjectType, string.Empty, index, domainObject)
	{
	}

	protected override void ExecuteDo()
	{
		// Name emptiness and index -1 pick the overload. For example, an empty name with index 3
		// calls the index-only form, and a name with index -1 calls the name-only form. Every
		// branch passes ObjectType.PortSubscription; the stored child type appears only in
		// CommandParameters.
		if (string.IsNullOrEmpty(name))
		{
			if (index == -1)
			{
				((Port)base.Target).AddNewPortSubscriptionInternal(ObjectType.PortSubscription, domainObject);
			}
			else
			{
				((Port)base.Target).AddNewPortSubscriptionInternal(ObjectType.PortSubscription, index, domainObject);
			}
		}
		else if (index == -1)
		{
			((Port)base.Target).AddNewPortSubscriptionInternal(ObjectType.PortSubscription, name, domainObject);
		}
		else
		{
			((Port)base.Target).AddNewPortSubscriptionInternal(ObjectType.PortSubscription, index, name, domainObject);
		}
	}

	protected override void UndoDo()
	{
	}

	protected override string GetName()
	{
		return "AddNewPortSubscriptionCommand";
	}

	/// <summary>
	/// Reports the target, child type, name and control object; the index is not included.
	/// </summary>
	public override object[] CommandParameters => new object[4] { base.Target, childType, name, domainObject };
}
