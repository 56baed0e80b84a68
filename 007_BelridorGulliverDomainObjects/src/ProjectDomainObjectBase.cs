/*
 * Abstract base for project objects. The full constructor draws a new Id, gives the object a
 * random xid, logs, sets the default where-used value, registers the object in the cache and marks
 * the project dirty. Processor assignment is worked out lazily: each object copies its parent's
 * processors into ObjectToProcessorMap. Graphical objects sit in a lazily built AssociationList
 * that loads from the database only for saved objects, and floor plans are derived from the
 * default graphical object or, failing that, from the parent. Edits can be rolled back by
 * replaying a saved property dictionary through SetPropertyInternal, and MarkDirty also flags the
 * project as changed.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using System;

#nullable disable
namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
public abstract class ProjectDomainObjectBase : DomainObjectBase, IExtendedUniqueIdentifier
{
	// Written here: the property names that zone rules are registered under (HVACZone names them so).
	public const string NAME = "Name";
	public const string ZONENUMBER = "ZoneNumber";

	internal const uint DefaultValueForProcessor = 0u;

	private PathProvider path;

	/// <summary>
	/// Saved property values keyed by property name, which CancelChanges replays. Only the full
	/// constructor creates this dictionary. On objects built with the parameterless constructor,
	/// CopyCurrentStateToBackupDictionary must run before ClearBackupDictionary or CancelChanges.
	/// </summary>
	protected Dictionary<string, object> propertyDictionary;

	internal AssociationList<GraphicalDomainObjectBase, ProjectDomainObjectBase> assignedGraphicalObjects;

	/// <summary>
	/// Assigned through SetWhereUsed, or through the WhereUsed setter, which enforces scope.
	/// </summary>
	protected IWhereUsable whereUsed;

	protected string xid;

	public string Xid
	{
		get
		{
			return xid;
		}
		protected set
		{
			xid = value;
		}
	}

	/// <summary>
	/// Unlike generateXID, this raises a property-change event as well as marking the object dirty.
	/// </summary>
	public void UpdateXid(string xid)
	{
		Xid = xid;
		RaisePropertyChangeAndMarkDirty("Xid");
	}

	/// <summary>
	/// Derives a name-based v5 UUID from the project Guid and this object's Id, so the same project
	/// and Id always yield the same xid. The constructor instead uses a random v4 value.
	/// </summary>
	protected void generateXID(bool suppressEvent = true)
	{
		xid = StringUtilities.ConvertToBase64UrlEncodeNoPadding(V5UUIDGenerator.GenerateGuidInByteArray(Project.Fetch().Guid, Id.ToString()));
		MarkDirty(suppressEvent);
	}

	public void ResetXid()
	{
		// The change notification fires while the xid is null; the regenerated value is then
		// written without raising an event.
		UpdateXid(null);
		generateXID(suppressEvent: true);
	}

	public PathProvider Path
	{
		get
		{
			if (path == null)
			{
				path = new PathProvider(this);
			}
			return path;
		}
	}

	public virtual string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator => Path.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

	public virtual Domain Domain
	{
		get
		{
			if (this is Domain)
			{
				return this as Domain;
			}
			return GetAncestorObject(ObjectType.Domain) as Domain;
		}
	}

	public virtual IRootAreaParent RootAreaParent
	{
		get
		{
			// Walks up the parents until it reaches a Domain or VirtualSystemModule. The result is
			// null if neither is reached or if the object it stops at is not an IRootAreaParent.
			DomainObjectBase belridorParent = this;
			while (belridorParent != null && belridorParent.ObjectType != ObjectType.Domain && belridorParent.ObjectType != ObjectType.VirtualSystemModule)
			{
				belridorParent = belridorParent.BelridorParent;
			}
			return belridorParent as IRootAreaParent;
		}
	}

	public override uint? MasterProcessorId
	{
		get
		{
			// ObjectToProcessorMap caches the result, so compilation runs only the first time this
			// object is asked.
			if (!ObjectToProcessorMap.Contains(this))
			{
				CompileProcessorsToTransferTo();
			}
			return ObjectToProcessorMap.GetMasterProcessorId(this);
		}
	}

	public override ReadOnlyCollection<uint> ProcessorsToTransferToIds
	{
		get
		{
			if (!ObjectToProcessorMap.Contains(this))
			{
				CompileProcessorsToTransferTo();
			}
			return ObjectToProcessorMap.GetProcessorIds(this);
		}
	}

	public virtual bool IsConnectedOnEthernetConnection => false;

	public virtual bool IsPowerOverEthernetSupported => false;

	public virtual bool HasPoESwitch => false;

	public virtual GraphicalSheet DefaultParentFloor
	{
		get
		{
			if (this is GraphicalSheet)
			{
				return this as GraphicalSheet;
			}
			// A sheet returns itself. Otherwise the sheet comes from the default graphical object,
			// and failing that from the parent chain. The result is null when the chain ends
			// without a sheet.
			if (DefaultAssignedGraphicalObject != null)
			{
				return GetGraphicalSheet(DefaultAssignedGraphicalObject);
			}
			return (BelridorParent as ProjectDomainObjectBase)?.DefaultParentFloor;
		}
	}

	public IEnumerable<GraphicalSheet> AllParentFloorPlans
	{
		get
		{
			List<GraphicalSheet> list = new List<GraphicalSheet>();
			if (this is GraphicalSheet)
			{
				list.Add(this as GraphicalSheet);
			}
			else if (DefaultAssignedGraphicalObject != null)
			{
				foreach (GraphicalDomainObjectBase item in AssignedGraphicalObjectReadOnlyCollection)
				{
					list.Add(GetGraphicalSheet(item));
				}
			}
			else if (BelridorParent is ProjectDomainObjectBase)
			{
				list.Add((BelridorParent as ProjectDomainObjectBase).DefaultParentFloor);
			}
			// Removes duplicates when several graphical objects sit on the same sheet.
			return list.Distinct();
		}
	}

	public override IWhereUsable WhereUsed
	{
		get
		{
			return whereUsed;
		}
		internal set
		{
			// Every scope flag of the value must also be set on this object. For example, value
			// flags 0110 and object flags 0010 give 0010, which differs from 0110, so the setter
			// throws.
			if ((value.ScopeType & ScopeType) != value.ScopeType)
			{
				throw new BelridorInvalidArgumentException(StringKeysDatabase.Str_Database_WhereUsedScopeError);
			}
			if (whereUsed != value)
			{
				SetProperty("WhereUsed", value);
			}
		}
	}

	protected virtual WhereUsedScopeType ScopeType => ObjectType.GetScopeType();

	protected ProjectDomainObjectBase()
	{
		// The object starts with the where-used instance the factory returns for this fixed
		// default id.
		SetWhereUsed(2147483647u);
	}

	protected ProjectDomainObjectBase(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType, string name, ProjectDomainObjectBase parent)
		: base(objectType, name, parent)
	{
		// The Id is assigned first because the xid logging and the duplicate-Id check below both
		// read it. The cache registration comes last, after every field is set.
		uint domainObjectId = (Id = IdFetcherWrapper.NextId());
		xid = StringUtilities.ConvertToBase64UrlEncodeNoPadding(V4UUIDGenerator.GenerateGuidInByteArray());
		LogCreateOperationIfRequired(objectType, name, parent);
		LogIfSameIDAsMyAncestor(parent);
		SetWhereUsed(2147483647u);
		propertyDictionary = new Dictionary<string, object>();
		Cache.GetCache().Add(this);
		ProjectStatusFlags.GetInstance.MarkDirty();
	}

	private void LogCreateOperationIfRequired(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType, string name, ProjectDomainObjectBase parent)
	{
		if (IsBlackboxLoggingEnabled)
		{
			Log.LogInformation("Blackbox Logger - ****************** CREATING NEW DOMAIN OBJECT OF TYPE {ObjectType} ******************", new object[1] { objectType });
			Log.LogInformation("Blackbox Logger - Creating DO ObjectID: {ObjectId} / xid: {Xid} / type {ObjectType} with name {Name} and parentType {ParentObjectType} / {ParentName}", new object[6] { Id, xid, objectType, name, parent?.ObjectType, parent?.Name });
		}
	}

	private void LogIfSameIDAsMyAncestor(ProjectDomainObjectBase parent)
	{
		// Compares this Id with each ancestor's Id, stopping at Project. A match is only logged
		// and does not stop construction. The cast requires every parent in the chain to be a
		// ProjectDomainObjectBase.
		while (parent != null && parent.ObjectType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Project)
		{
			if (Id == parent.Id)
			{
				if (IdFetcher.GetFetcher() is DBIdFetcher dBIdFetcher)
				{
					// Reads the fetcher's private availableIds queue through reflection so that
					// the upcoming ids appear in the log.
					System.Collections.Generic.Queue<uint> queue = (System.Collections.Generic.Queue<uint>)dBIdFetcher.GetType().GetField("availableIds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dBIdFetcher);
					string arg = string.Join(",", queue);
					Log.LogInformation("Duplicate object IDs found\r\nID : {ObjectId}\r\nFirst Object Type : {FirstObjectType}\r\nSecond Object Type: {SecondObjectType}\r\nNext Available IDs: {NextAvailableIds}\r\nId fetcher type: {IdFetcherMode}\r\nThread ID: {ThreadId}\r\nIs background thread: {IsBackgroundThread}\r\n{StackTrace}", new object[8] { Id, ObjectType, parent.ObjectType, arg, GulliverConfiguration.Instance.ObjectIdFetcherMode, System.Threading.Thread.CurrentThread.ManagedThreadId, System.Threading.Thread.CurrentThread.IsBackground, System.Environment.StackTrace });
				}
			}
			parent = (ProjectDomainObjectBase)parent.BelridorParent;
		}
	}

	public override object SetPropertyInternal(string propertyName, object propertyValue)
	{
		// Business rules run before any change is made and can throw, which stops the assignment.
		// Each case returns the old value.
		BusinessRuleManager.GetInstance().PreValidate(typeof(ProjectDomainObjectBase), this, propertyName, propertyValue);
		switch (propertyName)
		{
		case "DatabaseRevision":
		{
			object result = DatabaseRevision;
			// Convert.ToUInt16 throws OverflowException for values above 65535.
			DatabaseRevision = Convert.ToUInt16(propertyValue);
			return result;
		}
		case "WhereUsed":
		{
			object result = WhereUsed;
			// This is a reference comparison, so assigning the current instance raises no event.
			if (propertyValue != whereUsed)
			{
				whereUsed = (IWhereUsable)propertyValue;
				RaisePropertyChangeAndMarkDirty("WhereUsed");
			}
			return result;
		}
		default:
			return base.SetPropertyInternal(propertyName, propertyValue);
		}
	}

	/// <summary>
	/// Sets a property through the base object's setter, without the business rules of the derived
	/// classes; Fixture overrides it, and its own SetPropertyInternal hands on to it after validating.
	/// </summary>
	internal virtual object SetPropertyInternalWithoutValidation(string propertyName, object propertyValue)
	{
		return base.SetPropertyInternal(propertyName, propertyValue);
	}

	public override void CompileProcessorsToTransferTo()
	{
		// Reading the parent's properties compiles the parent first, and that recursion climbs
		// toward the root. It needs a non-null ProjectDomainObjectBase parent. If the parent has
		// no processors or no master, only the Id is recorded.
		ReadOnlyCollection<uint> processorIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
		uint? masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
		if (processorIds.Count > 0 && masterProcessorId.HasValue)
		{
			ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
		}
		else
		{
			ObjectToProcessorMap.Add(Id);
		}
	}

	internal virtual void AssignItemInternal(ProjectDomainObjectBase child)
	{
		// Throws unless a subclass overrides it; the same applies to UnassignItemInternal,
		// AddGraphicalItem and UpdateRuntimeTwin.
		throw new System.NotSupportedException(stringManager.GetExceptionString(StringKeysCore.Str_Core_MethodCanNotBeCalledForObjectType, new object[1] { "AssignItemInternal" }));
	}

	internal void UnassignInternal(ProjectDomainObjectBase child)
	{
		// Fixes the order: the subclass removal runs first, then the post-unassign hook.
		UnassignItemInternal(child);
		AfterUnassignItemInternal(child);
	}

	internal virtual void UnassignItemInternal(ProjectDomainObjectBase child)
	{
		throw new System.NotSupportedException(stringManager.GetExceptionString(StringKeysCore.Str_Core_MethodCanNotBeCalledForObjectType, new object[1] { "UnassignItemInternal" }));
	}

	protected virtual void AfterUnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
	{
	}

	public virtual void CopyCurrentStateToBackupDictionary(Dictionary<string, object> propertyDictionaryToCopy)
	{
		// Keeps the caller's dictionary by reference, so later edits by the caller, and
		// ClearBackupDictionary, act on the same instance.
		propertyDictionary = propertyDictionaryToCopy;
	}

	public virtual void ClearBackupDictionary()
	{
		propertyDictionary.Clear();
	}

	public virtual void CancelChanges()
	{
		foreach (string item in propertyDictionary.Keys)
		{
			// Each saved value passes through SetPropertyInternal, so prevalidation runs again and
			// a rule failure can stop the rollback partway.
			SetPropertyInternal(item, propertyDictionary[item]);
		}
	}

	public static int GetCountOfCacheObjectsOfType(ObjectType objectTypeToGet)
	{
		return CacheManager.GetAll(objectTypeToGet).Count;
	}

	protected bool IsUsingProcessorSystemBasedHierarchy => GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy();

	protected bool IsSecurityModeSequenceUsed => GulliverConfiguration.Instance.ProductType.IsSecurityModeSequenceUsed();

	protected bool IsDefaultTelnetLoginSupported => GulliverConfiguration.Instance.ProductType.IsDefaultTelnetLoginSupported();

	protected sealed override void MarkDirty(bool suppressEvent)
	{
		base.MarkDirty(suppressEvent);
		// The project-wide flag depends on the object's SuppressEvent property, not on the
		// suppressEvent argument.
		if (!SuppressEvent)
		{
			ProjectStatusFlags.GetInstance.MarkDirty();
		}
	}

	protected void SetPropertyAndMarkDirty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
	{
		// The object is marked dirty, with its event suppressed, only when SetProperty reports a
		// change.
		if (SetProperty(ref field, value, propertyName))
		{
			MarkDirty(true);
		}
	}

	protected void SetWhereUsed(uint id)
	{
		whereUsed = WhereUsedFactory.Instance.GetWhereUsed(id);
	}

	protected uint GetWhereUsedId()
	{
		return WhereUsed.Id;
	}

	internal virtual void UpdateGraphicalObject()
	{
		// An Area ancestor must exist whenever graphical objects are assigned, because area is
		// used without a null check.
		Area area = GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area) as Area;
		if (DefaultAssignedGraphicalObject == null)
		{
			// With no default graphical object, the subclass creates one and nothing is moved.
			AddGraphicalItem();
			return;
		}
		foreach (GraphicalDomainObjectBase assignedGraphicalObject in AssignedGraphicalObjectReadOnlyCollection)
		{
			assignedGraphicalObject.ResetGraphicalData();
			// Each object is reset and then moved only if it sits on a sheet other than the area's
			// default floor.
			if (area.DefaultParentFloor != assignedGraphicalObject.BelridorParent)
			{
				area.DefaultParentFloor.MoveGraphicalitem(assignedGraphicalObject);
			}
		}
	}

	internal virtual void AddGraphicalItem()
	{
		throw new System.NotSupportedException(stringManager.GetExceptionString(StringKeysCore.Str_Core_MethodCanNotBeCalledForObjectType, new object[1] { "AddGraphicalItem" }));
	}

	internal virtual void UpdateRuntimeTwin(string propertyName)
	{
		throw new System.NotSupportedException(stringManager.GetExceptionString(StringKeysCore.Str_Core_MethodCanNotBeCalledForObjectType, new object[1] { "UpdateRuntimeTwin" }));
	}

	public void HandleCopyPasteException(PreValidationException ex, ProjectDomainObjectBase pastedDomainObject = null)
	{
		// A non-graphical pasted object is replaced by its default graphical object, so errors are
		// always recorded against something drawn.
		if (pastedDomainObject != null && !(pastedDomainObject is GraphicalDomainObjectBase))
		{
			pastedDomainObject = pastedDomainObject.DefaultAssignedGraphicalObject;
		}
		// During a mixed-child paste with a graphical target, any error is collected against that
		// object. Otherwise only the listed link, gang and max-link codes, plus raw codes 140, 214
		// and 224, are collected, and all other errors are rethrown.
		if (pastedDomainObject != null && PasteTypes.MixedChildObjects.IsInProgress())
		{
			ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex, pastedDomainObject);
		}
		else if (ex.BusinessRulesErrorCodeEnum.IsLinkAssignmentRule() || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.BR_GANG_VALIDATION_FAILED || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.BR_MAXLINKS_EXCEEDED || (int)ex.BusinessRulesErrorCodeEnum == 140 || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.BR_INCOMPATIBLE_LINK_ASSIGNMENT || (int)ex.BusinessRulesErrorCodeEnum == 214 || (int)ex.BusinessRulesErrorCodeEnum == 224)
		{
			ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex);
		}
		else
		{
			throw ex;
		}
	}

	protected GraphicalSheet GetGraphicalSheet(GraphicalDomainObjectBase graphicalDomainObject)
	{
		GraphicalSheet result = null;
		if (graphicalDomainObject is GraphicalSheet)
		{
			result = graphicalDomainObject as GraphicalSheet;
		}
		else
		{
			// Returns null when the direct parent is not a sheet.
			result = graphicalDomainObject.BelridorParent as GraphicalSheet;
		}
		return result;
	}

	internal AssociationList<GraphicalDomainObjectBase, Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase> AssignedGraphicalObjects
	{
		get
		{
			if (assignedGraphicalObjects == null)
			{
				CreateAssignedGraphicalObjects();
			}
			return assignedGraphicalObjects;
		}
	}

	protected void CreateAssignedGraphicalObjects()
	{
		assignedGraphicalObjects = new AssociationList<GraphicalDomainObjectBase, ProjectDomainObjectBase>(this, "AssignedGraphicalObject", OnClearAssignedGrapicalObjects, FetchAssignedGraphicalObjects);
	}

	protected virtual void OnClearAssignedGrapicalObjects(GraphicalDomainObjectBase lastObject)
	{
	}

	protected virtual void FetchAssignedGraphicalObjects()
	{
		// New objects have no database rows, so loading is skipped.
		if (IsNew)
		{
			return;
		}
		using IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_GrphiclObjctForDomainObjct");
		dBProvider.Add("@InpDomainObjectID", Id);
		var belridorDataReader = dBProvider.ExecuteReader();
		while (belridorDataReader.Read())
		{
			// Rows without a graphical object id are ignored. The factory reuses cached instances,
			// so an object already loaded is not duplicated.
			if (belridorDataReader.GetUInt32("GraphicalObjectID").HasValue)
			{
				GraphicalDomainObjectBase graphicalDomainObjectBase = GraphicalObjectFactory.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
				if (graphicalDomainObjectBase != null)
				{
					assignedGraphicalObjects.LoadItem(graphicalDomainObjectBase);
				}
			}
		}
	}

	public BelridorObservableReadOnlyCollection<GraphicalDomainObjectBase> AssignedGraphicalObjectReadOnlyCollection => AssignedGraphicalObjects.GetObservableContents();

	public virtual GraphicalDomainObjectBase DefaultAssignedGraphicalObject
	{
		get
		{
			// The default is the first assigned object with IsDefaultGraphicalObject set.
			return AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault((GraphicalDomainObjectBase gdo) => gdo.IsDefaultGraphicalObject);
		}
		set
		{
			// The old flag is cleared before the new one is set, so at most one default comes from
			// this setter. Assigning null only clears. The value is not checked for membership in
			// the assigned collection.
			GraphicalDomainObjectBase defaultAssignedGraphicalObject = DefaultAssignedGraphicalObject;
			if (defaultAssignedGraphicalObject != null)
			{
				defaultAssignedGraphicalObject.IsDefaultGraphicalObject = false;
			}
			if (value != null)
			{
				value.IsDefaultGraphicalObject = true;
			}
		}
	}

	public void AssignGraphicalObject(GraphicalDomainObjectBase graphicalObject)
	{
		new AssignItemCommand(this, graphicalObject).Execute();
	}

	public void UnassignGraphicalObject(GraphicalDomainObjectBase graphicalObject)
	{
		new UnassignItemCommand(this, graphicalObject).Execute();
	}

	public virtual IEnumerable<Link> GetLinksAssignedTo()
	{
		return Enumerable.Empty<Link>();
	}

	protected void ResetDefaultAssignedGraphicalObjectIfRequired()
	{
		if (DefaultAssignedGraphicalObject == null)
		{
			// Promotes the first assigned object. With none assigned, the setter receives null and
			// changes nothing.
			DefaultAssignedGraphicalObject = AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault();
		}
	}

	internal void UpdateDomainObject(uint objectId, string xid)
	{
		// The Id is updated before the xid, and only the xid update raises a change event and
		// marks the object dirty.
		UpdateDomainObjectId(objectId);
		UpdateXid(xid);
	}

	private static ILogger<ProjectDomainObjectBase> Log => BelridorLogging<ProjectDomainObjectBase>.Log;
}
