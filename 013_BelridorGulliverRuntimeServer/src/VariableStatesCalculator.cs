/*
 * Builds one combined value for a composite monitor by reading each child's last cached value and
 * keying it by the child's subsystem ID. The new dictionary is compared with the composite's own
 * cached dictionary in the shared MonitorCache. Only when an entry is new or differs is a
 * MonitorValue built, added to the result list and written back to the cache. Repeated calls with
 * unchanged children therefore return an empty list. The list must be cleared before each run,
 * because GetValue only appends to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.RuntimeServer;

namespace Belridor.Gulliver.RuntimeServer
{
	class VariableStatesCalculator : IMonitorValueCalculateStrategy
	{
		#region Private Members
		/// <summary>
		/// Holds the results of the latest run. Callers receive this same list object, so the next
		/// call empties and refills it.
		/// </summary>
		private List<MonitorValue> calculatedValues = new List<MonitorValue>();
		#endregion

		#region Public Interface
		public object CalculateValue(MonitorIdentifier id)
		{
			throw new NotImplementedException(); 
		}
		
		/// <summary>
		/// The identifier must be a CompositeMonitorIdentifier, or the cast throws
		/// InvalidCastException before anything is read.
		/// </summary>
		public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
		{
			InitializeBeforeCalculate();
			this.GetValue((CompositeMonitorIdentifier)monitorId);
			return this.calculatedValues;
		}
		#endregion

		#region Private Method
		/// <summary>
		/// 取得 Value Value
		/// </summary>
		/// <param name="monitorId">Monitor Identifier</param>
		private void GetValue(CompositeMonitorIdentifier monitorId)
		{
			Dictionary<ushort, uint> varStates = new Dictionary<ushort, uint>();
			MonitorValue monitorValue;
			// A child is skipped when its cached value or that value's parameter is null. Two
			// children with the same SubSystemID make Add throw ArgumentException.
			foreach (LeafMonitorIdentifierWithSubsystemData childFeedbackMonitorId in monitorId.ChildMonitorIdentifiers)
			{
				monitorValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(childFeedbackMonitorId);				
				if (monitorValue != null && monitorValue.ParameterValue != null)
				{
					varStates.Add(childFeedbackMonitorId.SubSystemID, Convert.ToUInt32(monitorValue.ParameterValue));
				}
			}
			bool isChangesRequired = false;

			// 找到舊資料，筆對差異，有差異就更新MonitorCache + 加入CalculatedValues
			MonitorValue lastUpdatedValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
			isChangesRequired = lastUpdatedValue == null;
			if (!isChangesRequired)
			{
				// The stored parameter is the dictionary this method put into the cache on an
				// earlier change.
				Dictionary<ushort, uint> lastValue = (Dictionary<ushort, uint>)lastUpdatedValue.ParameterValue;
				foreach (var item in varStates)
				{
					// Only keys present now are checked. With stored {1:5} and current {1:5, 2:3},
					// key 2 is missing and counts as a change. A key that was stored but is absent
					// now does not count as a change.
					if (!lastValue.Keys.Contains(item.Key) || lastValue[item.Key] != item.Value)
					{
						isChangesRequired = true;
						break;
					}
				}
			}

			// 有差異就更新MonitorCache + 加入CalculatedValues
			if (isChangesRequired)
			{
				// 建立整體方框狀態
				monitorValue = new MonitorValue(monitorId, varStates);
				this.calculatedValues.Add(monitorValue);
				// 記錄最新方框狀態
				Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
			} 
		} 

		/// <summary>
		/// 初始化
		/// </summary> 
		private void InitializeBeforeCalculate()
		{
			this.calculatedValues.Clear();
		}
		#endregion
	}
}
