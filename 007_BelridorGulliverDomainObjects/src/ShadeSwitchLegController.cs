/*
 * Switch leg controller for shades that keeps the base construction and only narrows which object
 * types it may be changed to; instances come from the static Create factory.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ShadeSwitchLegController : SwitchLegController
    {
        internal ShadeSwitchLegController(ObjectType objectType)
        {
            ObjectType = objectType;
        }

        protected ShadeSwitchLegController(ObjectType objectType, String name, UInt16 outputNumber, DomainDeviceBase belridorParent)
            : base(objectType, name, outputNumber, belridorParent)
        {
        }
        /// <summary>
        /// Allows a change only to EnergiSavrNodeS or EnergiSavrNodeSNR; every other target type is
        /// refused.
        /// </summary>
        protected override Boolean CanChangeObjectType(ObjectType newObjectType)
        {
            if (newObjectType == ObjectType.EnergiSavrNodeS || newObjectType == ObjectType.EnergiSavrNodeSNR)
            {
                return true;
            }
            return false;
        }
        internal static new ShadeSwitchLegController Create(ObjectType objectType, String name, UInt16 outputNumber, DomainDeviceBase belridorParent)
        {
            return new ShadeSwitchLegController(objectType, name, outputNumber, belridorParent);
        }
    }
}
