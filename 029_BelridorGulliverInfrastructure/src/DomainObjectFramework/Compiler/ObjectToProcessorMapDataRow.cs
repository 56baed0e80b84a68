/*
 * Holds one mapping between a domain object ID and a processor ID, plus a master flag, and turns
 * pending changes into stored procedure commands. Insert, Update and Delete override hooks of
 * BelridorDataRow, and each builds one command line that it passes to the owner's WriteDataRow. The
 * IDs are fixed at construction, so IsMaster is the only value that can change on an existing row.
 * SetCommandParameters binds the same three values as named parameters and runs them directly
 * through an IDBProvider.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

/// <summary>
/// Encapsulates the data of the ObjectToProcessorMap table  
/// </summary>
internal class ObjectToProcessorMapDataRow : BelridorDataRow
{
    #region Construction

    /// <summary>
    /// Initializes an existing ObjectToProcessorMapDataRow with the specified values.
    /// </summary>
    public ObjectToProcessorMapDataRow(IBelridorDataRowOwner dataRowOwner, uint objectId, uint procId, bool isMaster) : this(dataRowOwner, objectId, procId, isMaster, false)
    {
    }

    /// <summary>
    /// Initializes a new ObjectToProcessorMapDataRow with the specifed values
    /// </summary>
	/// <param name="dataRowOwner">The owner of the data row</param>
    /// <param name="objectId">Domain Object ID</param>
    /// <param name="procId">Processor ID</param>
    /// <param name="isMaster">Flag indicating Master</param>
    /// <param name="isNew">Flag indicating this object is a new.</param>
    public ObjectToProcessorMapDataRow(IBelridorDataRowOwner dataRowOwner, uint objectId, uint procId, bool isMaster, bool isNew) : base(dataRowOwner, isNew)
    {
        // Every constructor ends here, and the IDs have no setters, so a row's key never changes
        // after it is created.
        domainObjectId = objectId;
        processorId = procId;
        this.isMaster = isMaster;
    }

    /// <summary>
    /// Initializes a new ObjectToProcessorMapDataRow to be used for deleting purposes
    /// </summary>
    /// <param name="dataRowOwner">The owner of the data row</param>
    /// <param name="objectId">Domain Object ID</param>
    public ObjectToProcessorMapDataRow(IBelridorDataRowOwner dataRowOwner, uint objectId) : this(dataRowOwner, objectId, 0, false, false)
    {
    }

    /// <summary>
    /// Leaves the processor ID at 0 and IsMaster false, like the deletion constructor, but lets the
    /// caller mark the row as new.
    /// </summary>
    public ObjectToProcessorMapDataRow(IBelridorDataRowOwner dataRowOwner, uint objectId, bool isNew) : this(dataRowOwner, objectId, 0, false, isNew)
    {
    }

    #endregion

    #region Private Members

    private uint domainObjectId;
    private uint processorId;
    private bool isMaster;

    #endregion

    #region Public methods

    /// <summary> Domain Object ID </summary>
    public uint ObjectId => domainObjectId;

    /// <summary> Processor ID </summary>
    public uint ProcessorId => processorId;

    /// <summary>
    /// Calls MarkDirty only when the value actually changes, and also on every assignment while
    /// IsDeleted is true.
    /// </summary>
    public bool IsMaster { get => isMaster; set { if (isMaster != value) { isMaster = value; MarkDirty(); } if (IsDeleted) { MarkDirty(); } } }
    #endregion

    #region IBelridorDataRow Implementations

    protected override void Insert()
    {
        IBelridorDataRowOwner belridorDataRowOwner = this.DataRowOwner;
        // Convert.ToByte turns the flag into 1 or 0, so object 12 on processor 3 as master gives
        // the procedure name followed by " 12,3,1;".
        string msg = string.Format("{0} {1},{2},{3};", DataAccessManager.FormatProjectStoredProcedure("ins_ObjectToProcessorMap"), this.ObjectId, this.ProcessorId, Convert.ToByte(this.IsMaster));
        belridorDataRowOwner.WriteDataRow(msg);
    }

    protected override void Update()
    {
        IBelridorDataRowOwner belridorDataRowOwner = this.DataRowOwner;
        string msg = string.Format("{0} {1},{2},{3};", DataAccessManager.FormatProjectStoredProcedure("upd_ObjectToProcessorMap"), this.ObjectId, this.ProcessorId, Convert.ToByte(this.IsMaster));
        belridorDataRowOwner.WriteDataRow(msg);
    }

    protected override void Delete()
    {
        IBelridorDataRowOwner belridorDataRowOwner = this.DataRowOwner;
        // Only the two IDs are sent, because together they identify the mapping; a row built with
        // the deletion constructor sends 0 as the processor ID.
        string msg = string.Format("{0} {1},{2};", DataAccessManager.FormatProjectStoredProcedure("del_ObjectToProcessorMap"), this.ObjectId, this.ProcessorId);
        belridorDataRowOwner.WriteDataRow(msg);
    }

    /// <summary>
    /// Clears earlier parameters first so that none carries over from a previous command, then
    /// binds the IDs as nullable uint values and the flag as a bool, and executes at once.
    /// </summary>
    private void SetCommandParameters(IDBProvider provider)
    {
        provider.SetCommandType(System.Data.CommandType.StoredProcedure);
        //Clear all existing parameters
        provider.ClearParameters();

        // Build the parameters
        provider.Add("@DomainObjectID", (uint?)ObjectId);
        provider.Add("@ProcessorID", (uint?)ProcessorId);
        provider.Add("@IsMaster", IsMaster);
        provider.ExecuteNonQuery();
    }

    #endregion
}
