/*
 * Holds the server-fed latest emergency test result and switch-leg status for one emergency
 * switch-leg controller. Overdue questions are answered by the test group the leg is assigned to,
 * which receives this leg's current result. Update takes monitor values from the server, routes
 * the two runtime property numbers owned here into their holders and passes everything else to the
 * base class. GetPropertyName and GetCompositeMonitorIdentifier map the same numbers and names
 * back. Reading the test result can also set a flag that HasValue consults.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects {
   public class DaliEmergencySwitchLegControllerRuntimeDomainObject : SwitchLegControllerRuntimeDomainObject {
      /// <summary>
      /// Set by the first read of DaliEmergencyTestResult that finds no stored result, and never
      /// cleared, so once set HasValue stays true.
      /// </summary>
      private bool gotDataFromReportingServer = false;
      private MonitorableRuntimeProperty<DaliEmergencyTestResult> daliEmergencyTestResult;
      private MonitorableRuntimeProperty<DaliEmergencySwitchLegStatusType> daliEmergencySwitchLegStatus;

      internal DaliEmergencySwitchLegControllerRuntimeDomainObject( SwitchLegController domainObject )
         : base(domainObject) {

         // Only the emergency subtype is accepted because the overdue properties below cast
         // DomainObject to DaliEmergencySwitchLegController.
         Trace.Assert(domainObject is DaliEmergencySwitchLegController,
             stringManager.GetString(I18NStringKey.ShouldNotBeNull, "DaliEmergencySwitchLegController"));

         daliEmergencyTestResult = new MonitorableRuntimeProperty<DaliEmergencyTestResult>("DaliEmergencyTestResult",
             RuntimePropertyNumberEnum.DaliEmergencyTestResult, this) { Tolerance = null };

         daliEmergencySwitchLegStatus = new MonitorableRuntimeProperty<DaliEmergencySwitchLegStatusType>(false,
             "DALIEmergencySwitchLegStatus", RuntimePropertyNumberEnum.DaliEmergencySwitchLegStatus,
             this) { Tolerance = null };
      }

      [MonitorableRuntimeProperty("DaliEmergencyTestResult", true,
          true, RuntimePropertyNumberEnum.DaliEmergencyTestResult)]
      public DaliEmergencyTestResult DaliEmergencyTestResult {
         get {
            // A read that finds no stored result sets the flag. A caller that reads the result
            // first then sees HasValue true even though this call returns null.
            if (daliEmergencyTestResult.PropertyValue == null && !this.gotDataFromReportingServer) {
               gotDataFromReportingServer = true;
            }
            return daliEmergencyTestResult.PropertyValue;
         }
      }
      
      [MonitorableRuntimeProperty("DALIEmergencySwitchLegStatus", true,
         true, RuntimePropertyNumberEnum.DaliEmergencySwitchLegStatus)]
      public DaliEmergencySwitchLegStatusType DALIEmergencySwitchLegStatus {
         get {
            return daliEmergencySwitchLegStatus.PropertyValue;
         }
      }
      /// <summary>
      /// All three overdue checks hand the assigned group this leg's current result, which may be
      /// null. They go through the getter, so they can also set the flag.
      /// </summary>
      public EmergencyTestPastDueType IsEmergencyTestPastDue {
         get {
            return ((DaliEmergencySwitchLegController)DomainObject)
               .DaliEmergencyTestGroupAssignedTo.IsEmergencyTestPastDue(DaliEmergencyTestResult);
         }
      }

      public bool IsFunctionEmergencyTestPastDue {
         get {
            return ((DaliEmergencySwitchLegController)DomainObject)
               .DaliEmergencyTestGroupAssignedTo.IsFunctionEmergencyTestPastDue(DaliEmergencyTestResult);

         }
      }

      public bool IsDurationEmergencyTestPastDue {
         get {
            return ((DaliEmergencySwitchLegController)DomainObject)
               .DaliEmergencyTestGroupAssignedTo.IsDurationEmergencyTestPastDue(DaliEmergencyTestResult);
         }
      }

      /// <summary>
      /// True when a result is stored, or when the result getter has already been read once while
      /// nothing was stored.
      /// </summary>
      public bool HasValue {
         get {
            return daliEmergencyTestResult.PropertyValue != null ||
               this.gotDataFromReportingServer;
         }
      }
      /// <summary>
      /// This method is called when a value for any attribute monitored on this DomainObject changes.
      /// </summary>
      /// <param name="value"></param>
      public override void Update( MonitorValue value ) {

         // Only admitting monitors for runtime properties
         if(value.MonitorIdentifier.IsRuntimeProperty) {

            // This Value Holder is passively monitoring this attribute
            RuntimePropertyNumberEnum valueHolderEnum =
                (RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;

            // Runtime property numbers other than the two owned here fall through to the base
            // class, so inherited runtime properties keep updating.
            switch(valueHolderEnum) {
               case RuntimePropertyNumberEnum.DaliEmergencyTestResult:
                  // A null parameter is ignored and the previously stored result stays.
                  if(value.ParameterValue != null) {
                     // A result equal to the stored one returns without touching the holder.
                     // Otherwise it is stored only when at least one timestamp is set: a result
                     // with both FunctionTestTimeStamp and DurationTestTimeStamp null is dropped
                     // and the old result is kept.
                     DaliEmergencyTestResult updatedDaliEmergencyTestResult =
                         (DaliEmergencyTestResult)value.ParameterValue;
                     // Update only if test result is not null and there is some difference in the values
                     // CEC2827 fixed to prevent infinite loop
                     if(this.DaliEmergencyTestResult != null &&
                        this.DaliEmergencyTestResult.Equals(updatedDaliEmergencyTestResult))
                        return;
                     // CEC2806 fixed to ensure that property value is always updated when we receive 
                     // null timestamps because of history reset
                     if(updatedDaliEmergencyTestResult.DurationTestTimeStamp != null ||
                        updatedDaliEmergencyTestResult.FunctionTestTimeStamp != null)
                        daliEmergencyTestResult.UpdateValueByServer((DaliEmergencyTestResult)value.ParameterValue);
                  }
                  break;
               case RuntimePropertyNumberEnum.DaliEmergencySwitchLegStatus:
                  // Null status values are ignored. Non-null ones are unboxed to the status enum
                  // and pushed to the holder.
                  if(value.ParameterValue != null) {
                     daliEmergencySwitchLegStatus.UpdateValueByServer(
                         (DaliEmergencySwitchLegStatusType)value.ParameterValue);
                  }
                  break;
               default:
                  base.Update(value);
                  break;
            }
         } else {
            // Configuration-property monitors are never handled here and go straight to the base.
            base.Update(value);
         }
      }

      /// <summary>
      /// Mirrors the cases in Update: the two runtime numbers resolve to their holders' names, and
      /// all other numbers resolve in the base.
      /// </summary>
      protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty) {
         if(isRuntimeProperty) {
            switch((RuntimePropertyNumberEnum)propertyNumber) {
               case RuntimePropertyNumberEnum.DaliEmergencyTestResult:
                  return daliEmergencyTestResult.PropertyName;
               case RuntimePropertyNumberEnum.DaliEmergencySwitchLegStatus:
                  return daliEmergencySwitchLegStatus.PropertyName;
               default:
                  return base.GetPropertyName(propertyNumber, isRuntimeProperty);
            }
         } else {
            return base.GetPropertyName(propertyNumber, isRuntimeProperty);
         }
      }

      /// <summary>
      /// Only the status name gets its own identifier: a composite on this object's status property
      /// using DALIEmergencySwitchLegStatus, with a single leaf on this same object for runtime
      /// property number 1. All other names are resolved by the base.
      /// </summary>
      public override CompositeMonitorIdentifier GetCompositeMonitorIdentifier( string propertyName ) {
         CompositeMonitorIdentifier cmi = null;
         if(propertyName == "DALIEmergencySwitchLegStatus") {
            cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType.DaliEmergencySwitchLegController,
                (ushort)RuntimePropertyNumberEnum.DaliEmergencySwitchLegStatus, true,
                MonitorValueCalculatorType.DALIEmergencySwitchLegStatus, false);
            cmi.AddChild(new LeafMonitorIdentifier(this.ObjectId, ObjectType.DaliEmergencySwitchLegController, 1, true));
         } else {
            cmi = base.GetCompositeMonitorIdentifier(propertyName);
         }
         return cmi;

      }
   }
}
