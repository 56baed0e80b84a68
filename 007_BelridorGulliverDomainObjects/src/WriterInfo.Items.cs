/*
 * Builds a static registry that tells the data layer, for each ObjectType, which stored procedures
 * insert, update, delete and select objects of that type, how each class property maps to a
 * stored-procedure parameter, and where objects and properties are written. WriterInfo owns the
 * shared dictionary, and each AddWriterInfoItem overload builds a WriterInfoItem, stores it under
 * an ObjectType and returns it so the caller can register property mappings with AddPropertyInfo.
 * Each WriterInfoItem keeps its own dictionary of PropertyInfoItem entries keyed by class property
 * name, and its length helpers check those entries to decide whether a limit applies. A type must
 * be registered before it is looked up through InfoDictionary, and a base type before any derived
 * type that reuses its entry.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Information required by the DAL to understand how to write out a domain object
    /// </summary>
    public partial class WriterInfo
    {
        /// <summary>
        /// The dictionary that maps an ObjectType to Writer Info used when writing it out.
        /// </summary>
        private static Dictionary<ObjectType, WriterInfoItem> infoDictionary;

        /// <summary>
        /// Adds a writer info item to this class assuming the derived class's literal property code access matches the base class.
        /// This ways we don't have to duplicate the coding of all that info.
        /// </summary>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectTypeOfBaseClassToCopyFrom, ObjectType objectTypeOfDerivedClassToCopyTo)
        {
            // The indexer throws KeyNotFoundException when the base type has no entry yet, so the
            // base registration must run before this call. Nothing is built here; the existing
            // item is fetched as it stands, including every property mapping already added to it.
            WriterInfoItem derivedItem = infoDictionary[objectTypeOfBaseClassToCopyFrom];
            // The same WriterInfoItem instance is stored under both keys, so a property mapping
            // added later through either key is seen by both types. Dictionary.Add throws
            // ArgumentException if the derived type already has an entry, whether it was added by
            // this overload or by any other.
            infoDictionary.Add(objectTypeOfDerivedClassToCopyTo, derivedItem);
            // The shared item is returned, not a new one. Calling AddPropertyInfo on it also
            // changes the base type's mapping, and a class property name already registered for
            // the base throws as a duplicate.
            return derivedItem;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure, string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure)
        {
            // Callers pass delete before update, but the constructor takes update before delete,
            // so this call swaps them; every overload below does the same swap. The constructor
            // chained here stores false for the select-all ObjectType flag, so the select-all
            // procedure gets no ObjectType parameter.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure);
            // Registering the same ObjectType a second time makes Dictionary.Add throw
            // ArgumentException. Across all overloads, each ObjectType therefore has at most one
            // entry.
            infoDictionary.Add(objectType, item);
            // Returning the item lets the caller register property mappings right away, without
            // looking the type up in InfoDictionary again.
            return item;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure, string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure)
        {
            // Same delete/update swap as above. The flag is stored so code that runs the
            // select-all procedure knows whether to pass the ObjectType. No transfer procedure is
            // set, so SelectObjectsThatNeedTransferStoredProcedure stays null for this type.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure, useObjectTypeAsParamForSelectAllStoredProcedure);
            // Like every overload here, this throws on an ObjectType that is already registered,
            // and the dictionary is left unchanged.
            infoDictionary.Add(objectType, item);
            return item;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to use to retrieve objects that need to be transfered</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure, string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure)
        {
            // The constructor this calls chains with false for the select-all ObjectType flag, and
            // the transfer ObjectType flag keeps its field default of false. So both procedures
            // are called without the ObjectType here.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure, selectObjectsThatNeedTransferStoredProcedure);
            infoDictionary.Add(objectType, item);
            return item;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to use to retrieve objects that need to be transfered</param>
        /// <param name="useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectObjectsThatNeedTransferStoredProcedure</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure, string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure, bool useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure)
        {
            // The two ObjectType flags are stored independently. For example, true for select-all
            // and false for transfer means only the select-all procedure is given the ObjectType.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure, useObjectTypeAsParamForSelectAllStoredProcedure, selectObjectsThatNeedTransferStoredProcedure, useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure);
            infoDictionary.Add(objectType, item);
            return item;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        /// <param name="IsUsingVariableLengthString">whether we're using the old format variable length string or the new json format</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure,
            string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure,
            bool useObjectTypeAsParamForSelectAllStoredProcedure, bool IsUsingVariableLengthString)
        {
            // This is one of the overloads that set IsUsingVariableLengthString. Overloads that do
            // not take the flag leave it false.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure, useObjectTypeAsParamForSelectAllStoredProcedure, IsUsingVariableLengthString);
            infoDictionary.Add(objectType, item);
            return item;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to use to retrieve objects that need to be transfered</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure, string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure, bool IsUsingVariableLengthString)
        {
            // Unlike the eight-argument overload, this one takes no ObjectType flags. Its
            // constructor chain passes false for select-all, and the transfer flag stays at its
            // default of false. Only the string-format flag is passed through.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure, selectObjectsThatNeedTransferStoredProcedure, IsUsingVariableLengthString);
            infoDictionary.Add(objectType, item);
            return item;
        }

        /// <summary>
        /// Adds a writer info item to this class using the passed in parameter values.
        /// </summary>
        /// <param name="insertStoredProcedure">the stored Procedure to use to insert objects into the database</param>
        /// <param name="updateStoredProcedure">the stored Procedure to use to update objects into the database</param>
        /// <param name="deleteStoredProcedure">the stored Procedure to use to delete objects into the database</param>
        /// <param name="selectAllStoredProcedure">the stored Procedure to use to retrieve all objects from the database</param>
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to use to retrieve objects that need to be transfered</param>
        /// <param name="useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectObjectsThatNeedTransferStoredProcedure</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType, string insertStoredProcedure, string deleteStoredProcedure, string updateStoredProcedure, string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure, bool useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure, bool IsUsingVariableLengthString)
        {
            // The most complete overload: all four procedure names, the transfer procedure, both
            // ObjectType flags and the string-format flag are stored.
            WriterInfoItem item = new WriterInfoItem(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure, selectAllStoredProcedure, useObjectTypeAsParamForSelectAllStoredProcedure, selectObjectsThatNeedTransferStoredProcedure, useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure, IsUsingVariableLengthString);
            infoDictionary.Add(objectType, item);
            return item;
        }
        /// <summary>
        /// Adds a writer info item to this class using the parameter values provided
        /// </summary>
        /// <param name="IsUsingVariableLengthString">parameter which indicate whether to used old data base format or new data base format</param>
        /// <param name="objectWrittenTo">parameter which indicate whether the object need to be written to prihmary or backup or both</param>
        public static WriterInfoItem AddWriterInfoItem(ObjectType objectType,bool IsUsingVariableLengthString,WrittenTo objectWrittenTo)
        {
            // Registers a type with no stored procedures. The insert, update, delete, select-all
            // and transfer names all stay null and both ObjectType flags stay false; only the
            // string format and the write target are stored. This is the only overload that sets
            // ObjectWrittenTo, and every other registration leaves it at WrittenTo.Both.
            WriterInfoItem item = new WriterInfoItem(IsUsingVariableLengthString, objectWrittenTo);
            infoDictionary.Add(objectType, item);
            return item;
        }

        /// <summary>
        /// Gets the Info for all the Stored procedures used to persist objects out to db and retrieve them from the database
        /// </summary>
        public static Dictionary<ObjectType,WriterInfoItem> InfoDictionary
        {
            // Read-only property, but the dictionary it exposes can still be changed.
            get 
            {
                // Returns the live dictionary, not a copy. Lookups see every registration made so
                // far, and entries added through it skip the overloads above.
                return infoDictionary;
            }
        }
    }

    /// <summary>
    /// Information required by the DAL to understand how to write out a particular domain object
    /// </summary>
    public class WriterInfoItem
    {
        /// <summary>
        /// whether we're using the old format variable length string or the new json format
        /// </summary>
        private bool isUsingVariableLengthString;

        /// <summary>
        /// The stored procedure to use to copy into the database
        /// </summary>
        private string insertStoredProcedure;

        /// <summary>
        /// The stored procedure to use to update into the database
        /// </summary>
        private string updateStoredProcedure;

        /// <summary>
        /// The stored procedure to use to delete from the database
        /// </summary>
        private string deleteStoredProcedure;

        /// <summary>
        /// The stored procedure to select all info out for a particular type of domain object
        /// </summary>
        private string selectAllStoredProcedure;

        /// <summary>
        /// A boolean to determine if we use pass the objectType as a param for the select all stored procedure
        /// </summary>
        private bool useObjectTypeAsParamForSelectAllStoredProcedure = false;

        /// <summary>
        /// The stored procedure to select all info out for a particular type of domain object for objects that need to be transfered
        /// </summary>
        private string selectObjectsThatNeedTransferStoredProcedure;

        /// <summary>
        /// A boolean to determine if we use pass the objectType as a param for the select all objects that need to be transfered stored procedure
        /// </summary>
        private bool useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure = false;

        /// <summary>
        /// Whether this is using the variable length string format
        /// </summary>
        public bool IsUsingVariableLengthString
        {
            // Backed by the field, so any constructor that never assigns it leaves the value
            // false.
            get { return isUsingVariableLengthString; }
            // The private setter means the value is fixed once the constructor finishes. The
            // (bool, WrittenTo) constructor writes the backing field directly rather than going
            // through this setter.
            private set { isUsingVariableLengthString = value; }
        }

        /// <summary>
        /// Initailizes the stored procedures to be used for a particular class
        /// </summary>
        /// <remarks>for insert and udpate the first property in DomainObject base class is "ObjectType"</remarks>
        /// <param name="insertStoredProcedure">this returns the ObjectId which if it is a new object is the max(ObjectId) from the Objects table + 1</param>
        /// <param name="updateStoredProcedure">insert and update stored procedures will return 1 if successful</param>
        /// <param name="deleteStoredProcedure">deletes by the object's globally unique id</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure,
            string deleteStoredProcedure,
            string selectAllStoredProcedure)
            : this(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure,
            selectAllStoredProcedure, false)
        {
        }

        /// <summary>
        /// This maps the .Net class property names in the domain object to the names as they're stored in the db.l
        /// </summary>
        /// <remarks>
        /// Since the insert and update stored procedures use all datatypes because they're generic we need to store what they are because we can't get it off the object's properties.
        /// </remarks>
        private Dictionary<string, PropertyInfoItem> propertyInfoList = new Dictionary<string, PropertyInfoItem>();

        /// <summary>
        /// This initializer runs for every WriterInfoItem when it is created, before any
        /// constructor body runs. The reader is used only to build the localized messages thrown by
        /// AddPropertyInfo on duplicate property names.
        /// </summary>
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// certain objects are only persisted out for the security machine.
        /// </summary>
        private WrittenTo objectWrittenTo = WrittenTo.Both;

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="insertStoredProcedure">the stored procedure to insert</param>
        /// <param name="updateStoredProcedure">the stored procedure to update</param>
        /// <param name="deleteStoredProcedure">the stored procedure to delete</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>        
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure,
            string deleteStoredProcedure,
            string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure)
        {
            // The four-argument constructor, the five-argument constructor with a transfer name
            // and the seven-argument constructor all end up here. Because this body never sets
            // IsUsingVariableLengthString, every chain that ends here leaves it false.
            this.insertStoredProcedure = insertStoredProcedure;
            this.updateStoredProcedure = updateStoredProcedure;
            this.deleteStoredProcedure = deleteStoredProcedure;
            this.selectAllStoredProcedure = selectAllStoredProcedure;
            // The transfer procedure and its ObjectType flag are not set here. The constructors
            // that chain to this one assign them in their own bodies afterwards.
            this.useObjectTypeAsParamForSelectAllStoredProcedure = useObjectTypeAsParamForSelectAllStoredProcedure;
        }

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="insertStoredProcedure">the stored procedure to insert</param>
        /// <param name="updateStoredProcedure">the stored procedure to update</param>
        /// <param name="deleteStoredProcedure">the stored procedure to delete</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>        
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        /// <param name="IsUsingVariableLengthString">This flag indiactes whether the string used old format database or new format database</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure, string deleteStoredProcedure, string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure,bool IsUsingVariableLengthString)
        {
            // Repeats the five-argument constructor's assignments instead of chaining to it. A new
            // field that every procedure-based item needs must therefore be set in both
            // constructors.
            this.insertStoredProcedure = insertStoredProcedure;
            this.updateStoredProcedure = updateStoredProcedure;
            this.deleteStoredProcedure = deleteStoredProcedure;
            this.selectAllStoredProcedure = selectAllStoredProcedure;
            this.useObjectTypeAsParamForSelectAllStoredProcedure = useObjectTypeAsParamForSelectAllStoredProcedure;
            // Assigns through the private setter, which gives the same result as writing the field
            // directly.
            this.IsUsingVariableLengthString = IsUsingVariableLengthString;
        }

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="insertStoredProcedure">the stored procedure to insert</param>
        /// <param name="updateStoredProcedure">the stored procedure to update</param>
        /// <param name="deleteStoredProcedure">the stored procedure to delete</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>        
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to get all objcts of the object type that need trnasfer for</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure,
            string deleteStoredProcedure,
            string selectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure)
            : this(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure,
            selectAllStoredProcedure, false)
        {
            // Runs after the chained constructor has stored the four procedures with the
            // select-all ObjectType flag fixed at false. This body only adds the transfer
            // procedure.
            this.selectObjectsThatNeedTransferStoredProcedure = selectObjectsThatNeedTransferStoredProcedure;
        }

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="insertStoredProcedure">the stored procedure to insert</param>
        /// <param name="updateStoredProcedure">the stored procedure to update</param>
        /// <param name="deleteStoredProcedure">the stored procedure to delete</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>        
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to get all objcts of the object type that need trnasfer for</param>
        /// <param name="IsUsingVariableLengthString">indicates whether the string is using the new db format or olf format</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure,
            string deleteStoredProcedure, string selectAllStoredProcedure,
            string selectObjectsThatNeedTransferStoredProcedure, bool IsUsingVariableLengthString)
            : this(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure,
            selectAllStoredProcedure, false, IsUsingVariableLengthString)
        {
            // Chains to the six-argument constructor so the string-format flag is set there; this
            // body only adds the transfer procedure. The ObjectType flags for both select-all and
            // transfer end up false.
            this.selectObjectsThatNeedTransferStoredProcedure = selectObjectsThatNeedTransferStoredProcedure;
        }

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="insertStoredProcedure">the stored procedure to insert</param>
        /// <param name="updateStoredProcedure">the stored procedure to update</param>
        /// <param name="deleteStoredProcedure">the stored procedure to delete</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>        
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to get all objcts of the object type that need trnasfer for</param>
        /// <param name="useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectObjectsThatNeedTransferStoredProcedure</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure,
            string deleteStoredProcedure,
            string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure, bool useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure)
            : this(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure,
            selectAllStoredProcedure, useObjectTypeAsParamForSelectAllStoredProcedure)
        {
            // The chained constructor has already set the select-all flag. This body adds the
            // transfer procedure and its flag, which is independent of the select-all one.
            this.selectObjectsThatNeedTransferStoredProcedure = selectObjectsThatNeedTransferStoredProcedure;
            // Only this constructor and the eight-argument one ever set the transfer ObjectType
            // flag.
            this.useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure = useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure;
        }

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="insertStoredProcedure">the stored procedure to insert</param>
        /// <param name="updateStoredProcedure">the stored procedure to update</param>
        /// <param name="deleteStoredProcedure">the stored procedure to delete</param>
        /// <param name="selectAllStoredProcedure">the stored procedure to get all for the object type this is for</param>        
        /// <param name="useObjectTypeAsParamForSelectAllStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectAllStoredProcedure</param>
        /// <param name="selectObjectsThatNeedTransferStoredProcedure">the stored procedure to get all objcts of the object type that need trnasfer for</param>
        /// <param name="useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure">whether we should pass down the ObjectType of the object in as a parameter to the selectObjectsThatNeedTransferStoredProcedure</param>
        /// <param name="IsUsingVariableLengthString">indicates whether the string is using the new db format or olf format</param>
        public WriterInfoItem(string insertStoredProcedure, string updateStoredProcedure,
            string deleteStoredProcedure,
            string selectAllStoredProcedure, bool useObjectTypeAsParamForSelectAllStoredProcedure, string selectObjectsThatNeedTransferStoredProcedure, bool useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure, bool IsUsingVariableLengthString)
            : this(insertStoredProcedure, updateStoredProcedure, deleteStoredProcedure,
            selectAllStoredProcedure, useObjectTypeAsParamForSelectAllStoredProcedure, IsUsingVariableLengthString)
        {
            // Same as the seven-argument constructor, except the chain goes through the
            // six-argument constructor, so the string-format flag is also stored before these
            // assignments run.
            this.selectObjectsThatNeedTransferStoredProcedure = selectObjectsThatNeedTransferStoredProcedure;
            this.useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure = useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure;
        }

        /// <summary>
        /// Constructs a Writer Info item that contains all it's info and knows how to persist it without discovering it by reflection.
        /// For performance reasons this is important
        /// </summary>
        /// <param name="IsUsingVariableLengthString">indicates whether the string is using the new db format or old format</param>
        /// <param name="ObjectWrittenTo">whether the object is written to the processor, the project or both</param>
        public WriterInfoItem(bool IsUsingVariableLengthString, WrittenTo ObjectWrittenTo)
        {
            // Writes the backing field directly. No procedure name is assigned, so all five stay
            // null and both ObjectType flags stay false.
            this.isUsingVariableLengthString = IsUsingVariableLengthString;
            // This is the only constructor that changes objectWrittenTo from its initializer value
            // of WrittenTo.Both.
            this.objectWrittenTo = ObjectWrittenTo;
        }

        /// <summary>
        /// Gets the stored procedure to use to copy into the database
        /// </summary>
        /// <returns>The stored procedure to use to copy into the database</returns>
        public string InsertStoredProcedure
        {
            // Null for items built by the (bool, WrittenTo) constructor, which sets no procedure
            // names.
            get { return insertStoredProcedure; }
        }

        /// <summary>
        /// Gets the stored procedure to use to update into the database
        /// </summary>
        /// <returns>The stored procedure to use to update into the database</returns>
        public string UpdateStoredProcedure
        {
            // Holds the name passed as updateStoredProcedure to the constructor. The
            // AddWriterInfoItem overloads take update after delete and swap them before
            // constructing.
            get { return updateStoredProcedure; }
        }

        /// <summary>
        /// Property to get the stored procedure to use to delete from the database
        /// </summary>
        /// <returns>The stored procedure to use to delete from the database</returns>
        public string DeleteStoredProcedure
        {
            // Holds the name passed as deleteStoredProcedure. In the AddWriterInfoItem overloads
            // this argument comes before the update name.
            get { return deleteStoredProcedure; }
        }

        /// <summary>
        /// Property to get the stored procedure to select all info out for a particular type of domain object
        /// </summary>
        /// <returns>The stored procedure to select all info out for a particular type of domain object</returns>
        public string SelectAllStoredProcedure
        {
            // Besides naming the select-all procedure, this value is put into the messages thrown
            // by the two shorter AddPropertyInfo overloads to show which registration had the
            // duplicate.
            get { return selectAllStoredProcedure; }
        }

        /// <summary>
        /// Gets the Info used to persist and retrieve running objects out to and from the database
        /// </summary>
        public Dictionary<string, PropertyInfoItem> PropertyInfoList
        {
            get 
            {
                // Returns the live dictionary. The AddPropertyInfo overloads use it for both their
                // duplicate check and their insert, while entries added straight through it skip
                // that check.
                return propertyInfoList;
            }
        }

        /// <summary>
        /// Gets a boolean to tell us if we should pass the objectType in as a param to the select all stored procedure
        /// </summary>
        public bool UseObjectTypeAsParamForSelectAllStoredProcedure
        {
            // False unless the item was built through an overload or constructor that takes this
            // flag.
            get { return useObjectTypeAsParamForSelectAllStoredProcedure; }
        }

        /// <summary>
        /// Gets the stored procedure to use to select objects that need to be transfered
        /// </summary>
        public string SelectObjectsThatNeedTransferStoredProcedure
        {
            // Null unless the item was constructed with a transfer procedure name.
            get { return selectObjectsThatNeedTransferStoredProcedure; }
        }

        /// <summary>
        /// Gets a boolean to tell us if we should pass the objectType in as a param to the select objects that need to be transfered stored procedure
        /// </summary>
        public bool UseObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure
        {
            // Only the seven- and eight-argument constructors assign this; every other
            // construction path leaves it false.
            get { return useObjectTypeAsParamForSelectObjectsThatNeedTransferStoredProcedure; }
        }

        /// <summary>
        /// Getter for if this info is intended for the security machine or the project file
        /// </summary>
        public WrittenTo ObjectWrittenTo
        {
            get
            {
                // WrittenTo.Both unless the item was built by the (bool, WrittenTo) constructor.
                // This is the object-level target, separate from each PropertyInfoItem's own
                // PropertyWrittenTo.
                return objectWrittenTo;
            }
        }

        /// <summary>
        /// Adds property info for a particular propertyName in the class 
        /// </summary>
        /// <param name="propertyNameInClass">the name of the property in the domain object we're trying to write out</param>
        /// <param name="propertyNameInDB">the name of the input parameter in the stored procedure</param>
        /// <param name="propertyWrittenTo">whether the property is written to the processor, the project or both</param>
        /// <param name="nullValue">the value to use for a null value in the database</param>
        /// <param name="supportExtraction">determines if we should support extracting the data</param>
        public void AddPropertyInfo(string propertyNameInClass, string propertyNameInDB, WrittenTo propertyWrittenTo,uint? nullValue, ExtractionSupported supportExtraction)
        {
            // The item is built before the duplicate check, so a duplicate throws and leaves the
            // list unchanged. The key is the class property name, not the database name, so two
            // class properties may map to the same parameter name without an error.
            PropertyInfoItem infoItem = new PropertyInfoItem(propertyNameInDB, propertyWrittenTo, nullValue,supportExtraction);

            // Goes through the public property, which returns the same dictionary as the
            // propertyInfoList field that IsForProcessor reads.
            if (PropertyInfoList.ContainsKey(propertyNameInClass))
            {
                // Uses the HasADuplicatePropertyName key with only the class property name. The
                // two shorter overloads use a different key that also names the select-all
                // procedure.
                throw new System.InvalidOperationException(stringManager.GetExceptionString(I18NStringKey.HasADuplicatePropertyName, propertyNameInClass));
            }
            // Once added, an entry cannot be replaced through these methods. A second registration
            // of the same class property name always throws instead.
            PropertyInfoList.Add(propertyNameInClass, infoItem);
        }	


        /// <summary>
        /// Method to register Writer Info for an ObjectType so the DAL knows how to write it out to the database
        /// </summary>
        /// <param name="propertyNameInClass">the name of the property in the domain object we're trying to write out</param>
        /// <param name="propertyNameInDB">the name of the input parameter in the stored procedure</param>
        /// <param name="nullValue">the value to use for a null value if the stored procedures need one out to skip chaining multiple if then elses</param>
        public void AddPropertyInfo(string propertyNameInClass, string propertyNameInDB, WrittenTo propertyWrittenTo, uint? nullValue)
        {
            // Extraction defaults to ExtractionSupported.Yes here. A null nullValue is stored as
            // null, while the one- and two-argument property constructors store 0.
            PropertyInfoItem infoItem = new PropertyInfoItem(propertyNameInDB, propertyWrittenTo, nullValue);

            // Duplicate rule is the same as in the five-argument overload: class property names
            // must be unique within this item.
            if (PropertyInfoList.ContainsKey(propertyNameInClass))
            {
                throw new System.InvalidOperationException(stringManager.GetExceptionString(I18NStringKey.HasADuplicatePropertyName, propertyNameInClass));
            }
            PropertyInfoList.Add(propertyNameInClass, infoItem);
        }

        /// <summary>
        /// Method to register Writer Info for an ObjectType so the DAL knows how to write it out to the database
        /// </summary>
        /// <param name="propertyNameInClass">the name of the property in the domain object we're trying to write out</param>
        /// <param name="propertyNameInDB">the name of the input parameter in the stored procedure</param>
        /// <param name="supportExtraction">determines if we should support extracting the data</param>
        public void AddPropertyInfo(string propertyNameInClass, string propertyNameInDB, ExtractionSupported supportExtraction)
        {
            // The write target defaults to WrittenTo.Both and the null value to 0, so
            // IsForProcessor's result for this property depends on whether Both includes the
            // Processor bit.
            PropertyInfoItem infoItem = new PropertyInfoItem(propertyNameInDB, supportExtraction);

            if (PropertyInfoList.ContainsKey(propertyNameInClass))
            {
                // The message also includes SelectAllStoredProcedure to identify the registration.
                // For items built without procedures, that value is null.
                throw new System.InvalidOperationException(stringManager.GetExceptionString(I18NStringKey.HasADuplicatePropertyNameForStoredProcedure, propertyNameInClass, SelectAllStoredProcedure));
            }
            PropertyInfoList.Add(propertyNameInClass, infoItem);
        }

        /// <summary>
        /// Method to register Writer Info for an ObjectType so the DAL knows how to write it out to the database
        /// </summary>
        /// <param name="propertyNameInClass">the name of the property in the domain object we're trying to write out</param>
        /// <param name="propertyNameInDB">the name of the input parameter in the stored procedure</param>
        public void AddPropertyInfo(string propertyNameInClass, string propertyNameInDB)
        {
            // Everything defaults: null value 0, WrittenTo.Both, and ExtractionSupported.Yes.
            PropertyInfoItem infoItem = new PropertyInfoItem(propertyNameInDB);

            if (PropertyInfoList.ContainsKey(propertyNameInClass))
            {
                // Same message key and arguments as the overload that takes ExtractionSupported.
                throw new System.InvalidOperationException(stringManager.GetExceptionString(I18NStringKey.HasADuplicatePropertyNameForStoredProcedure, propertyNameInClass, SelectAllStoredProcedure));
            }
            PropertyInfoList.Add(propertyNameInClass, infoItem);
        }


        /// <summary>
        /// Gets the maximum  unicode characters the nvarachar format db supports for this property passed in
        /// </summary>
        /// <param name="propertyName">the property in the domain object that we want the character count for</param>
        /// <returns>the maximum character count, or 0 if there is no limit</returns>
        public int GetMaxUnicodeCharacters(string propertyName)
        {
                // Looks up the per-property limit for the nvarchar format; 0 means no limit. For
                // example, "ButtonText" returns 19 however it was registered, while "Name" returns
                // 50 only when IsForProcessor is true and otherwise falls through to 0. The string
                // switch compares ordinally, so a name that differs only in case gets 0.
                switch (propertyName)
                {
                    case "Name":
                    case "Feed":
                    case "DisplayName":
                    case "UserFormattedString":
                    case "ControllableOutputNumber":
                    case "Notes":
                    case "Name_Processor":
                    case "AssortedData":                      
                        // Only this group depends on registration. For example, "Notes" registered
                        // with a WrittenTo value that has the Processor bit returns 50, while the
                        // same name registered without that bit, or not registered at all, reaches
                        // the break and returns 0.
                        if(IsForProcessor(propertyName))
                        {         
                            return 50;
                        }
                        // Leaves the switch so the method ends at the final return of 0 instead of
                        // falling into the next group.
                        break;
                    case "DisplayAreaName":
                    case "DisplayZoneName":
                    case "FunctionGroupText":
                    case "KeypadText":
                    case "ButtonText":
                    case "LabelText":
                        // These display-text limits do not depend on where the property is
                        // written; they are taken from the name alone.
                        return 19;
                    case "BoxNumber":
                        return 32;
                    case "WeatherZipCode":
                    case "UserUniqueId":
                    case "IntegrationID":
                        // "WeatherZipCode", "UserUniqueId" and "IntegrationID" share the same
                        // 10-character limit.
                        return 10;
                    case "WeatherLocation":
                        return 100;
                    case "UserNameFromAssignedPort":
                    case "PasswordFromAssignedPort":
                    case "UserName":
                    case "Password":
                        // This table uses the plain names. The old-format table puts the same 33
                        // limit on names ending in "ForProcessor", so "UserName" returns 33 here
                        // but 0 from GetMaxCharacters.
                        return 33;
                    case "ManufacturerModel":
                    case "PriceCurrency":
                    case "EngravingText":
                    case "ManufacturerName":
                        // "ManufacturerModel", "PriceCurrency", "EngravingText" and
                        // "ManufacturerName" get 50 whatever their write target. Only the "Name"
                        // group above needs the Processor check to get its 50.
                        return 50;
                    case "ThirdPartyLogin":
                    case "ThirdPartyPassword":
                        return 16;
                    case "MacAddress":
                        // Listed on its own but returns the same 50 as the manufacturer group,
                        // also without a registration check.
                        return 50;
                }
                // Reached by any unlisted name and by a processor-dependent name whose check
                // failed.
                return 0;
        }

        /// <summary>
        /// Gets the maximum length character the old database format
        /// </summary>
        /// <param name="propertyName">the property in the domain object that we want the character count for</param>
        /// <returns>the maximum character count, or 0 if there is no limit</returns>
        public int GetMaxCharacters(string propertyName)
        {
            // Looks up limits for the old format, which has a shorter list. "Notes" returns 0 here
            // even when written to the processor, "EngravingText" returns 0 here but 50 in the
            // unicode table, and "UserNameForProcessor" returns 33 here but 0 there. Nothing in
            // this class chooses between the two tables.
            switch (propertyName)
            {
                case "Name":
                    // "Name" is the only case in this table whose limit depends on the property's
                    // registered write target.
                    if (IsForProcessor(propertyName))
                    {
                        return 50;
                    }
                    // Falls out of the switch to the final return, so an unregistered or
                    // non-processor "Name" gets 0.
                    break;
                case "ManufacturerModel":
                    {
                        return 50;
                    }
                case "ManufacturerName":
                    {
                        return 50;
                    }
                case "PriceCurrency":
                    {
                        return 50;
                    }
                // "IntegrationID" and "UserUniqueId" match the unicode table's 10 but are written
                // as separate cases here.
                case "IntegrationID":
                    {
                        return 10;
                    }
                case "UserUniqueId":
                    {
                        return 10;
                    }
                case "BoxNumber":
                    {
                        // Same 32 limit as in the unicode table.
                        return 32;
                    }
                // These names carry the limit themselves and never call IsForProcessor, so a
                // property registered under one of them gets 33 whatever its WrittenTo value.
                case "UserNameForProcessor":
                case "PasswordForProcessor":
                case "UserNameFromAssignedPortForProcessor":
                case "PasswordFromAssignedPortForProcessor":
                    {
                        return 33;
                    }
            }
            // Any name not matched above, in ordinal case-sensitive comparison, means no limit.
            return 0;
        }

        /// <summary>
        /// Checks if the property is writtent to the Processor DB
        /// </summary>
        /// <param name="propertyName">the property name in the class you're trying to</param>
        /// <returns>a bool telling us if the object is written to the processor or not</returns>
        private bool IsForProcessor(string propertyName)
        {
            // The && stops the indexer from running on an unregistered name, which would throw
            // KeyNotFoundException, and returns false instead. The bitwise test passes only when
            // every bit of WrittenTo.Processor is set in the property's registered value. So a
            // value combining Processor with other flags passes, and one without the Processor bit
            // fails.
            return propertyInfoList.ContainsKey(propertyName) && (propertyInfoList[propertyName].PropertyWrittenTo & WrittenTo.Processor) == WrittenTo.Processor;
        }
    }

    /// <summary>
    /// Info about Individual Properties to use when writing out stored procedure parameters
    /// </summary>
    public class PropertyInfoItem
    {
        /// <summary>
        /// The actual name in the database stored procedure, stored in a private member variable
        /// </summary>
        private string propertyNameInDB;

        /// <summary>
        /// Property for an enum that knows if the object needs to be written out to the db, or the backup db, or bothwhih is the default
        /// </summary>
        private WrittenTo propertyWrittenTo;
        /// <summary>
        /// Property for what to use as a null value in the database, defaulted to zero in db
        /// </summary>
        private uint? nullValue;

        /// <summary>
        /// Property for an enum that determines if we should include this data during a Project Extraction
        /// </summary>
        private ExtractionSupported supportExtraction;

        /// <summary>
        /// Constructor for Property Info to fully specify how property values are stored for a class.
        /// </summary>
        /// <param name="propertyNameInDB">How the property is named in the database</param>
        /// <param name="propertyWrittenTo">an enum that determines if this is specific to the Processor database or not</param>
        /// <param name="nullValue">For the stored procedures what to use as a null value for a long data type in the database (to avoid nested if statements in the stored procedure) YOU MUST PUT AN L IN FRONT OF THE VALUE ON UPDATES at the end for it to work. Otherwise the number is interepreted as a int and the number will be 10x the number put in.</param>
        /// <param name="supportExtraction">Determines if we can extract the data</param>
        public PropertyInfoItem(string propertyNameInDB, WrittenTo propertyWrittenTo, uint? nullValue, ExtractionSupported supportExtraction)
        {
            // Stores nullValue exactly as given, including null, so NullValue.HasValue is false
            // only when a caller explicitly passed null here or to the three-argument constructor.
            this.nullValue = nullValue;
            this.propertyNameInDB = propertyNameInDB;
            this.propertyWrittenTo = propertyWrittenTo;
            // This is the only constructor where both the write target and the extraction setting
            // come from the caller.
            this.supportExtraction = supportExtraction;
        }

        /// <summary>
        /// Constructs a new Property Info item
        /// </summary>
        /// <param name="propertyNameInDB">How the property is named in the database</param>
        /// <param name="supportExtraction">Determines if we can extract the data</param>
        public PropertyInfoItem(string propertyNameInDB, ExtractionSupported supportExtraction)
        {
            // Stores 0 rather than null, so NullValue.HasValue is true for items built this way.
            nullValue = 0;
            this.propertyNameInDB = propertyNameInDB;
            // Defaults the target to WrittenTo.Both, the same default WriterInfoItem uses for
            // objects.
            propertyWrittenTo = WrittenTo.Both;
            this.supportExtraction = supportExtraction;
        }

        /// <summary>
        /// Constructor for Property Info to fully specify how property values are stored for a class.
        /// </summary>
        /// <param name="propertyNameInDB">How the property is named in the database</param>
        /// <param name="propertyWrittenTo">an enum that determines if this is specific to the Processor database or not</param>
        /// <param name="nullValue">For the stored procedures what to use as a null value for a long data type in the database (to avoid nested if statements in the stored procedure) YOU MUST PUT AN L IN FRONT OF THE VALUE ON UPDATES at the end for it to work. Otherwise the number is interepreted as a int and the number will be 10x the number put in.</param>
        public PropertyInfoItem(string propertyNameInDB, WrittenTo propertyWrittenTo, uint? nullValue)
        {
            // Stores nullValue as given, including null.
            this.nullValue = nullValue;
            this.propertyNameInDB = propertyNameInDB;
            this.propertyWrittenTo = propertyWrittenTo;
            // Extraction is always allowed for items built this way.
            supportExtraction = ExtractionSupported.Yes;
        }

        /// <summary>
        /// Constructs a new Property Info item with the default nullValue of 0
        /// </summary>
        /// <param name="propertyNameInDB">How the property is named in the database</param>
        public PropertyInfoItem(string propertyNameInDB)
        {
            // Every setting takes its default here: null value 0, target WrittenTo.Both,
            // extraction Yes.
            nullValue = 0;
            this.propertyNameInDB = propertyNameInDB;
            propertyWrittenTo = WrittenTo.Both;
            supportExtraction = ExtractionSupported.Yes;
        }

        /// <summary>
        /// Property for the actual name in the database stored procedure
        /// </summary>
        /// <returns>The actual name in the database stored procedure</returns>
        public string PropertyNameInDB
        {
            // This value is the parameter name used with the stored procedures. It is also the
            // value AddPropertyInfo stores under the class property name.
            get { return propertyNameInDB; }
        }

        /// <summary>
        /// Property for an enum that knows if the object needs to be written out to the db, or the backup db, or bothwhih is the default
        /// </summary>
        /// <returns>An enum that knows if the object needs to be written out to the db, or the backup db, or bothwhih is the default</returns>
        public WrittenTo PropertyWrittenTo
        {
            // WriterInfoItem.IsForProcessor tests this value's Processor bit to decide whether
            // processor-only length limits apply.
            get { return propertyWrittenTo; }
        }

        /// <summary>
        /// Property for what to use as a null value in the database, defaulted to zero in db
        /// </summary>
        /// <returns>What to use as a null value in the database, defaulted to zero in db</returns>
        public uint? NullValue
        {
            // Null only when a caller passed null explicitly to a constructor that takes
            // nullValue. The one- and two-argument constructors store 0.
            get { return nullValue; }
        }

        /// <summary>
        /// Gets an enum that determines whether extraction of this property is supported
        /// </summary>
        public ExtractionSupported SupportExtraction
        {
            // ExtractionSupported.Yes unless a value was passed to one of the constructors that
            // take the setting.
            get { return supportExtraction; }
        }
    }
}
