/*
 * Maps between domain objects and XML element names, and builds or removes child objects during
 * import. An element name is an object's ObjectType name, or the CLR type name for objects that
 * are not domain objects. GetObjectType reverses the mapping and falls back to ushort.MaxValue for
 * unknown names. CreateObject adds a new child of the element's type to a matching parent and lets
 * it read its values. If reading fails, DeleteObject removes the partly built object; for command
 * and argument types it deletes the enclosing command set instead.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.ImportExportXml
{
    public class XmlObjectFactory
    {
        internal const string IsNull = "IsNull";
        internal const string RootElementName = "RootImportExport";
        /// <summary>
        /// Written here for ImportXmlContent.FileFormatVersion, which IntegrationCommand reads: the
        /// root attribute that carries the format version, and the version this program writes (2: integration
        /// commands carry their direction and type). A file without the attribute is of version 1.
        /// </summary>
        internal const string FileFormatVersionName = "FileFormatVersion";
        internal const int CurrentFileFormatVersion = 2;

        internal static string GetElementName(IXml objectToWrite)
        {
            IDomainObject domainObject = objectToWrite as IDomainObject;
            string elementName = string.Empty;
            if (domainObject != null)
            {
                // Example: a domain object whose ObjectType is IntegrationCommandSet gets the
                // element name "IntegrationCommandSet".
                elementName = ((IObjectWithIdentifierAndEnumeratedType<UInt32, ObjectType>)domainObject).ObjectType.ToString();
            }
            else
            {
                elementName = objectToWrite.GetType().Name;
            }
            return elementName;
        }

        /// <summary>
        /// Gets the object type named by the element, or ushort.MaxValue if no such type exists.
        /// </summary>
        /// <param name="elementName"></param>
        internal static ObjectType GetObjectType(string elementName)
        {
            // Example: "IntegrationCustomCommand" parses to that member. Any unknown name, and any
            // number text, yields the ushort.MaxValue fallback, because IsDefined with a string
            // checks only member names.
            ObjectType objectType = (ObjectType)ushort.MaxValue;

            if (Enum.IsDefined(typeof(ObjectType), elementName))
            {
                objectType = (ObjectType)Enum.Parse(typeof(ObjectType), elementName);
            }
            return objectType;
        }

        private static ObjectType GetObjectTypeToDelete(ObjectType childObjectType)
        {
            ObjectType result = childObjectType;
            // Commands and arguments are removed by deleting the command set that contains them.
            if (childObjectType == ObjectType.IntegrationCustomCommand || childObjectType == ObjectType.IntegrationCommandArgument)
            {
                result = ObjectType.IntegrationCommandSet;
            }
            return result;
        }

        internal static bool CreateObject(ImportXmlContent reader, DomainObjectBase parent)
        {
            bool result = true;
            // A null or already deleted parent returns false without creating anything.
            if (parent != null && !parent.IsDeleted)
            {
                ObjectType elementType = GetObjectType(reader.XName);
                IXmlDomainObject domainObject = null;
                try
                {
                    #region creates object which is child of corresponding parent memeber ot domain object's member collection

                    // Only command sets under a ProcessorSystem and custom commands under a
                    // command set are created. Other types, or a parent of the wrong kind, leave
                    // domainObject null and still return true.
                    switch (elementType)
                    {
                        case ObjectType.IntegrationCommandSet:
                            ProcessorSystem ps = parent as ProcessorSystem;
                            if (ps != null)
                            {
                                domainObject = ps.AddNewIntegrationCommandSet();
                            }
                            break;
                        case ObjectType.IntegrationCustomCommand:
                            var commandSet = parent as IntegrationCommandSet;
                            if (commandSet != null)
                            {
                                domainObject = commandSet.AddNewIntegrationCommand();
                            }
                            break;
                        default:
                            break;
                    }

                    if (domainObject != null)
                    {
                        domainObject.ReadFromXml(reader);
                    }
                    #endregion
                }
                catch (Exception)
                {
                    // If the Add call itself threw, domainObject is null and DeleteObject does
                    // nothing. Otherwise the partly read object, or its command set, is deleted.
                    DeleteObject(domainObject);
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        internal static void DeleteObject(IXmlDomainObject domainObject)
        {
            DomainObjectBase deleteObject = domainObject as DomainObjectBase;
            if(deleteObject != null)
            {
                // Example: an IntegrationCommandArgument maps to IntegrationCommandSet, so the
                // ancestor of that type is found and deleted instead.
                ObjectType currentObjectType = GetObjectTypeToDelete(deleteObject.ObjectType);
                if (deleteObject.ObjectType != currentObjectType)
                {
                    deleteObject = deleteObject.GetAncestorObject(currentObjectType);
                }           
                deleteObject.Delete();
            }            
        }
    }
}
