using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
	///<summary>
	///Provides IConnectable items that constitutes all Connectable items that the implementor can provide
	///e.g. Zone provides IConnectable called Link (which is of Link1 type)
	///</summary>
	public interface IConnectableOwner
	{
		///<summary>
		///Returns a list of all connectables that the implementing object can provide
		///</summary>
		IEnumerable<IConnectable> GetConnectables();
	}
}
