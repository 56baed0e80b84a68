/*
 * Written here: the hook ShadeGroupOutputAccessor's constructor calls and the first commit lacks;
 * it subscribes the accessor's collection handler to the sensor's shade-group associations, so
 * associations added or removed later reach the list.
 */
namespace Belridor.Gulliver.ModelViews
{
  public partial class ShadeGroupOutputAccessor
  {
    private void AddEventShadeGroupSensorAssociationCollectionHandlers(SensorBaseModelView sensorModelView)
    {
      sensorModelView.ShadeGroupSensorAssociationModelViewCollection.CollectionChanged += this.ShadeGroupAssignmentModelViewCollection_CollectionChanged;
    }
  }
}
