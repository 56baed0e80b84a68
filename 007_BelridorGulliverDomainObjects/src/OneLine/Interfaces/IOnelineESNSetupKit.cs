namespace Belridor.Gulliver.DomainObjects.OneLine.Interfaces
{
	/// <summary>
	/// Defines the interface for One Line ESN setup kit.
	/// </summary>
	public interface IOnelineESNSetupKit : IConnectableOneLineItem
	{
		/// <summary>
		/// Gets the area name of the programming interface.
		/// </summary>
		string AreaName { get; }
	}
}
