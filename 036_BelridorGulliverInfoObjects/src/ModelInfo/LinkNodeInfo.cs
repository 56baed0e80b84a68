/*
 * Describes one connection point on a device model where a link attaches, built from a database
 * row and shared through the model info cache. CreateNew reuses a cached instance for the row's
 * LinkNodeInfoID, or initializes a new one from that row. Initialization turns the allowed link
 * type IDs from the controller's LinkNodeInfoToLinkTypeIDs map into LinkInfo objects and picks the
 * default among them. That map must therefore be filled before nodes are created, or the node gets
 * no allowed links.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class LinkNodeInfo : ModelInfoComponentObjectBase
{
	private uint? componentNumberForAllDevicesOnLink;

	private uint? componentNumberForFirstSwitchLegControllerOnLink;

	private LinkInfo defaultLinkInfo;

	private I18NStringKey descriptionStringKey;

	private bool isLinkOwner;

	private List<LinkInfo> linkInfoList;

	private uint linkNodeInfoNumber;

	private uint numberInGroup;

	private bool takesUpAddressOnLink;

	private uint associatedPowerSupplyOutputNumber;

	public uint? ComponentNumberForAllDevicesOnLink => componentNumberForAllDevicesOnLink;

	public uint? ComponentNumberForFirstSwitchLegControllerOnLink => componentNumberForFirstSwitchLegControllerOnLink;

	public LinkInfo DefaultLinkInfo => defaultLinkInfo;

	/// <summary>
	/// Uses the localized string when a description key was read. Otherwise it falls back to the
	/// node number as text, such as "2".
	/// </summary>
	public string Description
	{
		get
		{
			if ((object)descriptionStringKey != null)
			{
				return BelridorI18NReader.GetReader().GetInstance().GetString(descriptionStringKey, null);
			}
			return LinkNodeInfoNumber.ToString();
		}
	}

	public bool IsLinkOwner => isLinkOwner;

	/// <summary>
	/// This is a read-only wrapper over the live list, not a copy.
	/// </summary>
	public ReadOnlyCollection<LinkInfo> LinkInfoList => linkInfoList.AsReadOnly();

	public uint LinkNodeInfoNumber => linkNodeInfoNumber;

	public uint NumberInGroup => numberInGroup;

	public bool TakesUpAddressOnLink => takesUpAddressOnLink;

	public uint AssociatedPowerSupplyOutputNumber => associatedPowerSupplyOutputNumber;

	private LinkNodeInfo()
		: base(ModelInfoObjectType.LinkNodeInfo)
	{
	}

	/// <summary>
	/// On a cache hit the rest of the reader's row is ignored, so the first row seen for an id
	/// fixes the object's contents.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", Justification = "There are so many calls that this would be silly")]
	internal static LinkNodeInfo CreateNew(IBelridorDataReader reader)
	{
		LinkNodeInfo linkNodeInfo = (LinkNodeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LinkNodeInfo, reader.GetNotNullUInt32("LinkNodeInfoID"));
		if (linkNodeInfo == null)
		{
			linkNodeInfo = new LinkNodeInfo();
			linkNodeInfo.InitializeFromDatabase(reader);
			ModelInfoController.GetController().ModelInfoObjectCache.Add(linkNodeInfo);
		}
		return linkNodeInfo;
	}

	protected override void InitializeFromDatabase(IBelridorDataReader reader)
	{
		Id = reader.GetNotNullUInt32("LinkNodeInfoID");
		SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
		isLinkOwner = reader.GetBool("IsLinkOwner");
		linkNodeInfoNumber = reader.GetNotNullUInt32("LinkNodeInfoNumber");
		numberInGroup = reader.GetNotNullUInt32("NumberInGroup");
		takesUpAddressOnLink = reader.GetBool("TakesUpAddressOnLink");
		componentNumberForAllDevicesOnLink = reader.GetUInt32("CompNumberOfAllDevicesOnLink");
		componentNumberForFirstSwitchLegControllerOnLink = reader.GetUInt32("ComponentNumberOfFirstSlcOnLink");
		descriptionStringKey = reader.GetI18NStringKey("DescriptionStringKey", "DescriptionStringID");
		// A null output number leaves the field at its default of zero.
		uint? uInt = reader.GetUInt32("PowerSupplyOutputNumber");
		if (uInt.HasValue)
		{
			associatedPowerSupplyOutputNumber = uInt.Value;
		}
		// The default is kept only if its ID appears among the allowed IDs. If it does not, or if
		// the node has no entry in the map, DefaultLinkInfo stays null. Example: allowed IDs 3 and
		// 7 with default 7 give a two-item list with the second item as default. If an ID repeats,
		// the last match wins.
		LinkType linkType = (LinkType)reader.GetNotNullUInt32("DefaultLinkTypeID");
		defaultLinkInfo = null;
		linkInfoList = new List<LinkInfo>();
		if (ModelInfoController.GetController().LinkNodeInfoToLinkTypeIDs.ContainsKey(Id))
		{
			foreach (uint item in ModelInfoController.GetController().LinkNodeInfoToLinkTypeIDs[Id])
			{
				LinkType linkType2 = (LinkType)item;
				linkInfoList.Add(ModelInfoController.GetController().GetLinkInfo(linkType2));
				if (linkType2 == linkType)
				{
					defaultLinkInfo = linkInfoList[linkInfoList.Count - 1];
				}
			}
		}
	}
}
