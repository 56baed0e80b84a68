/*
 * Keeps the link nodes owned by one project object. It loads them from the object cache when the
 * cache already holds them, and otherwise from the project database. New nodes are built from link
 * node info as a subclass chosen by link type and are named by the list unless a name is given.
 * Copying properties pairs nodes by their info Id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

internal class LinkNodeList : DomainObjectListBase<LinkNode, ProjectDomainObjectBase>
{
    #region Constructor

    public LinkNodeList(ProjectDomainObjectBase parent, string listName)
        : base(parent, listName)
    {
        // Localized base name the list uses when it generates names for new nodes.
        DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NamingDefaultLinkNodeName);
    }

    #endregion

    #region Fetch

    public override void Fetch()
    {
        FetchLinkNodeList(OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
    }

    private void FetchLinkNodeList(uint parentDomainDeviceBaseId, ObjectType parentDeviceType)
    {
        // List-changed events on the owner stay off while the list fills, so adding fetched nodes
        // raises none.
        OwnerOfTheList.SuppressListChangedEvent = true;

        CacheGetAllChildrenResult getAllChildrenResult =
            Infrastructure.CachingFramework.Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, LinkNode.AvailableLinkNodeTypes);

        // Any cache status other than AllObjectsNotLoaded means the cache answers, and the list is built
        // from memory alone with no database read.
        if (getAllChildrenResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
        {
            CreateListFromMemory(getAllChildrenResult,
                LinkNode.AvailableLinkNodeTypes.ToArray(), true);
        }
        else
        {
            // An owner that is still new is not queried, so its list stays empty.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider aDBProvider =
                    Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_LinkNodesInDevice"))
                {
                    aDBProvider.Add("@InpParentDeviceID", (uint?)parentDomainDeviceBaseId);
                    // The device type is sent as its ushort value.
                    aDBProvider.Add("@InpParentDeviceType", (ushort?)(ushort)parentDeviceType);

                    IBelridorDataReader aDataReader = aDBProvider.ExecuteReader();

                    while (aDataReader.Read())
                    {
                        // Reuses the cached instance for a row when one exists, so a node read
                        // twice is the same object.
                        LinkNode aLinkNode = LinkNode.CreateNewIfNotInCacheElseReturnCachedVersion(aDataReader);
                        Add(aLinkNode);
                    }
                }
            }
        }
        OwnerOfTheList.SuppressListChangedEvent = false;
    }

    #endregion

    #region Add New

    public LinkNode AddNew(LinkNodeInfo linkNodeInfo)
    {
        // The name comes from GetNextObjectName; the named overloads use the caller's name
        // instead.
        LinkNode newLinkNode = CreateLinkNode(GetNextObjectName(3), linkNodeInfo);

        Add(newLinkNode);

        return newLinkNode;
    }

    public LinkNode AddNew(string name, LinkNodeInfo linkNodeInfo)
    {
        LinkNode newLinkNode = CreateLinkNode(name, linkNodeInfo);

        Add(newLinkNode);

        return newLinkNode;
    }

    public LinkNode InsertNew(int index, LinkNodeInfo linkNodeInfo)
    {
        LinkNode newLinkNode = CreateLinkNode(GetNextObjectName(3), linkNodeInfo);

        Insert(index, newLinkNode);

        return newLinkNode;
    }

    public LinkNode InsertNew(int index, string name, LinkNodeInfo linkNodeInfo)
    {
        LinkNode newLinkNode = CreateLinkNode(name, linkNodeInfo);

        Insert(index, newLinkNode);

        return newLinkNode;
    }

    private LinkNode CreateLinkNode(string name, LinkNodeInfo linkNodeInfo)
    {
        LinkNode newLinkNode = null;

        // The checks run in order, so the first matching link type decides the subclass; all other
        // link types give a plain LinkNode.
        if (linkNodeInfo.DefaultLinkInfo.LinkType.IsPegasus())
        {
            newLinkNode = PegasusLinkNode.Create(name, linkNodeInfo, OwnerOfTheList);
        }
        else if (linkNodeInfo.DefaultLinkInfo.LinkType.IsGreenPhy())
        {
            newLinkNode = GreenPhyLinkNode.Create(name, linkNodeInfo, OwnerOfTheList);
        }
        else
        {
            newLinkNode = LinkNode.Create(name, linkNodeInfo, OwnerOfTheList);
        }

        return newLinkNode;
    }

    #endregion

    #region Copy

    public override void CopyChildrenProperties(ReadOnlyCollection<LinkNode> list)
    {
        // Both lists are sorted by LinkNodeInfo Id and paired by position over this list's count.
        // Example: Ids 7 and 3 here and Ids 3 and 7 in the source pair 3 with 3 and 7 with 7; a
        // source with more nodes leaves its extras uncopied.
        int loopCount = Count - 1;

        List<LinkNode> sortedList = this.OrderBy(ln => ln.LinkNodeInfo.Id).ToList();
        List<LinkNode> sortedListToCopyFrom = list.OrderBy(ln => ln.LinkNodeInfo.Id).ToList();

        for (int i = 0; i <= loopCount; i++)
        {
            sortedList[i].CopySingleChildProperty(sortedListToCopyFrom[i]);
        }
    }

    #endregion
}
