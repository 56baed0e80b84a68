/*
 * Finds objects flagged as needing validation in the project database and turns each live one into
 * a debouncer key. GetPendingConfigurations forwards to a static helper that runs one stored
 * procedure, reads every result set it returns, and looks up each parent object in the domain
 * object cache. Parents the cache returns as null or marks deleted are dropped.
 */
namespace Belridor.Gulliver.DomainObjects.Debouncer;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

using System.Collections.Generic;

/// <summary>
/// Provides configuration information for the debounce system from the Belridor Database.
/// </summary>
/// <typeparam name="TRequest">Type parameter specifying the request type.</typeparam>
public class ConfigurationRepository<TRequest> : IConfigurationRepository<TRequest>
    where TRequest : IRequest
{
    /// <summary>
    /// Retrieves pending SequenceOfOperation configuration items.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<DebouncerKey> GetPendingConfigurations()
    {
        return GetAllNeedsValidationConfigurations();
    }

    /// <summary>
    /// Gets the need validations from database and prepares the sequence of operations list.
    /// </summary>
    /// <returns></returns>
    private static IEnumerable<DebouncerKey> GetAllNeedsValidationConfigurations()
    {
        // Filled in row order, and nothing removes duplicates, so a parent named in several rows
        // or result sets is added once per row.
        List<DebouncerKey> sequenceOfOperations = new ();
        using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider(
            "sel_All_NeedsValidation_ProductConfigurationInformation"))
        {
            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
            // The do/while with NextResult reads rows from every result set the procedure returns,
            // not only the first; an empty result gives an empty list.
            do
            {
                while (dataReader.Read())
                {
                    uint itemId = dataReader.GetNotNullUInt32("ParentObjectId");
                    // ParentObjectType is read as a byte and cast straight to ObjectType, so the
                    // stored number must match an enum member.
                    ObjectType itemType = (ObjectType)dataReader.GetByte("ParentObjectType");
                    IDomainObject domainObject = Cache.GetCache().Get(itemType, itemId);
                    // Keys are made only for objects the cache still returns and that are not
                    // marked deleted.
                    if (domainObject != null && !domainObject.IsDeleted)
                    {
                        sequenceOfOperations.Add(new DebouncerKey { ObjectId = itemId, ObjectType = itemType });
                    }
                }
            } while (dataReader.NextResult());

            return sequenceOfOperations;
        }
    }
}
