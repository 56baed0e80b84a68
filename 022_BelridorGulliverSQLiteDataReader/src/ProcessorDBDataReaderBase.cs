/*
 * Shared base for readers that load rows of one table from a processor system's SQLite database,
 * which is opened lazily for the given system id. Subclasses name the table and its columns, and
 * turn a reader row into an IProcessorDBData. This class can load every row once into a cached
 * collection, or fetch a single row by object id. It disposes the cached rows along with the
 * reader.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public abstract class ProcessorDBDataReaderBase : SQLiteDataReaderBase
{
    /// <summary>
    /// Null until first read through ProcessorDBDataCollection, and set back to null on dispose.
    /// </summary>
    protected IList<IProcessorDBData> processorDBDataCollection;
    private readonly uint systemId;

    public IList<IProcessorDBData> ProcessorDBDataCollection
    {
        get
        {
            if(processorDBDataCollection == null)
            {
                PopulateDBDataCollection();
            }
            return processorDBDataCollection;
        }
    }

    public uint SystemId => systemId;

    /// <summary>
    /// Opened on first access and reused afterwards; the data file for SystemId also supplies
    /// databaseFileName, so that field is only set once this property has been read.
    /// </summary>
    protected override System.Data.SQLite.SQLiteConnection SQLiteConnection
    {
        get
        {
            if(sqliteConnection == null)
            {
                SQLiteProcessorSystemDataFile sqliteProcessorSystemDataFile = new(SystemId);
                databaseFileName = sqliteProcessorSystemDataFile.FileName;
                sqliteConnection = sqliteProcessorSystemDataFile.CreateConnection();
                sqliteConnection.Open();
            }
            return sqliteConnection;
        }
    }

    protected ProcessorDBDataReaderBase(uint systemId)
    {
        this.systemId = systemId;
    }

    protected abstract IProcessorDBData GetProcessorDBData(IBelridorDataReader reader);

    /// <summary>
    /// Returns the first row matched by the select query for objectId, or null when no row matches;
    /// any later rows are ignored, and the reader is closed before returning.
    /// </summary>
    protected virtual IProcessorDBData GetProcessorDBData(uint objectId)
    {
        IProcessorDBData processorDBData = null;
        using IBelridorDataReader belridorDataReader = GetDataReader(GetSelectQuery(objectId));
        if(belridorDataReader.Read())
        {
            processorDBData = GetProcessorDBData(belridorDataReader);
        }
        return processorDBData;
    }

    /// <summary>
    /// Replaces the collection with a new list holding one entry per selected row, in reader order.
    /// </summary>
    protected virtual void PopulateDBDataCollection()
    {
        processorDBDataCollection = [];
        using IBelridorDataReader reader = GetDataReader(GetSelectQuery());
        while(reader.Read())
        {
            processorDBDataCollection.Add(GetProcessorDBData(reader));
        }
    }

    protected override void Dispose(bool disposing)
    {
        if(!isDisposed)
        {
            if(disposing)
            {
                base.Dispose(disposing);
                // Each cached row is disposed after the base has released its own resources, and
                // the collection is then dropped.
                if(processorDBDataCollection is not null)
                {
                    foreach(IDisposable item in processorDBDataCollection)
                    {
                        item.Dispose();
                    }
                }
                processorDBDataCollection = null;
            }
            isDisposed = true;
        }
    }
}
