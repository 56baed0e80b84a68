/*
 * Runs one stored-procedure query that returns each corruption check of the project database as
 * its own result table, then logs every offending row at the level the caller picks.
 * FetchDatabaseCorruptions opens a project provider, reads the whole DataSet and disposes the
 * provider. CheckForDatabaseCorruptions first scans all tables for any row. Only after that does
 * it walk tables 0 through 15 by fixed position, each with its own heading and column names. The
 * result is true when any table has rows, including a table beyond index 15 that nothing below
 * logs.
 */
using System;
using System.Data;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure
{
    public static partial class ProgrammingCorruptionsHelper
    {
        public class LogT { }
        /// <summary>
        /// Column names shared by several result tables; the other checks look up their columns
        /// with inline string literals.
        /// </summary>
        private const string ParentIDColumnName = "ParentID";
        private const string ObjectTypeColumnName = "ObjectType";
        private const string PresetIDColumnName = "PresetID";
        private const string ProgrammingModelIDColumnName = "ProgrammingModelID";
        private const string PresetAssignmentIDColumnName = "PresetAssignmentID";
        private const string ParentTypeColumnName = "ParentType";

        /// <summary>
        /// Expression-bodied, so BelridorLogging&lt;LogT&gt;.Log is read again on every access.
        /// </summary>
        public static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Every message, heading included, is written at logLevel, which defaults to Debug; the
        /// return value does not depend on the level.
        /// </summary>
        public static bool CheckForDatabaseCorruptions( LogLevel logLevel = LogLevel.Debug )
        {
            DataSet corruptionObjects = FetchDatabaseCorruptions();
            bool isCorruptionPresent = false;
                
            // Any non-empty table marks the database as corrupted, whatever its position in the
            // DataSet.
            foreach( DataTable table in corruptionObjects.Tables )
            {
                if( table.Rows.Count > 0 )
                {
                    isCorruptionPresent = true;
                }
            }

            // Nothing is logged for a clean database. Below, tables are read by position, so the
            // procedure must return at least sixteen result sets in this order; a shorter DataSet
            // makes the indexer throw once a missing position is reached.
            if( isCorruptionPresent )
            {
                Log.Log( logLevel, "Database corrupted" );

                if( corruptionObjects.Tables[0].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Duplicate programming models under a button" );
                    foreach( DataRow row in corruptionObjects.Tables[0].Rows)
                    {
                        // ProgrammingModel1 and ProgrammingModel2 are the two models found under
                        // the same ParentID, so each row reports one duplicate pair.
                        Log.Log( logLevel, $"Button ID : {row[ParentIDColumnName]}{Environment.NewLine} Programming Model IDs : {row["ProgrammingModel1"]}, {row["ProgrammingModel2"]}");
                    }
                }

                if( corruptionObjects.Tables[1].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Orphan presets" );
                    foreach(DataRow row in corruptionObjects.Tables[1].Rows)
                    {
                        Log.Log( logLevel, $"Preset ID : {row[PresetIDColumnName]}{Environment.NewLine} Parent ID : {row[ParentIDColumnName]}, ParentType {row[ParentTypeColumnName]}" );
                    }
                }

                if( corruptionObjects.Tables[2].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Orphan preset assignments" );
                    foreach( DataRow row in corruptionObjects.Tables[2].Rows )
                    {
                        // In this table ParentIDColumnName holds the preset the assignment belongs
                        // to.
                        Log.Log( logLevel, $"PresetAssignment ID : {row[PresetAssignmentIDColumnName]}{Environment.NewLine} Parent Preset ID : {row[ParentIDColumnName]}" );
                    }
                }

                if( corruptionObjects.Tables[3].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Orphan programming models" );
                    foreach( DataRow row in corruptionObjects.Tables[3].Rows )
                    {
                        // Each row carries both the model's own ObjectType and its parent's
                        // ParentType.
                        Log.Log( logLevel, $"ProgrammingModel ID : {row[ProgrammingModelIDColumnName]} Object Type : {row[ObjectTypeColumnName]} {Environment.NewLine}ParentID : {row[ParentIDColumnName]}, Parent Type : {row[ParentTypeColumnName]}" );
                    }
                }

                if( corruptionObjects.Tables[4].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Preset Absent" );
                    foreach( DataRow row in corruptionObjects.Tables[4].Rows )
                    {
                        Log.Log( logLevel, $"Preset ID : {row[PresetIDColumnName]}{Environment.NewLine}" +
                        $" Parent ProgrammingModel ID : {row[ProgrammingModelIDColumnName]}, Parent Type : {row[ObjectTypeColumnName]}" );
                    }
                }

                if( corruptionObjects.Tables[5].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Scenes with no Assignment command parameter" );
                    foreach( DataRow row in corruptionObjects.Tables[5].Rows )
                    {
                        Log.Log( logLevel, $"Scene ID : {row["SceneID"]}" );
                    }
                }

                if( corruptionObjects.Tables[6].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : Scene Templates with no Assignment command parameter" );
                    foreach( DataRow row in corruptionObjects.Tables[6].Rows )
                    {
                        // Scene template rows reuse the SceneID column name for their id.
                        Log.Log( logLevel, $"SceneTemplate ID : {row["SceneID"]}" );
                    }
                }

                if( corruptionObjects.Tables[7].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : UserPreferenceAssociation without UserPreference" );
                    foreach( DataRow row in corruptionObjects.Tables[7].Rows )
                    {
                        Log.Log( logLevel, $"UserPreferenceAssociation ID : {row["UserPreferenceAssociationID"]} UserPreferenceID : {row["UserPreferenceId"]}" );
                    }
                }

                if(corruptionObjects.Tables[8].Rows.Count > 0)
                {
                    Log.Log( logLevel, "Corruption Type : HyperionOverrideSettings reference missing in ShadeGroup" );
                    foreach( DataRow row in corruptionObjects.Tables[8].Rows )
                    {
                        // DBNull.ToString() gives an empty string, so a missing reference is
                        // written as the literal null to keep the two assignment ids apart in the
                        // message.
                        Log.Log( logLevel, $"ShadeGroup ID : {row["ShadeGroupID"]} Hyperion ShadowSettings Assigned To : {( DBNull.Value.Equals( row["HypShdwSettingsAssnedToID"]) ? @"null" : row["HypShdwSettingsAssnedToID"] )} Hyperion BrightnessSettings Assigned To : {( DBNull.Value.Equals( row["HypBrghtnssSettingsAssnedToID"]) ? @"null" : row["HypBrghtnssSettingsAssnedToID"] )}" );
                    }
                }

                if(corruptionObjects.Tables[9].Rows.Count > 0)
                {
                    Log.Log( logLevel, "Corruption Type : ProgrammingModels refrences are missing in occupancyGroups table" );
                    foreach( DataRow row in corruptionObjects.Tables[9].Rows )
                    {
                        // The same null spelling is applied to the programming model reference.
                        Log.Log( logLevel, $"ProgrammingModelID : {row[ProgrammingModelIDColumnName]} ParentId which is equal to occupancyGroupID : {row["OccupancyGroupID"]} RefrencedProgrammingModelID in occupancyGroup table : {( DBNull.Value.Equals( row[ProgrammingModelIDColumnName]) ? @"null" : row[ProgrammingModelIDColumnName] )}" );
                    }
                }

                if(corruptionObjects.Tables[10].Rows.Count>0)
                {
                    Log.Log( logLevel, "Corruption Type : Graphical Link color associations without any reference in table tblLinkNode" );
                    foreach( DataRow row in corruptionObjects.Tables[10].Rows )
                    {
                        // The ParentID column of this table is logged as the link id.
                        Log.Log( logLevel, $"GraphicalLinkColorAssociationID : {row["GraphicalLinkColorAssociationID"]} and LinkID: { row[ParentIDColumnName]}  in tblGraphicalLinkColorAssoc table " );
                    }
                }

                // Tables 11 to 14 split dimmed and switched loads, each with a command-type check
                // and a level-value check, all keyed by PresetAssignmentId.
                if(corruptionObjects.Tables[11].Rows.Count>0)
                {
                    Log.Log( logLevel, "Corruption Type : Dimmed load(s) programmed with invalid command type" );
                    foreach( DataRow row in corruptionObjects.Tables[11].Rows )
                    {
                        Log.Log( logLevel, $"PresetAssignmentId : {row["PresetAssignmentId"]}, CommandType : {row["AssignmentCommandType"]}" );
                    }
                }

                if(corruptionObjects.Tables[12].Rows.Count>0)
                {
                    Log.Log( logLevel, "Corruption Type : Incorrect Level values for dimmed loads" );
                    foreach( DataRow row in corruptionObjects.Tables[12].Rows )
                    {
                        Log.Log( logLevel, $"PresetAssignmentId : {row["PresetAssignmentId"]}, ParameterType : {row["ParameterType"]}, ParameterValue : {row["ParameterValue"]}" );
                    }
                }

                if(corruptionObjects.Tables[13].Rows.Count>0)
                {
                    Log.Log( logLevel, "Corruption Type : Switched load(s) programmed with invalid command type" );
                    foreach( DataRow row in corruptionObjects.Tables[13].Rows )
                    {
                        // The AssignmentCommandType value is printed under the label
                        // ParameterType.
                        Log.Log( logLevel, $"PresetAssignmentId : {row["PresetAssignmentId"]}, ParameterType : {row["AssignmentCommandType"]}" );
                    }
                }

                if(corruptionObjects.Tables[14].Rows.Count>0)
                {
                    Log.Log( logLevel, "Corruption Type : Incorrect Level values for switched loads" );
                    foreach( DataRow row in corruptionObjects.Tables[14].Rows )
                    {
                        Log.Log( logLevel, $"PresetAssignmentId : {row["PresetAssignmentId"]}, ParameterType : {row["ParameterType"]}, ParameterValue : {row["ParameterValue"]}" );
                    }
                }

                if( corruptionObjects.Tables[15].Rows.Count > 0 )
                {
                    Log.Log( logLevel, "Corruption Type : ProcessorSystemAssigedToID is null for Processor" );
                    foreach( DataRow row in corruptionObjects.Tables[15].Rows )
                    {
                        // Name is logged beside ProcessorID to identify the processor.
                        Log.Log( logLevel, $"ProcessorID : {row["ProcessorID"]}, Name : {row["Name"]}" );
                    }
                }


            }

            // Also false when the procedure returns no tables at all, since the scan loop then
            // never runs and no table is indexed.
            return isCorruptionPresent;
        }

        /// <summary>
        /// Each call runs the whole check query again; nothing is cached between calls.
        /// </summary>
        private static DataSet FetchDatabaseCorruptions()
        {
            // The provider is disposed as the return leaves the using block, after GetDataSet has
            // produced the DataSet.
            using( IDBProvider dbProvider = DataAccessManager.NewProjectProvider( "sel_ProgrammingCorruptions" ) )
            {
                // Set before GetDataSet so that the single call running every check uses 100
                // instead of the provider's default.
                dbProvider.CommandTimeout = 100;
                return dbProvider.GetDataSet();
            }
        }
    }
}
