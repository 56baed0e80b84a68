/*
 * Holds the network command ports that belong to one project object, read from the project
 * database or created in memory. Fetch hands the owner's Id and ObjectType to a private loader.
 * The loader runs only when the owner is already stored, queries ports by parent device id, and
 * adds each row's port while the owner's list-changed suppression flag is set. Three AddNew
 * overloads build a port with a list-generated name and append it: from port info, from port info
 * plus credentials, or from a default flag alone.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  #region TelnetPortList Derived Class

  /// <summary>
  /// A list of zero or more TelnetPort objects.
  /// </summary>
  internal class TelnetPortList : DomainObjectListBase<TelnetPort, ProjectDomainObjectBase>
  {
    /// <summary>
    /// This must be a public constructor since it will be called via reflection.
    /// </summary>
    public TelnetPortList(ProjectDomainObjectBase parent, string listName) :
      base(parent, listName)
    {
      this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BLL_TelnetPortTypeName);
    }

    /// <summary>
    /// Load the list from the database based on its owner.
    /// Note: this relies on the Reader class setting the parentId values.
    /// </summary>
    public override void Fetch()
    {
      // Unlike the area association list, the owner is not replaced with a freshly fetched
      // instance; the existing owner object is used throughout.
      this.FetchTelnetPortList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
    }

    /// <summary>
    /// Fetch all the TelnetPorts for the given device's Id.
    /// </summary>
    /// <param name="parentDeviceId">Id of the parent device</param>
    /// <param name="parentDeviceType">Type of the Device object which owns the lists</param>
    private void FetchTelnetPortList(uint parentDeviceId, ObjectType parentDeviceType)
    {
      // Only fetch if this list is a valid list (If this list's owner is new, there would be nothing in the list)
      if (!this.OwnerOfTheList.IsNew)
      {
        // Using block to create and dispose the data provider
        using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TelnetPortsInDevice.ToString()))
        {
          // Only the device id is bound as a parameter; the owner's object type plays no part in
          // the query.
          dataProvider.Add(SPParameterName.InpParentDeviceID, parentDeviceId);
          IBelridorDataReader reader = dataProvider.ExecuteReader();

          // Save value of suppress event
          this.OwnerOfTheList.SuppressListChangedEvent = true;

          // Each row becomes one port via the create-or-cached factory; an empty result adds
          // nothing to the list.
          while (reader.Read())
          {
            TelnetPort telnetPort = TelnetPort.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            this.Add(telnetPort);
          }

          // Restore value of suppress event
          this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
      }
    }

    /// <summary>
    /// Add a new or previously fetched TelnetPort to the list. Creates
    /// the TelnetPort and add it in one step without username and password.
    /// </summary>
    /// <param name="telnetPortInfo">Port info of TelnetPort to be added</param>
    /// <returns>The newly created TelnetPort.</returns>
    public TelnetPort AddNew(TelnetPortInfo telnetPortInfo)
    {
      // GetNextObjectName supplies the name, the port info comes from the caller, and no
      // credentials are given.
      TelnetPort newTelnetPort = TelnetPort.Create(this.GetNextObjectName(3), telnetPortInfo, this.OwnerOfTheList);
      this.Add(newTelnetPort);

      return newTelnetPort;
    }

    /// <summary>
    /// Add a NEW or previously fetched TelnetPort to the list.  Creates
    /// the TelnetPort and adds it in one step.
    /// </summary>
    /// <param name="telnetPortInfo">Port info of TelnetPort to be added</param>
    /// <param name="username">Username to access the port</param>
    /// <param name="password">Password to access the port</param>
    /// <returns>The newly created TelnetPort.</returns>
    public TelnetPort AddNew(TelnetPortInfo telnetPortInfo, string username, string password)
    {
      // Username and password are passed straight through to TelnetPort.Create, alongside the
      // generated name and the owner.
      TelnetPort newTelnetPort = TelnetPort.Create(this.GetNextObjectName(3), telnetPortInfo, username, password, this.OwnerOfTheList);
      this.Add(newTelnetPort);

      return newTelnetPort;
    }

    /// <summary>
    /// Add a new or previously fetched TelnetPort to the list. Creates
    /// the TelnetPort and add it in one step without username and password.
    /// </summary>
    /// <param name="isDefault">telnet is default or not</param>
    /// <returns>The newly created TelnetPort.</returns>
    public TelnetPort AddNew(bool isDefault)
    {
      // No TelnetPortInfo is supplied here; only the generated name, the owner and the isDefault
      // flag are given to Create.
      TelnetPort newTelnetPort = TelnetPort.Create(this.GetNextObjectName(3), this.OwnerOfTheList, isDefault);
      this.Add(newTelnetPort);

      return newTelnetPort;
    }
  }
  #endregion
}
