/*
 * Rolls an area's on/off state up from cached device levels. A device counts as on when its last
 * level is within its control type's range, and an area is on when any child with a known state is
 * on. GetOr recurses depth-first, so nested areas are evaluated and, if changed, recorded before
 * their parents. Each changed composite is written back to the shared MonitorCache and appended to
 * calculatedValues, which the entry point clears and then returns.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using System;

namespace Belridor.Gulliver.RuntimeServer
{
   internal class AreaOnOffCalculator : IMonitorValueCalculateStrategy
   {
      private List<MonitorValue> calculatedValues = new List<MonitorValue>();
      private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

      public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
      {
         InitializeBeforeCalculate();
         GetOr(monitorId);
         return calculatedValues;
      }

      private void InitializeBeforeCalculate()
      {
         calculatedValues.Clear();
      }

      private bool? GetOr(MonitorIdentifier monitorId)
      {
         if (monitorId is LeafMonitorIdentifier)
         {
            // A leaf with no cached entry yields null and is skipped in the OR, while a cached
            // entry holding a null level converts to 0 and counts as off.
            return Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null ?
               GetIsOnValue(monitorId) :
               (bool?)null;
         }
         bool? returnValue = null;
         foreach (MonitorIdentifier childId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
         {
            bool? childReturnValue = GetOr(childId);
            if (childReturnValue != null)
            {
               // Unknown children are ignored: children false, null and true give true, and if
               // every child is null the area stays null.
               returnValue = returnValue != null ? returnValue.Value || childReturnValue.Value : childReturnValue;
            }
         }

         MonitorValue currentValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
         // A value is pushed only when the result differs from the cache, such as cached true and
         // result false; a drop from a known state to null is pushed as a null value.
         if ((currentValue == null || currentValue.ParameterValue == null) && returnValue != null ||
            currentValue != null && currentValue.ParameterValue != null && Convert.ToBoolean(currentValue.ParameterValue) != returnValue)
         {
            MonitorValue value = new MonitorValue(monitorId, returnValue);
            calculatedValues.Add(value);
            Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(value);
         }

         return returnValue;
      }

      internal virtual bool GetIsOnValue(MonitorIdentifier monitorId)
      {
         uint currentLevel = Convert.ToUInt32((ushort?)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
         bool isOn = false;

         if (ControlTypeMap.GetControlType(monitorId.ObjectId) == ControlType.KeyPad)
         {
            // A level of 150 is on for a keypad button, whose range is 1 to 255, but off for other
            // controls, whose range is 1 to 100.
            isOn = currentLevel > 0 && currentLevel <= 255;
         }
         else
         {
            isOn = currentLevel > 0 && currentLevel <= 100;
         }

         return isOn;
      }

      public object CalculateValue(MonitorIdentifier id)
      {
         throw new Exception(stringManager.GetExceptionString(I18NStringKey.ClassMethodNotImplemented, "AreaOnOffCalculator", "CalculateValue"));
      }
   }
}
