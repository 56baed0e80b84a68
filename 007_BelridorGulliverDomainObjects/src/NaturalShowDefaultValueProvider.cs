/*
 * Supplies default values for natural show commands and for the steps of a basic ramp. Command
 * defaults come from a fixed table built once. Step scales map each ramp step to a percentage, and
 * the mid steps take their values from configuration.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    public static class NaturalShowDefaultValueProvider
    {
        /// <summary>
        /// Built once when the type is first used, so the product type is read only at that moment.
        /// Only NaturalShowAssignmentGoToLoadState has an entry. The vibrancy default is 25 when the product-type check
        /// passes and ColorModel.VibrancyValueForDefaultColor otherwise. IntensityPercentage is set
        /// to int.MinValue.
        /// </summary>
        private static readonly IReadOnlyDictionary<NaturalShowAssignmentCommandType, Dictionary<AssignmentCommandParameterType, int>> CommandTypeDefaultParametersMap = new Dictionary<NaturalShowAssignmentCommandType, Dictionary<AssignmentCommandParameterType, int>>()
        {
            {
                NaturalShowAssignmentCommandType.NaturalShowAssignmentGoToLoadState,
                new Dictionary<AssignmentCommandParameterType, int>
                {
                    { AssignmentCommandParameterType.FadeTime, 1 },
                    { AssignmentCommandParameterType.IntensityMovementPercentage, 100 },
                    { AssignmentCommandParameterType.CCTMovementKelvin, ColorModel.DefaultCCTValue },
                    { AssignmentCommandParameterType.VibrancyMovementPercentage, (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) ? 25 : ColorModel.VibrancyValueForDefaultColor },
                    { AssignmentCommandParameterType.IntensityPercentage, int.MinValue }
                }
            }
        };

        public static Dictionary<AssignmentCommandParameterType, int> NaturalShowAssignmentCommandParameters(NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            // Returns the stored dictionary itself, not a copy, so a caller's changes affect later
            // calls. Any command type other than NaturalShowAssignmentGoToLoadState throws KeyNotFoundException.
            return CommandTypeDefaultParametersMap[naturalShowAssignmentCommandType];
        }

        /// <summary>
        /// Ramp up runs 0, then the configured mid value, then 100; ramp down mirrors it as 100,
        /// mid, then 0. Step numbers not listed here return 0.
        /// </summary>
        public static byte GetBasicNaturalShowStepCCTScale(BasicNaturalShowStepNumber basicNaturalShowStepNumber)
        {
            byte cctScale = 0;

            switch (basicNaturalShowStepNumber)
            {
                case BasicNaturalShowStepNumber.RampUpStartStepNumber:
                case BasicNaturalShowStepNumber.RampDownStopStepNumber:
                    cctScale = 0;
                    break;
                case BasicNaturalShowStepNumber.RampUpMidStepNumber:
                case BasicNaturalShowStepNumber.RampDownMidStepNumber:
                    cctScale = GulliverConfiguration.Instance.CCTScaleForBasicNaturalShowMidStep;
                    break;
                case BasicNaturalShowStepNumber.RampUpStopStepNumber:
                case BasicNaturalShowStepNumber.RampDownStartStepNumber:
                    cctScale = 100;
                    break;
            }
            return cctScale;
        }

        /// <summary>
        /// Follows the same step pattern as the CCT scale but reads the intensity mid-step value
        /// from configuration.
        /// </summary>
        public static byte GetBasicNaturalShowStepIntensityScale(BasicNaturalShowStepNumber basicNaturalShowStepNumber)
        {
            byte intensityScale = 0;
            switch (basicNaturalShowStepNumber)
            {
                case BasicNaturalShowStepNumber.RampUpStartStepNumber:
                case BasicNaturalShowStepNumber.RampDownStopStepNumber:
                    intensityScale = 0;
                    break;
                case BasicNaturalShowStepNumber.RampUpMidStepNumber:
                case BasicNaturalShowStepNumber.RampDownMidStepNumber:
                    intensityScale = GulliverConfiguration.Instance.IntensityScaleForBasicNaturalShowMidStep;
                    break;
                case BasicNaturalShowStepNumber.RampUpStopStepNumber:
                case BasicNaturalShowStepNumber.RampDownStartStepNumber:
                    intensityScale = 100;
                    break;
            }
            return intensityScale;
        }

        /// <summary>
        /// Unlike the CCT and intensity scales, ramp up and ramp down each read their own mid-step
        /// time scale from configuration.
        /// </summary>
        public static byte GetBasicNaturalShowStepTimeScale(BasicNaturalShowStepNumber basicNaturalShowStepNumber)
        {
            byte timeScale = 0;
            switch (basicNaturalShowStepNumber)
            {
                case BasicNaturalShowStepNumber.RampUpStartStepNumber:
                case BasicNaturalShowStepNumber.RampDownStopStepNumber:
                    timeScale = 0;
                    break;
                case BasicNaturalShowStepNumber.RampUpMidStepNumber:
                    timeScale = GulliverConfiguration.Instance.TimeScaleForBasicNaturalShowRampUpMidStep;
                    break;
                case BasicNaturalShowStepNumber.RampDownMidStepNumber:
                    timeScale = GulliverConfiguration.Instance.TimeScaleForBasicNaturalShowRampDownMidStep;
                    break;
                case BasicNaturalShowStepNumber.RampUpStopStepNumber:
                case BasicNaturalShowStepNumber.RampDownStartStepNumber:
                    timeScale = 100;
                    break;
            }
            return timeScale;
        }
    }
}
