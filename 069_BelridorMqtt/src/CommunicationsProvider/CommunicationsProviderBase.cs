/*
 * Common base for communications providers, holding a Connected flag that only derived classes can
 * set and a free-form Name.
 */
namespace Belridor.Mqtt.CommunicationsProvider;


internal class CommunicationsProviderBase
{
	#region Internal members

	protected CommunicationsProviderBase(string className)
	{
	}

	#endregion

	#region Instance properties

	public bool Connected { get; protected set; }

	/// <summary>
	/// Gets or sets the name to associate with this instance
	/// </summary>
	public string? Name { get; set; }

	#endregion
}
