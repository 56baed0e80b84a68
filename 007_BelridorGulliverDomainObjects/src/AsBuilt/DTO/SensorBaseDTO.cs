/*
 * Captures a sensor or sensor group: model id, standalone flag, optional template id, sensor types
 * and optional floor-plan placement. A group records its members only as type, id and name
 * references, while a single sensor records whether it is a fire alarm interface.
 * GraphicalSensorDTO pairs the placement point with a copy of the parent sheet.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace AsBuilt.DTO
{
    public class SensorBaseDTO : AsBuiltDomainObjectsBaseDTO
    {
        public SensorBaseDTO() { }

        public SensorBaseDTO(SensorBase sensorBase) : base(sensorBase.ObjectType, sensorBase.Id, sensorBase.Name)
        {
            IsStandAlone = AsBuiltUtility.IsStandaloneDevice(sensorBase);
            ModelInfoId = sensorBase.ModelInfo.Id;
            if (sensorBase.AssociatedTemplate != null)
            {
                // AssociatedTemplateId is a non-nullable uint, so a sensor without a template
                // exports 0.
                AssociatedTemplateId = sensorBase.AssociatedTemplate.Id;
            }
            // A SensorGroup takes this branch and never gets IsFireAlarmInterface. A Sensor leaves
            // ChildSensors null, and a SensorBase of neither kind leaves both null.
            if (sensorBase is SensorGroup sensorGroup) 
            { 
                ChildSensors = new List<AsBuiltDomainObjectsBaseDTO>();
                foreach (Sensor sensor in sensorGroup.GetChildSensors())
                {
                    ChildSensors.Add(new AsBuiltDomainObjectsBaseDTO(sensor.ObjectType, sensor.Id, sensor.Name));
                }
            }
            else if (sensorBase is Sensor sensor)
            { 
                IsFireAlarmInterface = sensor.IsFireAlarmInterface; 
            }
            if (sensorBase.DefaultAssignedGraphicalObject != null)
            {
                // The direct casts here and in GraphicalSensorDTO throw InvalidCastException
                // unless the placement is a GraphicalSensor whose parent is a GraphicalSheet.
                var graphicalSensor = (GraphicalSensor)sensorBase.DefaultAssignedGraphicalObject;
                GraphicalSensor = new GraphicalSensorDTO(graphicalSensor);
            }
            SensorTypes = sensorBase.SensorTypes;
        }
        public SensorTypes SensorTypes { get; set; }
        public bool? IsFireAlarmInterface { get; set; }
        public UInt32 ModelInfoId { get; set; }
        public List<AsBuiltDomainObjectsBaseDTO> ChildSensors { get; set; }
        public UInt32 AssociatedTemplateId { get; set; }
        public GraphicalSensorDTO GraphicalSensor { get; set; }
        public bool IsStandAlone { get; set; }
    }

    public class GraphicalSensorDTO : AsBuiltDomainObjectsBaseDTO
    {
        public GraphicalSensorDTO() { }
        public GraphicalSensorDTO(GraphicalSensor graphicalSensor) : base(graphicalSensor.ObjectType, graphicalSensor.Id, graphicalSensor.Name)
        {
            DrawingData = (SinglePointData)graphicalSensor.DrawingData;
            GraphicalSheet = new GraphicalSheetDTO((GraphicalSheet)graphicalSensor.BelridorParent);
        }
        public SinglePointData DrawingData { get; set; }
        public GraphicalSheetDTO GraphicalSheet { get; set; }
    }
}
