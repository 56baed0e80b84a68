/*
 * Represents one natural light optimizer show as a persisted domain object. It holds six lift and
 * tilt levels for the fadefighter, view and privacy modes, a tilt-support flag, two direct-sun
 * timing offsets, and a link to the shade groups that use it. Shows are built from a template,
 * from explicit NLOShowParameters, or from a database row. FetchInternal sends reads through the
 * delete manager and the object cache, so each show id maps to one in-memory instance. Edits pass
 * through SetProperty into SetPropertyInternal, and WriteProperties emits the same columns that
 * InitializeFromDatabase reads.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects;

public class NaturalLightOptimizerShow : ProjectDomainObjectBase
{
	/// <summary>
	/// Backing fields are assigned directly only during construction and database loading. All
	/// later changes go through SetPropertyInternal, so change events and dirty tracking fire.
	/// </summary>
	private int fadefighterLiftLevel;

	private int fadefighterTiltLevel;

	private int viewLiftLevel;

	private int viewTiltLevel;

	private int privacyLiftLevel;

	private int privacyTiltLevel;

	private bool nloShowSupportsTilt;

	private NaturalLightOptimizerStartWedgeOffset directSunStartAdjustment;

	private NaturalLightOptimizerEndWedgeOffset directSunEndAdjustment;

	/// <summary>
	/// FetchShadeGroupsForThisNLOShow writes into this field directly, so the list must be created
	/// before that callback runs.
	/// </summary>
	private AssociationList<ShadeGroup, NaturalLightOptimizerShow> shadeGroups;

	/// <summary>
	/// True only when both the start and end direct-sun offsets are OnTime; if only one side is
	/// OnTime, the result is false.
	/// </summary>
	public bool HasDefaultDirectSunAdjustments
	{
		get
		{
			if (DirectSunStartAdjustment == NaturalLightOptimizerStartWedgeOffset.OnTime)
			{
				return DirectSunEndAdjustment == NaturalLightOptimizerEndWedgeOffset.OnTime;
			}
			return false;
		}
	}

	public bool NLOShowSupportsTilt
	{
		get
		{
			return nloShowSupportsTilt;
		}
		// Setters pass the value to SetProperty by name. The string must match a case in
		// SetPropertyInternal, or the change falls through to the base class.
		set
		{
			SetProperty("NLOShowSupportsTilt", value);
		}
	}

	public int FadefighterLiftLevel
	{
		get
		{
			return fadefighterLiftLevel;
		}
		set
		{
			SetProperty("FadefighterLiftLevel", value);
		}
	}

	public int FadefighterTiltLevel
	{
		get
		{
			return fadefighterTiltLevel;
		}
		set
		{
			SetProperty("FadefighterTiltLevel", value);
		}
	}

	public int ViewLiftLevel
	{
		get
		{
			return viewLiftLevel;
		}
		set
		{
			SetProperty("ViewLiftLevel", value);
		}
	}

	public int ViewTiltLevel
	{
		get
		{
			return viewTiltLevel;
		}
		set
		{
			SetProperty("ViewTiltLevel", value);
		}
	}

	public int PrivacyLiftLevel
	{
		get
		{
			return privacyLiftLevel;
		}
		set
		{
			SetProperty("PrivacyLiftLevel", value);
		}
	}

	public int PrivacyTiltLevel
	{
		get
		{
			return privacyTiltLevel;
		}
		set
		{
			SetProperty("PrivacyTiltLevel", value);
		}
	}

	public NaturalLightOptimizerStartWedgeOffset DirectSunStartAdjustment
	{
		get
		{
			return directSunStartAdjustment;
		}
		set
		{
			SetProperty("DirectSunStartAdjustment", value);
		}
	}

	public NaturalLightOptimizerEndWedgeOffset DirectSunEndAdjustment
	{
		get
		{
			return directSunEndAdjustment;
		}
		set
		{
			SetProperty("DirectSunEndAdjustment", value);
		}
	}

	/// <summary>
	/// Runs once, before the type is first used. It registers a uniqueness rule on Name and a rule
	/// tied to DeleteCommand for this type, so both exist before any show is created or deleted.
	/// </summary>
	static NaturalLightOptimizerShow()
	{
		UniqueName.Create(typeof(NaturalLightOptimizerShow), "Name", I18NStringKey.NatLightOptimizerShowNameNotUniqueErrMsg);
		CannotDeleteLastNLOShow.Create(typeof(DeleteCommand), typeof(NaturalLightOptimizerShow), I18NStringKey.NatLightOptimizerCannotDeleteLastShowErrMsg);
	}

	/// <summary>
	/// Used only for database loading. It leaves every field at its default until
	/// InitializeFromDatabase fills it.
	/// </summary>
	private NaturalLightOptimizerShow()
	{
		ObjectType = ObjectType.NaturalLightOptimizerShow;
	}

	private NaturalLightOptimizerShow(string name, Domain belridorParent)
		: base(ObjectType.NaturalLightOptimizerShow, name, belridorParent)
	{
	}

	/// <summary>
	/// Copies the parameters straight into fields and bypasses SetProperty, so construction raises
	/// no per-value change events.
	/// </summary>
	public NaturalLightOptimizerShow(string nloShowName, NLOShowParameters nloShowParameters, Domain belridorParent)
		: this(nloShowName, belridorParent)
	{
		fadefighterLiftLevel = nloShowParameters.FadefighterLiftLevel;
		fadefighterTiltLevel = nloShowParameters.FadefighterTiltLevel;
		viewLiftLevel = nloShowParameters.ViewLiftLevel;
		viewTiltLevel = nloShowParameters.ViewTiltLevel;
		privacyLiftLevel = nloShowParameters.PrivacyLiftLevel;
		privacyTiltLevel = nloShowParameters.PrivacyTiltLevel;
		nloShowSupportsTilt = nloShowParameters.NLOShowSupportsTilt;
		directSunStartAdjustment = nloShowParameters.DirectSunStartAdjustment;
		directSunEndAdjustment = nloShowParameters.DirectSunEndAdjustment;
	}

	/// <summary>
	/// Takes its starting values from the template resolved for the given id; reachable only
	/// through Create.
	/// </summary>
	private NaturalLightOptimizerShow(string name, uint? naturalLightOptimizerTemplateId, Domain belridorParent)
		: this(name, belridorParent)
	{
		NaturalLightOptimizerTemplate naturalLightOptimizerTemplate = NaturalLightOptimizerTemplateProvider.GetNaturalLightOptimizerTemplate(naturalLightOptimizerTemplateId);
		fadefighterLiftLevel = naturalLightOptimizerTemplate.FadefighterLiftLevel;
		fadefighterTiltLevel = naturalLightOptimizerTemplate.FadefighterTiltLevel;
		viewLiftLevel = naturalLightOptimizerTemplate.ViewLiftLevel;
		viewTiltLevel = naturalLightOptimizerTemplate.ViewTiltLevel;
		privacyLiftLevel = naturalLightOptimizerTemplate.PrivacyLiftLevel;
		privacyTiltLevel = naturalLightOptimizerTemplate.PrivacyTiltLevel;
		nloShowSupportsTilt = naturalLightOptimizerTemplate.NLOShowSupportsTilt;
		directSunStartAdjustment = naturalLightOptimizerTemplate.DirectSunStartAdjustment;
		directSunEndAdjustment = naturalLightOptimizerTemplate.DirectSunEndAdjustment;
	}

	/// <summary>
	/// Returns null for ids that the delete manager holds, so a pending delete looks gone to
	/// callers. Otherwise the cached instance wins, and a new object is built only on a cache miss:
	/// from the passed reader row, or by its own query when reader is null. Example: calling
	/// Fetch(7) twice returns the same object, because the first load adds it to the cache.
	/// </summary>
	private static NaturalLightOptimizerShow FetchInternal(uint id, IBelridorDataReader reader)
	{
		if (DeleteManager.IsContained(ObjectType.NaturalLightOptimizerShow, id))
		{
			return null;
		}
		NaturalLightOptimizerShow naturalLightOptimizerShow = Cache.GetCache().Get(ObjectType.NaturalLightOptimizerShow, id) as NaturalLightOptimizerShow;
		if (naturalLightOptimizerShow == null)
		{
			naturalLightOptimizerShow = new NaturalLightOptimizerShow();
			if (reader == null)
			{
				naturalLightOptimizerShow.DBFetch(id);
			}
			else
			{
				naturalLightOptimizerShow.InitializeFromDatabase(reader);
			}
		}
		return DomainObjectBase.ValidateAndReturn<NaturalLightOptimizerShow>(naturalLightOptimizerShow);
	}

	internal static NaturalLightOptimizerShow Create(string nloShowName, uint? naturalLightOptimizerTemplateId, Domain belridorParent)
	{
		return new NaturalLightOptimizerShow(nloShowName, naturalLightOptimizerTemplateId, belridorParent);
	}

	internal static NaturalLightOptimizerShow Create(string nloName, NLOShowParameters nloShowParameters, Domain belridorParent)
	{
		return new NaturalLightOptimizerShow(nloName, nloShowParameters, belridorParent);
	}

	/// <summary>
	/// Reads the id from the reader's current row, so Read must already have positioned the reader
	/// on a row.
	/// </summary>
	internal static NaturalLightOptimizerShow CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
	{
		return FetchInternal(GetNaturalLightOptimizerShowIdFromReader(reader), reader);
	}

	public static NaturalLightOptimizerShow Fetch(uint id)
	{
		return FetchInternal(id, null);
	}

	public static uint GetNaturalLightOptimizerShowIdFromReader(IBelridorDataReader reader)
	{
		// If the column is null, Nullable.Value throws InvalidOperationException.
		return reader.GetUInt32("NaturalLightOptimizerShowID").Value;
	}

	/// <summary>
	/// If no row matches, nothing is initialized and the object is not cached, yet FetchInternal
	/// still passes the object on.
	/// </summary>
	protected void DBFetch(uint id)
	{
		using IDBProvider iDBProvider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerShow");
		iDBProvider.Add("@InpID", id);
		IBelridorDataReader belridorDataReader = iDBProvider.ExecuteReader();
		if (belridorDataReader.Read())
		{
			InitializeFromDatabase(belridorDataReader);
		}
	}

	/// <summary>
	/// The NLOShowSupportsTilt assignment goes through the property setter and SetPropertyInternal,
	/// which can mark the object dirty. It happens while SuppressEvent is true and before MarkOld.
	/// </summary>
	protected override void InitializeFromDatabase(IBelridorDataReader reader)
	{
		SuppressEvent = true;
		// The id must be set before Cache.Add, which stores this object for later FetchInternal
		// lookups by type and id.
		id = GetNaturalLightOptimizerShowIdFromReader(reader);
		uint notNullUInt = reader.GetNotNullUInt32("WhereUsedId");
		SetWhereUsed(notNullUInt);
		name = reader.GetNotNullString("Name");
		sortOrder = reader.GetNotNullInt32("SortOrder");
		NLOShowSupportsTilt = reader.GetBool("NLOShowSupportsTilt");
		fadefighterLiftLevel = reader.GetNotNullInt32("FadefighterLiftLevel");
		fadefighterTiltLevel = reader.GetNotNullInt32("FadefighterTiltLevel");
		viewLiftLevel = reader.GetNotNullInt32("ViewLiftLevel");
		viewTiltLevel = reader.GetNotNullInt32("ViewTiltLevel");
		privacyLiftLevel = reader.GetNotNullInt32("PrivacyLiftLevel");
		privacyTiltLevel = reader.GetNotNullInt32("PrivacyTiltLevel");
		NLOShowSupportsTilt = reader.GetBool("NLOShowSupportsTilt");
		// Offsets are stored as integers and cast back to the enums. WriteProperties writes them
		// with Convert.ToInt32, so the two methods must stay in step.
		directSunStartAdjustment = (NaturalLightOptimizerStartWedgeOffset)reader.GetNotNullInt32("DirectSunStartAdjustment");
		directSunEndAdjustment = (NaturalLightOptimizerEndWedgeOffset)reader.GetNotNullInt32("DirectSunEndAdjustment");
		// Wraps ParentDomainID with Domain.Fetch as the resolver instead of fetching the domain
		// here.
		SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDomainID"), Domain.Fetch));
		MarkOld();
		SuppressEvent = false;
		// The show is cached only after every field is set and MarkOld has run, so a lookup never
		// returns a half-loaded show.
		Cache.GetCache().Add(this);
		CreateAssignedShadeGroupsList();
	}

	/// <summary>
	/// Every case returns the previous value and raises a change event and dirty mark only when the
	/// new value differs. For example, setting FadefighterLiftLevel from 2500 to 2500 returns 2500
	/// and changes nothing. Unknown names go to the base class.
	/// </summary>
	public override object SetPropertyInternal(string propertyName, object propertyValue)
	{
		// Pre-validation runs for every property name before the switch, even when the value will
		// not change.
		BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
		object result;
		switch (propertyName)
		{
		case "FadefighterLiftLevel":
		{
			result = FadefighterLiftLevel;
			// Unboxing throws InvalidCastException if propertyValue is not a boxed int.
			int num = (int)propertyValue;
			if (fadefighterLiftLevel != num)
			{
				fadefighterLiftLevel = num;
				RaisePropertyChangeAndMarkDirty("FadefighterLiftLevel");
			}
			break;
		}
		case "FadefighterTiltLevel":
		{
			result = FadefighterTiltLevel;
			int num = (int)propertyValue;
			if (fadefighterTiltLevel != num)
			{
				fadefighterTiltLevel = num;
				RaisePropertyChangeAndMarkDirty("FadefighterTiltLevel");
			}
			break;
		}
		case "ViewLiftLevel":
		{
			result = ViewLiftLevel;
			int num = (int)propertyValue;
			if (viewLiftLevel != num)
			{
				viewLiftLevel = num;
				RaisePropertyChangeAndMarkDirty("ViewLiftLevel");
			}
			break;
		}
		case "ViewTiltLevel":
		{
			result = ViewTiltLevel;
			int num = (int)propertyValue;
			if (viewTiltLevel != num)
			{
				viewTiltLevel = num;
				RaisePropertyChangeAndMarkDirty("ViewTiltLevel");
			}
			break;
		}
		case "PrivacyLiftLevel":
		{
			result = PrivacyLiftLevel;
			int num = (int)propertyValue;
			if (privacyLiftLevel != num)
			{
				privacyLiftLevel = num;
				RaisePropertyChangeAndMarkDirty("PrivacyLiftLevel");
			}
			break;
		}
		case "PrivacyTiltLevel":
		{
			result = PrivacyTiltLevel;
			int num = (int)propertyValue;
			if (privacyTiltLevel != num)
			{
				privacyTiltLevel = num;
				RaisePropertyChangeAndMarkDirty("PrivacyTiltLevel");
			}
			break;
		}
		case "NLOShowSupportsTilt":
		{
			result = NLOShowSupportsTilt;
			bool flag = (bool)propertyValue;
			if (nloShowSupportsTilt != flag)
			{
				nloShowSupportsTilt = flag;
				RaisePropertyChangeAndMarkDirty("NLOShowSupportsTilt");
			}
			break;
		}
		case "DirectSunStartAdjustment":
		{
			result = DirectSunStartAdjustment;
			NaturalLightOptimizerStartWedgeOffset naturalLightOptimizerStartWedgeOffset = (NaturalLightOptimizerStartWedgeOffset)propertyValue;
			if (directSunStartAdjustment != naturalLightOptimizerStartWedgeOffset)
			{
				directSunStartAdjustment = naturalLightOptimizerStartWedgeOffset;
				RaisePropertyChangeAndMarkDirty("DirectSunStartAdjustment");
			}
			break;
		}
		case "DirectSunEndAdjustment":
		{
			result = DirectSunEndAdjustment;
			NaturalLightOptimizerEndWedgeOffset naturalLightOptimizerEndWedgeOffset = (NaturalLightOptimizerEndWedgeOffset)propertyValue;
			if (directSunEndAdjustment != naturalLightOptimizerEndWedgeOffset)
			{
				directSunEndAdjustment = naturalLightOptimizerEndWedgeOffset;
				RaisePropertyChangeAndMarkDirty("DirectSunEndAdjustment");
			}
			break;
		}
		default:
			result = base.SetPropertyInternal(propertyName, propertyValue);
			break;
		}
		return result;
	}

	/// <summary>
	/// A show owns no children; its shade groups are only associated, and DeleteInternal removes
	/// those links.
	/// </summary>
	protected override void DeleteDescendants()
	{
	}

	protected override void DeleteInternal()
	{
		// The groups are copied with ToList before the loop, so removing each group from the
		// association walks a separate list. Links are cleared before the base deletion runs.
		GetAssignedShadeGroups().ToList().ForEach(delegate(ShadeGroup shadeGroup)
		{
			UnassignItemInternal(shadeGroup);
		});
		base.DeleteInternal();
	}

	/// <summary>
	/// A deleted object writes only Id. The other columns mirror what InitializeFromDatabase reads,
	/// with the offsets written as integers.
	/// </summary>
	internal override void WriteProperties(IWriter visitor)
	{
		visitor.Write("Id", Id);
		if (!IsDeleted)
		{
			visitor.Write("WhereUsedId", GetWhereUsedId());
			visitor.Write("Name", Name);
			visitor.Write("ParentDomainID", BelridorParent.Id);
			visitor.Write("SortOrder", SortOrder);
			visitor.Write("NLOShowSupportsTilt", NLOShowSupportsTilt);
			visitor.Write("FadefighterLiftLevel", FadefighterLiftLevel);
			visitor.Write("FadefighterTiltLevel", FadefighterTiltLevel);
			visitor.Write("ViewLiftLevel", ViewLiftLevel);
			visitor.Write("ViewTiltLevel", ViewTiltLevel);
			visitor.Write("PrivacyLiftLevel", PrivacyLiftLevel);
			visitor.Write("PrivacyTiltLevel", PrivacyTiltLevel);
			visitor.Write("DirectSunStartAdjustment", Convert.ToInt32(DirectSunStartAdjustment));
			visitor.Write("DirectSunEndAdjustment", Convert.ToInt32(DirectSunEndAdjustment));
		}
	}

	/// <summary>
	/// Only shade groups can be linked; any other child type throws
	/// BelridorInvalidArgumentException.
	/// </summary>
	internal override void AssignItemInternal(ProjectDomainObjectBase child)
	{
		if (child.ObjectType == ObjectType.ShadeGroup)
		{
			AssignedShadeGroups.AddItem((ShadeGroup)(object)child);
			return;
		}
		throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionAssignInvalidChild, typeof(NaturalLightOptimizerShow).ToString());
	}

	internal override void UnassignItemInternal(ProjectDomainObjectBase child)
	{
		if (child.ObjectType == ObjectType.ShadeGroup)
		{
			AssignedShadeGroups.RemoveItem((ShadeGroup)(object)child);
			return;
		}
		throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionAssignInvalidChild, typeof(NaturalLightOptimizerShow).ToString());
	}

	/// <summary>
	/// Cloning works only into a Domain; any other parent throws NotImplementedException. The copy
	/// gets the next free name derived from this show's name and starts from default
	/// NLOShowParameters. It then receives each value through its property setters, so every copied
	/// value passes pre-validation. The source-to-clone pair is recorded in the clipboard cache.
	/// </summary>
	protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
	{
		NaturalLightOptimizerShow naturalLightOptimizerShow;
		if (parent.ObjectType == ObjectType.Domain)
		{
			Domain domain = (Domain)(object)parent;
			string text = domain.GetNextAvailableNameInList(ObjectType.NaturalLightOptimizerShow, Name);
			naturalLightOptimizerShow = domain.AddNewNaturalLightOptimizerShow(text, new NLOShowParameters());
			naturalLightOptimizerShow.FadefighterLiftLevel = FadefighterLiftLevel;
			naturalLightOptimizerShow.FadefighterTiltLevel = FadefighterTiltLevel;
			naturalLightOptimizerShow.ViewLiftLevel = ViewLiftLevel;
			naturalLightOptimizerShow.ViewTiltLevel = ViewTiltLevel;
			naturalLightOptimizerShow.PrivacyLiftLevel = PrivacyLiftLevel;
			naturalLightOptimizerShow.PrivacyTiltLevel = PrivacyTiltLevel;
			naturalLightOptimizerShow.NLOShowSupportsTilt = NLOShowSupportsTilt;
			naturalLightOptimizerShow.DirectSunEndAdjustment = DirectSunEndAdjustment;
			naturalLightOptimizerShow.DirectSunStartAdjustment = DirectSunStartAdjustment;
			ClipboardContext.Instance.Cache.Add(this, naturalLightOptimizerShow);
		}
		else
		{
			throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
		}
		return naturalLightOptimizerShow;
	}

	/// <summary>
	/// Shade-group assignments are not copied to a clone.
	/// </summary>
	internal override void CloneAssociations()
	{
	}

	/// <summary>
	/// Walks every result set, not just the first, and hands each row to the cache-aware creator.
	/// Rows for shows already in memory or pending deletion therefore create no new objects. A null
	/// reader throws before anything is read.
	/// </summary>
	public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
	{
		if (reader == null)
		{
			throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArguementErrMsg, "reader");
		}
		do
		{
			while (reader.Read())
			{
				CreateNewIfNotInCacheElseReturnCachedVersion(reader);
			}
		}
		while (reader.NextResult());
	}

	/// <summary>
	/// Goes through AssignItemCommand. AssignItemInternal is the lower-level step that only edits
	/// the association list.
	/// </summary>
	public void AssignShadeGroup(ShadeGroup shadeGroup)
	{
		AssignItemCommand assignItemCommand = new AssignItemCommand(this, shadeGroup);
		assignItemCommand.Execute();
	}

	public void UnassignShadeGroup(ShadeGroup shadeGroup)
	{
		UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, shadeGroup);
		unassignItemCommand.Execute();
	}

	public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
	{
		return AssignedShadeGroups.GetContents();
	}

	/// <summary>
	/// True when the owning domain holds exactly one show; a domain with zero shows gives false.
	/// </summary>
	public bool IsLastShow()
	{
		return base.Domain.ObservableNaturalLightOptimizerShows.Count == 1;
	}

	/// <summary>
	/// Creates the list on first access, so callers using this property never see null.
	/// </summary>
	private AssociationList<ShadeGroup, NaturalLightOptimizerShow> AssignedShadeGroups
	{
		get
		{
			if (shadeGroups == null)
			{
				CreateAssignedShadeGroupsList();
			}
			return shadeGroups;
		}
	}

	private void CreateAssignedShadeGroupsList()
	{
		// Passes FetchShadeGroupsForThisNLOShow to the list as its loader callback.
		shadeGroups = new AssociationList<ShadeGroup, NaturalLightOptimizerShow>(this, "ShadeGroupsAssignedToNaturalLightOptimizerShow", FetchShadeGroupsForThisNLOShow);
	}

	/// <summary>
	/// Loading links must not count as a user edit. The dirty flag is captured first, and the
	/// object is marked clean afterwards if it was clean before. New shows skip the query because
	/// nothing is stored yet, and null results from the shade-group lookup are skipped.
	/// </summary>
	private void FetchShadeGroupsForThisNLOShow()
	{
		bool isDirty = IsDirty;
		if (!IsNew)
		{
			using IDBProvider iDBProvider = DataAccessManager.NewProjectProvider("sel_ShadeGroupsAssignedToNaturalLightOptimizerShow");
			iDBProvider.Add("@NaturalLightOptimizerShowID", Id);
			IBelridorDataReader belridorDataReader = iDBProvider.ExecuteReader();
			while (belridorDataReader.Read())
			{
				ShadeGroup shadeGroup = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
				if (shadeGroup != null)
				{
					shadeGroups.LoadItem(shadeGroup);
				}
			}
		}
		if (!isDirty)
		{
			MarkClean();
		}
	}
}
