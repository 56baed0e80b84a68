/*
 * Keeps a sensor's shade-group associations as an ordered list of pairs, each holding the sensor
 * the association is assigned to and the association itself. The list ends in a None row that
 * pairs the sensor with a null association. The constructor numbers existing associations 1, 2, 3
 * in their AssociationIndex and builds the list before calling
 * AddEventShadeGroupSensorAssociationCollectionHandlers. The collection handler inserts added
 * associations just before None and renumbers the rows after a removed one, keeping
 * AssociationIndex equal to list position plus one. SetNextSelectedShadeGroup moves a selection
 * one row down.
 */
#region USING NAMESPACES

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;

#endregion

namespace Belridor.Gulliver.ModelViews
{
  public partial class ShadeGroupOutputAccessor : InputOutputAccessor
  {
    #region private fields
    private ObservableCollection<KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>> shadeGroupAssignmentModelViewCollection;
    #endregion

    #region public constructors

    public ShadeGroupOutputAccessor(SensorBaseModelView sensorModelView, InputOutputOptionType optionType)
      : base(optionType)
    {
      this.Data = sensorModelView;
      this.InitializeShadeGroupAssignments(sensorModelView);

      this.AddEventShadeGroupSensorAssociationCollectionHandlers(sensorModelView);
    }

    private void InitializeShadeGroupAssignments(SensorBaseModelView sensorModelView)
    {
      int count = 1;
      this.shadeGroupAssignmentModelViewCollection =
        new ObservableCollection<KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>>();
      foreach (ShadeGroupSensorAssociationModelView shadeGroupAssociation in sensorModelView
        .ShadeGroupSensorAssociationModelViewCollection)
      {
        // Numbering starts at 1 and follows the order of the sensor's association collection.
        shadeGroupAssociation.AssociationIndex = count++;
        KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>
          shadeGroupAssignment = new KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>(
            shadeGroupAssociation.SensorAssignedTo, shadeGroupAssociation);
        this.shadeGroupAssignmentModelViewCollection.Add(shadeGroupAssignment);
      }

      // Add to none option.
      this.shadeGroupAssignmentModelViewCollection.Add(
        new KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>(sensorModelView, null));
    }

    private void ShadeGroupAssignmentModelViewCollection_CollectionChanged(object sender,
                                                                          NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (ShadeGroupSensorAssociationModelView shadeGroupAssociation in e.NewItems)
          {
            // Always at the end.
            shadeGroupAssociation.AssociationIndex = this.shadeGroupAssignmentModelViewCollection.Count;
            KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>
              shadeGroupAssignment = new KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>(
                shadeGroupAssociation.SensorAssignedTo, shadeGroupAssociation);
            this.shadeGroupAssignmentModelViewCollection.Insert(this.shadeGroupAssignmentModelViewCollection.Count - 1, shadeGroupAssignment);
          }

          // Bound views are told to re-read the whole list once per batch of added items.
          this.OnPropertyChanged("ShadeGroupAssignmentModelViewCollection");
          break;

        case NotifyCollectionChangedAction.Remove:
          foreach (object shadeGroupAssociation in e.OldItems)
          {
            ShadeGroupSensorAssociationModelView association =
              (ShadeGroupSensorAssociationModelView)shadeGroupAssociation;
            KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>
              shadeGroupAssignment = this.shadeGroupAssignmentModelViewCollection.First(
                associationItem => (associationItem.Value == association));
            // AssociationIndex minus one is the removed row's position. After removal the later
            // rows shift into that position, so each loses one: removing index 2 from 1, 2, 3,
            // None leaves 1, 2, None.
            int startIndex = shadeGroupAssignment.Value.AssociationIndex - 1;
            this.shadeGroupAssignmentModelViewCollection.Remove(shadeGroupAssignment);

            for (int index = startIndex; index < this.shadeGroupAssignmentModelViewCollection.Count; index++)
            {
              // Ignore the None option
              if (this.shadeGroupAssignmentModelViewCollection[index].Value != null)
              {
                this.shadeGroupAssignmentModelViewCollection[index].Value.AssociationIndex--;
              }
            }
          }

          this.OnPropertyChanged("ShadeGroupAssignmentModelViewCollection");
          break;
      }
    }

    #endregion

    #region public properties

    public ObservableCollection<KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>> ShadeGroupAssignmentModelViewCollection
    {
      get
      {
        return this.shadeGroupAssignmentModelViewCollection;
      }
    }

    /// <summary>
    /// Returns the row after the one holding the given association, or that same row when it is
    /// last, so selecting None returns None. A null argument matches the None row; an association
    /// with no row gives IndexOf -1, so the first row is returned.
    /// </summary>
    public KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView> SetNextSelectedShadeGroup(ShadeGroupSensorAssociationModelView selectedShadeGroupAssociation)
    {
      KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView> shadeGroupAssignment = this.ShadeGroupAssignmentModelViewCollection.FirstOrDefault(association => association.Value == selectedShadeGroupAssociation);
      int indexOfSelectedAssignment = this.ShadeGroupAssignmentModelViewCollection.IndexOf(shadeGroupAssignment);

      if (this.ShadeGroupAssignmentModelViewCollection.Count > indexOfSelectedAssignment + 1)
      {
        // return the next index value;
        shadeGroupAssignment = this.ShadeGroupAssignmentModelViewCollection[indexOfSelectedAssignment + 1];
      }

      // if it is a none option, return none.
      return shadeGroupAssignment;
    }
    #endregion

    #region InputOutputAccessor Implementations
    /// <summary>
    /// Shade-group outputs supply no data options.
    /// </summary>
    protected override void InitializeInputOutputOptions()
    {
    }

    public override object Data
    {
      get;
      protected set;
    }

    #endregion
  }
}
