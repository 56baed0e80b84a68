/*
 * Holds one communication link type's capacity limits, read from the model database and shared
 * through the model info cache. Fetch first asks the cache for the id. On a miss it runs the
 * sel_LinkInfo query, copies the row's limits into fields, and caches the object only if it ended
 * up with a valid id. After loading, every value is read-only. The only live computation is
 * IsAccessibleInUserChannel, which compares the link type's supported channels with the current
 * user's channels on every read.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class LinkInfo : ModelInfoObjectBase
{
	private bool linkHasOwner;

	private LinkType linkType;

	private uint maximumNumberOfDevices;

	private uint maximumNumberOfZones;

	private uint maximumNumberOfPropertyAddresses;

	private uint maximumEcoOrDaliLoops;

	private uint maximumNumberOfDaylightSensors;

	private uint maximumNumberOfOccVacSensors;

	private uint maximumNumberOfWallCtrlIRSensors;

	private uint maximumNumberOfDMXInterface;

	private uint maximumNumberOfNWKInterface;

	private int areaRestrictions;

	private uint communicationLinkInfoID;

	private const uint maxDaylightSensorsProgrammedOnEcoLoop = 16u;

	private const uint maximumNumberTelneriaEli = 16u;

	public uint CommunicationLinkInfoID => communicationLinkInfoID;

	public bool LinkHasOwner => linkHasOwner;

	public LinkType LinkType => linkType;

	public bool IsRFLink => linkType.IsRFLink();

	public bool IsCcaLink => linkType.IsCcaLinkConnection();

	public bool IsQSLink => linkType.IsProcessorQSLinkType();

	public bool IsQSOrMyRoomPlusQSLink => linkType.IsQSOrMyRoomPlusQSLink();

	public bool IsPowerPanelLink => linkType.IsPowerPanelLink();

	public uint MaximumNumberOfDevices => maximumNumberOfDevices;

	public uint MaximumNumberOfZones => maximumNumberOfZones;

	public uint MaximumNumberOfPropertyAddresses => maximumNumberOfPropertyAddresses;

	public uint MaximumNumberOfEcoOrDaliLoops => maximumEcoOrDaliLoops;

	public uint MaximumNumberOfDaylightSensors => maximumNumberOfDaylightSensors;

	public uint MaximumNumberOfOccVacSensors => maximumNumberOfOccVacSensors;

	public uint MaximumNumberOfWallCtrlsAndIRSensors => maximumNumberOfWallCtrlIRSensors;

	public uint MaximumNumberOfDMXInterface => maximumNumberOfDMXInterface;

	public uint MaximumNumberOfNWKInterface => maximumNumberOfNWKInterface;

	public uint MaximumNumberTelneriaEli => 16u;

	public uint MaxDaylightSensorsProgrammedOnEcoLoop => 16u;

	public int AreaRestrictions => areaRestrictions;

	/// <summary>
	/// True when the current user has no channel flags, when the link type lists no supported
	/// channels, or when the two flag sets share at least one bit. For example, user flags 0b0010
	/// against supported 0b0110 give 0b0010 and true, while against 0b0100 they give zero and
	/// false. The user is looked up on each read, so the result follows a change of current user.
	/// </summary>
	public bool IsAccessibleInUserChannel
	{
		get
		{
			ChannelTypes channelTypes = UserManager.Instance.GetCurrentUser().ChannelTypes;
			ChannelTypes supportedChannelTypes = linkType.GetSupportedChannelTypes();
			return channelTypes == (ChannelTypes)0 || supportedChannelTypes == (ChannelTypes)0 || (supportedChannelTypes & channelTypes) != 0;
		}
	}

	private LinkInfo()
		: base(ModelInfoObjectType.LinkInfo)
	{
	}

	/// <summary>
	/// Returns the cached instance when there is one. Otherwise it loads from the database and
	/// returns null for an id without a valid row; that null result is not cached, so a later call
	/// for the same id queries again.
	/// </summary>
	public static LinkInfo Fetch(uint id)
	{
		LinkInfo linkInfo = (LinkInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LinkInfo, id);
		if (linkInfo == null)
		{
			linkInfo = new LinkInfo();
			linkInfo.DBFetch(id);
			if (!linkInfo.HasValidId)
			{
				linkInfo = null;
			}
			else
			{
				ModelInfoController.GetController().ModelInfoObjectCache.Add(linkInfo);
			}
		}
		return linkInfo;
	}

	/// <summary>
	/// Passes id as the link type key and initializes from the first row only. When no row comes
	/// back, no field is set, and the HasValidId check in Fetch decides whether the object is
	/// discarded.
	/// </summary>
	protected void DBFetch(uint id)
	{
		using IDBProvider iDBProvider = DataAccessManager.NewModelInfoProvider("sel_LinkInfo", true);
		iDBProvider.Add("@LinkTypeID", new uint?(id));
		IBelridorDataReader belridorDataReader = iDBProvider.ExecuteReader();
		if (belridorDataReader.Read())
		{
			InitializeFromDatabase(belridorDataReader);
		}
	}

	protected override void InitializeFromDatabase(IBelridorDataReader reader)
	{
		// Id and linkType both come from the LinkTypeID column, so the cache key equals the
		// numeric LinkType value that Fetch was asked for.
		Id = reader.GetNotNullUInt32("LinkTypeID");
		communicationLinkInfoID = reader.GetNotNullUInt32("CommunicationLinkInfoID");
		linkHasOwner = reader.GetBool("LinkHasOwner");
		linkType = (LinkType)reader.GetNotNullUInt32("LinkTypeID");
		maximumNumberOfDevices = reader.GetNotNullUInt32("MaximumNumberOfDevices");
		maximumNumberOfZones = reader.GetNotNullUInt32("MaximumNumberOfZones");
		maximumNumberOfPropertyAddresses = reader.GetNotNullUInt32("MaxNumberOfPropertyAddresses");
		maximumEcoOrDaliLoops = reader.GetNotNullUInt32("MAXIMUMNUMBEROFECODALILOOPS");
		maximumNumberOfDaylightSensors = reader.GetNotNullUInt32("MAXNUMBEROFDAYLIGHTSENSORS");
		maximumNumberOfOccVacSensors = reader.GetNotNullUInt32("MAXIMUMNUMBEROFOCCVACSENSORS");
		maximumNumberOfWallCtrlIRSensors = reader.GetNotNullUInt32("MAXNUMBEROFWALLCTRLSIRSENSORS");
		maximumNumberOfDMXInterface = reader.GetNotNullUInt32("MAXIMUMNUMBEROFDMXINTERFACE");
		maximumNumberOfNWKInterface = reader.GetNotNullUInt32("MAXIMUMNUMBEROFNWKINTERFACE");
		areaRestrictions = reader.GetNotNullInt32("AreaRestrictions");
	}
}
