/*
 * Derives the combined shade-control status values for composite monitors from the last cached
 * values of their child monitors, and publishes a value only when it differs from what the cache
 * already holds. HyperionInformationCalculator builds one HyperionInformationData record, holding
 * the upcoming mode, the shade level and the countdown, from the enable-state and mode children.
 * HyperionModeAndStatusCalculator produces one scalar per composite property (current mode, status
 * shade level, time remaining, or a passed-through field) and recurses into nested composites.
 * Both clear their result list at the start of each call, add each changed value to it, and write
 * the same value back into the shared MonitorCache, so an unchanged input yields an empty list.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Computes a single HyperionInformationData for a composite monitor whose children are the
    /// enable-state and mode-data monitors.
    /// </summary>
    class HyperionInformationCalculator: IMonitorValueCalculateStrategy
    {
        
        /// <summary>
        /// Only composite calculation is supported; a plain value request always throws.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The cast assumes the identifier is composite, and the returned list is the shared field,
        /// which is emptied again on the next call.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue((CompositeMonitorIdentifier)monitorId);
            return calculatedValues;
        }

        /// <summary>
        /// Reads both children from the cache, combines them, and publishes the record only if it
        /// differs from the cached one.
        /// </summary>
        private void GetValue(CompositeMonitorIdentifier monitorId)
        {

            HyperionEnableStateEnum hyperionEnableState = HyperionEnableStateEnum.Unknown;

            int futureHyperionModeTimer = 0;
            int hyperionEnableTimer = 0;

            bool doCalculate = true;
            MonitorValue monitorValue;

            LevelValuesForHyperionMode futureHyperionMode = new LevelValuesForHyperionMode();
            LevelValuesForHyperionMode currentHyperionMode = new LevelValuesForHyperionMode();
            int timeRemaining = 0;

            // These defaults apply if no mode-data child is present: mode empty, timers 0, shade
            // level 0 and shown.
            ShadeLevel futureShadeLevel = new ShadeLevel(0, true);

            // Each child is read only from the cache. A missing value, or a value of the wrong
            // type for a known property, cancels the whole calculation. Children with other
            // property numbers are ignored.
            foreach (var item in monitorId.ChildMonitorIdentifiers)
            {
                monitorValue = MonitorCache.Instance.GetLastUpdatedValue(item);
                if (monitorValue != null)
                {
                    // The cast assumes every child is a WildcardMonitorIdentifier carrying a
                    // property number.
                    switch ((RuntimePropertyNumberEnum)(((WildcardMonitorIdentifier)item).PropertyNumber))
                    {
                        case RuntimePropertyNumberEnum.HyperionEnableStateData:
                            HyperionEnableStateData hyperionEnableData = monitorValue.ParameterValue as HyperionEnableStateData;

                            if (hyperionEnableData != null)
                            {
                                hyperionEnableState = hyperionEnableData.HyperionEnableState;
                                hyperionEnableTimer = hyperionEnableData.CountdownTimeout;
                            }
                            else
                            {
                                doCalculate = false;
                            }
                            break;
                        case RuntimePropertyNumberEnum.HyperionModeData:
                            HyperionModeData hyperionModeData = monitorValue.ParameterValue as HyperionModeData;

                            if (hyperionModeData != null)
                            {
                                currentHyperionMode = hyperionModeData.CurrentHyperionMode;
                                futureHyperionMode = hyperionModeData.FutureHyperionMode;
                                futureShadeLevel = hyperionModeData.FutureShadeLevel;

                                futureHyperionModeTimer = hyperionModeData.CountdownTimeout;
                            }
                            else
                            {
                                doCalculate = false;
                            }
                            break;
                    }
                }
                else
                {
                    doCalculate = false;
                }
            }
            
            // With an enable state that is neither Enabled nor TemporarilyDisabled, neither branch
            // runs, so timeRemaining stays 0 and the mode data is used unchanged.
            if (doCalculate)
            {

                // For example, if TemporarilyDisabled with an enable countdown of 120, the record
                // gets 120, mode Disabled, and a hidden shade level, whatever the mode data said.
                if (hyperionEnableState == HyperionEnableStateEnum.HyperionDisabledUntilEndOfDay)
                {
                    // TempDisabled should wait for HyperionEnableTimeout, 
                    // then use CurrentHyperionMode
                    timeRemaining = hyperionEnableTimer;
                    futureHyperionMode = LevelValuesForHyperionMode.Inactive;
                    futureShadeLevel.ShowShadeLevel = false;
                }
                else if (hyperionEnableState == HyperionEnableStateEnum.HyperionEnabled)
                {
                    // Wait for FutureModeTimer, then use CurrentHyperionMode
                    timeRemaining = futureHyperionModeTimer;
                }

                HyperionInformationData data = new HyperionInformationData(futureHyperionMode, futureShadeLevel, timeRemaining);

                // When nothing is about to change while enabled, the record is still built and
                // published but is marked as not worth logging.
                if (currentHyperionMode == futureHyperionMode && hyperionEnableState == HyperionEnableStateEnum.HyperionEnabled)
                {
                    data.IsValidToLog = false;
                }

                // This comparison against the cached record is what suppresses republishing
                // identical data; the cast assumes the cached value for this monitor is a
                // HyperionInformationData.
                MonitorValue value = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
                if (value != null && value.ParameterValue != null)
                {
                    if (((HyperionInformationData)value.ParameterValue).Equals(data))
                    {
                        doCalculate = false;
                    }
                }

                if (doCalculate == true)
                {
                    MonitorValue mv = new MonitorValue(monitorId, data);
                    calculatedValues.Add(mv);


                    // Writing back to the cache makes the next call compare against this record.
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
                }
            }
        }

        private void InitializeBeforeCalculate()
        {
            // Drops the previous call's results so only values changed in this call are returned.
            calculatedValues.Clear();
        }

        /// <summary>
        /// Reused across calls and returned by reference to callers.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
    }

    /// <summary>
    /// Computes one scalar value per composite monitor, chosen by the composite's property number,
    /// from cached enable-state and mode data.
    /// </summary>
    class HyperionModeAndStatusCalculator : IMonitorValueCalculateStrategy
    {
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public object CalculateValue(MonitorIdentifier id)
        {
            throw new System.NotSupportedException();
        }

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue((CompositeMonitorIdentifier)monitorId);
            return calculatedValues;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="compositeMonitorId">The monitor id.</param>
        private object GetValue(CompositeMonitorIdentifier compositeMonitorId)
        {
            object calculatedResult = null;

            HyperionEnableStateEnum enableState = HyperionEnableStateEnum.Unknown;
            LevelValuesForHyperionMode futureHyperionMode = LevelValuesForHyperionMode.Unknown;
            LevelValuesForHyperionMode currentHyperionMode = LevelValuesForHyperionMode.Unknown;
            ShadeLevel futureShadeLevel = new ShadeLevel(0, true);

            object enableStateObject = null;
            object currentModeObject = null;

            foreach (var childMonitorId in compositeMonitorId.ChildMonitorIdentifiers)
            {
                object childId = null;
                // A leaf child is read by extracting the composite's own property number from its
                // cached data object; a nested composite child is calculated first and its result
                // used.
                if (childMonitorId is LeafMonitorIdentifier)
                {
                    childId = GetValue(childMonitorId, (RuntimePropertyNumberEnum)
                        ((WildcardMonitorIdentifier)compositeMonitorId).PropertyNumber);
                }
                else
                {
                    childId = GetValue((CompositeMonitorIdentifier)childMonitorId);
                }

                if (childId != null)
                {
                    RuntimePropertyNumberEnum propertyNumber = (RuntimePropertyNumberEnum)
                        ((WildcardMonitorIdentifier)compositeMonitorId).PropertyNumber;

                    switch (propertyNumber)
                    {
                        // Pass-through properties: the extracted field is the result as is.
                        case RuntimePropertyNumberEnum.HyperionModeData_FutureHyperionMode:
                        case RuntimePropertyNumberEnum.HyperionEnableStateData_HyperionEnableState:
                            // nothing to do here, need not be recalculated for any change in Level, ShadeAwayTime, ShadeAwayEnd, HyperionEnableState, HyperionMode, or the server
                            // if there is no value in monitor cache, calc and store it in the cache.
                            calculatedResult = childId;
                            break;
                        // Status shade level. The enable-state child supplies the state. The
                        // mode-data child supplies the ShadeLevel, extracted under this property,
                        // plus the future and current modes read as separate fields.
                        case RuntimePropertyNumberEnum.HyperionStatusData:
                            switch ((RuntimePropertyNumberEnum)
                                ((WildcardMonitorIdentifier)childMonitorId).PropertyNumber)
                            {
                                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                                    enableState = (HyperionEnableStateEnum)childId;
                                    break;
                                case RuntimePropertyNumberEnum.HyperionModeData:
                                    futureShadeLevel = (ShadeLevel)childId;
                                    futureHyperionMode = (LevelValuesForHyperionMode)
                                        GetValue((LeafMonitorIdentifier)childMonitorId, RuntimePropertyNumberEnum.HyperionModeData_FutureHyperionMode);
                                    currentHyperionMode = (LevelValuesForHyperionMode)
                                        GetValue((LeafMonitorIdentifier)childMonitorId, RuntimePropertyNumberEnum.HyperionModeData_CurrentHyperionMode);
                                    break;
                            }

                            // For example, Enabled with future and current both equal hides the
                            // levels; Enabled with different modes shows them. Any other state,
                            // including Invalid before the enable child is seen, hides them.
                            if (enableState == HyperionEnableStateEnum.HyperionEnabled)
                            {
                                // Show shade levels especially for the case that clickId is 0
                                futureShadeLevel.ShowShadeLevel = true;

                                // level value does not need to be displayed, when current level and future level are same.
                                if (futureHyperionMode == currentHyperionMode)
                                {
                                    futureShadeLevel.ShowShadeLevel = false;
                                }
                                calculatedResult = futureShadeLevel;
                            }
                            else
                            {
                                // TemporarilyDisabled
                                // Should not show shade levels
                                futureShadeLevel.ShowShadeLevel = false;
                                calculatedResult = futureShadeLevel;
                            }
                            break;
                        // Current mode: the real current mode only while Enabled, Disabled while
                        // TemporarilyDisabled, and Invalid otherwise.
                        case RuntimePropertyNumberEnum.HyperionModeData_CurrentHyperionMode:
                            switch ((RuntimePropertyNumberEnum)
                                ((WildcardMonitorIdentifier)childMonitorId).PropertyNumber)
                            {
                                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                                    enableState = (HyperionEnableStateEnum)childId;
                                    break;
                                case RuntimePropertyNumberEnum.HyperionModeData:
                                    currentHyperionMode = (LevelValuesForHyperionMode)childId;
                                    break;
                            }
                            if (enableState == HyperionEnableStateEnum.HyperionEnabled)
                            {
                                calculatedResult = currentHyperionMode;
                            }
                            else if (enableState == HyperionEnableStateEnum.HyperionDisabledUntilEndOfDay)
                            {
                                calculatedResult = LevelValuesForHyperionMode.Inactive;
                            }
                            else
                            {
                                calculatedResult = LevelValuesForHyperionMode.Unknown;
                            }
                            break;
                        // Time remaining. The enable-state child's extracted value is kept in
                        // currentModeObject, and the enable state is read again as its own field.
                        // The mode-data child's extracted value is kept in enableStateObject.
                        case RuntimePropertyNumberEnum.HyperionTimeRemaining:
                            switch ((RuntimePropertyNumberEnum)
                                ((WildcardMonitorIdentifier)childMonitorId).PropertyNumber)
                            {
                                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                                    currentModeObject = childId;
                                    enableState = (HyperionEnableStateEnum)
                                        GetValue((LeafMonitorIdentifier)childMonitorId, RuntimePropertyNumberEnum.HyperionEnableStateData_HyperionEnableState);
                                    break;
                                case RuntimePropertyNumberEnum.HyperionModeData:
                                    enableStateObject = childId;
                                    break;
                            }

                            // TemporarilyDisabled returns the value taken from the enable-state
                            // child, and Enabled returns the one taken from the mode-data child.
                            // Any other state gives a boxed 0 until a later child sets the state.
                            if (enableState == HyperionEnableStateEnum.HyperionDisabledUntilEndOfDay)
                            {
                                calculatedResult = currentModeObject;
                            }
                            else if (enableState == HyperionEnableStateEnum.HyperionEnabled)
                            {
                                calculatedResult = enableStateObject;
                            }
                            else
                            {
                                calculatedResult = 0;
                            }
                            break;
                    }
                }
            }

            // A null result never replaces a cached value, and an equal one is not republished.
            MonitorValue cachedMonitorValue = MonitorCache.Instance.GetLastUpdatedValue(compositeMonitorId);
            object value = null;
            if (cachedMonitorValue != null && cachedMonitorValue.ParameterValue != null)
            {
                value = cachedMonitorValue.ParameterValue;
            }
            // only update if the value has changed
            if ((value == null && calculatedResult != null)
                || (value != null && calculatedResult != null && !value.Equals(calculatedResult)))
            {
                MonitorValue calculatedMonitorValue = new MonitorValue(compositeMonitorId, calculatedResult);
                calculatedValues.Add(calculatedMonitorValue);
                // Caching the published value keeps the next call from reporting it again.
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(calculatedMonitorValue);
            }

            // The result is returned so an enclosing composite can use it as its child's value.
            return calculatedResult;
        }

        /// <summary>
        /// Gets a single field by property number from a child's cached enable-state or mode data.
        /// It returns null when nothing is cached or the cached object is of another type.
        /// </summary>
        private object GetValue(MonitorIdentifier monitorId, RuntimePropertyNumberEnum propertyNumber)
        {
            object value = null;
            MonitorValue cachedMonitorValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            if (cachedMonitorValue != null && cachedMonitorValue.ParameterValue != null)
            {
                if (cachedMonitorValue.ParameterValue is HyperionEnableStateData)
                {
                    value = (cachedMonitorValue.ParameterValue as HyperionEnableStateData).GetValue(propertyNumber);
                }
                else if (cachedMonitorValue.ParameterValue is HyperionModeData)
                {
                    value = (cachedMonitorValue.ParameterValue as HyperionModeData).GetValue(propertyNumber);
                }
            }
            return value;
        }

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
    }
}
