/*
 * Numbers each LED on its link as a step before compiling. OnBeforeCompile asks a project database
 * procedure for every LED's number and writes each number onto the matching Led domain object
 * while reporting progress. It then saves the project. OnAfterCompile does nothing. The single
 * instance is created lazily through Instance, and Description comes from the localized string
 * table.
 */
namespace Belridor.Gulliver.DomainObjects.Database;

using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Data;

/// <summary>
/// Provides the compile logic on using stored procedures.
/// </summary>
internal class CompileViaStoredProcedures : CompilerProcessorBase
{
    #region Fields

    /// <summary>
    /// Singleton reference to the SProcCompile.
    /// </summary>
    private static CompileViaStoredProcedures instance;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Prevents a default instance of the <see cref="CompileViaStoredProcedures"/> class from being created.
    /// </summary>
    private CompileViaStoredProcedures()
    {
        // Does nothing.
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the SProcCompile.
    /// </summary>
    /// <value>The SProcCompile.</value>
    public static CompileViaStoredProcedures Instance
    {
        get
        {
            // Created on first access and reused on every later call.
            instance ??= new CompileViaStoredProcedures();

            return instance;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// This method is called prior to a compile
    /// and implentation specific statements are usually
    /// included here.
    /// </summary>
    public override void OnBeforeCompile()
    {
        uint ledId = 0;
        int ledNumber = 0;
        int progressCount = 0;

        // Loads every Led object through the cache loader before the rows below are fetched one by
        // one by id.
        CacheLoader.GetAllObjectsOfType(ObjectType.Led);

        DataTable dataTable = new DataTable();
        using (IDBProvider iSqlCommand = DataAccessManager.NewProjectProvider("cmp_SetLedNumberOnLink"))
        {
            // The timeout is raised to 120 before the table is loaded; each returned row pairs a
            // LedID with a LedNumberOnLink.
            iSqlCommand.CommandTimeout = 120;
            dataTable = iSqlCommand.LoadDataTable();
        }

        // The row count is taken once so progress is reported against a fixed total. With 40 rows
        // the steps run from 1/40 to 40/40. An empty table reports no progress, but the project is
        // still saved.
        int tableCount = dataTable.Rows.Count;
        foreach (DataRow row in dataTable.Rows)
        {
            ledId = Convert.ToUInt32(row["LedID"]);
            ledNumber = Convert.ToInt32(row["LedNumberOnLink"]);
            Led myLed = Led.Fetch(ledId);
            // The number is cast to ushort before it is stored, so the property holds a value from
            // 0 to 65535.
            myLed.SetProperty("LedNumberOnLink", (ushort)ledNumber);
            ProgressStepChanged(++progressCount, tableCount, ObjectType.Led.ToString());
        }

        //// Save the project after the operation
        Project.SaveProject(false, true);
    }

    /// <summary>
    /// This method is called after a compile
    /// and implentation specific statements are usually included here.
    /// </summary>
    public override void OnAfterCompile()
    {
        // Empty.
    }

    #endregion Methods

    #region Properties

    /// <summary>
    /// Gets the Description.
    /// </summary>
    /// <value></value>
    public override string Description
    {
        // Looked up through the I18N reader on every read rather than cached.
        get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CompileViaStoredProcs, null); }
    }

    #endregion Properties
}
