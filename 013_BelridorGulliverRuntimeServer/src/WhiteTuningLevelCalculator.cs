/*
 * Reports a composite monitor's light level, taken from its first child. GetValue recurses down to
 * a leaf, whose cached LightLevelInfo level becomes a nullable double. Each composite on the way
 * back up records a new value in the result list and in MonitorCache only when the child yields a
 * level that differs from the stored one, or when nothing was stored yet. Nested composites record
 * their own changes too, so one call can return several values.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
	class WhiteTuningLevelCalculator : IMonitorValueCalculateStrategy
	{
		#region Private Members
		/// <summary>
		/// Returned directly to callers and cleared at the start of every call, so its contents
		/// last only until the next call.
		/// </summary>
		private List<MonitorValue> calculatedValues = new List<MonitorValue>();
		#endregion

		#region Public Interface
		public object CalculateValue(MonitorIdentifier id)
		{
			throw new NotImplementedException(); 
		}
		
		public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
		{
			InitializeBeforeCalculate();
			this.GetValue((CompositeMonitorIdentifier)monitorId);
			return this.calculatedValues;
		}
		#endregion
		#region Private Method
		private void InitializeBeforeCalculate()
		{
			this.calculatedValues.Clear();
		}

		private double? GetValue(MonitorIdentifier monitorId)
		{
			double? lightLevel;
			if (monitorId is LeafMonitorIdentifier)
			{
				MonitorValue lastUpdatedValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
				if (lastUpdatedValue != null && lastUpdatedValue.ParameterValue != null)
				{
					ushort? level1 = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue.As<LightLevelInfo>().Level;
					lightLevel = (level1.HasValue ? ((double)level1.GetValueOrDefault()) as double? : null);
					// A level of 65284 is reported as no level, the same as a missing one.
					if (!lightLevel.HasValue || lightLevel.Value != 65284d)
						return lightLevel;
					return null;
				}
				return null;
			}

			// Composite
			var level = GetValue(((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers[0]);

			var lastovalue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
			double? lastvalue = null;
			if (lastovalue != null && lastovalue.ParameterValue != null)
			{
				lastvalue = (double?)lastovalue.ParameterValue;
			}

			// A null child level never overwrites the cache. With 40 stored, a child at 65284
			// gives null and no entry; a child at 50 gives an entry of 50 and updates the cache.
			if ((!lastvalue.HasValue && level.HasValue) || (lastvalue.HasValue && level.HasValue && !lastvalue.Equals(level)))
			{
				MonitorValue monitorValue = new MonitorValue(monitorId, level);
				this.calculatedValues.Add(monitorValue);
				// 記錄最新方框狀態
				Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
			}
			return level;
		}

		#endregion
	}
}
