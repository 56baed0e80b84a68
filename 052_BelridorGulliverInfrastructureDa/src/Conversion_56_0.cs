/*
 * Chains static upgrade steps, one class per target schema version, and each moves a project
 * database from the previous version to its own. Every class holds a constant resource-name
 * prefix, a declared step count and one method. The method appends a script file name to the
 * prefix and passes that name, with the shared conversion state, to
 * ConversionUtilities.ExecuteResourceAsScript, then calls
 * DatabaseVersionManager.OnConversionStepCompletedInternal before its next script. The classes
 * keep no fields, so all state travels in the IDBConversionInformation argument or sits behind the
 * static progress call. Scripts within a method always run in the written order, and a throwing
 * script ends the method before its progress call.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Project conversion from version 1_55_28 to version 1_55_29.
    /// </summary>
    internal static class Conversion_1_55_29
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_29.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_29 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_29.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_29.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_28 to version 1_55_29.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_28To1_55_29(IDBConversionInformation sqlConversionInformation)
        {
            // The prefix already ends in a dot, so appending the file name yields the full dotted
            // resource name, for example
            // UpgradeTo_1_55_29.ProjectUpdateScripts.Synchronization.sql under the namespace path.
            // That name must match the embedded resource exactly. The caller's
            // IDBConversionInformation is forwarded unchanged.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_29 + "Synchronization.sql");
            // Reached only after the script call returns; if ExecuteResourceAsScript throws, this
            // line is skipped and no progress is recorded. The call takes no argument, so it
            // signals only that a step finished, not which one.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_29 to version 1_55_30.
    /// </summary>
    internal static class Conversion_1_55_30
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_30.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_30 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_30.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_30.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_29 to version 1_55_30.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_29To1_55_30(IDBConversionInformation sqlConversionInformation)
        {
            // Uses this class's own prefix, so the script comes from the UpgradeTo_1_55_30 folder;
            // a copied method that still names a neighbouring class's prefix would run that
            // version's script instead.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_30 + "Synchronization.sql");
            // One progress call per executed script. Because it follows the script call in the
            // same method, a failed script never produces a completion report.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_30 to version 1_55_31.
    /// </summary>
    internal static class Conversion_1_55_31
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_31.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_31 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_31.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_31.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_30 to version 1_55_31.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_30To1_55_31(IDBConversionInformation sqlConversionInformation)
        {
            // Only the Synchronization.sql script is run for this version. The conversion state
            // object is the same one the caller passes to every step, so whatever it carries flows
            // through all versions in turn.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_31 + "Synchronization.sql");
            // Signals completion of the single script just run. The static call shares whatever
            // progress state DatabaseVersionManager keeps across all steps in this chain.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_31 to version 1_55_32.
    /// </summary>
    internal static class Conversion_1_55_32
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_32.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_32 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_32.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_32.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_31 to version 1_55_32.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_31To1_55_32(IDBConversionInformation sqlConversionInformation)
        {
            // Builds UpgradeTo_1_55_32.ProjectUpdateScripts.Synchronization.sql from the prefix
            // and runs it against the project described by the conversion state.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_32 + "Synchronization.sql");
            // Fires after the script returns normally, never before, so a progress report here
            // means the 1_55_32 script finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_32 to version 1_55_33.
    /// </summary>
    internal static class Conversion_1_55_33
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_33.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_33 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_33.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_33.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_32 to version 1_55_33.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_32To1_55_33(IDBConversionInformation sqlConversionInformation)
        {
            // The prefix ties this step to the UpgradeTo_1_55_33 scripts. Changing the folder or
            // file name of the embedded script requires changing this string to match.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_33 + "Synchronization.sql");
            // Reports the single step of this version once the script call has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_33 to version 1_55_34.
    /// </summary>
    internal static class Conversion_1_55_34
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_34.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_34 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_34.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_34.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_33 to version 1_55_34.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_33To1_55_34(IDBConversionInformation sqlConversionInformation)
        {
            // Runs the 1_55_34 Synchronization.sql with the conversion state received from the
            // caller; nothing in this class alters that state before or after.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_34 + "Synchronization.sql");
            // Called once, after the only script of this method. An exception above propagates to
            // the caller and leaves this report unsent.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_34 to version 1_55_35.
    /// </summary>
    internal static class Conversion_1_55_35
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_35.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_35 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_35.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_35.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_34 to version 1_55_35.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_34To1_55_35(IDBConversionInformation sqlConversionInformation)
        {
            // Concatenates this class's prefix with Synchronization.sql, naming the 1_55_35
            // script, and executes it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_35 + "Synchronization.sql");
            // Marks the end of the one script in this step. Callers that count these reports see
            // exactly one from a successful run of this method.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_35 to version 1_55_36.
    /// </summary>
    internal static class Conversion_1_55_36
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_36.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_36 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_36.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_36.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_35 to version 1_55_36.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_35To1_55_36(IDBConversionInformation sqlConversionInformation)
        {
            // Executes the 1_55_36 Synchronization.sql script; the resource name depends only on
            // the constant prefix and this literal, so it is identical on every run.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_36 + "Synchronization.sql");
            // Reported only after a normal return from the script; no report is made on failure.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_36 to version 1_55_37.
    /// </summary>
    internal static class Conversion_1_55_37
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_37.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_37 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_37.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_37.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_36 to version 1_55_37.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_36To1_55_37(IDBConversionInformation sqlConversionInformation)
        {
            // First of two scripts for this version. Synchronization.sql must run and return
            // before PostSync.sql starts, since the calls are sequential in one method.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_37 + "Synchronization.sql");
            // Reports the first script's completion before the second begins, so progress advances
            // even if PostSync.sql later fails.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync.sql runs with the same conversion state, after Synchronization.sql has
            // finished. Swapping these two calls would change which script meets the database
            // first.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_37 + "PostSync.sql");
            // Second progress call in this method. A full run therefore reports twice, for example
            // once after Synchronization.sql and once after PostSync.sql; if PostSync.sql throws,
            // only the first report has been made.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_37 to version 1_55_38.
    /// </summary>
    internal static class Conversion_1_55_38
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_38.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_38 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_38.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_38.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_37 to version 1_55_38.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_37To1_55_38(IDBConversionInformation sqlConversionInformation)
        {
            // Runs the single Synchronization.sql script stored under the UpgradeTo_1_55_38
            // prefix.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_38 + "Synchronization.sql");
            // Sent only once the 1_55_38 script returns, keeping completion reports in step with
            // finished scripts.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_38 to version 1_55_39.
    /// </summary>
    internal static class Conversion_1_55_39
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_39.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_39 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_39.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_39.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_38 to version 1_55_39.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_38To1_55_39(IDBConversionInformation sqlConversionInformation)
        {
            // Appends Synchronization.sql to the 1_55_39 prefix and runs it with the caller's
            // conversion state.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_39 + "Synchronization.sql");
            // One report for the one script; any exception above prevents it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_40 to version 1_55_41.
    /// </summary>
    internal static class Conversion_1_55_41
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_41.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_41 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_41.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_41.
        /// </summary>
        internal const int projectStepCount = 2;

        /// <summary>
        /// Project conversion from version 1_55_40 to version 1_55_41.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_40To1_55_41(IDBConversionInformation sqlConversionInformation)
        {
            // First of three ordered scripts: PreSync.sql runs before the main synchronization
            // script of this version.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_41 + "PreSync.sql");
            // Reports PreSync.sql as done. If the next script throws, this report has already been
            // made, so progress reflects the one completed script.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Synchronization.sql starts only after PreSync.sql has returned, running on the same
            // conversion state.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_41 + "Synchronization.sql");
            // Second report in this method, sent once the main script has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync.sql is last and runs only when both earlier scripts have returned without
            // throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_41 + "PostSync.sql");
            // Third progress call. A complete run reports three times; a failure in
            // Synchronization.sql, for example, stops after one report, the one from PreSync.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_41 to version 1_55_42.
    /// </summary>
    internal static class Conversion_1_55_42
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_42.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_42 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_42.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_42.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_41 to version 1_55_42.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_41To1_55_42(IDBConversionInformation sqlConversionInformation)
        {
            // Executes the 1_55_42 Synchronization.sql, named by this class's prefix plus the file
            // name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_42 + "Synchronization.sql");
            // Reports the single step of the 1_55_42 conversion after its script has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_42 to version 1_55_43.
    /// </summary>
    internal static class Conversion_1_55_43
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_43.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_43 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_43.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_43.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_42 to version 1_55_43.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_42To1_55_43(IDBConversionInformation sqlConversionInformation)
        {
            // Runs the Synchronization.sql script from the UpgradeTo_1_55_43 resource folder.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_43 + "Synchronization.sql");
            // Completion is signalled only on a normal return from the script above.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_43 to version 1_55_44.
    /// </summary>
    internal static class Conversion_1_55_44
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_44.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_44 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_44.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_44.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_43 to version 1_55_44.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_43To1_55_44(IDBConversionInformation sqlConversionInformation)
        {
            // The prefix selects the 1_55_44 scripts; the appended file name must match the
            // embedded resource's name exactly, including case and extension.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_44 + "Synchronization.sql");
            // One report for this step's one script.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_44 to version 1_55_45.
    /// </summary>
    internal static class Conversion_1_55_45
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_45.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_45 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_45.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_45.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_44 to version 1_55_45.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_44To1_55_45(IDBConversionInformation sqlConversionInformation)
        {
            // Runs the 1_55_45 Synchronization.sql with the unchanged conversion state from the
            // caller.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_45 + "Synchronization.sql");
            // Reached only after a normal return from the script; an exception skips it and goes
            // straight to the caller.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_45 to version 1_55_46.
    /// </summary>
    internal static class Conversion_1_55_46
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_46.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_46 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_46.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_46.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_45 to version 1_55_46.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_45To1_55_46(IDBConversionInformation sqlConversionInformation)
        {
            // Builds the 1_55_46 resource name from the constant prefix and executes that script.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_46 + "Synchronization.sql");
            // Signals that the 1_55_46 script has finished; it is the only report this method
            // makes.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_46 to version 1_55_47.
    /// </summary>
    internal static class Conversion_1_55_47
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_47.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_47 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_47.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_47.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Project conversion from version 1_55_46 to version 1_55_47.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_46To1_55_47(IDBConversionInformation sqlConversionInformation)
        {
            // First of three scripts for this version, all run in sequence with the same
            // conversion state: PreSync.sql, then Synchronization.sql, then
            // SynchronizationTwo.sql.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_47 + "PreSync.sql");
            // Reports PreSync.sql before the main script begins, so a later failure still leaves
            // this step counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Starts only after PreSync.sql returns; the order of the three calls fixes the order
            // the scripts reach the database.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_47 + "Synchronization.sql");
            // Second report, made once Synchronization.sql has returned normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // SynchronizationTwo.sql is a separate resource under the same prefix and runs last,
            // after both earlier scripts have completed.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_47 + "SynchronizationTwo.sql");
            // Third progress call. A full run reports three times in order, and a failure in
            // SynchronizationTwo.sql leaves two reports made.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_48 to version 1_55_49.
    /// </summary>
    internal static class Conversion_1_55_49
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_49.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_49 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_49.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_49.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_48 to version 1_55_49.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_48To1_55_49(IDBConversionInformation sqlConversionInformation)
        {
            // Runs the Synchronization.sql script under the UpgradeTo_1_55_49 prefix, using the
            // conversion state passed in.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_49 + "Synchronization.sql");
            // Reports the one step of this version after its script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_49 to version 1_55_50.
    /// </summary>
    internal static class Conversion_1_55_50
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_50.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_50 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_50.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_50.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_49 to version 1_55_50.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_49To1_55_50(IDBConversionInformation sqlConversionInformation)
        {
            // Appends the file name to the 1_55_50 prefix to name the embedded script, then
            // executes it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_50 + "Synchronization.sql");
            // Completion report for the 1_55_50 script; skipped if the script call throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_50 to version 1_55_51.
    /// </summary>
    internal static class Conversion_1_55_51
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_51.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_51 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_51.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_51.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_50 to version 1_55_51.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_50To1_55_51(IDBConversionInformation sqlConversionInformation)
        {
            // Executes the 1_55_51 Synchronization.sql; the resource name is fixed by the constant
            // prefix and this literal.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_51 + "Synchronization.sql");
            // Sent once, after the only script of this method has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_51 to version 1_55_52.
    /// </summary>
    internal static class Conversion_1_55_52
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_52.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_52 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_52.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_52.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_51 to version 1_55_52.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_51To1_55_52(IDBConversionInformation sqlConversionInformation)
        {
            // Runs the Synchronization.sql script stored under the UpgradeTo_1_55_52 folder.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_52 + "Synchronization.sql");
            // Marks the 1_55_52 step as done, only after a normal return from the script.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_52 to version 1_55_53.
    /// </summary>
    internal static class Conversion_1_55_53
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_53.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_53 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_53.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_53.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_52 to version 1_55_53.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_52To1_55_53(IDBConversionInformation sqlConversionInformation)
        {
            // Builds the 1_55_53 resource name and runs that script with the caller's conversion
            // state.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_53 + "Synchronization.sql");
            // One progress report for the one script of this conversion.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_54 to version 1_55_55.
    /// </summary>
    internal static class Conversion_1_55_55
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_55.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_55 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_55.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_55.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_54 to version 1_55_55.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_54To1_55_55(IDBConversionInformation sqlConversionInformation)
        {
            // Uses the UpgradeTo_1_55_55 prefix so that the 1_55_55 script, not a neighbouring
            // version's, is executed.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_55 + "Synchronization.sql");
            // Reports completion once the 1_55_55 script has returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_55 to version 1_55_56.
    /// </summary>
    internal static class Conversion_1_55_56
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_56.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_56 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_56.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_56.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_55 to version 1_55_56.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_55To1_55_56(IDBConversionInformation sqlConversionInformation)
        {
            // Runs Synchronization.sql for 1_55_56 on the same conversion state that earlier steps
            // received.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_56 + "Synchronization.sql");
            // Single report for this method, made only after its script finishes.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_56 to version 1_55_57.
    /// </summary>
    internal static class Conversion_1_55_57
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_57.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_57 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_57.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_57.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_56 to version 1_55_57.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_56To1_55_57(IDBConversionInformation sqlConversionInformation)
        {
            // Appends Synchronization.sql to the 1_55_57 prefix and executes the resulting
            // embedded script.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_57 + "Synchronization.sql");
            // Signals that the 1_55_57 script finished; an exception above prevents this call.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }

    /// <summary>
    /// Project conversion from version 1_55_57 to version 1_55_58.
    /// </summary>
    internal static class Conversion_1_55_58
    {
        /// <summary>
        /// The prefix for any project conversion resources that are name spaced for version 1_55_58.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_55_58 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_58.ProjectUpdateScripts.";

        /// <summary>
        /// The number of conversion steps for project conversion to version 1_55_58.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Project conversion from version 1_55_57 to version 1_55_58.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion state information.</param>
        internal static void PerformProjectConversion1_55_57To1_55_58(IDBConversionInformation sqlConversionInformation)
        {
            // Last step in this chain: runs the 1_55_58 Synchronization.sql with the caller's
            // conversion state.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_55_58 + "Synchronization.sql");
            // Final progress report of this method, sent only after the 1_55_58 script has
            // returned normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
