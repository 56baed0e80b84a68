/*
 * Merges a fixture assignment into a control station's receptacle by folding the fixture's switch
 * leg into the switch leg of the first non-downstream receptacle device that accepts it, then
 * redraws that switch leg's shapes. Any other pairing, or a station with no such receptacle
 * device, falls through to the base direct-connection behaviour.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
	public class ReceptacleConnectionStrategy : DirectConnectionStrategyBase
	{
		public override ConnectionStrategyResult Connect(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner, IConnectable connectable, ConnectionType connectionType)
		{
			if (connectable is FixtureAssignment && connectionOwner is ControlStation)
			{
				// Downstream receptacles are skipped, and the query is lazy, so both Any and the
				// loop re-run it over the station's current devices.
				System.Collections.Generic.IEnumerable<ReceptacleControlStationDevice> enumerable = System.Linq.Enumerable.Where<ReceptacleControlStationDevice>(System.Linq.Enumerable.OfType<ReceptacleControlStationDevice>(((ControlStation)connectionOwner).ObservableControlStationDevices), (ReceptacleControlStationDevice rd) => !rd.IsDownstreamReceptacle);
				if (System.Linq.Enumerable.Any<ReceptacleControlStationDevice>(enumerable))
				{
					ConnectionStrategyResult result = default(ConnectionStrategyResult);
					using (System.Collections.Generic.IEnumerator<ReceptacleControlStationDevice> enumerator = enumerable.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							ReceptacleControlStationDevice current = enumerator.Current;
							// This check runs before every attempt, so a fixture already connected
							// for this connection type ends the whole search with AlreadyAssigned.
							if (System.Linq.Enumerable.Any<IConnection>(connectable.ConnectedTo(connectionType)))
							{
								return new ConnectionStrategyResult
								{
									Status = ConnectionStatus.AlreadyAssigned,
									ConnectionErrorCode = ConnectionErrorCode.AlreadyAssigned,
									ErrorMessage = BelridorEnum.GetValueString(ConnectionErrorCode.AlreadyAssigned, null)
								};
							}
							try
							{
								current.AssociatedSwitchLeg.MergeLoad(((FixtureAssignment)((object)connectable)).BelridorParent as SwitchLeg);
								current.AssociatedSwitchLeg.GetAssignedGraphicalObjects().ForEach(delegate(GraphicalDomainObjectBase gdo)
								{
									gdo.UpdateGraphicalData(true);
								});
								return new ConnectionStrategyResult
								{
									Status = ConnectionStatus.Successful,
									Connection = System.Linq.Enumerable.FirstOrDefault<IConnection>(connectable.ConnectedTo())
								};
							}
							catch (PreValidationException ex)
							{
								// A rejected merge does not end the loop: only the latest
								// rejection is kept, and the next receptacle device is tried.
								result = new ConnectionStrategyResult
								{
									ErrorMessage = ex.Message,
									ConnectionErrorCode = ex.BusinessRulesErrorCodeEnum
								};
							}
						}
						// This point is reached only when every candidate rejected the merge, so
						// the last rejection's message and code are returned.
						return result;
					}
				}
			}
			return base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
		}
	}
}
