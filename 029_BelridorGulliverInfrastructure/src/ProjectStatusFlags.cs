/*
 * Keeps the open project's save and recovery flags in one shared instance and mirrors them to a
 * one-byte status field in the project database. The constructor reads the stored
 * ProjectRecoveryState, and NeedsSave is derived from it lazily until something sets it. MarkDirty
 * raises NeedsDBUpdate, which forces NeedsSave on, which recomputes the pending state in
 * needsSaveDB. Only SaveToDatabase, or the SetRecovery methods that call it, write that state
 * back, and only while IsRecoveryEnabled holds. PropertyChanged announces changes to
 * NeedsDBUpdate, IsReportUpdateRequired and NeedsSave.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public sealed class ProjectStatusFlags : Singleton<ProjectStatusFlags>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool needsDBUpdate;
        private bool isReportUpdateRequired;
        /// <summary>
        /// Null means NeedsSave has not yet been derived from needsSaveDB or set.
        /// </summary>
        private bool? needsSave;
        /// <summary>
        /// Pending state for the next SaveToDatabase; until then it can differ from the byte stored
        /// in the database.
        /// </summary>
        private ProjectRecoveryState needsSaveDB;
        /// <summary>
        /// While true, UpdateNeedsSaveDB yields NotRecoverable whatever NeedsSave says; only
        /// SetRecoveryPossible clears it.
        /// </summary>
        private bool recoveryNotPossible;
        /// <summary>
        /// Cache for the DatabaseConnection property; null until the first lookup.
        /// </summary>
        private DatabaseConnection? dbConnectionType;

        private bool isRecoveryEnabled = true;
        /// <summary>
        /// While false, SaveToDatabase writes nothing, yet the in-memory flags keep changing; it is
        /// changed only through DisableBlock and its restore.
        /// </summary>
        public bool IsRecoveryEnabled {
            get { return isRecoveryEnabled; }
            private set { isRecoveryEnabled = value; } }

        public bool NeedsDBUpdate
        {
            get { return needsDBUpdate; }
            // Setting true also forces NeedsSave true; setting false leaves NeedsSave as it is, so
            // a project once dirty still needs saving after MarkClean.
            private set {
                if( needsDBUpdate != value )
                {
                    needsDBUpdate = value;
                    NotifyPropertyChanged( nameof(NeedsDBUpdate) );
                    NeedsSave |= needsDBUpdate;
                }
            }
        }

        public bool IsReportUpdateRequired
        {
            get { return isReportUpdateRequired; }
            set {
                if( isReportUpdateRequired != value )
                {
                    isReportUpdateRequired = value;
                    NotifyPropertyChanged( nameof(IsReportUpdateRequired) );
                }
            }
        }

        public bool NeedsSave
        {
            get
            {
                // Example: a stored RecoveryNeeded makes the first read true; Unknown,
                // RecoveryNotNeeded or NotRecoverable make it false.
                if( needsSave == null )
                {
                    // If we haven't yet determined if we need to save, check the DB.
                    needsSave = (needsSaveDB == ProjectRecoveryState.RecoveryNeeded);
                }

                return needsSave.GetValueOrDefault( false );
            }
            private set {
                // needsSave is bool?, so on a fresh instance null != false holds, and even setting
                // false fires the notification and recomputes needsSaveDB.
                if( needsSave != value )
                {
                    needsSave = value;
                    NotifyPropertyChanged( nameof(NeedsSave) );
                    // Only recalculates the pending state; nothing reaches the database until
                    // SaveToDatabase.
                    UpdateNeedsSaveDB();
                }
            }
        }

        [Obsolete("Use .Instance instead.")]
        public static ProjectStatusFlags GetInstance => Singleton<ProjectStatusFlags>.Instance;

        internal ProjectStatusFlags()
        {
            // Queries the status row twice: once for the stored state and once to decide whether
            // recovery is ruled out.
            needsSaveDB = NeedsRecovery();
            recoveryNotPossible = NeedsRecovery() == ProjectRecoveryState.NotRecoverable;
        }

        private DatabaseConnection DatabaseConnection
        {
            get {
                // Resolved once per instance from the DatabaseConnectionInfoAttribute on the enum
                // field of the current application id. The id must be a named enum member, because
                // GetField returns null for any other value. With no attribute the result is
                // Unknown.
                if( dbConnectionType == null )
                {
                    GulliverApplicationId applicationId = GulliverConfiguration.Instance.CurrentApplicationId;

                    object[] typeAttributes = applicationId.GetType().GetField( applicationId.ToString() ).GetCustomAttributes( typeof( DatabaseConnectionInfoAttribute ), false );

                    dbConnectionType = DatabaseConnection.Unknown;
                    if( typeAttributes != null && typeAttributes.Length > 0 )
                    {
                        dbConnectionType = ( (DatabaseConnectionInfoAttribute)typeAttributes[0] ).DatabaseConnection;
                    }
                }

                return dbConnectionType.Value;
            }
        }

        /// <summary>
        /// CallerMemberName fills the name when it is omitted, but every caller here passes nameof
        /// explicitly.
        /// </summary>
        private void NotifyPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }

        /// <summary>
        /// Casts the NeedsSave byte from the first row of the open project's status query to
        /// ProjectRecoveryState; with no row the result is Unknown.
        /// </summary>
        public static ProjectRecoveryState NeedsRecovery()
        {
            ProjectRecoveryState needsSave = ProjectRecoveryState.Unknown;

            using( IDBProvider dbProvider = DataAccessManager.NewProjectProvider( "sel_Project_StatusFlags_Multi" ) )
            {
                var reader = dbProvider.ExecuteReader();
                if( reader.Read() )
                {
                    needsSave = ( ProjectRecoveryState )reader.GetByte( @"NeedsSave" );
                }
            }

            return needsSave;
        }

        /// <summary>
        /// Same read, but against the project database found at filePath.
        /// </summary>
        public static ProjectRecoveryState NeedsRecovery( string filePath )
        {
            ProjectRecoveryState needsSave = ProjectRecoveryState.Unknown;

            using( IDBProvider dbProvider = DataAccessManager.NewProjectProviderForFilePath( "sel_Project_StatusFlags_Multi", filePath ) )
            {
                var reader = dbProvider.ExecuteReader();
                if( reader.Read() )
                {
                    needsSave = (ProjectRecoveryState)reader.GetByte( @"NeedsSave" );
                }
            }

            return needsSave;
        }

        /// <summary>
        /// NotRecoverable takes priority over NeedsSave, so while recoveryNotPossible is true the
        /// pending state never becomes RecoveryNeeded.
        /// </summary>
        private void UpdateNeedsSaveDB()
        {
            ProjectRecoveryState state = ProjectRecoveryState.Unknown;
            if( recoveryNotPossible )
            {
                state = ProjectRecoveryState.NotRecoverable;
            }
            else if( NeedsSave )
            {
                state = ProjectRecoveryState.RecoveryNeeded;
            }
            else
            {
                state = ProjectRecoveryState.RecoveryNotNeeded;
            }

            needsSaveDB = state;
        }

        /// <summary>
        /// Writes needsSaveDB as a byte inside a global transaction and commits it on all
        /// databases; while IsRecoveryEnabled is false the call returns without writing.
        /// </summary>
        public void SaveToDatabase()
        {
            if( IsRecoveryEnabled )
            {
                using( GlobalTransaction transaction = GlobalTransaction.BeginGlobalTransaction() )
                {
                    using( IDBProvider dbProvider = DataAccessManager.NewProjectProvider( "upd_Project_StatusFlags" ) )
                    {
                        Log.LogInformation("Writing Recovery Bit: {NeedsSaveDB}", needsSaveDB);
                        dbProvider.Add( @"@NeedsSave", Convert.ToByte( needsSaveDB ) );
                        dbProvider.ExecuteNonQuery();
                    }

                    transaction.CommitOpenTransactionsOnAllDatabases();
                }
            }
        }

        /// <summary>
        /// Reads the name and product type of project id 1 from the file's database; with no row
        /// the struct keeps its defaults, a null name and the default ProductType.
        /// </summary>
        public static RecoveryProjectInfo GetProjectInfoForRecoveryDatabase(string fileToRecover )
        {
            RecoveryProjectInfo projectInfo = new RecoveryProjectInfo();

            using( IDBProvider dbProvider = DataAccessManager.NewProjectProviderForFilePath( "sel_Project", fileToRecover ) )
            {
                dbProvider.Add( "@InpProjectID", (byte)1 );
                var reader = dbProvider.ExecuteReader();
                if( reader.Read() )
                {
                    projectInfo.ProjectName = reader.GetNotNullString( @"Name" );
                    projectInfo.ProductType = (ProductType)reader.GetByte( @"ProductType" );
                }
            }

            return projectInfo;
        }

        /// <summary>
        /// If NeedsSave is already false its setter does nothing, so needsSaveDB is not recomputed
        /// and is written as it stands.
        /// </summary>
        public void SetRecoveryNotNeeded()
        {
            NeedsSave = false;
            SaveToDatabase();
        }

        /// <summary>
        /// Example: starting from a false NeedsSave, this writes RecoveryNeeded, or NotRecoverable
        /// while recoveryNotPossible is set.
        /// </summary>
        public void SetRecoveryNeeded()
        {
            NeedsSave = true;
            SaveToDatabase();
        }

        /// <summary>
        /// Clears the ban first so the recomputation below can yield RecoveryNeeded or
        /// RecoveryNotNeeded.
        /// </summary>
        public void SetRecoveryPossible()
        {
            recoveryNotPossible = false;

            if( DatabaseConnection == DatabaseConnection.RuntimeProject )
            {
                //No recovery possible on Runtime project.  Reset the flags (and bits) to disable any recovery prompt.
                UpdateNeedsSaveDB();
                SetRecoveryNotNeeded();
            }
            else
            {
                // Called directly because NeedsSave has not changed, so its setter would not
                // refresh needsSaveDB.
                UpdateNeedsSaveDB();
                SaveToDatabase();
            }
        }

        /// <summary>
        /// Raises the report flag and, through NeedsDBUpdate, NeedsSave, but writes nothing to the
        /// database.
        /// </summary>
        public void MarkDirty()
        {
            IsReportUpdateRequired= true;
            NeedsDBUpdate = true;
        }

        /// <summary>
        /// Leaves NeedsSave and needsSaveDB untouched; SetRecoveryNotNeeded clears those.
        /// </summary>
        public void MarkClean()
        {
            NeedsDBUpdate = false;
        }

        [Obsolete("Use .Cleanup instead.")]
        public static void Clear() => ProjectStatusFlags.Cleanup();

        /// <summary>
        /// This function should only be called when we need to clear the
        /// db status state without saving current inmemory state values into DB.
        /// </summary>
        public void MarkDbUpdateAndSaveNotRequired()
        {
            MarkClean();
            SetRecoveryNotNeeded();
        }

        /// <summary>
        /// Disables saving and returns a disposable.  Disposing restores previous state.  Allows multiple calls to be nested.
        /// </summary>
        public DisposableHandle DisableBlock()
        {
            // Each handle restores the value captured here, so nested handles must be disposed
            // innermost first for the outer value to come back last.
            bool originalIsEnabled = IsRecoveryEnabled;
            IsRecoveryEnabled = false;
            return DisposableHandle.Create( RestoreEnabledState, originalIsEnabled );
        }

        private void RestoreEnabledState( bool isEnabled )
        {
            IsRecoveryEnabled = isEnabled;
        }

        private static ILogger<ProjectStatusFlags> Log => BelridorLogging<ProjectStatusFlags>.Log;
    }
}
