/*
 * Builds, for one composite area, a map from each child device's ObjectId to its last cached
 * level. The map is pushed as the area's value when it differs from the one last pushed. Children
 * without a cached value are left out of the map. The pushed map is stored in MonitorCache, and
 * the next call compares against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{
   internal class AreaVariableStatesCalculator : IMonitorValueCalculateStrategy
   {
      /// <summary>
      /// The same list is returned by reference and cleared at the start of each calculation, so
      /// callers must read or copy it before the next call.
      /// </summary>
      private List<MonitorValue> calculatedValues = new List<MonitorValue>();

      public object CalculateValue(MonitorIdentifier id)
      {
         throw new NotSupportedException();
      }

      public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
      {
         InitializeBeforeCalculate();
         GetValue((CompositeMonitorIdentifier)monitorId);

         return calculatedValues;
      }

      private void GetValue(CompositeMonitorIdentifier monitorId)
      {
         Dictionary<uint, uint> calculatedChildValue = new Dictionary<uint, uint>();
         //Roll up child to the value of composite
         foreach (LeafMonitorIdentifierWithSubsystemData childMonitorId in monitorId.ChildMonitorIdentifiers)
         {
            MonitorValue childMonitorValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(childMonitorId);
            if (childMonitorValue != null && childMonitorValue.ParameterValue != null)
            {
               calculatedChildValue.Add(childMonitorId.ObjectId, Convert.ToUInt32(childMonitorValue.ParameterValue));
            }
         }

         bool needToUpdateValue = false;
         MonitorValue currentCompositeValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
         //Check if a composite monitor value has been pushed before
         needToUpdateValue = currentCompositeValue == null || currentCompositeValue.ParameterValue == null;
         if(!needToUpdateValue)
         {
            //Check if it is different from the last pushed composite monitor value
            Dictionary<uint, uint> dCurrentCompositValues = (Dictionary<uint, uint>)currentCompositeValue.ParameterValue;
            // Only keys in the new map are checked. For example, cached {7: 40} against new {7:
            // 40, 9: 0} pushes because key 9 is absent, while a child that merely lost its value
            // causes no push.
            foreach(KeyValuePair<uint, uint> childValue in calculatedChildValue)
            {
               if((!dCurrentCompositValues.Keys.Contains(childValue.Key)) || (dCurrentCompositValues[childValue.Key] != childValue.Value))
               {
                  needToUpdateValue = true;
                  break;
               }
            }
         }

         //Update MonitorCache
         if (needToUpdateValue)
         {
            MonitorValue value = new MonitorValue(monitorId, calculatedChildValue);
            calculatedValues.Add(value);

            Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(value);
         }
      }

      private void InitializeBeforeCalculate()
      {
         calculatedValues.Clear();
      }
   }
}
