/*
 * Computes, for a tree of area monitors, the lighting power the areas would draw without load
 * shedding. CalculateChildCompositeMonitorValues walks the composite monitor id recursively
 * through GetValue. A leaf area scales each cached light level back up by the cached shed
 * percentage, turns it into switch-leg power through SwitchLegControllerPowerCalculator and sums
 * the results. A higher area sums the totals of its child areas. Every area whose total differs
 * from MonitorCache is written back to the cache and collected into the list the call returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator;

namespace Belridor.Gulliver.RuntimeServer
{
    class NonLoadSheddingPowerCalculator : IMonitorValueCalculateStrategy
    {
        #region fields
        /// <summary>
        /// Filled by GetValue during one calculation. Every call returns this same list object and
        /// empties it at the start of the next call, so a caller that keeps the result across calls
        /// must copy it.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        #endregion fields

        #region IMonitorValueCalculateStrategy Members

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            // Clearing first keeps values from the previous call out of this result.
            InitializeBeforeCalculate();

            GetValue(monitorId);

            return calculatedValues;
        }
        #endregion IMonitorValueCalculateStrategy Members

        #region CalculateValue

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }
        /// <summary>
        /// monitorId must be a CompositeMonitorIdentifier. A first child that is a composite marks
        /// a higher-level area (false). Otherwise the first child must be the load-shedding
        /// category aggregation monitor and every later child a light-level monitor. Any other mix
        /// throws BelridorInvalidArgumentException with MONITOR_ID_INVALID, and an area with no
        /// children counts as a leaf area.
        /// </summary>
        private bool IsLeafAreaMonitorIdentifier(MonitorIdentifier monitorId)
        {
            CompositeMonitorIdentifier compositeMonitorIdentifier =
                                    monitorId as CompositeMonitorIdentifier;
            ReadOnlyCollection<MonitorIdentifier> child =
                                    compositeMonitorIdentifier.ChildMonitorIdentifiers;
            bool ctypeZoneOnly = true;
            for (int index = 0; index < child.Count; index++)
            {
                if (child[index] is LeafMonitorIdentifier)
                {
                    if (index == 0)
                    {
                        if ((child[index] as WildcardMonitorIdentifier).PropertyNumber == (int)RuntimePropertyNumberEnum.APPLICATION_LOAD_SHEDDING_CATEGORY_AGGREGTAION)
                        {
                            ctypeZoneOnly = ctypeZoneOnly && true;
                        }
                        else{ throw new BelridorInvalidArgumentException(ExceptionStringKeys.MONITOR_ID_INVALID);}
                    }
                    else
                    {
                        if ((child[index] as WildcardMonitorIdentifier).PropertyNumber == (int)RuntimePropertyNumberEnum.LIGHT_LEVEL){
                            ctypeZoneOnly = ctypeZoneOnly && true;
                        }
                        else{ throw new BelridorInvalidArgumentException(ExceptionStringKeys.MONITOR_ID_INVALID);}
                    }
                }
                else
                {
                    if (index == 0)
                    {
                        // Only the first child decides this case, so the later children of a
                        // higher-level area are not checked here.
                        return false;
                    }
                    else{ throw new BelridorInvalidArgumentException(ExceptionStringKeys.MONITOR_ID_INVALID);}
                }
            }
            return ctypeZoneOnly;
        }

        /// <summary>
        /// Returns the summed switch-leg power of the area, or null when no child supplied a value.
        /// It also records the area's own value in calculatedValues and the cache when that value
        /// changed.
        /// </summary>
        private uint? GetValue(MonitorIdentifier monitorId)
        {
            uint? totalArea = null;
            
            if (IsLeafAreaMonitorIdentifier(monitorId))
            {
                sbyte? plsPercentage = null;

                // The category aggregation child comes first, as IsLeafAreaMonitorIdentifier
                // requires, so plsPercentage is already set when the light-level children after it
                // are scaled.
                foreach (LeafMonitorIdentifier child in
                    (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
                {

                    MonitorValue value = MonitorCache.Instance.GetLastUpdatedValue(child);
                    if ((child as WildcardMonitorIdentifier).PropertyNumber == (int)RuntimePropertyNumberEnum.APPLICATION_LOAD_SHEDDING_CATEGORY_AGGREGTAION)
                    {
                        if (value != null && value.ParameterValue != null)
                        {
                            // A missing or null cached aggregation leaves plsPercentage null, and
                            // the light levels are then used unscaled.
                            plsPercentage = Convert.ToSByte(value.ParameterValue);
                        }
                    }
                    else
                    {
                        if (value != null && value.ParameterValue != null)
                        {
                            uint lightLevel = Convert.ToUInt32(((LightLevelInfo)value.ParameterValue).Level);

                            //make sure the light level <= 100.
                            if (lightLevel >= 0 && lightLevel <= 100)
                            {
                                // Scales the shed level back up using integer division. Level 50
                                // with plsPercentage 20 gives 5000 / 80 = 62, and level 60 with 40
                                // gives 6000 / 60 = 100.
                                if (plsPercentage != null && plsPercentage != 100)
                                {
                                    //avoid divide by 0, if plsPercentage = 100, make no difference.
                                    lightLevel = (uint)((lightLevel*100) / (100 - plsPercentage.Value));
                                }

                                // For example, level 90 with plsPercentage 40 gives 9000 / 60 =
                                // 150, which is capped to 100 before the power lookup.
                                if (lightLevel > 100)
                                {
                                    //shouldn't happen, ignore and light level full out.
                                    lightLevel = 100;
                                }

                                // Calculate power for this SWL.
                                uint powerForSwitchLeg = System.Convert.ToUInt32(SwitchLegControllerPowerCalculator.CalculatePowerForSwitchLegController(child.ObjectId, System.Convert.ToUInt32(lightLevel)));
                                
                                // Aggregate power for the SWL.
                                if (totalArea != null)
                                {
                                    totalArea = totalArea + powerForSwitchLeg;
                                }
                                else
                                {
                                    totalArea = powerForSwitchLeg;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A higher-level area sums the totals of its child areas. Each recursive call also
                // publishes that child's own change, so child values enter calculatedValues before
                // their parent's.
                foreach (MonitorIdentifier child in
                    (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
                {
                    uint? childValue = this.GetValue(child);
                    if (childValue != null)
                    {
                        if (totalArea != null)
                        {
                            totalArea = totalArea + childValue;
                        }
                        else
                        {
                            totalArea = childValue;
                        }
                    }
                }
            }
            MonitorValue upValue = MonitorCache.Instance.GetLastUpdatedValue(
                monitorId);
            // Publishes when nothing was cached and a total exists, or when the cached value
            // differs from the total. A total that became null while a value was cached also
            // differs, so null is published then. Writing to the cache makes the next calculation
            // report only further changes.
            if (((upValue == null || upValue.ParameterValue == null) && totalArea != null)
                || (upValue != null && upValue.ParameterValue != null && Convert.ToInt32(upValue.ParameterValue) != totalArea))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, totalArea);
                this.calculatedValues.Add(monitorValue);
                MonitorCache.Instance.UpdateLastUpdatedValue(monitorValue);
            }
            // The raw total is returned whether or not it changed, so the parent area can add it.
            return totalArea;
        }
        /// <summary>
        /// This strategy produces values only through CalculateChildCompositeMonitorValues; a
        /// single-value request always throws with the UNSUPPORTED_METHODS message.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(
                this.stringManager.GetExceptionString(ExceptionStringKeys.UNSUPPORTED_METHODS,
                "NonLoadSheddingPowerCalculator", "CalculateValue"));
        }
        #endregion CalculateValue
    }
}
