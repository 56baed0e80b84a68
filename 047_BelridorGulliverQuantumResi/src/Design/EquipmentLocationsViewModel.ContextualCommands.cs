/*
 * Handles contextual commands on the equipment locations screen. It deletes a slab or remote
 * temperature sensor from its HVAC controller after a yes/no prompt, and uses three-button dialogs
 * to ask what to do with zones, links and loops. It also assigns the pending wireless sensor to a
 * device sensor association, a sensor group or a free wireless sensor connection. The assignment
 * paths share the SensorToBeAssigned field and SensorGroupWithSecondarySensorToBeAssigned, which
 * callers set before the call and which the finally blocks clear, so each attempt consumes the
 * pending sensor whether it succeeds, is cancelled or throws. After an assignment the unassign,
 * cut and paste wireless sensor commands re-query their state, and the link and loop helpers read
 * the owning link nodes of the first device in the selected enclosure.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
  public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
  {
    #region Methods

    #region Contextual Command Methods

    /// <summary>
    /// Delete the SlabOrRemoteTemp sensor
    /// </summary>
    private void DeleteSlabOrRemoteTempSensor(object parameter)
    {
      // A parameter of any other type makes the whole method do nothing, including the command
      // refresh below.
      var slabOrRemoteTempsensor = parameter as QSTemperatureSensorConnectionModelView;

      if (slabOrRemoteTempsensor != null)
      {
        // Only a sensor whose parent is a third-party device is offered for deletion; for any
        // other parent nothing is asked or removed, but the command state is still refreshed.
        var thirdPartyDeviceModelView = slabOrRemoteTempsensor.ParentModelView as ThirdPartyDeviceModelView;

        if (thirdPartyDeviceModelView != null)
        {
          // A slab sensor gets the slab message, and every other sensor type falls through to the
          // remote temperature message.
          I18NStringKey textMessageKeyForDialog = slabOrRemoteTempsensor.SensorTypes == SensorTypes.SlabTemperatureSensor ? I18NStringKey.DeletePalladiomHvacSlabSensor : I18NStringKey.DeletePalladiomHvacRemoteTempSensor;
          var result = MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(textMessageKeyForDialog), CustomDialogIcons.Question);
          // Any answer other than Yes leaves the sensor in place.
          if (result == CustomDialogResults.Yes)
          {
            thirdPartyDeviceModelView.UnassignAndDeleteSensorFromPalladiomHVACController(slabOrRemoteTempsensor);
          }
        }

        // Makes the delete command re-run CanDeleteSlabOrRemoteTempSensor, which returns false
        // once the connection holds no sensors.
        RaiseCanExecuteChanged(DeleteSlabOrRemoteSensorCommand);
      }
    }

    /// <summary>
    /// Method to decide whether slab or remote temp sensor can be deleted or not
    /// </summary>
    private bool CanDeleteSlabOrRemoteTempSensor(object parameter)
    {
      bool deleteOperationPermitted = false;
      var slabOrRemoteTempSensor = parameter as QSTemperatureSensorConnectionModelView;
      if (slabOrRemoteTempSensor != null)
      {
        // Enabled only when the connection holds at least one sensor; an empty collection or a
        // parameter of another type gives false.
        if (slabOrRemoteTempSensor.SensorModelViewCollection.Count > 0)
        {
          deleteOperationPermitted = true;
        }
      }

      return deleteOperationPermitted;
    }


    /// <summary>
    /// Check and delete Zone(s) associated with the Link line.
    /// </summary>
    /// <param name="link"></param>
    private bool AskForDeleteOrUnAssignZone(LinkModelView link)
    {
      bool isPossibleToDeleteLink = true;
      // With no zones assigned, no dialog is shown and the link may be deleted.
      if (link.AssignedZoneNodes.Count > 0)
      {
        // The first button (yes) deletes the zones and allows the link deletion, and the second
        // (no) refuses it. Any other result, such as the gray button, leaves the zones untouched
        // and still returns true.
        var deleteZone = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(ViewModelBase.languageManager.GetString(I18NStringKey.DeleteZoneMessageUI),
                                                                                   ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkCaption_LineIsAssignedToLink),
                                                                                   ViewModelBase.languageManager.GetString(I18NStringKey.DeleteZoneYes_LineIsAssignedToZone),
                                                                                   ViewModelBase.languageManager.GetString(I18NStringKey.DeleteZoneNo_LineIsAssignedToZone),
                                                                                   ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkGrayButton_LineIsAssignedToLink),
                                                                                   CustomDialogIcons.Warning);

        if (deleteZone == TriStateDialogResult.Button1)
        {
          //Delete Zone selected.
          foreach (ZoneModelView associatedZone in link.AssignedZoneNodes.ToList())
          {
            associatedZone.DeleteZoneAndAssociatedZonables();
          }
        }
        else if (deleteZone == TriStateDialogResult.Button2)
        {
          //No selected.
          isPossibleToDeleteLink = false;
        }
      }

      return isPossibleToDeleteLink;
    }

    /// <summary>
    /// Ask link deletion.
    /// </summary>
    private LinkModelView AskForLinkDeletion()
    {
      // FirstOption picks the first owning link node of the enclosure's first device and
      // SecondOption picks the last; any other result returns null, meaning no link is chosen.
      TriStateDialogResult deleteLinkFromBothEnds = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkMessageUI),
                                                                                                              ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkCaption_LineIsAssignedToLink),
                                                                                                              ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkEnd1_LineIsAssignedToLink),
                                                                                                              ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkEnd2_LineIsAssignedToLink),
                                                                                                              ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkGrayButton_LineIsAssignedToLink),
                                                                                                              CustomDialogIcons.Warning);

      if (deleteLinkFromBothEnds == TriStateDialogResult.Button1)
      {
        // First throws if no node is marked as link owner, and index 0 needs at least one device
        // in the enclosure. When only one node owns a link, both options return the same link.
        return SelectedEnclosureModelView.DeviceModelViewCollection[0].LinkNodeModelViewCollection.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner == true).LinkAssignedTo;
      }

      if (deleteLinkFromBothEnds == TriStateDialogResult.Button2)
      {
        return SelectedEnclosureModelView.DeviceModelViewCollection[0].LinkNodeModelViewCollection.Last(linkNode => linkNode.LinkNodeInfo.IsLinkOwner == true).LinkAssignedTo;
      }

      return null;
    }

    /// <summary>
    /// Ask loop deletion.
    /// </summary>
    private LinkModelView AskForLoopDeletion()
    {
      // Same lookup as AskForLinkDeletion with the order swapped: FirstOption takes the last
      // owning link node and SecondOption the first, while any other result returns null.
      TriStateDialogResult deleteLoopFromOtherDevice = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLoopMessageUI),
                                                                                                                 ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkCaption_LineIsAssignedToLink),
                                                                                                                 ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLoopStartDevice),
                                                                                                                 ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLoopEndDevice),
                                                                                                                 ViewModelBase.languageManager.GetString(I18NStringKey.DeleteLinkGrayButton_LineIsAssignedToLink),
                                                                                                                 CustomDialogIcons.Warning);


      if (deleteLoopFromOtherDevice == TriStateDialogResult.Button1)
      {
        return SelectedEnclosureModelView.DeviceModelViewCollection[0].LinkNodeModelViewCollection.Last(linkNode => linkNode.LinkNodeInfo.IsLinkOwner == true).LinkAssignedTo;
      }

      if (deleteLoopFromOtherDevice == TriStateDialogResult.Button2)
      {
        return SelectedEnclosureModelView.DeviceModelViewCollection[0].LinkNodeModelViewCollection.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner == true).LinkAssignedTo;
      }

      return null;

    }
    #endregion

    /// <summary>
    /// Assigns the pending SensorToBeAssigned to the given association, then makes the unassign,
    /// cut and paste commands re-query their CanExecute state.
    /// </summary>
    private void AssignWirelessSensorToDevice(DeviceSensorAssociationModelView deviceSensorAssociationModelView, bool shouldSensorBeUnassignedFromDevice)
    {
      AssignWirelessSensorToDeviceSensorAssociation(deviceSensorAssociationModelView, SensorToBeAssigned, shouldSensorBeUnassignedFromDevice);
      RaiseCanExecuteChanged(this.UnassignWirelessSensorCommand);
      RaiseCanExecuteChanged(this.CutWirelessSensorCommand);
      RaiseCanExecuteChanged(this.PasteWirelessSensorCommand);
    }

    /// <summary>
    /// Overload with no target association: the sensor goes to a free wireless sensor connection on
    /// the enclosure's device instead.
    /// </summary>
    private void AssignWirelessSensorToDevice(bool shouldSensorBeUnassignedFromDevice)
    {
      AssignWirelessSensorToSensorSensorConnectionAssociation(SensorToBeAssigned, shouldSensorBeUnassignedFromDevice);
      RaiseCanExecuteChanged(this.UnassignWirelessSensorCommand);
      RaiseCanExecuteChanged(this.CutWirelessSensorCommand);
      RaiseCanExecuteChanged(this.PasteWirelessSensorCommand);
    }

    /// <summary>
    /// Returns true only when the sensor was attached to the association. A null association
    /// returns before the try block, so in that case SensorToBeAssigned is not cleared.
    /// </summary>
    private bool AssignWirelessSensorForSensorGroup(DeviceSensorAssociationModelView deviceSensorAssociationModelView, SensorGroupModelView sensorGroupModelView)
    {
      bool isWirelessSensorAssigned = false;

      if (deviceSensorAssociationModelView == null)
      {
        return false;
      }

      try
      {
        // A missing sensor, or one without ModelInfo, skips every step and returns false, and the
        // finally block still clears the pending sensor.
        if (this.SensorToBeAssigned != null && this.SensorToBeAssigned.ModelInfo != null)
        {
          // A sensor already on the enclosure's first device is rejected with an error dialog
          // rather than reassigned.
          var isSensorAlreadyAssignedToDevice = EquipmentLocationsUtility.CheckIfSensorAlreadyAssignedToDevice(SelectedEnclosureModelView.DeviceModelViewCollection[0], SensorToBeAssigned);
          if (!isSensorAlreadyAssignedToDevice)
          {
            // If the product-type check passes and the sensor already has an association, the user
            // must confirm. On agreement, the association at index 0 is removed before the new one
            // is added; declining returns false.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && SensorToBeAssigned.DeviceSensorAssociationModelViewCollection.Count > 0)
            {
              var result = WarnUserOnPropertyChange((I18NStringKey)SensorAlreadyAssignedWarning);
              if (!result)
              {
                return false;
              }
              else
              {
                SensorToBeAssigned.UnassignDeviceSensorAssociation(SensorToBeAssigned.DeviceSensorAssociationModelViewCollection[0]);
              }
            }

            // This link check runs after the unassignment above, so declining returns false with
            // the earlier association already removed.
            if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView, sensorGroupModelView))
            {
              if (!AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink())
              {
                return isWirelessSensorAssigned;
              }
            }

            SensorToBeAssigned.AssignDeviceSensorAssociation(deviceSensorAssociationModelView, 0);
            isWirelessSensorAssigned = true;
          }
          else
          {
            string errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.SensorAlreadyAssigned);
            this.MessageDialogService.ShowError(errorMessage);
          }
        }
        

        return isWirelessSensorAssigned;
      }
      finally
      {
        // Runs on every exit, including early returns and exceptions, so a pending sensor is used
        // for one attempt only.
        this.SensorToBeAssigned = null;       
      }
    }

    /// <summary>
    /// Dispatches on the runtime type, testing the association type first; any other type,
    /// including null, does nothing.
    /// </summary>
    private void AssignWirelessSensor(DomainObjectModelViewBase connection)
    {
      if (connection is DeviceSensorAssociationModelView)
      {
        AssignWirelessSensor((DeviceSensorAssociationModelView)connection);
      }
      else if (connection is SensorConnectionModelViewBase)
      {
        AssignWirelessSensor((SensorConnectionModelViewBase)connection);
      }
    }

    private void AssignWirelessSensor(SensorConnectionModelViewBase sensorConnection)
    {
      if (sensorConnection != null)
      {
        // The stored connection may be overwritten later, because the assignment path selects its
        // own empty connection.
        this.selectedSensorConnection = sensorConnection;
      }
      
      try
      {
        if (this.SensorToBeAssigned != null && this.SensorToBeAssigned.ModelInfo != null)
        {
          var isSensorAlreadyAssignedToDevice = EquipmentLocationsUtility.CheckIfSensorAlreadyAssignedToDevice(SelectedEnclosureModelView.DeviceModelViewCollection[0], SensorToBeAssigned);

          if (!isSensorAlreadyAssignedToDevice)
          {
            bool shouldSensorBeUnassignedFromDevice = false;
            // Counts only connections whose parent differs from the sensor's own parent. With at
            // least one such connection and a passing product-type check, moving the sensor needs
            // confirmation.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && SensorToBeAssigned.SensorSensorConnectionAssociationCollection.Where(sc => sc.AssociatedSensorConnection.ParentModelView.Equals(SensorToBeAssigned.ParentModelView) == false).Count() > 0)
            {
              // Enclosures passing IsPowerPak skip the warning, so
              // shouldSensorBeUnassignedFromDevice stays false and the sensor's other connections
              // are not detached.
              if (!this.SelectedEnclosureModelView.EnclosureType.IsPowerPak())
              {
                shouldSensorBeUnassignedFromDevice = WarnUserOnPropertyChange((I18NStringKey)SensorAlreadyAssignedWarning);
                if (!shouldSensorBeUnassignedFromDevice)
                {
                  // Returning here still runs the finally block, which clears the pending state
                  // and publishes the event.
                  return;
                }
              }
            }

            AssignWirelessSensorToDevice(shouldSensorBeUnassignedFromDevice);
          }
          else
          {
            string errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.SensorAlreadyAssigned);
            this.MessageDialogService.ShowError(errorMessage);
          }
        }
        else if (this.SensorGroupWithSecondarySensorToBeAssigned != null)
        {
          string errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.SensorGroup_CannotSecondaryUI);
          this.MessageDialogService.ShowError(errorMessage);
        }
      }
      finally
      {
        this.SensorToBeAssigned = null;
        this.SensorGroupWithSecondarySensorToBeAssigned = null;

        // The AssignMoveLoadSet event is published on every exit through the try block, whether
        // the attempt succeeded, was declined or failed.
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet));
      }
    }

    /// <summary>
    /// Same flow as the connection overload, but it targets a device sensor association. A null
    /// association returns before the try block, so no state is cleared and no event is published.
    /// </summary>
    private void AssignWirelessSensor(DeviceSensorAssociationModelView deviceSensorAssociationModelView)
    {
      if(deviceSensorAssociationModelView == null)
      {
        return;
      }

      try
      {
        // Stored before any check, so the field changes even when the assignment is later declined
        // or rejected.
        selectedDeviceSensorAssociation = deviceSensorAssociationModelView;
        if (this.SensorToBeAssigned != null && this.SensorToBeAssigned.ModelInfo != null)
        {
          // Calls this class's own CheckIfSensorAlreadyAssignedToDevice, unlike the other paths,
          // which call the EquipmentLocationsUtility version.
          var isSensorAlreadyAssignedToDevice = CheckIfSensorAlreadyAssignedToDevice(SelectedEnclosureModelView.DeviceModelViewCollection[0], SensorToBeAssigned);

          if (!isSensorAlreadyAssignedToDevice)
          {
            bool shouldSensorBeUnassignedFromDevice = false;
            // Here any existing device sensor association triggers the warning, not only
            // associations under another parent. The enclosure-type check again skips the warning.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && SensorToBeAssigned.DeviceSensorAssociationModelViewCollection.Count > 0)
            {
              if(!this.SelectedEnclosureModelView.EnclosureType.IsPowerPak())
              { 
              shouldSensorBeUnassignedFromDevice = WarnUserOnPropertyChange((I18NStringKey)SensorAlreadyAssignedWarning);
              if (!shouldSensorBeUnassignedFromDevice)
              {
                return;
              }
            }
            }

            // shouldSensorBeUnassignedFromDevice is true only when the user confirmed the warning
            // above.
            AssignWirelessSensorToDevice(deviceSensorAssociationModelView, shouldSensorBeUnassignedFromDevice);
          }
          else
          {
            string errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.SensorAlreadyAssigned);
            this.MessageDialogService.ShowError(errorMessage);
          }
        }
        else if (this.SensorGroupWithSecondarySensorToBeAssigned != null)
        {
          string errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.SensorGroup_CannotSecondaryUI);
          this.MessageDialogService.ShowError(errorMessage);
        }
      }
      finally
      {
        this.SensorToBeAssigned = null;
        this.SensorGroupWithSecondarySensorToBeAssigned = null;

        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet));
      }
    }

    /// <summary>
    /// Finds the first wireless connection on the device that has no sensor and whose type mask,
    /// ANDed with the sensor's, exceeds None. A connection accepting several types
    /// therefore matches a sensor of any one of them. Returns true only if
    /// AssignSensorToBlankSensorConnection reports success.
    /// </summary>
    private bool AssignWirelessSensorToSensorSensorConnectionAssociation(SensorModelView sensorModelView, bool shouldSensorBeUnassignedFromDevice)
    {
      bool isSensorAssigned = false;
      // An incompatible sensor type returns false before selectedSensorConnection is changed.
      if (!EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(sensorModelView.SensorInfo.SensorTypes, SelectedEnclosureModelView))
      {
        return false;
      }
      var enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
      var SensorConnectionToAssign = enclosureDeviceModelView.SensorConnectionModelViewCollection.FirstOrDefault(sc => sc.SensorConnectionDetailInfo.SensorTypes.IsWireless()
                                                                                                               && sc.SensorSensorConnectionAssociationModelViewCollection.Count == 0
                                                                                                               && ((sc.SensorConnectionDetailInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > SensorTypes.None));

      // Replaces any connection stored by the caller; it is null when no empty matching connection
      // exists.
      this.selectedSensorConnection = SensorConnectionToAssign;

      var doesSensorConnectionHasNoSensorAssigned = selectedSensorConnection != null && selectedSensorConnection.SensorSensorConnectionAssociationModelViewCollection.Count == 0;

      if (this.selectedSensorConnection != null && !doesSensorConnectionHasNoSensorAssigned)
      {
        // Replacing the existing sensor needs the user's consent first; only then is the
        // daylight-sensor count check on the device's first ecosystem link evaluated, and both
        // must pass.
        if (AskUserToReplacePreAssignedSensor(((SensorModelView)(object)this.selectedSensorConnection.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView).SensorInfo.SensorTypes)
          && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(enclosureDeviceModelView.FirstEcoSystemLinkOfDevice, sensorModelView.SensorInfo.SensorTypes))
        {
          if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(enclosureDeviceModelView, sensorModelView))
          {
            if (!AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink())
            {
              return isSensorAssigned;
            }
          }
          // Removes the sensor from that connection and marks the connection as free so the
          // assignment below goes ahead.
          selectedSensorConnection.UnassignSensor(sensorModelView);

          doesSensorConnectionHasNoSensorAssigned = true;
        }
      }

      // Also entered when no matching connection was found, leaving
      // AssignSensorToBlankSensorConnection to handle that case.
      if (this.selectedSensorConnection == null || doesSensorConnectionHasNoSensorAssigned)
      {
        // SensorToBeAssigned is the sensor the callers pass in. It is detached from its first
        // connection under another parent, the same filter the callers used to raise the warning.
        if (shouldSensorBeUnassignedFromDevice)
        {
          SensorToBeAssigned.SensorSensorConnectionAssociationCollection.First(sc => sc.AssociatedSensorConnection.ParentModelView.Equals(SensorToBeAssigned.ParentModelView) == false).AssociatedSensorConnection.UnassignSensor(SensorToBeAssigned);
        }

        // Checked after the detach step, so declining returns false with the sensor already
        // removed from its previous connection.
        if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(enclosureDeviceModelView, sensorModelView))
        {
          if (!AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink())
          {
            return isSensorAssigned;
          }
        }

        isSensorAssigned = this.AssignSensorToBlankSensorConnection(sensorModelView);
      }

      return isSensorAssigned;
    }
    #endregion
  }
}
