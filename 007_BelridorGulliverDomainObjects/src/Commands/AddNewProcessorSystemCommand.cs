/*
 * Adds a processor system to a domain with a name, a multicast IP address and a position of the
 * system within the domain. The command keeps the created system in a field.
 */
using System;
using System.Net;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewProcessorSystemCommand : CommandBase
{
	private ProcessorSystem child;

	private string name;

	private IPAddress multicastAddress;

	private uint addressOfSystemInDomainOneBased;

	internal IPAddress MulticastAddress
	{
		get
		{
			return multicastAddress;
		}
		private set
		{
			multicastAddress = value;
		}
	}

	internal uint AddressOfSystemInDomainOneBased
	{
		get
		{
			return addressOfSystemInDomainOneBased;
		}
		private set
		{
			addressOfSystemInDomainOneBased = value;
		}
	}

	/// <summary>
	/// Used only to build the localized message that undo throws.
	/// </summary>
	private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

	internal AddNewProcessorSystemCommand(ProjectDomainObjectBase parent, string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased)
		: base(parent)
	{
		this.name = name;
		this.multicastAddress = multicastAddress;
		this.addressOfSystemInDomainOneBased = addressOfSystemInDomainOneBased;
	}

	protected override void ExecuteDo()
	{
		child = (ProcessorSystem)(object)((Domain)base.Target).AddNewProcessorSystemInternal(name, multicastAddress, addressOfSystemInDomainOneBased);
	}

	protected override void UndoDo()
	{
		// Undo is not supported: it always throws an exception whose localized message is
		// formatted from the command name and the method name.
		throw new Exception(stringManager.GetExceptionString(I18NStringKey.AddNewCommandNotInPlace, new object[2] { "AddNewProcessorSystemCommand", "UndoDo" }));
	}

	protected override string GetName()
	{
		return "AddNewProcessorSystemCommand";
	}

	/// <summary>
	/// Reports the target, name, address and position in constructor order.
	/// </summary>
	public override object[] CommandParameters => new object[4] { base.Target, name, multicastAddress, addressOfSystemInDomainOneBased };
}
