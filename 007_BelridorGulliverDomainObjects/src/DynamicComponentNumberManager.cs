/*
 * Hands out and persists per-keypad component numbers for dynamic components. A lazily built
 * singleton keeps one in-memory DataTable of keypad id, component object id, object type and
 * number, loaded in full from the project database on first use. Add picks a free number within
 * the component's range, Remove deletes the row, and Save pushes the changes back through insert,
 * update and delete procedures. Reset drops the table so that the next access reloads it. All of
 * this goes through the static entry points.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Belridor.Gulliver.DomainObjects;

public class DynamicComponentNumberManager
{
    private const string dynamicComponentTableName = "DynamicComponent";
    /// <summary>
    /// Null until first access, and null again after Reset.
    /// </summary>
    private static DynamicComponentNumberManager instance;
    private DataSet dataSet;
    private DataTable dynamicComponentDataTable;
    private DataRowCollection dynamicComponentDataRows;

    private const string dynamicKeypadIdColumnName = "DynamicKeypadId";
    private const string dynamicComponentObjectIdColumnName = "DynamicComponentObjectId";
    private const string dynamicComponentObjectTypeColumnName = "DynamicComponentObjectType";
    private const string dynamicComponentNumberColumnName = "DynamicComponentNumber";
    /// <summary>
    /// Set by Add and Remove and cleared after a save, so Save does nothing when nothing changed.
    /// </summary>
    private bool isDirty;

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicComponentNumberManager"/> class.
    /// </summary>
    private DynamicComponentNumberManager()
    {
    } 
    #endregion

    #region Properties
    private static DynamicComponentNumberManager Instance
    {
        get
        {
            // The first access builds the table and loads every stored row, so each static call
            // other than Save and Reset may hit the database.
            if (instance == null)
            {
                instance = new DynamicComponentNumberManager();
                instance.CreateAndLoadDataSet();
            }
            return instance;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Create and load dataset
    /// </summary>
    private void CreateAndLoadDataSet()
    {
        DataColumn dynamicKeypadIdColumn = new DataColumn(dynamicKeypadIdColumnName, typeof(uint));
        DataColumn dynamicComponentObjectIdColumn = new DataColumn(dynamicComponentObjectIdColumnName, typeof(uint));
        DataColumn dynamicComponentObjectTypeColumn = new DataColumn(dynamicComponentObjectTypeColumnName, typeof(ObjectType));
        DataColumn dynamicComponentNumberColumn = new DataColumn(dynamicComponentNumberColumnName, typeof(ushort));

        dynamicComponentDataTable = new DataTable(dynamicComponentTableName);
        dynamicComponentDataTable.Locale = I18NManager.InvariantCulture;
        dynamicComponentDataTable.Columns.Add(dynamicKeypadIdColumn);
        dynamicComponentDataTable.Columns.Add(dynamicComponentObjectIdColumn);
        dynamicComponentDataTable.Columns.Add(dynamicComponentObjectTypeColumn);
        dynamicComponentDataTable.Columns.Add(dynamicComponentNumberColumn);
        // Makes the object id column the primary key. With EnforceConstraints on, adding the same
        // component twice throws ConstraintException.
        dynamicComponentDataTable.Constraints.Add("UniqueComponentObjectId", dynamicComponentObjectIdColumn, true);
        dynamicComponentDataRows = dynamicComponentDataTable.Rows;
        dataSet = new DataSet();
        dataSet.Locale = I18NManager.InvariantCulture;
        dataSet.Tables.Add(dynamicComponentDataTable);
        dataSet.EnforceConstraints = true;
        LoadDynamicComponentDataTable();
    }

    private void LoadDynamicComponentDataTable()
    {
        using (IDBProvider dynamicIdDataTableDBProvider = CreateDynamicComponentIdDataTableDBProvider())
        {
            dynamicIdDataTableDBProvider.LoadDataTable(dynamicComponentDataTable);
        }
    }
    /// <summary>
    /// Creates the dynamic component id data table DB provider object.
    /// </summary>
    /// <returns></returns>
    private IDBProvider CreateDynamicComponentIdDataTableDBProvider()
    {
        IDBProvider dbProvider = DataAccessManager.NewProjectDataSetProvider("del_DynamicComponentId",
                                                                                "ins_DynamicComponentId",
                                                                                "sel_DynamicComponentIdAll",
                                                                                "upd_DynamicComponentId");
        // The keypad id, type and number go only to the insert command, while the object id goes
        // to insert, update and delete.
        dbProvider.AddColumnToDataSetCommands(dynamicComponentDataTable.Columns[dynamicKeypadIdColumnName], "@DynamicKeypadId", DataSetCommandTypes.Insert);
        dbProvider.AddColumnToDataSetCommands(dynamicComponentDataTable.Columns[dynamicComponentObjectIdColumnName], "@DynamicComponentObjectId", DataSetCommandTypes.Update | DataSetCommandTypes.Insert | DataSetCommandTypes.Delete);
        dbProvider.AddColumnToDataSetCommands(dynamicComponentDataTable.Columns[dynamicComponentObjectTypeColumnName], "@DynamicComponentObjectType", DataSetCommandTypes.Insert);
        dbProvider.AddColumnToDataSetCommands(dynamicComponentDataTable.Columns[dynamicComponentNumberColumnName], "@DynamicComponentNumber", DataSetCommandTypes.Insert);
        return dbProvider;
    }

    private void SaveDynamicComponentIdDataTable()
    {
        using (IDBProvider dynamicIdDataTableDBProvider = CreateDynamicComponentIdDataTableDBProvider())
        {
            dynamicIdDataTableDBProvider.SaveDataTable(dynamicComponentDataTable);
            // After the save, AcceptChanges marks every row Unchanged and drops Deleted rows, so
            // the next save does not send them again.
            dynamicComponentDataTable.AcceptChanges();
            isDirty = false;
        }
    }

    /// <summary>
    /// Gets the total number of components for the specified dynamic keypad.
    /// </summary>
    public static uint GetTotalComponents(DynamicKeypad dynamicKeypad)
    {
        return Instance.GetTotalComponents(dynamicKeypad.Id);
    }

    /// <summary>
    /// Adds the specified component to the project and assigns an available component number.
    /// </summary>
    /// <param name="component">The component.</param>
    public static void AddComponent(IDynamicComponent component)
    {
        Instance.Add(component);
    }

    /// <summary>
    /// Adding a component with a given component number is not allowed.
    /// </summary>
    /// <param name="component">The component.</param>
    /// <param name="componentNumber">The component number.</param>
    internal static void AddComponent(IDynamicComponent component, ushort componentNumber)
    {
        // Always throws, whatever the arguments, so callers cannot choose a number.
        throw new BelridorException(ExceptionMessageKeys.IllegalMethodCall);
    }

    /// <summary>
    /// Removes the specified component from the project.
    /// </summary>
    /// <param name="component">The component.</param>
    public static void RemoveComponent(IDynamicComponent component)
    {
        Instance.Remove(component);
    }

    /// <summary>
    /// Gets the component number for the specified component.
    /// </summary>
    /// <param name="component">The component.</param>
    /// <returns>The component number.</returns>
    public static ushort GetComponentNumber(IDynamicComponent component)
    {
        return Instance.GetDynamicComponentNumber(component);
    }

    /// <summary>
    /// Save the components for the project
    /// </summary>
    public static void Save()
    {
        // Checking the field before the property keeps a Save with nothing loaded from creating
        // the instance and reading the database.
        if (instance != null && Instance.isDirty) //Save only when the instance is already created.
        {
            Instance.SaveDynamicComponentIdDataTable();
        }
    }

    /// <summary>
    /// Reset the DynamicComponentNumberManager.
    /// </summary>
    public static void Reset()
    {
        if (instance != null)  //Reset only when the instance is already created.
        {
            // Disposes the data set and clears the field, so pending unsaved changes are discarded
            // and the next call reloads from the database.
            Instance.dataSet.Dispose();
            instance = null;
        }
    }

    private ushort GetDynamicComponentNumber(IDynamicComponent component)
    {
        DomainObjectBase domainObject = (DomainObjectBase)component;
        ControlStationDevice controlStationDevice = (ControlStationDevice)domainObject.GetAncestorObject(ObjectType.ControlStationDevice);
        // Matches on the ancestor keypad id and the object id. If the component was never added,
        // or its row was deleted, Select returns an empty array and the [0] index throws
        // IndexOutOfRangeException.
        return Convert.ToUInt16(dynamicComponentDataTable.Select(string.Format(CultureInfo.InvariantCulture, "DynamicKeypadId={0:G} AND DynamicComponentObjectId={1:G}", controlStationDevice.Id, domainObject.Id))[0][dynamicComponentNumberColumnName]);
    }

    private void Add(IDynamicComponent component)
    {
        DomainObjectBase domainObject = (DomainObjectBase)component;
        ControlStationDevice controlStationDevice = (ControlStationDevice)domainObject.GetAncestorObject(ObjectType.ControlStationDevice);
        // Only rows of the same keypad and the same object type are gathered, so each component
        // type on a keypad has its own numbering. Deleted rows are not returned by Select, so
        // their numbers count as free.
        DataRow[] dynamicComponents = dynamicComponentDataTable.Select(string.Format(CultureInfo.InvariantCulture, "DynamicKeypadId={0:G} AND DynamicComponentObjectType={1:G}", controlStationDevice.Id, (byte)domainObject.ObjectType));
        List<ushort> existingComponentNumbers = new List<ushort>();
        foreach (DataRow dataRow in dynamicComponents)
        {
            existingComponentNumbers.Add(Convert.ToUInt16(dataRow[dynamicComponentNumberColumnName]));
        }
        // The upper bound is start + maximum − 1. For example, a start of 100 with a maximum of 5
        // gives the inclusive bounds 100 and 104, and these are passed with the numbers already in
        // use.
        ushort availableComponentNumber = CollectionUtilities.GetNextAvailableNumber<ushort>(existingComponentNumbers.ToArray(), component.StartingComponentNumber, (ushort)(component.StartingComponentNumber + component.MaximumNumberOfComponents - 1));
        Add(component, availableComponentNumber);
    }

    private void Add(IDynamicComponent component, ushort componentNumber)
    {
        DomainObjectBase domainObject = (DomainObjectBase)component;
        ControlStationDevice controlStationDevice = (ControlStationDevice)domainObject.GetAncestorObject(ObjectType.ControlStationDevice);
        // The row values follow the column order set up in CreateAndLoadDataSet: keypad id, object
        // id, object type, number.
        dynamicComponentDataRows.Add(new object[] { controlStationDevice.Id, domainObject.Id, Convert.ToByte(domainObject.ObjectType), componentNumber });
        isDirty = true;
    }

    private void Remove(IDynamicComponent component)
    {
        DomainObjectBase domainObject = (DomainObjectBase)component;
        // Finds the row by object id alone, which is unique. DataRow.Delete removes an unsaved
        // Added row outright and only marks a loaded row Deleted until the next save.
        dynamicComponentDataTable.Select(string.Format("{0} = {1}", dynamicComponentObjectIdColumnName, domainObject.Id))[0].Delete();
        isDirty = true;
    }

    private uint GetTotalComponents(uint dynamicKeypadId)
    {
        // Counts the rows of every component type for the keypad, not just one type.
        return (uint)dynamicComponentDataTable.Select(string.Format("{0} = {1}", dynamicKeypadIdColumnName, dynamicKeypadId)).Length;
    }

    #endregion
}
