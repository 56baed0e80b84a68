/*
 * Runtime view of a daylight region with a write-only gain and a target set point that can be both
 * set and monitored. Setting either property writes its holder's value. Server updates arrive
 * through Update, where runtime monitors carry the set point and configuration monitors carry the
 * gain, both converted to uint. The set point is stored as a definition id and turned back into a
 * definition when read.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects {
   public class DaylightingRegionRuntimeDomainObject : RuntimeDomainObjectBase {

      private ControllableRuntimeProperty<uint> gain = null;
      private ControllableMonitorableRuntimeProperty<uint> targetSetPoint = null;
      private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

      internal DaylightingRegionRuntimeDomainObject(DaylightingRegion domainObject)
         : base(domainObject) {

         Trace.Assert(domainObject != null, stringManager.GetExceptionString(I18NStringKey.ShouldNotBeNull, "DaylightingRegion"));
         gain = new ControllableRuntimeProperty<uint>("Gain", ConfigurationPropertyNumberEnum.Gain, this);
         targetSetPoint = new ControllableMonitorableRuntimeProperty<uint>("TargetSetPoint", RuntimePropertyNumberEnum.TargetSetPoint, this);
      }

      /// <summary>
      /// There is no getter; server values only update the holder.
      /// </summary>
      public uint Gain {
         set {
            gain.PropertyValue = value;
         }
      }

      public DaylightingSetPointDefinition TargetSetPoint {
         get {
            // Returns null until the holder reports a valid value, then looks up the definition by
            // its stored id.
            if(targetSetPoint.IsValid) {
               return DaylightingSetPointDefinition.Fetch(targetSetPoint.PropertyValue);
            }
            return null;
         }
         set {
            // Only the definition's Id is stored; a null value throws NullReferenceException at
            // the Id access.
            targetSetPoint.PropertyValue = value.Id;
         }

      }

      public override void Update(MonitorValue value) {

         if(value.MonitorIdentifier.IsRuntimeProperty) {
            ushort propertyNumber = ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
            switch(propertyNumber) {
               case ((ushort)RuntimePropertyNumberEnum.TargetSetPoint):
                  // Convert.ToUInt32 turns a null parameter into 0 and throws OverflowException
                  // for negative or too-large numbers.
                  targetSetPoint.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                  break;
               default:
                  // Any other runtime number throws, so only the set point may be monitored on
                  // this path; the configuration path likewise accepts only the gain.
                  throw new InvalidOperationException();
            }
         } else {
            ushort propertyNumber = ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
            switch(propertyNumber) {
               case ((ushort)ConfigurationPropertyNumberEnum.Gain):
                  gain.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                  break;
               default:
                  throw new InvalidOperationException();
            }
         }        
      }

      /// <summary>
      /// Mirrors Update: each side knows exactly one property and throws for anything else.
      /// </summary>
      protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty) {
         if(isRuntimeProperty) {
            switch((RuntimePropertyNumberEnum)propertyNumber) {
               case RuntimePropertyNumberEnum.TargetSetPoint:
                  return targetSetPoint.PropertyName;
               default:
                  throw new InvalidOperationException();
            }
         } else {
            switch((ConfigurationPropertyNumberEnum)propertyNumber) {
               case ConfigurationPropertyNumberEnum.Gain:
                  return gain.PropertyName;
               default:
                  throw new InvalidOperationException();
            }
         }
      }

   }
}
