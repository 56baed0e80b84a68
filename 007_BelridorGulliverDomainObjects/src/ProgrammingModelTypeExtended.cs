/*
 * Builds the fixed, ordered list of behaviour kinds offered for a device, adding the simple
 * conditional kind only when the configured product is RA3.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class helps retrieve ProgrammingModelTypes as 
    /// they have different values for different products.
    /// </summary>
    public static class ProgrammingModelTypeExtended
    {
        /// <summary>
        /// Gets the list of Programming Model Types that a device can support
        /// </summary>
        /// <returns>A list of supported Programming Model Types</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<ProgrammingModelType> GetProgrammingModelTypes()
        {
            // A new list is built on each call, so the result reflects the product type configured
            // at that moment.
            System.Collections.Generic.List<ProgrammingModelType> programmingModelTypeOptions = new System.Collections.Generic.List<ProgrammingModelType>();
            programmingModelTypeOptions.Add(ProgrammingModelType.SingleActionProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.ToggleProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.MasterRaiseProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.MasterLowerProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.SingleSceneRaiseProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.SingleSceneLowerProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.DualActionProgrammingModel);

            // Only an exact RadioRA2 product type adds SimpleConditionalProgrammingModel, placed after
            // dual action and before the jog kinds; any other product gets the eleven common
            // kinds, and advanced toggle, simple dual action and advanced conditional are never
            // offered here.
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.RadioRA2:
                    programmingModelTypeOptions.Add(ProgrammingModelType.SimpleConditionalProgrammingModel);
                    break;
            }

            programmingModelTypeOptions.Add(ProgrammingModelType.JogRaiseProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.JogLowerProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.JogToLatchRaiseProgrammingModel);
            programmingModelTypeOptions.Add(ProgrammingModelType.JogToLatchLowerProgrammingModel);
            // The read-only wrapper stops callers from adding or removing kinds.
            return programmingModelTypeOptions.AsReadOnly();
        }
    }
}
