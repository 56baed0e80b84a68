/*
 * Holds one shared MigrationStep for each handler, created once in static fields so every caller
 * and every run uses the same handler objects. Each step gets a fixed order number from 1 to 21,
 * and GetAllSteps returns them sorted by that number rather than by their place in its list. Only
 * the Quantum step has a group name; the rest carry null or an empty string.
 */
namespace Belridor.Gulliver.AthenaMigration
{
    public static class MigrationStepProvider
    {
        //These are ordered in the same logical Order in which they need to be executed!
        //Dont Change unless you know what you are doing.
        static readonly MigrationStep productTypeMigrationStep = new MigrationStep(new ProductTypeMigrationStep(), 1);
        /// <summary>
        /// Order 1, so the product type step runs before any product-specific removal.
        /// </summary>
        public static MigrationStep ProductTypeMigrationStep { get { return productTypeMigrationStep; } }

        /// <summary>
        /// The only step given a named group.
        /// </summary>
        static readonly MigrationStep quantumProductMigrationStep = new MigrationStep("Quantum", new QuantumProductMigrationStep(), 2);
        public static MigrationStep QuantumProductMigrationStep { get { return quantumProductMigrationStep; } }

        /// <summary>
        /// Passing null gives a null GroupName, unlike the two-argument constructor, which stores
        /// an empty string; code reading GroupName can meet both.
        /// </summary>
        static readonly MigrationStep  legacyOblaniaMigrationStep = new MigrationStep(null, new LegacyOblaniaMigrationStep(), 3);
        public static MigrationStep LegacyOblaniaMigrationStep { get { return legacyOblaniaMigrationStep; } }

        static readonly MigrationStep viveProductsMigrationStep = new MigrationStep(null, new ViveProductsMigrationStep(), 4);
        public static MigrationStep ViveProductsMigrationStep { get { return viveProductsMigrationStep; } }

        static readonly MigrationStep myRoomProductsMigrationStep = new MigrationStep(null, new MyRoomProductsMigrationStep(), 5);
        public static MigrationStep MyRoomProductsMigrationStep { get { return myRoomProductsMigrationStep; } }

        static readonly MigrationStep lsiProductsMigrationStep = new MigrationStep(null, new LSIProductsMigrationStep(), 6);
        public static MigrationStep LSIProductsMigrationStep { get { return lsiProductsMigrationStep; } }

       /// <summary>
       /// Order 7: listed near the end of GetAllSteps, but sorted to run before the stand-alone
       /// links step.
       /// </summary>
       static readonly MigrationStep processorForSelectedProcessorSystemMigrationStep = new MigrationStep(new ProcessorForSelectedProcessorSystemMigrationStep(), 7);
       public static MigrationStep ProcessorForSelectedProcessorSystemMigrationStep { get { return processorForSelectedProcessorSystemMigrationStep; } }

        static readonly MigrationStep standAloneLinksMigrationStep = new MigrationStep(new StandAloneLinksMigrationStep(), 8);
        public static MigrationStep StandAloneLinksMigrationStep { get { return standAloneLinksMigrationStep; } }

        static readonly MigrationStep limelightProductsMigrationStep = new MigrationStep(new LimelightProductsMigrationStep(), 9);
        public static MigrationStep LimelightProductsMigrationStep { get { return limelightProductsMigrationStep; } }

        /// <summary>
        /// Order 10: line item removal runs after the product-specific link and fixture removals at
        /// orders 2 to 9.
        /// </summary>
        static readonly MigrationStep lineItemsMigrationStep = new MigrationStep(new LineItemsMigrationStep(), 10);
        public static MigrationStep LineItemsMigrationStep { get { return lineItemsMigrationStep; } }

       /// <summary>
       /// Order 11, though GetAllSteps lists it right after the LSI step; the sort places it after
       /// line items.
       /// </summary>
       static readonly MigrationStep athenaLinearMigrationStep = new MigrationStep(new AthenaLinearMigrationStep(), 11);
        public static MigrationStep AthenaLinearMigrationStep { get { return athenaLinearMigrationStep; } }

       static readonly MigrationStep  shadesMigrationStep = new MigrationStep(new ShadesMigrationStep(), 12);
       public static MigrationStep ShadesMigrationStep { get { return shadesMigrationStep; } }

       /// <summary>
       /// Orders 12 to 15 cover shades, unsupported fixtures and the two unassigned-product steps,
       /// all before supported-device conversion.
       /// </summary>
       static readonly MigrationStep  nonSupportedFixturesMigrationStep = new MigrationStep(new NonSupportedFixturesMigrationStep(), 13);
       public static MigrationStep NonSupportedFixturesMigrationStep { get { return nonSupportedFixturesMigrationStep; } }

       static readonly MigrationStep  unassignedNonAthenaProductsMigrationStep = new MigrationStep(new UnassignedNonAthenaProductsMigrationStep(), 14);
       public static MigrationStep UnassignedNonAthenaProductsMigrationStep { get { return unassignedNonAthenaProductsMigrationStep; } }

       static readonly MigrationStep unassignedAthenaProductsMigrationStep = new MigrationStep(new UnassignedAthenaProductsMigrationStep(), 15);
       public static MigrationStep UnassignedAthenaProductsMigrationStep { get { return unassignedAthenaProductsMigrationStep; } }

       /// <summary>
       /// Order 16: supported-device conversion runs after the unassigned-product steps and before
       /// the processor system step.
       /// </summary>
       static readonly MigrationStep migrateSupportedDevices= new MigrationStep(new MigrateSupportedDevices(), 16);
       public static MigrationStep MigrateSupportedDevices { get { return migrateSupportedDevices; } }

       static readonly MigrationStep  processorSystemMigrationStep = new MigrationStep(new ProcessorSystemMigrationStep(), 17);
       public static MigrationStep ProcessorSystemMigrationStep { get { return processorSystemMigrationStep; } }

       /// <summary>
       /// BACNet, DALI emergency schedules and place integration follow the processor system step,
       /// at orders 18 to 20.
       /// </summary>
       static readonly MigrationStep bacNetMigrationStep = new MigrationStep(new BACNetMigrationStep(), 18);
       public static MigrationStep BACNetMigrationStep { get { return bacNetMigrationStep; } }

       static readonly MigrationStep daliEmergencySchedulesMigrationStep = new MigrationStep(new DaliEmergencySchedulesMigrationStep(), 19);
       public static MigrationStep DaliEmergencySchedulesMigrationStep { get { return daliEmergencySchedulesMigrationStep; } }

       static readonly MigrationStep placeIntegrationMigrationStep = new MigrationStep(new PlaceIntegrationMigrationStep(), 20);
       public static MigrationStep PlaceIntegrationMigrationStep { get { return placeIntegrationMigrationStep; } }

       /// <summary>
       /// Order 21, the last step.
       /// </summary>
       static readonly MigrationStep  emptyAreaMigrationStep = new MigrationStep(new EmptyAreaMigrationStep(), 21);
       public static MigrationStep EmptyAreaMigrationStep { get { return emptyAreaMigrationStep; } }

      internal static IEnumerable<MigrationStep> GetAllSteps()
        {
            // OrderBy is deferred, so the sort runs each time the result is enumerated; it is
            // stable, so steps sharing an order number would keep their list positions. Example:
            // ProcessorForSelectedProcessorSystemMigrationStep is twentieth in the list but, with
            // order 7, comes seventh.
            return new List<MigrationStep> { ProductTypeMigrationStep,QuantumProductMigrationStep,LegacyOblaniaMigrationStep, ViveProductsMigrationStep, 
                MyRoomProductsMigrationStep ,LSIProductsMigrationStep ,AthenaLinearMigrationStep, StandAloneLinksMigrationStep ,LimelightProductsMigrationStep,
                UnassignedNonAthenaProductsMigrationStep,UnassignedAthenaProductsMigrationStep,LineItemsMigrationStep,MigrateSupportedDevices,ShadesMigrationStep,NonSupportedFixturesMigrationStep,
                ProcessorSystemMigrationStep,BACNetMigrationStep,DaliEmergencySchedulesMigrationStep,PlaceIntegrationMigrationStep,ProcessorForSelectedProcessorSystemMigrationStep,EmptyAreaMigrationStep}.OrderBy(step=> step .Order );
        }
    }
}
