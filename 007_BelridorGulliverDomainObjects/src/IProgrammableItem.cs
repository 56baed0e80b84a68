/*
 * Defines the contract for items that carry a programming model: a settable model, a factory that
 * builds a model for an object type, and an optional factory for a simple conditional model.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Programmable items include DevicePush, ProcessorPush, VRP's, Area Presets,
    /// Imported Keypad and Auxiliary Button Group Devices, Systems, DD Systems, and
    /// Task Programs
    /// </summary>
    public interface IProgrammableItem
    {
        ProgrammingModel ProgrammingModel
        {
            get;
            set;
        }

        //May only be overriden in VPs. A complex logic conditional can relate to a Router Device,
        //Virtual Processor, Task Program, or Imported Processor wall station. Otherwise, null.
        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
        {
            // Default body of the interface method; implementers that don't supply their own
            // return null for any variable.
            return null;
        }

        /// <summary>
        /// Creates a programming model for the given object type; each implementer decides what it
        /// builds.
        /// </summary>
        ProgrammingModel CreateProgrammingModel(ObjectType objectType);
    }
}
