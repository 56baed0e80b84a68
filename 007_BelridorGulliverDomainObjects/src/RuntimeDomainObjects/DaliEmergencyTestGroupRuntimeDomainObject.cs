/*
 * Runtime view of an emergency test group. It exposes whether a group test is running and merges
 * the latest test results of all assigned switch legs into one group result. A client first asks
 * GetCompositeMonitorIdentifier for the running flag, which builds a composite with one leaf per
 * assigned leg. The server then pushes the combined value back through Update as a configuration
 * property. GetDaliEmergencyTestResult reads each leg's runtime object, so each assigned leg's
 * runtime object must be the emergency switch-leg runtime type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects {
   public class DaliEmergencyTestGroupRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty {

      /// <summary>
      /// One name is shared by the holder, the attribute and the checks in both composite methods,
      /// so they must all agree.
      /// </summary>
      private const string IsDaliEmergencyGroupTestRunningPropertyName = "IsDaliEmergencyGroupTestRunning";
      private MonitorableRuntimeProperty<bool> isDaliEmergencyGroupTestRunning;
      private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

      internal DaliEmergencyTestGroupRuntimeDomainObject( DaliEmergencyTestGroup domainObject )
          : base(domainObject) {

         Trace.Assert(domainObject != null,
             stringManager.GetString(I18NStringKey.ShouldNotBeNull, "DaliEmergencyTestGroup"));

         // The holder is registered under a configuration property number, so Update and
         // GetPropertyName look for it on their non-runtime paths.
         isDaliEmergencyGroupTestRunning = new MonitorableRuntimeProperty<bool>(false, IsDaliEmergencyGroupTestRunningPropertyName, ConfigurationPropertyNumberEnum.IsDaliEmergencyGroupTestRunning, this);
      }

      /// <summary>
      /// The attribute names the legs' CurrentLevel as its source, matching the leaves added in
      /// PrepareCompositeMonitorIdentifier.
      /// </summary>
      [MonitorableRuntimeProperty(IsDaliEmergencyGroupTestRunningPropertyName, false,
         unchecked((ConfigurationPropertyNumberEnum)(-10)), "DaliEmergencySwitchLegController.*.CurrentLevel")]
      public bool IsDaliEmergencyGroupTestRunning {
         get {
            return isDaliEmergencyGroupTestRunning.PropertyValue;
         }
      }

      /// <summary>
      /// This method is called when a value for any attribute monitored on this DomainObject changes.
      /// </summary>
      /// <param name="value"></param>
      public override void Update( MonitorValue value ) {
         // Runtime-property monitors are ignored without error. Any configuration property other
         // than the running flag throws.
         if(!value.MonitorIdentifier.IsRuntimeProperty) {
            ushort propertyNumber = ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
            //switch based on config property enum
            switch(propertyNumber) {
               case (ushort)ConfigurationPropertyNumberEnum.IsDaliEmergencyGroupTestRunning:
                  // A null value is read as false, so a missing server value reports that no group
                  // test is running.
                  bool isGroupTestRunning = false;
                  if(value.ParameterValue != null) {
                     isGroupTestRunning = (bool)value.ParameterValue;
                  }

                  isDaliEmergencyGroupTestRunning.UpdateValueByServer(isGroupTestRunning);
                  break;
               default:
                  throw new InvalidOperationException();
            }
         }
      }


      /// <summary>
      /// Only the running-flag configuration number is known here. Every runtime number and every
      /// other configuration number throws.
      /// </summary>
      protected override string GetPropertyName( ushort propertyNumber, bool isRuntimeProperty ) {
         if(isRuntimeProperty) {
            throw new InvalidOperationException();
         } else {

            if(propertyNumber == (ushort)ConfigurationPropertyNumberEnum.IsDaliEmergencyGroupTestRunning) {
               return isDaliEmergencyGroupTestRunning.PropertyName;
            } else {
               throw new InvalidOperationException();
            }
         }
      }

      /// <summary>
      /// Other names throw before any composite is built, so the helper's own else branch is
      /// reached only when the helper is called directly with another name.
      /// </summary>
      public CompositeMonitorIdentifier GetCompositeMonitorIdentifier( string propertyName ) {
         if(propertyName == IsDaliEmergencyGroupTestRunningPropertyName) {
            return PrepareCompositeMonitorIdentifier(propertyName);
         } else {
            throw new BelridorException(I18NStringKey.IsNotAMonitorableProperty);
         }
      }

      private CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier( string propertyName ) {
         CompositeMonitorIdentifier cmi = null;
         DaliEmergencyTestGroup domainObject = (DaliEmergencyTestGroup) DomainObject;
         if(propertyName == IsDaliEmergencyGroupTestRunningPropertyName) {

            // The composite carries the group's own configuration number, so the server's combined
            // value comes back to Update under the running-flag case.
            cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType.DaliEmergencyTestGroup,
                (ushort)ConfigurationPropertyNumberEnum.IsDaliEmergencyGroupTestRunning, false,
                MonitorValueCalculatorType.DaliEmergencyGroupTestRunning);

            // One leaf is added per assigned leg, each on its CurrentLevel runtime property. A
            // group with no legs yields a composite without children.
            var switchLegs = domainObject.GetAssignedDaliEmergencySwitchLegControllers();

            foreach(var switchLeg in switchLegs) {
               var leafMonitorIdentifier = new LeafMonitorIdentifier(switchLeg.Id, switchLeg.ObjectType, (ushort)RuntimePropertyNumberEnum.CurrentLevel, true);
               cmi.AddChild(leafMonitorIdentifier);
            }
         } else {
            throw new BelridorException(I18NStringKey.IsNotAMonitorableProperty);
         }
         return cmi;
      }




      /// <summary>
      /// The merge starts from an empty result with no timestamps and both parts None, then folds
      /// in each leg. A leg's function part replaces the group's when the group has no function
      /// timestamp yet and the leg has one, or when the leg's last function test failed and the
      /// group's did not; the duration part follows the same rule. A failed leg therefore outranks
      /// passing ones, and legs whose result is null are skipped.
      /// </summary>
      public DaliEmergencyTestResult GetDaliEmergencyTestResult() {

         DaliEmergencyTestResult daliEmergencyTestResult = new DaliEmergencyTestResult(null, null, DaliEmergencyTestResultType.Unknown, DaliEmergencyTestResultType.Unknown);
         Parallel.ForEach(((DaliEmergencyTestGroup)DomainObject).GetAssignedDaliEmergencySwitchLegControllers(), (daliEmergencySWLc, state) => {
            DaliEmergencyTestResult switchLegDaliEmergencyTestResult = ((DaliEmergencySwitchLegControllerRuntimeDomainObject)daliEmergencySWLc.RuntimeDomainObject).DaliEmergencyTestResult;
            lock(daliEmergencyTestResult) {
               if(switchLegDaliEmergencyTestResult != null) {
                  if((daliEmergencyTestResult.FunctionTestTimeStamp == null && switchLegDaliEmergencyTestResult.FunctionTestTimeStamp != null) || (daliEmergencyTestResult.IsLastFunctionTestFailed == false && switchLegDaliEmergencyTestResult.IsLastFunctionTestFailed == true)) {
                     daliEmergencyTestResult.FunctionTestTimeStamp = switchLegDaliEmergencyTestResult.FunctionTestTimeStamp;
                     daliEmergencyTestResult.FunctionTestResult = switchLegDaliEmergencyTestResult.FunctionTestResult;
                  }
                  if((daliEmergencyTestResult.DurationTestTimeStamp == null && switchLegDaliEmergencyTestResult.DurationTestTimeStamp != null) || (daliEmergencyTestResult.IsLastDurationTestFailed == false && switchLegDaliEmergencyTestResult.IsLastDurationTestFailed == true)) {
                     daliEmergencyTestResult.DurationTestTimeStamp = switchLegDaliEmergencyTestResult.DurationTestTimeStamp;
                     daliEmergencyTestResult.DurationTestResult = switchLegDaliEmergencyTestResult.DurationTestResult;
                  }
               }
               // Once both parts hold a failure, the loop asks Parallel.ForEach to stop starting
               // further iterations.
               if(daliEmergencyTestResult.IsLastFunctionTestFailed == true && daliEmergencyTestResult.IsLastDurationTestFailed == true) {
                  state.Break();
               }
            }
         });
         // In C#, a comparison with a null timestamp is false, so a part with no timestamp stays
         // None. Example: a function part still None with a timestamp of yesterday becomes NoData,
         // while a function part with no timestamp stays None.
         if(daliEmergencyTestResult.FunctionTestResult == DaliEmergencyTestResultType.Unknown) {
            if(daliEmergencyTestResult.FunctionTestTimeStamp < DateTime.Now) {
               daliEmergencyTestResult.FunctionTestResult = DaliEmergencyTestResultType.NoData;
            }
         }
         if(daliEmergencyTestResult.DurationTestResult == DaliEmergencyTestResultType.Unknown) {
            if(daliEmergencyTestResult.DurationTestTimeStamp < DateTime.Now) {
               daliEmergencyTestResult.DurationTestResult = DaliEmergencyTestResultType.NoData;
            }
         }
         return daliEmergencyTestResult;
      }
   }
}
