/*
 * Wraps one stored keypad controller so that proposed changes to its extended id, sort order and
 * multi-tap time can be recorded, accepted and written back. The constructor copies the stored
 * values into unchanged properties, SetProperty records new values by property number,
 * ValidateState always accepts, and SyncState writes only the multi-tap time to the stored
 * controller.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ProjectSyncManager {
  /// <summary>
  /// This class represents a Mock Object of Keypad Controller
  /// </summary>
  internal class KeypadControllerMockObject : MockObject {
    #region Properties
    /// <summary>
    /// Object's extended unique id which can be used by other objects for reference
    /// </summary>
    public TweakedProperty ExtendedObjectID { get; set; }
    /// <summary>
    /// Allows sorting the value in UI
    /// </summary>
    public TweakedProperty SortOrder { get; set; }

    /// <summary>
    /// SyncState converts this to a byte, so a new value outside 0 to 255 makes Convert.ToByte
    /// throw OverflowException.
    /// </summary>
    public TweakedProperty MultiTapTime { get; set; }

    /// <summary>
    /// Underlying devices
    /// </summary>
    internal Belridor.Gulliver.DomainObjects.KeypadController UnderlyingDomainObject {
      // Calls Fetch on every access; the result may be null, which the constructor and SyncState
      // check.
      get {
        return DomainObjects.KeypadController.Fetch(this.DomainObjectId);
      }
    }

    /// <summary>
    /// Only a Device can be the parent; a new array is returned on each read.
    /// </summary>
    internal override IEnumerable<Infrastructure.DomainObjectFramework.ObjectType> ParentObjectTypeList {
      get {
        return new Infrastructure.DomainObjectFramework.ObjectType[] { Infrastructure.DomainObjectFramework.ObjectType.Device };
      }
    }

    internal TweakedProperty ExtendedObjectId { get; set; }
    #endregion

    #region Ctors
    /// <summary>
    /// Constructor with basic mock object fields
    /// </summary>
    /// <param name="objectId"></param>
    /// <param name="objectType"></param>
    /// <param name="parentId"></param>
    /// <param name="parentObjectType"></param>
    public KeypadControllerMockObject(uint objectId, Infrastructure.DomainObjectFramework.ObjectType objectType, uint parentId, Infrastructure.DomainObjectFramework.ObjectType parentObjectType)
        : base(objectId, objectType, parentId, parentObjectType) {
      // These stay null when no stored controller exists, so every property then starts with null
      // values.
      object extendedObjectId = null, sortOrder = null, multiTapTime = null;


      if (UnderlyingDomainObject != null) {
        extendedObjectId = UnderlyingDomainObject.Xid;
        sortOrder = UnderlyingDomainObject.SortOrder;
        multiTapTime = UnderlyingDomainObject.MultiTapTime;
      }

      ExtendedObjectID = new TweakedProperty(TweakType.None, extendedObjectId, extendedObjectId);
      SortOrder = new TweakedProperty(TweakType.None, sortOrder, sortOrder);
      MultiTapTime = new TweakedProperty(TweakType.None, multiTapTime, multiTapTime);
    }
    #endregion
    #region Internal Methods
    internal override Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase GetUnderlyingDomainObject() {
      return UnderlyingDomainObject;
    }
    /// <summary>
    /// For every tree type, the parent is the ControlStationDevice fetched by the parent id's old
    /// value.
    /// </summary>
    internal override Belridor.Gulliver.DomainObjects.DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType) {
      return DomainObjects.ControlStationDevice.Fetch((uint)ParentId.OldValue);
    }

    /// <summary>
    /// Child objects are ignored at this level.
    /// </summary>
    internal override void AddChildInternal(Infrastructure.DomainObjectFramework.ObjectType childType, TweakedProperty childValue) {
      // Removed from this level as physical button layout is part of button groups and button groups will be added only in blank templates.
    }

    internal override void SetProperty(uint propertyNumber, object propertyValue) {
      switch (propertyNumber) {
        // Xid is written straight into ExtendedObjectID.NewValue, bypassing SetPropertyInternal;
        // unknown property numbers are ignored.
        case KeypadControllerMOProperties.Xid: ExtendedObjectID.NewValue = propertyValue; break;
        case KeypadControllerMOProperties.SortOrder: SetPropertyInternal(SortOrder, propertyValue); break;
        case KeypadControllerMOProperties.MultiTapTime:
          SetPropertyInternal(MultiTapTime, propertyValue);
          break;
      }
    }

    internal override void SyncState() {
        DomainObjects.KeypadController kc = UnderlyingDomainObject;
      if (kc == null) { return; }
      // Only the multi-tap time reaches the stored controller; the sort order and extended id are
      // recorded but not written here.
      kc.SetProperty("MultiTapTime", Convert.ToByte(MultiTapTime.NewValue));
    }

    /// <summary>
    /// A keypad controller is accepted with no checks.
    /// </summary>
    internal override void ValidateState() {
      IsValid = true;
    }

    #endregion
  }
}
