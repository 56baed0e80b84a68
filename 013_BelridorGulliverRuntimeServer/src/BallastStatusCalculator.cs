/*
 * Derives a ballast health state from two cached child readings, a device response state and a
 * current level, and pushes that state when it changes. Leaf identifiers just read their cached
 * integer. A composite collects its children by property number and maps the pair to a
 * BallastStatusEnum through the two-argument overload and GetBallastStatus. A known result is
 * written to MonitorCache and calculatedValues. The composite branch returns null on every path,
 * so results are seen only through the returned list and the cache.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{
   internal class BallastStatusCalculator : IMonitorValueCalculateStrategy
   {
      private List<MonitorValue> calculatedValues = new List<MonitorValue>();
      private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

      public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
      {
         InitializeBeforeCalculate();
         GetValue(monitorId);
         return calculatedValues;
      }

      private void InitializeBeforeCalculate()
      {
         calculatedValues.Clear();
      }

      private int? GetValue(MonitorIdentifier monitorId)
      {
         if (monitorId is LeafMonitorIdentifier)
         {
            MonitorValue value = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            if (value != null && value.ParameterValue != null)
            {
               // Convert.ToInt32 turns the boxed reading into an int. A missing entry or a null
               // reading gives null, which later makes the status Unknown.
               return Convert.ToInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
            }

            return null;
         }

         int? currentLevel = null;
         int? deviceResponseState = null;
         foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
         {
            // Each child is cast to WildcardMonitorIdentifier. Properties other than the two
            // handled are ignored, and if a property repeats, the last child wins.
            RuntimePropertyNumberEnum propertyNumber = (RuntimePropertyNumberEnum)childMonitorId.PropertyNumber;
            switch (propertyNumber)
            {
               case RuntimePropertyNumberEnum.DeviceResponseState:
                  deviceResponseState = GetValue(childMonitorId);
                  break;

               case RuntimePropertyNumberEnum.CurrentLevel:
                  currentLevel = GetValue(childMonitorId);
                  break;

               default:
                  break;
            }
         }
         BallastStatusEnum ballastStatus = GetValue(deviceResponseState, currentLevel);

         MonitorValue currentValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
         // Unknown is never pushed, so the cached status stays as it was until both readings give
         // a known state.
         if (ballastStatus == BallastStatusEnum.Unknown)
         {
            return null;
         }
         else if (currentValue == null || (BallastStatusEnum?)currentValue.ParameterValue != ballastStatus)
         {
            MonitorValue value = new MonitorValue(monitorId, ballastStatus);
            calculatedValues.Add(value);
            Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(value);
         }

         return null;
      }

      private BallastStatusEnum GetValue(int? deviceResponseState, int? currentLevel)
      {
         BallastStatusEnum deviceStatus = BallastStatusEnum.Unknown;
         // The first argument selects the case: 2 means Failed, and 1 means the second
         // value decides. Any other code, or a null in either argument, gives Unknown.
         if (deviceResponseState != null && currentLevel != null)
         {
            switch (deviceResponseState)
            {
               case 2:
                  deviceStatus = BallastStatusEnum.Failed;
                  break;
               case 1:
                  // With code 1, a second value from 0 to 100 means operational and 0xff03 means
                  // no response; any other value falls through to GetBallastStatus.
                  if (currentLevel >= 0 && currentLevel <= 100)
                  {
                     return BallastStatusEnum.Normal;
                  }
                  else if (currentLevel == 0xff03)
                  {
                     return BallastStatusEnum.MIA;
                  }
                  else
                  {
                     deviceStatus = GetBallastStatus((int)currentLevel);
                  }
                  break;
               default:
                  deviceStatus = BallastStatusEnum.Unknown;
                  break;
            }
         }

         return deviceStatus;
      }

      private BallastStatusEnum GetBallastStatus(int level)
      {
         BallastStatusEnum ballastStatusValue = BallastStatusEnum.Unknown;
         // The Utilities checks run before the exact codes, so they take precedence, and a value
         // that matches none of the four tests stays Unknown.
         if (Utilities.IsBallastFailed((ushort)level))
         {
            ballastStatusValue = BallastStatusEnum.Failed;
         }
         else if (Utilities.IsMissingInAction((ushort)level))
         {
            ballastStatusValue = BallastStatusEnum.MIA;
         }
         else if (level == 0xfffc)
         {
            ballastStatusValue = BallastStatusEnum.Normal;
         }
         else if (level == 0xffE0)
         {
            ballastStatusValue = BallastStatusEnum.Failed;
         }
         return ballastStatusValue;
      }

      public object CalculateValue(MonitorIdentifier id)
      {
         throw new Exception(stringManager.GetExceptionString(I18NStringKey.ClassMethodNotImplemented, "BallastStatusCalculator", "CalculateValue"));
      }
   }
}
