/*
 * Upgrades a project database in place, but only when the product type is RA3 and a check script
 * reports an RA2 project. It runs embedded SQL scripts in a fixed order and reports progress after
 * each step through DatabaseVersionManager. Between scripts it reads processor rows to attach
 * newly generated link credentials. It also reads telnet port users and creates salted passphrase
 * system users from them before those users are deleted. Temporary log items are created first and
 * always removed in a finally block, where Ra2ToNhConversionLogger also writes its logs.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    [BelridorLogging]
    internal static partial class Conversion_1_88_08
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Every script name below is appended to this prefix to form the embedded resource name
        /// handed to ConversionUtilities.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_88_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_88_08.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the highest number in the step comments below. The cleanup call in the finally
        /// block and the closing call at the end of the method report further progress that carries
        /// no step number.
        /// </summary>
        internal const int projectStepCount = 34;

        /// <summary>
        /// Unless both the product type check and the script check pass, this only reports one
        /// final progress step. The same sqlConversionInformation is passed to every script
        /// execution.
        /// </summary>
        internal static void PerformProjectConversion1_88_07To1_88_08(IDBConversionInformation sqlConversionInformation)
        {
            //DE38815: Starts
            if (GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2)
            {
                bool checkIsRa2Project = false;
                // The check script's boolean result alone decides whether the conversion runs. A
                // false result skips straight to the final progress report.
                checkIsRa2Project = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "CheckIfRa2Project.sql");
                if (checkIsRa2Project)
                {
                    try
                    {
                        // Progress reporting starts inside the try, so an exception from any
                        // script or progress call still reaches the catch and finally blocks.
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 2
                        Log.LogInformation("Starting RA2 to NH Conversion");

                        //Create Temp tables for Log
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "PrepareRa2ToNHConversion.sql");
                        // The finally block always runs the script that removes these temporary
                        // items. It does so even when this preparation script itself throws.
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 3
                        Log.LogInformation("Added temporary log table and procedures");

                        //Upgrade the Project hyerarchy from RA2 design to NH design.
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdateProjectHierarchy.sql");
                        // Each ExecuteResourceAsScript call returns before the next starts, so the
                        // database sees the scripts exactly in the order written here. The
                        // hierarchy script therefore runs before the integration, setting and
                        // processor scripts.
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 4

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "AddIntegrationCommand.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 5

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "AddHyperionSetting.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 6

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DeactivateRa2Proc.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 7

                        // Exactly one of the two scripts runs, and both branches report step 8, so
                        // the progress count is the same on either path. The literal resource name
                        // in the first branch equals the prefix plus AddPhantomKeypad.sql.
                        if (FeatureFlagValidatorForProductType.IsPhantomKeypadSupported())
                        {
                            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_88_08.ProjectUpdateScripts.AddPhantomKeypad.sql");
                            DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 8
                        }
                        else
                        {
                            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DropRa2ProcProgramming.sql");
                            DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 8
                        }

                        //Upgrade the RA2 proc and its programming to NH
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpgradeRa2ProcToNHProc.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 9

                        // All processor IDs are collected before any link script runs, so the
                        // provider is disposed before further scripts execute. A null ProcessorID
                        // makes .Value throw InvalidOperationException, which the catch block
                        // below handles.
                        List<uint> processorIDlist = new List<uint>();
                        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProcessorAll"))
                        {
                            IBelridorDataReader processor = provider.ExecuteReader();
                            while (processor.Read())
                            {
                                processorIDlist.Add(processor.GetUInt32("ProcessorID").Value);
                            }
                        }


                        //Add CCX Link Details to the Link
                        foreach (var pID in processorIDlist)
                        {
                            //Generate Credentials for Pegasus Setup
                            var links = PegasusLinkNetworkCredentialGenerator.GenerateLinkDetails();

                            // Only the processor ID and panID go through DBTypeConversion.
                            // extendedPanId and networlorneRenKey are passed exactly as the
                            // generator returned them.
                            KeyValuePair<string, object>[] parms = { new KeyValuePair<string, object>("@ProcessorId", DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(pID)),
                                                                     new KeyValuePair<string, object>("@PanID", DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(links.panID)),
                                                                     new KeyValuePair<string, object>("@ExtendedPanId", links.extendedPanId),
                                                                     new KeyValuePair<string, object>("@NetworlorneRenKey", links.networlorneRenKey)};

                            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "AddCCXLink.sql", parms);
                            // Progress is reported once per processor. With three processors this
                            // step advances progress three times, and with none it does not
                            // advance at all.
                            DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 10
                        }




                        //Change Default Value 
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdateLoadBoostPercentage.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 11

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdateLinkAssignment.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 12

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdateSensors.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 13

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdateShades.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 14

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DropHvacDevices.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 15

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DropQSGDevices.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 16

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DropGrafikDevice.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 17

                        //Post Process to Handle Brazil keypad Hardware through upgrade script because of Old HWIDs
                        //Done as part of US221517: Brazil Keypad - D3 Update Project Converter(Part 1 - Keypad Names)
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "HandleObsoleteBrazilKeypad.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 18




                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdatePreferences.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 19

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "UpdateVCR.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 20

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "HandleAccessories.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 21

                        //Create passphrase and salt for telnetport users
                        List<TelnetUser> telnetUserList = new List<TelnetUser>();
                        // All telnet users are read before any system user is written, and
                        // DeleteTelnetUsers.sql runs only after that loop. TelnetPortInfoID is
                        // kept nullable because the filter below tests HasValue. A null in any of
                        // the three columns read with .Value throws instead.
                        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TelnetPortAll"))
                        {
                            IBelridorDataReader telnetUsers = provider.ExecuteReader();
                            while (telnetUsers.Read())
                            {
                                telnetUserList.Add(new TelnetUser()
                                {
                                    UserName = telnetUsers.GetString("UserName"),
                                    Password = telnetUsers.GetString("Password"),
                                    AllowTweakBuildPermission = telnetUsers.GetUInt32("AllowTweakBuildPermission").Value,
                                    TelnetPortID = telnetUsers.GetUInt32("TelnetPortID").Value,
                                    TelnetPortInfoID = telnetUsers.GetUInt32("TelnetPortInfoID")
                                });
                            }
                        }

                        // Only users with a non-blank password and no TelnetPortInfoID get a
                        // system user. For example, a user whose password is all spaces, or whose
                        // TelnetPortInfoID is 5, is skipped.
                        foreach (TelnetUser telnetuser in telnetUserList.Where(user => !string.IsNullOrWhiteSpace(user.Password) && !user.TelnetPortInfoID.HasValue))
                        {
                            // A new salt is generated for each user. The hash input is the salt
                            // string followed by the plain password, so salt S and password "pw"
                            // hash the string S + "pw". The resulting hash string is converted to
                            // bytes for @Passphrase, while the salt is passed as text.
                            string salt = SHA256HashGenerator.GetGenerator().GenerateSalt();
                            byte[] hashbytes = StringUtilities.GetValueInBytes(SHA256HashGenerator.GetGenerator().GetHashValue(salt + telnetuser.Password));
                            bool IsUserDisabled = false;
                            // Only the exact value 1028 marks the user disabled. Any other value,
                            // including one that shares some bits with it, leaves the user
                            // enabled.
                            if (telnetuser.AllowTweakBuildPermission == 1028)
                            {
                                IsUserDisabled = true;
                            }
                            KeyValuePair<string, object>[] parms = { new KeyValuePair<string, object>("@TelnetPortID", DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(telnetuser.TelnetPortID)),
                                                                     new KeyValuePair<string, object>("@UserName", telnetuser.UserName),
                                                                     new KeyValuePair<string, object>("@Passphrase", hashbytes),
                                                                     new KeyValuePair<string, object>("@PassphraseSalt", salt),
                                                                     new KeyValuePair<string, object>("@IsUserDisabled", IsUserDisabled)};

                            // This runs once per qualifying user but reports no progress itself.
                            // Step 22 is reported once after the loop, even when no user
                            // qualified.
                            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "AddSystemUser.sql", parms);

                        }

                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 22

                        //Delete TelnetPort user and permissions.                     
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DeleteTelnetUsers.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 23


                        //Add default Facility Vacation Mode Time Clock
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "AddDefaultVacationModeTimeClock.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 24



                        //programming conversion step 
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DropNotSupportedProgramming.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 25

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "CorruptionFixForOSCSProgramming.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 26


                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "ConvertProgramming.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 27


                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "DropGreenButtonTimeClockEvents.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 28


                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "ConvertTimeClockProgramming.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 29

                        //Time clock model conversion step
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "ConvertTimeClockModel.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 30

                        // HandleAccessories.sql runs a second time here, after the programming and
                        // time clock model conversions. Each of the two runs reports its own step.
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "HandleAccessories.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 31

                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "HandleSwitch.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 32

                        // American Loadsave - D3 Hierarchy changes (Part 1)
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "ConvertLoads.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 33

                        // RA3 Shades -Multiresolution support for shade in D3 Hierarchy
                        // Taking updated name (_S{SubnetID}#{ShadeEnclosureSuffix} or _{ShadeEnclosureSuffix}) of RA3-S2-HHKP-Single and Shade's EnclosureID
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "SetUniqueNamesForRA3ShadeEnclosures.sql");
                        DatabaseVersionManager.OnConversionStepCompletedInternal();//step: 34
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged before the conversion logger is consulted. This
                        // way the original exception reaches the log even when a different
                        // exception replaces it below.
                        Log.LogError(ex);

                        // A non-blank message from the conversion logger becomes the message of a
                        // new DatabaseConversionFailedException, thrown in place of the original.
                        // Otherwise throw; rethrows the original exception with its stack trace
                        // intact.
                        string failedStep = Ra2ToNhConversionLogger.GetLastErrorLogForUser();
                        if(!string.IsNullOrWhiteSpace(failedStep))
                        {
                            throw new DatabaseConversionFailedException(failedStep);
                        }
                        throw;
                    }
                    finally
                    {
                        // This runs on success and failure alike. The conversion logs are written
                        // before the cleanup script removes the temporary log table and
                        // procedures.
                        Ra2ToNhConversionLogger.WriteAllConvesionLogs();

                        Log.LogInformation("Removing temporary log table and procedures");
                        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_08 + "RemoveTemporaryItemsAfterConversion.sql");
                        // This progress call is reached on both success and failure, after the
                        // cleanup script has run.
                        DatabaseVersionManager.OnConversionStepCompletedInternal();
                        Log.LogInformation("Finished RA2 to NH Conversion");
                    }
                }
            }
            //DE38815: Ends

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
