/*
 * Holds one shade group's sensor links. Fetch loads them for an already saved group through a
 * stored query, reusing cached instances, and AddNew creates new links through
 * ShadeGroupSensorAssociation.Create. Each insert or removal asks the area holding the group to
 * revalidate its HyperionOverride item type. This is skipped while the owner suppresses list
 * change events, as it does during Fetch.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

internal class ShadeGroupSensorAssociationList : DomainObjectListBase<ShadeGroupSensorAssociation, ShadeGroup>
{
    public ShadeGroupSensorAssociationList(ShadeGroup parent, string listName)
        : base(parent, listName)
    {
        DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Gulliver_DomainObjects_ShadeGroupSensorAssociationList_DefaultItemBaseName);
    }

    public override void Fetch()
    {
        uint parentShadeGroupID = OwnerOfTheList.Id;
        FetchShadeGroupSensorAssociationList(parentShadeGroupID);
    }

    private void FetchShadeGroupSensorAssociationList(uint parentShadeGroupId)
    {
        // A new group has no rows in the database yet, so nothing is queried.
        if (OwnerOfTheList.IsNew == false)
        {
            using (IDBProvider prov = DataAccessManager.NewProjectProvider("sel_ShdGrpSensorAssnInShdGrp"))
            {
                prov.Add("@ShadeGroupID", parentShadeGroupId);
                IBelridorDataReader reader = prov.ExecuteReader();

                // Suppressing events here also skips the per-item area validation in InsertItem
                // for every loaded link.
                OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    ShadeGroupSensorAssociation association = ShadeGroupSensorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Add(association);
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
    }

    public ShadeGroupSensorAssociation AddNew(SensorBase sensor)
    {
        // The name comes from the list's GetNextObjectName; the other overload uses the caller's
        // name instead.
        string name = GetNextObjectName(3);
        ShadeGroupSensorAssociation association = ShadeGroupSensorAssociation.Create(name, sensor, OwnerOfTheList);
        Add(association);
        return association;
    }

    public ShadeGroupSensorAssociation AddNew(string name, SensorBase sensor)
    {
        ShadeGroupSensorAssociation association = ShadeGroupSensorAssociation.Create(name, sensor, OwnerOfTheList);
        Add(association);
        return association;
    }

    protected override void InsertItem(int index, ShadeGroupSensorAssociation item)
    {
        // The base insert runs first, so validation sees the list with the new item already in it.
        base.InsertItem(index, item);
        ValidateAreaItemType(item, true);
    }

    protected override void OnItemRemoved(ShadeGroupSensorAssociation item, bool suppressListchangedEvent)
    {
        base.OnItemRemoved(item, suppressListchangedEvent);
        ValidateAreaItemType(item, false);
    }

    private void ValidateAreaItemType(ShadeGroupSensorAssociation item, bool isAdded)
    {
        if (!OwnerOfTheList.SuppressListChangedEvent)
        {
            // The area is the shade group's own parent, two levels above the link.
            Area area = item.BelridorParent.BelridorParent as Area;
            area.ValidateAreaItemType(isAdded, new AreaItemType[] { AreaItemType.HyperionOverride });
        }
    }
}
