/*
 * Answers whether a model info id is available to the current user's sales channels. The user's
 * channel types are mapped to toolbox platform types, and a stored procedure in the model info
 * database returns the matching model ids. That list is kept in a field until the product type
 * changes or cleanup runs. For a dummy user the list is rebuilt on every lookup instead of being
 * reused.
 */
namespace Belridor.Gulliver.DomainObjects.Database;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

/// <summary>
/// Channel manager.
/// </summary>
[BelridorLogging]
public class ChannelManager : CoreInfrastructure.Singleton<ChannelManager>
{
    #region Fields

    /// <summary>
    /// same variable to maintain a list.
    /// </summary>
    private List<uint> listOfChannelCompatibleModels;

    #endregion

    #region Constructors

    /// <summary>
    /// Prevents a default instance of the <see cref="ChannelManager"/> class from being created.
    /// </summary>
    private ChannelManager()
    {
        // Subscribed in the private constructor so the single instance drops its cached list
        // whenever the product type changes; OnCleanUp removes this handler.
        GulliverConfiguration.Instance.ProductTypeChanged += GulliverConfiguration_ProductTypeChanged;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the channel types.
    /// </summary>
    /// <value>The channel types.</value>
    private ChannelTypes UserChannels
    {
        get
        {
            // Read from the current user on every access, so the list is built from whichever user
            // is current when it is rebuilt.
            return UserManager.Instance.GetCurrentUser().ChannelTypes;
        }
    }

    /// <summary>
    /// Gets the ListOfChannelCompatibleModels.
    /// </summary>
    /// <value>The ListOfChannelCompatibleModels.</value>
    private List<uint> ListOfChannelCompatibleModels
    {
        get
        {
            // Rebuilds when nothing is cached, and always when the current user is a dummy user,
            // so a dummy user's list is never reused.
            if ((listOfChannelCompatibleModels == null) || UserManager.Instance.IsCurrentUserADummyUser())
            {
                listOfChannelCompatibleModels = GetChannelCompatibleModels();
            }

            return listOfChannelCompatibleModels;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Related to product type change.
    /// </summary>
    private void GulliverConfiguration_ProductTypeChanged()
    {
        // Clearing the field makes the next ListOfChannelCompatibleModels read query the database
        // again.
        listOfChannelCompatibleModels = null;
    }

    /// <summary>
    /// This will be automatically called by the base class at destruction.
    /// Your destruction logic goes here.
    /// </summary>
    protected override void OnCleanUp()
    {
        // Unsubscribes so the configuration event no longer holds this instance, then drops the
        // cached list before the base cleanup runs.
        GulliverConfiguration.Instance.ProductTypeChanged -= GulliverConfiguration_ProductTypeChanged;
        listOfChannelCompatibleModels = null;
        base.OnCleanUp();
    }

    /// <summary>
    /// Checks whether a the model is compatible with the user channels.
    /// </summary>
    /// <param name="modelInfoId">The model info id.</param>
    /// <returns>true/false.</returns>
    public bool IsModelCompatiblewithUserChannels(uint modelInfoId)
    {
        // A linear search over the cached list; the first call, or any call after a reset, runs
        // the database query first.
        return this.ListOfChannelCompatibleModels.Contains(modelInfoId);
    }

    /// <summary>
    /// Gets the list of model info ids compatible to the user channels.
    /// </summary>
    /// <returns></returns>
    private List<uint> GetChannelCompatibleModels()
    {
        List<uint> list = new List<uint>();
        // The user's ChannelTypes become a ToolboxPlatformTypes value, which is passed to the
        // procedure as a single integer parameter.
        ToolboxPlatformTypes supportedPlatformTypes = UserChannels.GetSupportedToolboxPlatformTypesForChannelType();
        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider(
            "sel_ModelInfoForToolboxPlatformTypes", true))
        {
            provider.Add("@ToolboxPlatformType", new int?(Convert.ToInt32(supportedPlatformTypes)));
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
                // Each returned row adds one id and duplicates are kept; an empty result means no
                // model is compatible with the user's channels.
                list.Add(reader.GetNotNullUInt32("ModelInfoID"));
            }
        }

        return list;
    }
    #endregion

    #region Logging

    /// <summary>
    /// Logger for this class.
    /// </summary>
    private static ILogger<ChannelManager> Log
    {
        get { return BelridorLogging<ChannelManager>.Log; }
    }

    #endregion
}
