/*
 * Lets an object load all its conditions and return an operand value for a given runtime property
 * number and condition type.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This interface provides capability to support conditions of type 'Specific' 
    /// </summary>
    public interface IConditionObject : Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject
    {
        void LoadAllConditions();
        ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType);
    }
}
