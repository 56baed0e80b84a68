/*
 * Shared helpers that turn level and count values into the summary text shown on programming-tree
 * nodes. The converters in this folder gather bound values into display objects, strings or counts
 * and hand them here for the final text. One helper joins levels from several assignments, one
 * picks a localized pattern by how many channel summaries have text, and one formats an
 * active-of-total count by object type. Every member is static, and the cached strings are read
 * once when the class is first used.
 */
using System;
using System.Linq;

using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    public static class ConverterUtilities
    {
        /// <summary>
        /// Literal marker for a mixed level; the summary loop also compares entries against it by
        /// value to drop repeats.
        /// </summary>
        private static readonly string mixedLevelValuestring = "Mixed";
        /// <summary>
        /// Text for an assignment with no command; entries equal to it are left out of joined
        /// summaries, and it becomes the whole result only when every entry matches it.
        /// </summary>
        private static readonly string unAffectedValueString = BelridorEnum.GetValueString(AssignmentCommandType.NoCommand);
        private static readonly string evaluateDisabledString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AssignmentLevel_Evaluates_Disabled_Value);

        /// <summary>
        /// Expects values as n pairs laid out [display object, mixed flag, display object, mixed
        /// flag, ...], so it needs at least 2n items and every odd slot must hold a bool or the
        /// cast throws. Each pair becomes one entry: Mixed, empty for a missing object, the
        /// no-command text, or the object's DisplayString. Example: entries 50%, no-command, 75%
        /// give "50%, 75%".
        /// </summary>
        public static string SummarizeLevelValueForMultiplePresetAssignments(int noOfAssociatedAssignments, object[] values)
        {
            var summaryString = string.Empty;
            ParameterValueDisplayObject eachItem = null;
            var eachItemArray = new string[noOfAssociatedAssignments];

            for (var i = 0; i < noOfAssociatedAssignments; i++)
            {
                eachItem = values[i * 2] as ParameterValueDisplayObject;

                if ((bool)values[(i * 2) + 1] && eachItem != null)
                {
                    eachItemArray[i] = mixedLevelValuestring;
                }
                else if (eachItem == null)
                {
                    eachItemArray[i] = string.Empty;
                }
                else
                {
                    if (eachItem.DisplayObjectCommand == AssignmentCommandType.NoCommand)
                    {
                        eachItemArray[i] = unAffectedValueString;
                    }
                    else
                    {
                        eachItemArray[i] = eachItem.DisplayString;
                    }
                }

                // Two Mixed entries in a row count as one, so a run of mixed levels shows Mixed
                // only once.
                var isCurrentLevelMixed = i > 0 && eachItemArray[i] == mixedLevelValuestring && eachItemArray[i - 1] == mixedLevelValuestring;

                // The first entry with text starts the summary without a leading comma; a
                // no-command entry at the start is cleared so the next real level starts it
                // instead.
                if (string.IsNullOrEmpty(summaryString))
                {
                    summaryString = eachItemArray[i];
                    if (summaryString == unAffectedValueString)
                    {
                        summaryString = string.Empty;
                    }
                }
                else
                {
                    if (!isCurrentLevelMixed && !string.IsNullOrEmpty(eachItemArray[i]) && eachItemArray[i] != unAffectedValueString)
                    {
                        summaryString += ", " + eachItemArray[i];
                    }
                }
            }

            // Overrides the joined text when nothing was affected; with n equal to zero the array
            // is empty and All returns true, so the result is the no-command text.
            if (eachItemArray.All(levelSummary => levelSummary == unAffectedValueString))
            {
                summaryString = unAffectedValueString;
            }

            return summaryString;
        }

        /// <summary>
        /// Binding.DoNothing tells WPF to leave the source values untouched.
        /// </summary>
        public static object[] DoNothingCallbackForConvertBackInMultiLevelConverter()
        {
            return new object[] { System.Windows.Data.Binding.DoNothing };
        }


        /// <summary>
        /// Null and empty channel summaries are dropped first, so the pattern depends only on how
        /// many have text. Example: ["50%", "", "Open", ""] keeps two items and uses the two-item
        /// pattern; one item is returned as is, and zero or more than four give an empty string.
        /// </summary>
        public static string GetLevelDisplayStringForParent(string[] levelValues)
        {
            string summaryString = string.Empty;

            var nonEmptyLevelValues = levelValues.Where(level => !string.IsNullOrEmpty(level)).ToList();

            switch (nonEmptyLevelValues.Count)
            {
                case 4:
                    {
                        summaryString = VisualIdManager.GetManager().GetString(I18NStringKey.ParentNode_Level_Summary_4, new object[] { nonEmptyLevelValues[0], nonEmptyLevelValues[1], nonEmptyLevelValues[2], nonEmptyLevelValues[3] });
                        break;
                    }
                case 3:
                    {
                        summaryString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ParentNode_Level_Summary_3, new object[] { nonEmptyLevelValues[0], nonEmptyLevelValues[1], nonEmptyLevelValues[2] });
                        break;
                    }
                case 2:
                    {
                        summaryString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ParentNode_Level_Summary_2, new object[] { nonEmptyLevelValues[0], nonEmptyLevelValues[1] });
                        break;
                    }
                case 1:
                    {
                        summaryString = nonEmptyLevelValues[0];
                        break;
                    }
            }

            return summaryString;
        }        
        public static string GetSummaryStringFromTotalAndActiveCount(AssignObjectType assignObjectType, int activeAssignableObjectCount, int totalAssignableObjectCount)
        {
            var i18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();
            string summaryString = string.Empty;
            // An active count above the total, or a zero total, gives an empty string instead of a
            // count text.
            if(activeAssignableObjectCount > totalAssignableObjectCount || totalAssignableObjectCount == 0)
            {
                return summaryString;
            }
            // Each object type picks its own string key, formatted with the active then the total
            // count; unlisted types give an empty string. Example: LQShade with 2 active of 5
            // formats the state-object key with 2 and 5.
            switch (assignObjectType)
            {
                case AssignObjectType.LQShade:
                    summaryString = i18NReaderInstance.GetString(I18NStringKey.SUMMARY_TOTAL_AND_ACTIVECOUNT_STATE_OBJECT, activeAssignableObjectCount, totalAssignableObjectCount);
                    break;
                case AssignObjectType.PowSavGroup:
                case AssignObjectType.LedLogicCct:
                case AssignObjectType.LevoitScene:
                case AssignObjectType.DaybreakScene:
                case AssignObjectType.ZoneLayer:
                case AssignObjectType.NaturalShowClass:
                case AssignObjectType.NaturalShowOverride:
                    summaryString = i18NReaderInstance.GetString(I18NStringKey.SUMMARY_TOTAL_AND_ACTIVECOUNT_LEVEL_OBJECT, activeAssignableObjectCount, totalAssignableObjectCount);
                    break;
                case AssignObjectType.LevoitRelayLoad:
                    summaryString = i18NReaderInstance.GetString(I18NStringKey.SUMMARY_TOTAL_AND_ACTIVECOUNT_RELAY_OBJECT, activeAssignableObjectCount, totalAssignableObjectCount);
                    break;
                case AssignObjectType.ShadeGroup:
                    summaryString = i18NReaderInstance.GetString(I18NStringKey.SUMMARY_TOTAL_AND_ACTIVECOUNT_SHADE_GROUP, activeAssignableObjectCount, totalAssignableObjectCount);
                    break;
                case AssignObjectType.Cct:
                    summaryString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SUMMARY_TOTAL_AND_ACTIVECOUNT_CCT_OBJECT, activeAssignableObjectCount, totalAssignableObjectCount);
                    break;
                case AssignObjectType.NaturalShow:
                case AssignObjectType.Area:
                case AssignObjectType.PowSavLedLogic:
                case AssignObjectType.SensorObject:
                case AssignObjectType.AreaByHyperion:
                case AssignObjectType.DimmedTvLightingMode:
                    summaryString = i18NReaderInstance.GetString(I18NStringKey.SUMMARY_TOTAL_AND_ACTIVECOUNT_NUMBER_OBJECT, activeAssignableObjectCount, totalAssignableObjectCount);
                    break;
            }
            return summaryString;
        }
    }
}
