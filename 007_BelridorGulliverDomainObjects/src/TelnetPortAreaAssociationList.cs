/*
 * Holds the room links of one network command port, loaded from the project database or created in
 * memory. Fetch reads the owner's Id and fetches that TelnetPort. It then runs the association
 * query for the port and only afterwards makes the fetched port the owner. Each row becomes an
 * association through the create-or-cached factory and is added while the owner's list-changed
 * suppression flag is set. The two AddNew overloads differ only in whether the list or the caller
 * picks the name.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  #region TelnetPortAreaAssociationList Derived Class

  /// <summary>
  /// A list of zero or more TelnetPortAreaAssociation objects.
  /// </summary>
  internal class TelnetPortAreaAssociationList : DomainObjectListBase<TelnetPortAreaAssociation, TelnetPort>
  {
    /// <summary>
    /// This must be a public constructor since it will be called via reflection.
    /// </summary>
    public TelnetPortAreaAssociationList(TelnetPort parent, string listName) :
      base(parent, listName)
    {
      this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BLL_TelnetPortAreaAssociationTypeName);
    }

    /// <summary>
    /// Load the list from the database based on its owner.
    /// Note: this relies on the Reader class setting the parentId values.
    /// </summary>
    public override void Fetch()
    {
      uint parentTelnetPortId = this.OwnerOfTheList.Id;
      TelnetPort parentTelnetPort = TelnetPort.Fetch(parentTelnetPortId);

      this.FetchTelnetPortAreaAssociationList(parentTelnetPortId);

      // The owner is swapped only after loading, so the IsNew check and the suppression flag
      // inside the load act on the owner the list already had.
      this.OwnerOfTheList = parentTelnetPort;
    }

    /// <summary>
    /// Fetch all the TelnetPortAreaAssociation for the given parent telnet port ID.
    /// </summary>
    /// <param name="parentTelnetPortId">Id of the TelnetPort</param>
    private void FetchTelnetPortAreaAssociationList(uint parentTelnetPortId)
    {
      // Only fetch if this list is a valid list (If this list's owner is new, there would be nothing in the list)
      if (!this.OwnerOfTheList.IsNew)
      {
        // Using block to create and dispose the data provider
        using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TelPortAreaAssnsInTelPort.ToString()))
        {
          // The parent id is bound as TelnetPortID, and the reader is used only inside the using
          // block that owns the provider.
          dataProvider.Add(SPParameterName.TelnetPortID, parentTelnetPortId);

          IBelridorDataReader reader = dataProvider.ExecuteReader();

          // Save value of suppress event
          this.OwnerOfTheList.SuppressListChangedEvent = true;

          // One association is added per returned row; with no rows the list is left as it was.
          while (reader.Read())
          {
            TelnetPortAreaAssociation connectionAssoc = TelnetPortAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            this.Add(connectionAssoc);
          }

          // Restore value of suppress event
          this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
      }
    }

    /// <summary>
    /// Add a new or previously fetched TelnetPortAreaAssociation to the list.  Creates
    /// the TelnetPortAreaAssociation and adds it in one step.
    /// </summary>
    /// <param name="area">The Area that is being tcp connected.</param>
    /// <returns>The newly created TelnetPortAreaAssociation.</returns>
    public TelnetPortAreaAssociation AddNew(Area area)
    {
      // The name comes from the list's GetNextObjectName rather than the caller, and the new
      // association goes to the end of the list.
      TelnetPortAreaAssociation newAssociation = TelnetPortAreaAssociation.Create(this.GetNextObjectName(3), area, this.OwnerOfTheList);
      this.Add(newAssociation);
      return newAssociation;
    }

    /// <summary>
    /// Add a NEW TelnetPortAreaAssociation to the list.  Creates
    /// the area association and adds it in one step.
    /// </summary>
    /// <param name="name">Name of the association</param>
    /// <param name="associatedArea">The Area that is being tcp connected.</param>
    /// <returns>The newly created TelnetPortAreaAssociation.</returns>
    public TelnetPortAreaAssociation AddNew(string name, Area associatedArea)
    {
      // Same steps as the other AddNew, except that the caller supplies the name.
      TelnetPortAreaAssociation newAssociation = TelnetPortAreaAssociation.Create(name, associatedArea, this.OwnerOfTheList);
      this.Add(newAssociation);
      return newAssociation;
    }
  }
  #endregion
}
