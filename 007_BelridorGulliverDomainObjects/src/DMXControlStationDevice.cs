/*
 * Models a DMX device within a control station. Instances come either from Create, with a name,
 * model info and parent station, or from the parameterless constructor followed by a database
 * load, after which the device is marked old while events are suppressed. Every property change is
 * prevalidated by the business rule manager before the base class applies it, and activation is
 * never supported.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DMX control station device.
    /// </summary>
    public class DMXControlStationDevice : ControlStationDevice
    {
        public const uint DMX_CSD_Model_Info_Id = 3762;

        public override bool IsActivationSupported => false;

        private DMXControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent)
            : base(name, modelInfo, belridorParent, ObjectType.DMXControlStationDevice)
        {
        }

        internal DMXControlStationDevice()
        {
            ObjectType = ObjectType.DMXControlStationDevice;
        }

        internal static DMXControlStationDevice Create(string name, ModelInfo modelInfo, ControlStation belridorParent)
        {
            return new DMXControlStationDevice(name, modelInfo, belridorParent);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // Events are suppressed only around MarkOld, so marking the loaded object raises no
            // notifications, while later changes notify as usual.
            SuppressEvent = true;
            MarkOld();
            SuppressEvent = false;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs before the base setter applies the value.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this,
                propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        public override void CompileProcessorsToTransferTo()
        {
            // For RadioRa products, only this device's own Id is added to the map; other products
            // use the base class's compilation.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
    }
}
