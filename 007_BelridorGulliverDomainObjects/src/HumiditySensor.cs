/*
 * Represents a humidity sensor as a Sensor tagged with the HumiditySensor object type. New sensors
 * come from Create, which hands the name, model information, sensor number and parent to the base
 * constructor. The internal parameterless constructor only sets the object type. When a stored
 * parent reference is resolved, SetParent builds a lazy reference only for a control station
 * device parent.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    ///<summary>
    /// 
    /// Domain object class that represents the HumiditySensor object that 
    /// gets created during the creation 
    /// any loads (devices like showing up in the UI) are created.
    /// This object holds all the configurable properties specific to the associated Desk Design Studio
    /// control device like ID, types like with OverridType etc ,it is also configurable.
    /// It acts as an agent between the design studio, database and the device to persist the data.
    /// Any configurable changes to the properties belonging to Device are communicated through this 
    /// domain object. 
    ///</summary>
    public class HumiditySensor : Sensor
    {
        #region Constructor

        internal HumiditySensor()
        {
            ObjectType = ObjectType.HumiditySensor;
        }

        private HumiditySensor(
            string name,
            ModelInfo modelInfo,
            uint sensorNumber, 
            ProjectDomainObjectBase belridorParent)
            : base(ObjectType.HumiditySensor, name, modelInfo,sensorNumber,belridorParent)
        {
        }
        #endregion

        #region Object-Specific Methods
        /// <summary>
        /// Only a ControlStationDevice parent is handled: parentID becomes a lazy reference
        /// resolved later through ControlStationDevice.Fetch. Any other parent type sets no parent
        /// and does not reach the base implementation.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType,
                                          uint? parentID)
        {
            if (parentObjectType == ObjectType.ControlStationDevice)
            {
                SetParent(new Infrastructure.ReferenceLazyLoad
                                  .ReferenceLazyLoad<uint,ObjectType,DomainObjectBase>(parentID,
                                  ControlStationDevice.Fetch));
            }

        }	
        #endregion

        #region Factory and Initialize methods

        /// <summary>
        /// Internal factory and the only caller of the private constructor.
        /// </summary>
        internal static HumiditySensor
            Create(string name,
                   ModelInfo modelInfo,
                   uint sensorNumber,
                   ProjectDomainObjectBase belridorParent)
        {
            return new HumiditySensor(name, modelInfo,sensorNumber, belridorParent);
        }
        #endregion
    }
}
