/*
 * Builds the option lists behind assignment dropdowns, and checks a chosen parameter against the
 * command map. Each builder fills a list of ParameterValueDisplayObject rows. A row pairs a label
 * with the int value stored when it is picked and the command it issues. Label text comes from the
 * I18N reader or from enum value strings. The shade builders share DefaultParametersForShades for
 * the preset, unaffected and stop rows and then append their own rows, so list order is the order
 * the dropdown shows. SetParameterValueAndReturnValueObject reads
 * controlCommandParameterReferenceMap, a lookup held by the class that goes from control type to
 * command type to the allowed parameter types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Compilercompile = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities;


namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /** @brief Control Type, command type and parameter type reference. */
    public partial class ControlTypeCommandTypeParameterTypeReference
    {
        /**
        * \fn private static void AddParameterDisplayObjectsForRentableSpace(AssignmentCommandType assignmentCommandType, ref List<ParameterValueDisplayObject> parameterValueDisplayList)
        * @brief \n Method to add parameters for a rentable space.
        * @param[in] assignmentCommandType is type of the command.
        * @param[in] parameterValueDisplayList is parameter values display list.
        */
        private static void AddParameterDisplayObjectsForRentableSpace(AssignmentCommandType assignmentCommandType,
            ref List<ParameterValueDisplayObject> parameterValueDisplayList)
        {
            // Only two command types are accepted here, and any other command type throws, so
            // callers must filter commands before asking for rentable space rows.
            switch (assignmentCommandType)
            {
                // The method appends to the caller's list and never replaces the list reference.
                case AssignmentCommandType.UpdateRentableSpaceProperties:
                    // The three rows share one command and differ by value, which is the
                    // RentedSpaceState number. Each row carries RentedSpaceState as its parameter
                    // type, unlike most rows built here, which stay Unknown.
                    parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                        BelridorEnum.GetValueString(RentedSpaceState.Rented),
                        (int) RentedSpaceState.Rented,
                        assignmentCommandType,
                        AssignmentCommandParameterType.RentedSpaceState));
                    parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                        BelridorEnum.GetValueString(RentedSpaceState.Unrented),
                        (int) RentedSpaceState.Unrented,
                        assignmentCommandType,
                        AssignmentCommandParameterType.RentedSpaceState));
                    parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                        BelridorEnum.GetValueString(RentedSpaceState.Unaffected),
                        (int) RentedSpaceState.Unaffected,
                        assignmentCommandType,
                        AssignmentCommandParameterType.RentedSpaceState));
                    break;
                // Unaffected is valid but adds no rows, so the list is left exactly as the caller
                // passed it.
                case AssignmentCommandType.Unaffected:
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.CTCPTR_GetParameterDisplayRentableSpace);
            }
        }
        /**
        * \fn private void AddParametersForOccupancy(AssignmentCommandType assignmentCommandType, List<ParameterValueDisplayObject> parameterValueDisplayList)
        * @brief \n Gets all the parameter types.
        * @param[in] assignmentCommandType is type of the command. added to list<parameterValueDisplayObject>
        */
        private void AddParametersForOccupancy(AssignmentCommandType assignmentCommandType,
            List<ParameterValueDisplayObject> parameterValueDisplayList)
        {
            // The first row stores the OccupancyScenes.Unaffected number under the shared
            // unaffected label. Fixed levels follow from 100 down to 0 in steps of 25, where the
            // value equals the percent; for example the 75 row shows the percent string for 75 and
            // stores 75.
            parameterValueDisplayList.Add(
                new ParameterValueDisplayObject(unaffectedLevelDisplayValue, (int) OccupancyScenes.Unaffected,
                    assignmentCommandType));
            parameterValueDisplayList.Add(
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100,
                    assignmentCommandType));
            parameterValueDisplayList.Add(
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75,
                    assignmentCommandType));
            parameterValueDisplayList.Add(
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50,
                    assignmentCommandType));
            parameterValueDisplayList.Add(
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25,
                    assignmentCommandType));
            parameterValueDisplayList.Add(
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0, assignmentCommandType));

            // Appends one row per OccupancyScenes value after the levels, so Unaffected appears
            // again under its enum string. The foreach unboxes each value as uint, which works
            // only if the enum's underlying type is uint.
            foreach (uint scene in Enum.GetValues(typeof(OccupancyScenes)))
            {
                parameterValueDisplayList.Add(
                    new ParameterValueDisplayObject(BelridorEnum.GetValueString((OccupancyScenes) scene),
                        (int) scene, assignmentCommandType));
            }
        }
        /**
        * \fn public ControlCommandParameterValue SetParameterValueAndReturnValueObject(int? parameterValue,ControlType controlType, AssignmentCommandType assignmentCommandType, AssignmentCommandParameterType assignmentCommandParameterType)
        * @brief \n Sets the parameter value and returns value object.
        * @param[in] parameterValue for parameter.
        * @param[in] controlType for control.
        * @param[in] assignmentCommandType for assigned command.
        * @param[in] assignmentCommandParameterType for assigned parameter.
        * @return Control command parameter value.
        */
        public ControlCommandParameterValue SetParameterValueAndReturnValueObject(int? parameterValue,
            ControlType controlType, AssignmentCommandType assignmentCommandType,
            AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Validation runs in three steps: control type, then command type for that control,
            // then parameter type. Each step fails with its own message key, so the error tells
            // which level was missing.
            if (!(controlCommandParameterReferenceMap).ContainsKey(controlType))
            {
                throw new BelridorException(I18NStringKey.CTCPTR_ControlTypeNotFound);
            }

            if (!(controlCommandParameterReferenceMap[controlType]).ContainsKey(assignmentCommandType))
            {
                throw new BelridorException(I18NStringKey.CTCPTR_CommandTypeNotFound);
            }

            // paramTypes is the list of parameter types allowed for this control and command pair.
            List<AssignmentCommandParameterType> paramTypes =
                controlCommandParameterReferenceMap[controlType][assignmentCommandType];

            // Unknown skips the membership check, so an Unknown parameter type is accepted for any
            // command the control supports. The value itself is never range-checked here.
            if ((assignmentCommandParameterType != AssignmentCommandParameterType.Unknown) &&
                (!(paramTypes).Contains(assignmentCommandParameterType)))
            {
                throw new BelridorException(I18NStringKey.CTCPTR_ParameterTypeNotFound);
            }

            // A new object is returned on each call, and the reference map is never changed.
            return new ControlCommandParameterValue(controlType, assignmentCommandType, assignmentCommandParameterType,
                parameterValue);
        }

        /**
        * \fn public ReadOnlyCollection< ParameterValueDisplayObject > GetColorTempDisplayParameterValues( ushort minHighEnd, ushort maxLowEnd)
        * @brief To Return parameter values display values
        * @param[in] minHighEnd  Minimum White Point color temperature.
        * @param[in] maxLowEnd Maximum Incandescent Point color temperature.
        * @return ColorTemp display values.
        */
        public ReadOnlyCollection<ParameterValueDisplayObject> GetColorTempDisplayParameterValues(ushort minHighEnd,
            ushort maxLowEnd)
        {
            ushort maxlowendPercent;
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();

            // Equal ends, such as 3000 and 3000, or a low end above the high end give an empty
            // read-only list rather than an error.
            if (maxLowEnd >= minHighEnd)
            {
                return parameterValueDisplayList.AsReadOnly();
            }

            // The percent steps come from the GotoLevel rows for Dimmed, so this dropdown
            // follows whatever percent levels that list holds.
            List<ParameterValueDisplayObject> percentDisplayValueList =
                GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GotoLevel);
            foreach (ParameterValueDisplayObject percentDisplayValue in percentDisplayValueList)
            {
                // Each row's DisplayValue is treated as a percent and mapped between the two ends.
                // The result is used as both the kelvin label and the stored value, and every row
                // is tagged GotoLevel.
                maxlowendPercent =
                    Compilercompile.ConvertPercentToValue(minHighEnd, maxLowEnd,
                        (ushort) percentDisplayValue.DisplayValue);
                parameterValueDisplayList.Add(
                    new ParameterValueDisplayObject(I18NUtilities.ConvertToKelvinString(maxlowendPercent), maxlowendPercent,
                        AssignmentCommandType.GotoLevel));
            }

            // Distinct uses the display object's equality on label, value and command, so percents
            // that map to the same kelvin number collapse into one row.
            return parameterValueDisplayList.Distinct().ToList().AsReadOnly();
        }

        /**
        * \fn  GetDefaultParameterValuesForShadeGroupState(int openPresetNumber,int closePresetNumber,bool isShadeGroupHasSawDustShade)
        * @brief To Return parameter values display values of shadegroup state
        * @param[in] openPresetNumber for open
        * @param[in] closePresetNumber  for close
        * @param[in] isShadeGroupHasSawDustShade is read or writes the type of shadegroup has sawdust shades
        * @return Shadegroup display values.
        */
        public List<ParameterValueDisplayObject> GetDefaultParameterValuesForShadeGroupState(int openPresetNumber,
            int closePresetNumber, bool isShadeGroupHasSawDustShade)
        {
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();
            // The reader instance is fetched once and used for the open and sawdust labels.
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
            // The open preset row gets the sawdust shade text when the group has sawdust shades,
            // and the plain raise text otherwise.
            string openDefaultName = isShadeGroupHasSawDustShade ? instance.GetString(I18NStringKey.DRVisusWDVShades) :
                                                                    instance.GetString(I18NStringKey.CTCPTR_Raise);
            DefaultParametersForShades(openPresetNumber, closePresetNumber, openDefaultName, parameterValueDisplayList);

            // The Open and Close rows use their own command types, not GotoScene, so they stay
            // separate from the preset rows even when the numbers match.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Open),
                (int)LevelValuesForShadeGroupStateControlType.Open, AssignmentCommandType.Open));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Close),
                (int)LevelValuesForShadeGroupStateControlType.Close, AssignmentCommandType.Close));

            // With sawdust shades, two more rows repeat the Open and Close values and commands
            // under sawdust labels. Equality includes the label, so these rows stay distinct from
            // the plain Open and Close rows.
            if (isShadeGroupHasSawDustShade)
            {
                parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                                                instance.GetString(I18NStringKey.ShadeGroup_RaiseSawdust_Text),
                                                (int)LevelValuesForShadeGroupStateControlType.Open,
                                                AssignmentCommandType.Open));

                parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                                                instance.GetString(I18NStringKey.ShadeGroup_LowerSawdust_Text),
                                                (int)LevelValuesForShadeGroupStateControlType.Close,
                                                AssignmentCommandType.Close));
            }

            // Each call builds a new list, which the caller may change freely.
            return parameterValueDisplayList;
        }

        /// <summary>
        /// Builds the same shared preset block, with the B8DisplayName text on the open preset. It
        /// then adds only the sawdust raise and lower rows and no plain Open and Close rows.
        /// </summary>
        public List<ParameterValueDisplayObject> GetDefaultParameterValuesForSawDustShadeGroup(int openPresetNumber,
            int closePresetNumber)
        {
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
            DefaultParametersForShades(openPresetNumber, closePresetNumber, instance.GetString(I18NStringKey.B8DisplayName), parameterValueDisplayList);
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                                                instance.GetString(I18NStringKey.ShadeGroup_RaiseSawdust_Text),
                                                (int)LevelValuesForShadeGroupStateControlType.Open,
                                                AssignmentCommandType.Open));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                                                instance.GetString(I18NStringKey.ShadeGroup_LowerSawdust_Text),
                                                (int)LevelValuesForShadeGroupStateControlType.Close,
                                                AssignmentCommandType.Close));

            return parameterValueDisplayList;
        }

        /**
        * \fn  GetDefaultParameterValuesForVenetianShadeGroupState(int openPresetNumber,int closePresetNumber, bool isShadeGroupHasSawDustShade)
        * @brief To Return parameter values display values of VenetianShadegroup state
        * @param[in] openPresetNumber for open
        * @param[in] closePresetNumber  for close
        * @param[in] isShadeGroupHasSawDustShade is read or writes the type of shadegroup has sawdust shades
        * @return VenetianShadegroup display values.
        */
        public List<ParameterValueDisplayObject> GetDefaultParameterValuesForVenetianShadeGroupState(int openPresetNumber,
            int closePresetNumber, bool isShadeGroupHasSawDustShade)
        {
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();

            // The open label is chosen the same way as in the shade group builder.
            string openDefaultName = isShadeGroupHasSawDustShade ? instance.GetString(I18NStringKey.DRVisusWDVShades) :
                                                                    instance.GetString(I18NStringKey.CTCPTR_Raise);
            DefaultParametersForShades(openPresetNumber, closePresetNumber, openDefaultName, parameterValueDisplayList);

            // The Tilt and Open values repeat under both blind commands, and the command tells
            // them apart. With OpenVenetianBlind, Tilt is labelled tilt; with CloseVenetianBlind,
            // Tilt is labelled lower and tilt.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VenetianEdMenuTilt),
                (int) LevelValuesForVenetianShade.Tilt, AssignmentCommandType.OpenVenetianBlind));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeGroup_RaiseSawdust_Text),
                (int) LevelValuesForVenetianShade.Open, AssignmentCommandType.OpenVenetianBlind));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CTCPTR_LowerAndTilt),
                (int) LevelValuesForVenetianShade.Tilt, AssignmentCommandType.CloseVenetianBlind));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeGroup_LowerSawdust_Text),
                (int) LevelValuesForVenetianShade.Open, AssignmentCommandType.CloseVenetianBlind));
            return parameterValueDisplayList;
        }

        /**
        * \fn private void DefaultParametersForShades(int openPresetNumber, int closePresetNumber,string openDefaultName,List< ParameterValueDisplayObject > parameterValueDisplayList)
        * @brief To update the default parameters for Shade for the values passed.
        * @param[in] openPresetNumber for open
        * @param[in] closePresetNumber  for close
        * @param[in] openDefaultName is the name of the open default
        * @param[in] parameterValueDisplayList ist of display values.
        */
        private static void DefaultParametersForShades(int openPresetNumber, int closePresetNumber, string openDefaultName,
            List<ParameterValueDisplayObject> parameterValueDisplayList)
        {
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();

            // The two named presets come first and store the caller's preset numbers under
            // GotoScene. These numbers are not checked and may repeat the numbered presets below.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(openDefaultName, openPresetNumber, AssignmentCommandType.GotoScene));
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(instance.GetString(I18NStringKey.ShadeGroup_Close_Text),
                                                                            closePresetNumber, AssignmentCommandType.GotoScene));
            // Adds presets 1 to 3. The format string of three zeros pads the number, so i = 2
            // gives the preset text, a space and 002, formatted with I18NManager.CurrentCulture.
            for (int i = 1; i < 4; i++)
            {
                string presetName = instance.GetString(I18NStringKey.CTCPTR_Preset) + " " + i.ToString(new string('0', 3),
                    I18NManager.CurrentCulture);
                parameterValueDisplayList.Add(new ParameterValueDisplayObject(presetName, i, AssignmentCommandType.GotoScene));
            }

            // Unaffected and Stop always close the shared block, before any rows the calling
            // builder appends.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorEnum.GetValueString(AssignmentCommandType.Unaffected),
                (int)LevelValuesForShadeGroupStateControlType.Unaffected, AssignmentCommandType.Unaffected));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Stop),
                (int)LevelValuesForShadeGroupStateControlType.Stop, AssignmentCommandType.Stop));
        }

        /**
        * \fn  GetDefaultParameterValuesForLoadShed()
        * @brief To Return parameter values display values of Loadshed
        * @return SDefaultParameterValuesForLoadShed display values.
        */
        public List<ParameterValueDisplayObject> GetDefaultParameterValuesForLoadShed()
        {
            // Every load shed row uses GoToGreenTrim. The first row stores the
            // OccupancyScenes.Unaffected number under the grid level label, followed by levels 100
            // down to 0 in steps of 25.
            return new List<ParameterValueDisplayObject>
            {
                new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightingMatrixGridLevel),
                    (int) OccupancyScenes.Unaffected, AssignmentCommandType.GoToGreenTrim),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100,
                    AssignmentCommandType.GoToGreenTrim),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75,
                    AssignmentCommandType.GoToGreenTrim),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50,
                    AssignmentCommandType.GoToGreenTrim),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25,
                    AssignmentCommandType.GoToGreenTrim),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0,
                    AssignmentCommandType.GoToGreenTrim)
            };
        }

        /**
        * \fn  GetRaiseParameterValuesForVenetianShades(){
        * @brief To Return raise parameter values display values of venetian shades
        * @return SDefault raise parameter value for venetian shades display values.
        */
        public List<ParameterValueDisplayObject> GetRaiseParameterValuesForVenetianShades()
        {
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();

            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();

            // Raise comes before tilt here, the reverse of the order in the combined venetian
            // builder.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeGroup_RaiseSawdust_Text),
                (int) LevelValuesForVenetianShade.Open, AssignmentCommandType.OpenVenetianBlind));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VenetianEdMenuTilt),
                (int) LevelValuesForVenetianShade.Tilt, AssignmentCommandType.OpenVenetianBlind));
            return parameterValueDisplayList;
        }

        /**
        * \fn  GetParameterValuesForVenetianShades(){
        * @brief To Return raise parameter values display values of venetian shades
        * @return SParameter values for venetian shades display values.
        */
        public List<ParameterValueDisplayObject> GetParameterValuesForVenetianShades()
        {
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();

            // Uses the same values and command as the raise list, but with the open and add tilt
            // texts as labels.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColorChooser_OpenContextMenu),
                (int) LevelValuesForVenetianShade.Open, AssignmentCommandType.OpenVenetianBlind));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AssignmentAdapter_AddTilt),
                (int) LevelValuesForVenetianShade.Tilt, AssignmentCommandType.OpenVenetianBlind));

            return parameterValueDisplayList;
        }

        /// @brief Gets the lower parameter values for venetian shades.
        /// @return Lower parameto option to add in dropdown 
        public List<ParameterValueDisplayObject> GetLowerParameterValuesForVenetianShades()
        {
            List<ParameterValueDisplayObject> parameterValueDisplayList = new List<ParameterValueDisplayObject>();
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();

            // Mirrors the raise list for CloseVenetianBlind, with lower first and lower and tilt
            // second.
            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeGroup_LowerSawdust_Text),
                (int)LevelValuesForVenetianShade.Open, AssignmentCommandType.CloseVenetianBlind));

            parameterValueDisplayList.Add(new ParameterValueDisplayObject(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CTCPTR_LowerAndTilt),
                (int)LevelValuesForVenetianShade.Tilt, AssignmentCommandType.CloseVenetianBlind));

            return parameterValueDisplayList;
        }
    }
}
