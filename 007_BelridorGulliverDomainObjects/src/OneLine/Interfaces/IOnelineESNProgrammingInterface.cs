namespace Belridor.Gulliver.DomainObjects.OneLine.Interfaces
{
	/// <summary>
	/// Defines the interface for One Line ESN Programming Interface
	/// </summary>
	public interface IOnelineESNProgrammingInterface : IOneLineDevice
	{
		/// <summary>
		/// Gets the set up kit in this programming interface.
		/// </summary>
		IOnelineESNSetupKit OneLineSetupKit { get; }
	}
}
