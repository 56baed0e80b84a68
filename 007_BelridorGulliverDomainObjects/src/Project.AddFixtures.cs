/*
 * Extends Project with operations that create fixtures and fixture groups, move fixtures under the
 * project, and load project-wide default settings onto a fixture. Most adders build a command
 * object, run Execute, cast the result to Project and then read the new child back from
 * ChildFixtures or ChildFixtureGroups, either at the requested index or at the end of the list.
 * Shade fixtures take a different route: the command exposes the added fixture directly, and
 * AddNewShadeFixtureInternal does the collection insert and then sets the shade and communication
 * types while validation is suspended. InitializeFixtureDefaultValuesFromPreference is static and
 * stands apart from the command flow. It maps a fixture's LoadType to up to three preference keys
 * and copies each preference value it finds onto the fixture. For one load type it also copies
 * timing values.
 */
using System;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This file contains the partial class definition of Project. 
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        /// <summary>
        /// Fills a fixture's HighEnd, LowEnd, VoltageCompensationAlgorithm and, for
        /// AutomaticFluorescent, its timing fields from project preferences. Each lookup is
        /// independent, and a lookup that returns null leaves that property as it was. Conversion
        /// failures are not caught, so a preference value that does not parse throws out of this
        /// method and leaves any earlier assignments in place.
        /// </summary>
        internal static void InitializeFixtureDefaultValuesFromPreference(Fixture fixture)
        {
            // All three keys start as Unknown, and any LoadType without a case below keeps Unknown
            // for every key. All three lookups still run with whatever key each holds after the
            // switch.
            PreferenceInfoType highEndPreferenceInfoType = PreferenceInfoType.Unknown;
            PreferenceInfoType lowEndPreferenceInfoType = PreferenceInfoType.Unknown;
            PreferenceInfoType voltageCompensationPreferenceInfoType = PreferenceInfoType.Unknown;

            // Break these preferences out by fixture type. If you add another fixture type that supports these / otherwise
            // requires preferences to initialize it, you'll need to add it here.
            switch (fixture.LoadType)
            {
                // Most cases set all three keys. A few set only some of them, and the keys they
                // leave out stay Unknown.
                case LoadType.FluorescentDimming:
                    highEndPreferenceInfoType = PreferenceInfoType.Flourelite_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.Flourelite_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.Flourelite_VoltageCompensation;
                    break;
                // The three inductive auto types set only the voltage-compensation key, so their
                // HighEnd and LowEnd lookups are made with Unknown.
                case LoadType.InductiveAutoConsolidated:
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.AutomaticFluorElliptipotSwitchFTVoltageCompensation;
                    break;
                case LoadType.InductiveAutoNonConsolidated:
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.AutomaticFluorElliptipotSwitchMSVoltageCompensation;
                    break;
                case LoadType.InductiveAutoRapid:
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.AutomaticFluorElliptipotSwitchRSVoltageCompensation;
                    break;
                case LoadType.MarkGDimmingSingle:
                    highEndPreferenceInfoType = PreferenceInfoType.Incpot_HighEndTrimming;
                    lowEndPreferenceInfoType = PreferenceInfoType.Incpot_LowEndTrimming;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.Incpot_VoltageCompensation;
                    break;
                case LoadType.NCFused:
                    highEndPreferenceInfoType = PreferenceInfoType.NCFD_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCFD_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.NCFD_VoltageCompensation;
                    break;
                case LoadType.NCLowNoise:
                    highEndPreferenceInfoType = PreferenceInfoType.NCLN_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCLN_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.NCLN_VoltageCompensation;
                    break;
                case LoadType.PLL:
                    highEndPreferenceInfoType = PreferenceInfoType.PLL_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.PLL_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.PLL_VoltageCompensation;
                    break;
                case LoadType.Led1dPwmGlobalConstantCurrent:
                    highEndPreferenceInfoType = PreferenceInfoType.Led1dPwmGlobalConstantCurrentHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.Led1dPwmGlobalConstantCurrentLowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.Led1dPwmGlobalConstantCurrentVoltageCompensation;
                    break;
                case LoadType.TwoThreeWireElv:
                    highEndPreferenceInfoType = PreferenceInfoType.TwoThreeWireElv_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.TwoThreeWireElv_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.TwoThreeWireElv_VoltageCompensation;
                    break;
                case LoadType.ELVDimming:
                    highEndPreferenceInfoType = PreferenceInfoType.ELV_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.ELV_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.ELV_VoltageCompensation;
                    break;
                case LoadType.ELV:
                    highEndPreferenceInfoType = PreferenceInfoType.ELV_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.ELV_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.ELV_VoltageCompensation;
                    break;
                case LoadType.LED0_10VGlobalNonLogarithmic:
                    highEndPreferenceInfoType = PreferenceInfoType.Led1dGlobalNonLogarithmicHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.Led1dGlobalNonLogarithmicLowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.Led1dGlobalNonLogarithmicVoltageCompensation;
                    break;
                case LoadType.LEDTapeControl:
                    highEndPreferenceInfoType = PreferenceInfoType.LEDTapeControl_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.LEDTapeControl_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.LEDTapeControl_VoltageCompensation;
                    break;
                case LoadType.CVSimpleConstantVoltage:
                    highEndPreferenceInfoType = PreferenceInfoType.CVSimple_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.CVSimple_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.CVSimple_VoltageCompensation;
                    break;
                case LoadType.DALIDimming:
                    highEndPreferenceInfoType = PreferenceInfoType.DALIDimming_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.DALIDimming_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.DALIDimming_VoltageCompensation;
                    break;
                case LoadType.DALICmdAppControllerDimming:
                    highEndPreferenceInfoType = PreferenceInfoType.DALICmdAppControllerDimming_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.DALICmdAppControllerDimming_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.DALICmdAppControllerDimming_VoltageCompensation;
                    break;
                case LoadType.TruEcoElv:
                    highEndPreferenceInfoType = PreferenceInfoType.TruEcoElvHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.TruEcoElvLowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.TruEcoElvVoltageCompensation;
                    break;
                case LoadType.ELVWorkAround:
                    highEndPreferenceInfoType = PreferenceInfoType.ELVWorkAroundHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.ELVWorkAroundLowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.ELVWorkAroundVoltageCompensation;
                    break;
                case LoadType.NCMac16:
                    highEndPreferenceInfoType = PreferenceInfoType.NCMac16HighEndTrimming;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCMac16LowEndTrimming;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.NCMac16VoltageCompensation;
                    break;
                case LoadType.NCMac18:
                    highEndPreferenceInfoType = PreferenceInfoType.NCMac18HighEndTrimming;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCMac18LowEndTrimming;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.NCMac18VoltageCompensation;
                    break;
                case LoadType.AdvancedDALIControl:
                    highEndPreferenceInfoType = PreferenceInfoType.AdvancedDALIControl_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.AdvancedDALIControl_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.AdvancedDALIControl_VoltageCompensation;
                    break;
                case LoadType.NCFusedI1AlgorithmicVoltageCompensation:
                    highEndPreferenceInfoType = PreferenceInfoType.NCFusedI1_HighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCFusedI1_LowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.NCFusedI1_VoltageCompensation;
                    break;
                // GardCASCustom, DaliPushButtonSwitch, NCMac12, TruEcoElvMac and NCMac14 set only
                // trim keys, so their voltage-compensation lookup is made with Unknown.
                case LoadType.GardCASCustom:
                    highEndPreferenceInfoType = PreferenceInfoType.GardCASCustomHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.GardCASCustomLowEnd;
                    break;
                case LoadType.DaliPushButtonSwitch:
                    highEndPreferenceInfoType = PreferenceInfoType.DaliPushButtonSwitchHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.DaliPushButtonSwitchLowEnd;
                    break;
                // Fall-through: a TruEcoElvMac fixture reads the NCMac12 trim preferences, so
                // changing those preferences affects both load types.
                case LoadType.NCMac12:
                case LoadType.TruEcoElvMac:
                    highEndPreferenceInfoType = PreferenceInfoType.NCMac12HighEndTrimming;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCMac12LowEndTrimming;
                    break;
                case LoadType.NCMac14:
                    highEndPreferenceInfoType = PreferenceInfoType.NCMac14HighEndTrimming;
                    lowEndPreferenceInfoType = PreferenceInfoType.NCMac14LowEndTrimming;
                    break;
                // ZhaDrivers is the last case and sets all three keys. A new load type that needs
                // defaults must get its own case here, or it will be looked up with Unknown keys.
                case LoadType.ZhaDrivers:
                    highEndPreferenceInfoType = PreferenceInfoType.ZhaDriversHighEnd;
                    lowEndPreferenceInfoType = PreferenceInfoType.ZhaDriversLowEnd;
                    voltageCompensationPreferenceInfoType = PreferenceInfoType.ZhaDriversVoltageCompensation;
                    break;
            }

            // The lookup runs even when the key is still Unknown; only a null result skips the
            // assignment.
            PreferenceDomainObjectBase pdobHighEnd = GetProjectPreference(highEndPreferenceInfoType);
            if (pdobHighEnd != null)
            {
                // Convert.ToUInt16 with the invariant culture throws on non-numeric text and on
                // values outside 0–65535 rather than clamping. For example, a stored "95" becomes
                // 95, while "70000" raises an OverflowException.
                fixture.HighEnd = Convert.ToUInt16(pdobHighEnd.PreferenceValue, CultureInfo.InvariantCulture);
            }

            PreferenceDomainObjectBase pdobLowEnd = GetProjectPreference(lowEndPreferenceInfoType);
            if (pdobLowEnd != null)
            {
                // Same conversion and range rules as HighEnd. This method does not check that
                // LowEnd stays below HighEnd.
                fixture.LowEnd = Convert.ToUInt16(pdobLowEnd.PreferenceValue, CultureInfo.InvariantCulture);
            }

            PreferenceDomainObjectBase pdobVoltageCompensation = GetProjectPreference(voltageCompensationPreferenceInfoType);
            if (pdobVoltageCompensation != null)
            {
                // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                // whitespace; anything else throws a FormatException. The early return means the
                // timing block below is never reached once a voltage-compensation preference has
                // been found.
                fixture.VoltageCompensationAlgorithm = bool.Parse(pdobVoltageCompensation.PreferenceValue.ToString());
                return;
            }

            // If we have a voltage preference, we may not have a jog preference. This is another workaround.
            if (fixture.LoadType == LoadType.AutomaticFluorescent)
            {
                // This block runs only when the voltage-compensation lookup returned null.
                // AutomaticFluorescent has no case in the switch, so that lookup was made with
                // Unknown.
                PreferenceDomainObjectBase pdobJogTime = GetProjectPreference(PreferenceInfoType.Fluorat_JogTime);
                if (pdobJogTime != null)
                {
                    // byte.Parse limits JogTime to 0–255. A value such as "300" throws an
                    // OverflowException instead of being truncated.
                    fixture.JogTime = byte.Parse(pdobJogTime.PreferenceValue.ToString());
                }

                PreferenceDomainObjectBase pdobTimeToOff = GetProjectPreference(PreferenceInfoType.Fluorat_TimeToOff);
                if (pdobTimeToOff != null)
                {
                    // Same byte range rule as JogTime. Each timing preference is read separately,
                    // so a missing TimeToOff does not stop the later lookups.
                    fixture.TimeToOff = byte.Parse(pdobTimeToOff.PreferenceValue.ToString());
                }

                PreferenceDomainObjectBase pdobInterlockDelay = GetProjectPreference(PreferenceInfoType.Fluorat_InterlockDelay);
                if (pdobInterlockDelay != null)
                {
                    // Enum.Parse accepts an InterlockDelay member name, case-sensitively, or a
                    // numeric string. A numeric string is accepted even if it matches no defined
                    // member, while an unknown name throws an ArgumentException.
                    fixture.InterlockDelay = (InterlockDelay)Enum.Parse(typeof(InterlockDelay), pdobInterlockDelay.PreferenceValue.ToString());
                }

                PreferenceDomainObjectBase pdobJogToLatchTime = GetProjectPreference(PreferenceInfoType.Fluorat_JogToLatchTime);
                if (pdobJogToLatchTime != null)
                {
                    // Parsed with the same Enum.Parse rules as InterlockDelay, this time for
                    // JogToLatchTime.
                    fixture.JogToLatchTime = (JogToLatchTime)Enum.Parse(typeof(JogToLatchTime), pdobJogToLatchTime.PreferenceValue.ToString());
                }
            }
        }

        /// <summary>
        /// Creates a new Fixture within this Project
        /// </summary>
        /// <param name="index">Index to add new object to</param>
        /// <returns>New fixture</returns>
        public Fixture AddNewFixture(int index)
        {
            // The fixture returned is whatever sits at ChildFixtures[index] after the command has
            // run, so index must be a position the command inserts at. There is no -1 "append"
            // value on this path, because the index is used directly as a list position.
            return ((Project)new AddNewChildCommand(this, ObjectType.Fixture, index).Execute()).ChildFixtures[index];
        }


        /// <summary>
        /// Creates a new Fixture with the given name, within this Project.
        /// </summary>
        /// <param name="index">Index to add new object to</param>
        /// <param name="name">Name for new Fixture</param>
        /// <returns>New fixture</returns>
        public Fixture AddNewFixture(int index, string name)
        {
            // Same read-back as the unnamed overload; the name is simply forwarded to the command.
            return ((Project)new AddNewChildCommand(this, ObjectType.Fixture, name, index).Execute()).ChildFixtures[index];
        }

        ///<summary>
        /// Moves the passed in child object from its current parent into this Project
        ///</summary>
        public void MoveChild(DomainObjectBase child)
        {
            // Accepts any DomainObjectBase. Detaching the child from its old parent and attaching
            // it here happen inside MoveChildCommand, not in this method.
            new MoveChildCommand(this, child).Execute();
        }

        ///<summary>
        /// Moves the passed in fixture from its current parent into this Project
        ///</summary>
        public void MoveFixture(Fixture child)
        {
            // Behaves like MoveChild but is typed to Fixture; no index is given, so the command
            // decides where the fixture lands.
            new MoveChildCommand(this, child).Execute();
        }

        ///<summary>
        /// Moves the passed in fixture from its current parent into this Project at the given index
        ///</summary>
        public void MoveFixture(int index, Fixture child)
        {
            // Passes a target index to the command. This method does not check that index against
            // ChildFixtures.
            new MoveChildCommand(this, child, index).Execute();
        }
        #region ShadeFixtures

        /// <summary>
        /// Adds a new ShadeFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added ShadeFixture</returns>
        public ShadeFixture AddNewShadeFixture()
        {
            // -1 is the value AddNewShadeFixtureInternal treats as "append", and an empty name
            // makes it create the fixture without a name. AnyShade leaves the shade type unset.
            return AddNewShadeFixture(ShadeType.AnyShade, string.Empty, -1);
        }

        /// <summary>
        /// Adds a new ShadeFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added ShadeFixture</returns>
        public ShadeFixture AddNewShadeFixture(string name)
        {
            // A whitespace-only name is treated like no name by AddNewShadeFixtureInternal, which
            // checks with IsNullOrWhiteSpace.
            return AddNewShadeFixture(ShadeType.AnyShade, name, -1);
        }

        /// <summary>
        /// Adds a new ShadeFixture of the specified ShadeType to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added ShadeFixture</returns>
        public ShadeFixture AddNewShadeFixture(ShadeType shadeType)
        {
            // Appends a fixture with the given type. Because no communication type is passed, the
            // command overload used here is the one without it.
            return AddNewShadeFixture(shadeType, string.Empty, -1);
        }

        /// <summary>
        /// Adds a new ShadeFixture of the specified ShadeType to the end of this Project's list of fixtures with the given name
        /// </summary>
        /// <param name="shadeType">Shade type</param>
        /// <param name="name">Name of fixture</param>
        /// <returns>The added ShadeFixture</returns>
        public ShadeFixture AddNewShadeFixture(ShadeType shadeType, string name)
        {
            // Same as the shadeType overload, but also forwards the name.
            return AddNewShadeFixture(shadeType, name, -1);
        }

        /// <summary>
        /// Adds a new ShadeFixture at the specified index. 
        /// </summary>
        /// <param name="index">Index to add the new object</param>
        /// <returns>The added ShadeFixture</returns>
        public ShadeFixture AddNewShadeFixture(int index)
        {
            // Passes a real index instead of -1, so AddNewShadeFixtureInternal takes its InsertNew
            // branch.
            return AddNewShadeFixture(ShadeType.AnyShade, string.Empty, index);
        }

        ///<summary>
        /// Adds a new ShadeFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new ShadeFixture</param>
        /// <returns>The added ShadeFixture</returns>
        public ShadeFixture AddNewShadeFixture(int index, string name)
        {
            // Inserts at index with a name, and AnyShade leaves the shade type unset.
            return AddNewShadeFixture(ShadeType.AnyShade, name, index);
        }

        /// <summary>
        /// Unlike the other fixture adders, the result comes from the command's
        /// AddedChildShadeFixture property rather than an index lookup, so it also works for the -1
        /// append case.
        /// </summary>
        private ShadeFixture AddNewShadeFixture(ShadeType shadeType, string name, int index)
        {
            AddNewShadeFixtureCommand cmd = new AddNewShadeFixtureCommand(this, shadeType, name, index);
            cmd.Execute();
            return cmd.AddedChildShadeFixture;
        }

        /// <summary>
        /// Overloaded method definition for AddNewShadeFixture(ShadeType shadeType)
        /// </summary>
        /// <param name="shadeType">Shade Type new fixture assigned to</param>
        /// <param name="shadeCommunicationType">Shade communication new fixture assigned to</param>
        /// <returns>The new shade fixture</returns>
        public ShadeFixture AddNewShadeFixture(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            // The only public overload that sets a communication type. It always appends, because
            // it passes -1, and it always leaves the fixture unnamed.
            return AddNewShadeFixture(shadeType, shadeCommunicationType, string.Empty, -1);
        }

        /// <summary>
        /// Parallel to the three-argument private overload, but uses the command constructor that
        /// also carries the communication type.
        /// </summary>
        private ShadeFixture AddNewShadeFixture(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType, string name, int index)
        {
            AddNewShadeFixtureCommand cmd = new AddNewShadeFixtureCommand(this, shadeType, shadeCommunicationType, name, index);
            cmd.Execute();
            return cmd.AddedChildShadeFixture;
        }

        /// <summary>
        /// Adds new shadefixture at the specified index and sets its shade type to the value given (if the shadeType is not Any Shade).
        /// </summary>
        /// <remarks>Breaking this out as instancemethod as we may need validation suppress here. For now doe's not prevents the validation at creation time</remarks>
        /// <param name="objectType">Type of shade fixture</param>
        /// <param name="name">Name</param>
        /// <param name="shadeType">Shade type</param>
        /// <param name="shadeCommunicationType">Shade communication type</param>
        /// <param name="index">Index</param>
        /// <returns>Shade fixture domain object</returns>
        internal ShadeFixture AddNewShadeFixtureInternal(ObjectType objectType, string name, ShadeType shadeType, ShadeCommunicationType shadeCommunicationType, int index)
        {
            // There are four branches, chosen by index and name. Index -1 with a blank name calls
            // AddNew(objectType); -1 with "Lobby" calls AddNew(objectType, "Lobby"); 2 with a
            // blank name calls InsertNew(objectType, 2); 2 with "Lobby" calls
            // InsertNew(objectType, 2, "Lobby"). The as cast yields null when the created object
            // is not a ShadeFixture, so objectType must name a shade fixture type.
            ShadeFixture shadeFixture = index == -1 ? (String.IsNullOrWhiteSpace(name) ? ChildFixtures.AddNew(objectType) as ShadeFixture : ChildFixtures.AddNew(objectType, name) as ShadeFixture) :
                                        (String.IsNullOrWhiteSpace(name) ? ChildFixtures.InsertNew(objectType, index) as ShadeFixture : ChildFixtures.InsertNew(objectType, index, name) as ShadeFixture);

            // With AnyShade nothing more is set, and the communication type is ignored as well,
            // because its check sits inside this block.
            if (shadeType != ShadeType.AnyShade)
            {
                // Both setters run while business-rule validations are suspended, so rules are not
                // evaluated between setting the type and setting the communication type. The using
                // statement disposes the suspension object even if a setter throws.
                using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                {
                    shadeFixture.ShadeType = shadeType;

                    if (shadeCommunicationType != ShadeCommunicationType.AnyShade)
                    {
                        // Set after ShadeType, and only when it is not AnyShade, so the fixture
                        // otherwise keeps its default communication type.
                        shadeFixture.ShadeCommunicationType = shadeCommunicationType;
                    }
                }
            }

            // The fixture has already been placed in ChildFixtures by the branch at the top of
            // this method, whether or not any types were set.
            return shadeFixture;
        }

        #endregion ShadeFixtures

        #region LedFixtures

        /// <summary>
        /// Adds a new LedFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LedFixture</returns>
        public LedFixture AddNewLedFixture()
        {
            // Reads back with Last(), which assumes the command appended at the end. Last() throws
            // if ChildFixtures is empty, and the as cast gives null if the final entry is not a
            // LedFixture.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LedFixture).Execute();
            return project.ChildFixtures.Last() as LedFixture;
        }

        /// <summary>
        /// Adds a new LedFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LedFixture</returns>
        public LedFixture AddNewLedFixture(string name)
        {
            // Same append-and-read-last pattern as the unnamed overload, with the name forwarded
            // to the command.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LedFixture, name).Execute();
            return project.ChildFixtures.Last() as LedFixture;
        }

        /// <summary>
        /// Adds a new LedFixture at the specified index. 
        /// </summary>
        /// <returns>The added LedFixture</returns>
        public LedFixture AddNewLedFixture(int index)
        {
            // Reads back from the same index it passed to the command, so the index must be the
            // one the command inserted at.
            return ((Project)new AddNewChildCommand(this, ObjectType.LedFixture, index).Execute()).ChildFixtures[index] as LedFixture;
        }

        ///<summary>
        /// Adds a new LedFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new LedFixture</param>
        /// <returns>The added LedFixture</returns>
        public LedFixture AddNewLedFixture(int index, string name)
        {
            // Indexed read-back, as in the unnamed indexed overload; the name is forwarded to the
            // command.
            return ((Project)new AddNewChildCommand(this, ObjectType.LedFixture, name, index).Execute()).ChildFixtures[index] as LedFixture;
        }

        #endregion LedFixtures

        #region BelridorFixtures

        /// <summary>
        /// Adds a new BelridorFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added BelridorFixture</returns>
        public BelridorFixture AddNewBelridorFixture()
        {
            // Appends an ObjectType.BelridorFixture, then takes the last child fixture and casts it
            // with as, so a non-matching last entry yields null.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.BelridorFixture).Execute();
            return project.ChildFixtures.Last() as BelridorFixture;
        }

        /// <summary>
        /// Adds a new BelridorFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added BelridorFixture</returns>
        public BelridorFixture AddNewBelridorFixture(string name)
        {
            // Named form of the append above; it relies on the same end-of-list read-back.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.BelridorFixture, name).Execute();
            return project.ChildFixtures.Last() as BelridorFixture;
        }

        /// <summary>
        /// Adds a new BelridorFixture at the specified index. 
        /// </summary>
        /// <returns>The added BelridorFixture</returns>
        public BelridorFixture AddNewBelridorFixture(int index)
        {
            // Returns ChildFixtures[index] as a BelridorFixture, which relies on the command
            // inserting exactly at index.
            return ((Project)new AddNewChildCommand(this, ObjectType.BelridorFixture, index).Execute()).ChildFixtures[index] as BelridorFixture;
        }

        ///<summary>
        /// Adds a new BelridorFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new BelridorFixture</param>
        /// <returns>The added BelridorFixture</returns>
        public BelridorFixture AddNewBelridorFixture(int index, string name)
        {
            // Named indexed form; it uses the same index for the insert and for the read-back.
            return ((Project)new AddNewChildCommand(this, ObjectType.BelridorFixture, name, index).Execute()).ChildFixtures[index] as BelridorFixture;
        }

        #endregion BelridorFixtures

        #region LSIFixtures

        /// <summary>
        /// Adds a new LSIFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LSIFixture</returns>
        public LSIFixture AddNewLSIFixture()
        {
            // Appends an LSIFixture and reads it back with Last(), so it depends on the command
            // appending at the end.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LSIFixture).Execute();
            return project.ChildFixtures.Last() as LSIFixture;
        }

        /// <summary>
        /// Adds a new LSIFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LSIFixture</returns>
        public LSIFixture AddNewLSIFixture(string name)
        {
            // Named append for LSIFixture, with the same end-of-list read-back.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LSIFixture, name).Execute();
            return project.ChildFixtures.Last() as LSIFixture;
        }

        /// <summary>
        /// Adds a new LSIFixture at the specified index. 
        /// </summary>
        /// <returns>The added LSIFixture</returns>
        public LSIFixture AddNewLSIFixture(int index)
        {
            // Indexed LSIFixture insert, read back at the same position.
            return ((Project)new AddNewChildCommand(this, ObjectType.LSIFixture, index).Execute()).ChildFixtures[index] as LSIFixture;
        }

        ///<summary>
        /// Adds a new LSIFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new LSIFixture</param>
        /// <returns>The added LSIFixture</returns>
        public LSIFixture AddNewLSIFixture(int index, string name)
        {
            // Named indexed LSIFixture insert, with the same index rule.
            return ((Project)new AddNewChildCommand(this, ObjectType.LSIFixture, name, index).Execute()).ChildFixtures[index] as LSIFixture;
        }
        #endregion LSIFixtures

        #region EcosystemEmbeddedFixtures

        /// <summary>
        /// Adds a new EcosystemEmbeddedFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added EcosystemEmbeddedFixture</returns>
        public EcosystemEmbeddedFixture AddNewEcosystemEmbeddedFixture()
        {
            // Appends an EcosystemEmbeddedFixture and returns the last child fixture cast with as.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.EcosystemEmbeddedFixture).Execute();
            return project.ChildFixtures.Last() as EcosystemEmbeddedFixture;
        }

        /// <summary>
        /// Adds a new EcosystemEmbeddedFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added EcosystemEmbeddedFixture</returns>
        public EcosystemEmbeddedFixture AddNewEcosystemEmbeddedFixture(string name)
        {
            // Named append; the name is forwarded unchanged to AddNewChildCommand.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.EcosystemEmbeddedFixture, name).Execute();
            return project.ChildFixtures.Last() as EcosystemEmbeddedFixture;
        }

        /// <summary>
        /// Adds a new EcosystemEmbeddedFixture at the specified index. 
        /// </summary>
        /// <returns>The added EcosystemEmbeddedFixture</returns>
        public EcosystemEmbeddedFixture AddNewEcosystemEmbeddedFixture(int index)
        {
            // Indexed insert, read back from ChildFixtures at that same index.
            return ((Project)new AddNewChildCommand(this, ObjectType.EcosystemEmbeddedFixture, index).Execute()).ChildFixtures[index] as EcosystemEmbeddedFixture;
        }

        ///<summary>
        /// Adds a new EcosystemEmbeddedFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new EcosystemEmbeddedFixture</param>
        /// <returns>The added EcosystemEmbeddedFixture</returns>
        public EcosystemEmbeddedFixture AddNewEcosystemEmbeddedFixture(int index, string name)
        {
            // Named indexed insert; an index the command does not honour would return a different
            // fixture or fail in the indexer.
            return ((Project)new AddNewChildCommand(this, ObjectType.EcosystemEmbeddedFixture, name, index).Execute()).ChildFixtures[index] as EcosystemEmbeddedFixture;
        }
        #endregion EcosystemEmbeddedFixtures

        #region LEDClassicFixtures
        /// <summary>
        /// Adds a new LEDClassicFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LedClassicFixture</returns>
        public LedClassicFixture AddNewLedClassicFixture()
        {
            // Appends an ObjectType.LedClassicFixture and reads it back as LedClassicFixture from
            // the end of the list.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LedClassicFixture).Execute();
            return project.ChildFixtures.Last() as LedClassicFixture;
        }

        /// <summary>
        /// Adds a new LEDClassicFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LedClassicFixture</returns>
        public LedClassicFixture AddNewLedClassicFixture(string name)
        {
            // Named append for LedClassicFixture, with the same Last() read-back.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LedClassicFixture, name).Execute();
            return project.ChildFixtures.Last() as LedClassicFixture;
        }

        /// <summary>
        /// Adds a new LEDClassicFixture at the specified index. 
        /// </summary>
        /// <returns>The added LEDClassicFixture</returns>
        public LedClassicFixture AddNewLedClassicFixture(int index)
        {
            // Indexed insert for LedClassicFixture, read back at the requested position.
            return ((Project)new AddNewChildCommand(this, ObjectType.LedClassicFixture, index).Execute()).ChildFixtures[index] as LedClassicFixture;
        }

        ///<summary>
        /// Adds a new LEDClassicFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new LEDClassicFixture</param>
        /// <returns>The added LEDClassicFixture</returns>
        public LedClassicFixture AddNewLedClassicFixture(int index, string name)
        {
            // Named indexed insert, with the same index rule as the other typed adders.
            return ((Project)new AddNewChildCommand(this, ObjectType.LedClassicFixture, name, index).Execute()).ChildFixtures[index] as LedClassicFixture;
        }

        #endregion LEDClassicFixtures

        #region LimelightFixtures

        /// <summary>
        /// Adds a new LimelightFixture to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LimelightFixture</returns>
        public LimelightFixture AddNewLimelightFixture()
        {
            // Appends a LimelightFixture and reads it back with Last(), so a non-Limelight last
            // entry yields null.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LimelightFixture).Execute();
            return project.ChildFixtures.Last() as LimelightFixture;
        }

        /// <summary>
        /// Adds a new LimelightFixture with the given name to the end of this Project's list of fixtures
        /// </summary>
        /// <returns>The added LimelightFixture</returns>
        public LimelightFixture AddNewLimelightFixture(string name)
        {
            // Named append for LimelightFixture, with the same read-back.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.LimelightFixture, name).Execute();
            return project.ChildFixtures.Last() as LimelightFixture;
        }

        /// <summary>
        /// Adds a new LimelightFixture at the specified index. 
        /// </summary>
        /// <returns>The added LimelightFixture</returns>
        public LimelightFixture AddNewLimelightFixture(int index)
        {
            // Indexed insert for LimelightFixture, read back at that index.
            return ((Project)new AddNewChildCommand(this, ObjectType.LimelightFixture, index).Execute()).ChildFixtures[index] as LimelightFixture;
        }

        ///<summary>
        /// Adds a new LimelightFixture at the index with the given name.
        ///</summary>
        ///<param name="index">Index to add the new object</param>
        ///<param name="name">Name for the new LimelightFixture</param>
        /// <returns>The added LimelightFixture</returns>
        public LimelightFixture AddNewLimelightFixture(int index, string name)
        {
            // Named indexed insert, read back at the requested index.
            return ((Project)new AddNewChildCommand(this, ObjectType.LimelightFixture, name, index).Execute()).ChildFixtures[index] as LimelightFixture;
        }
        #endregion LimelightFixtures

        #region Fixture Groups

        /// <summary>
        /// Adds a new fixture group to the end of the list
        /// </summary>
        /// <returns>The added Fixture Group</returns>
        internal FixtureGroup AddNewFixtureGroup(string name)
        {
            // Groups live in ChildFixtureGroups, not ChildFixtures. The new group is taken as the
            // last entry, Count - 1, which assumes the command appended it. This throws if the
            // collection is still empty.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.FixtureGroup, name).Execute();
            return project.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        /// <summary>
        /// Adds a new fixture group to the end of the list with the fixture type
        /// </summary>
        public FixtureGroup AddNewFixtureGroup(ObjectType fixtureObjectType)
        {
            // Uses AddNewFixtureGroupAndAssignFixtureCommand, which receives the fixture object
            // type, instead of the generic AddNewChildCommand. The new group is again read from
            // the last position.
            Project project = (Project)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType).Execute();
            return project.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        internal FixtureGroup AddNewFixtureGroup(ObjectType fixtureObjectType, string name)
        {
            // Same command, now also given a name, with the same end-of-list read-back for the
            // returned group.
            Project project = (Project)new AddNewFixtureGroupAndAssignFixtureCommand(this, fixtureObjectType, name).Execute();
            return project.ChildFixtureGroups[project.ChildFixtureGroups.Count - 1];
        }

        #endregion Fixture Groups
    }
}
