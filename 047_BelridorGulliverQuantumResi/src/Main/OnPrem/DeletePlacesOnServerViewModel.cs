/*
 * Loads the places and control systems stored on the on-premises server and shows them as a tree:
 * each place is a row, and its systems appear as child rows. The user can refresh the list or
 * delete a place or system after confirming. Reloads happen when this dialog opens and when
 * Refresh runs. Both reloads and deletes go through RunBusyActionAsync, so only one server call
 * runs at a time and both commands are disabled while it runs. A delete changes the tree locally
 * from the server's reply instead of reloading it, and it keeps the tree in the same shape that a
 * refresh builds.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.PCDesigner.OnPremSupport;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite;
using Unity;
using System.Net;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

[BelridorLogging]
public class DeletePlacesOnServerViewModel : OnPremViewModelBase
{
    #region private fields

    /// <summary>
    /// True while a server call is running. It disables both commands and makes overlapping calls
    /// return without doing anything.
    /// </summary>
    private bool isBusy;

    private readonly INonProductSpecificGlobalPreferenceManager
        nonProductSpecificGlobalPreferenceManager;

    /// <summary>
    /// Top-level rows are always places. A place holds its systems as Children only when it has
    /// more than one system.
    /// </summary>
    private ThreadSafeObservableCollection<OnPremServerPlaceItem> items = new();

    #endregion

    #region constructors

    public DeletePlacesOnServerViewModel(
        INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager)
    {
        this.nonProductSpecificGlobalPreferenceManager =
            nonProductSpecificGlobalPreferenceManager;
    }

    #endregion

    #region public properties

    /// <summary>
    /// Read from preferences on every get. The dialog-opening handler raises change notifications
    /// for this and ApiKey so that bindings pick up values edited elsewhere.
    /// </summary>
    public string ServerModeServerUrl =>
        GetPreference(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl);

    public string ApiKey =>
        GetPreference(NonProductSpecificGlobalPreferenceType.ServerModeApiKey);

    public bool IsBusy
    {
        get => isBusy;
        private set => SetProperty(ref isBusy, value);
    }

    /// <summary>
    /// Replaced as a whole on refresh, so bindings see one property change instead of one
    /// notification per added row.
    /// </summary>
    public ThreadSafeObservableCollection<OnPremServerPlaceItem> Items
    {
        get => items;
        private set => SetProperty(ref items, value);
    }

    public ICommand RefreshCommand { get; private set; } = null!;

    public ICommand DeleteItemCommand { get; private set; } = null!;

    #endregion

    #region private methods

    /// <summary>
    /// Both commands use CanExecuteWhenIdle, so they are enabled and disabled together.
    /// RunBusyActionAsync raises CanExecuteChanged before and after each call.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        RefreshCommand =
            new DelegateCommand<object>(Refresh, CanExecuteWhenIdle, true);
        DeleteItemCommand =
            new DelegateCommand<object>(DeleteItem, CanExecuteWhenIdle, true);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Only the modal-dialog event whose data names this view starts a reload. Other dialogs
        // opening leave the list unchanged.
        SubscribeToUICommunicationEvent<ModalDialogOpenClose>(
            OnDialogOpening,
            UICommunicationType.ShowingModalDialog,
            args => args.Data?.ToString() == "DeletePlacesOnServerView");
    }

    private async void OnDialogOpening(UICommunicationEventArgs a)
    {
        RaisePropertyChangedEventAsync(nameof(ServerModeServerUrl));
        RaisePropertyChangedEventAsync(nameof(ApiKey));
        // Errors are not shown when the dialog opens. A failed load is only logged, and the list
        // keeps its old contents.
        await RefreshPlacesAsync(false);
    }

    private async void Refresh(object a)
    {
        // An explicit refresh shows failures to the user.
        await RefreshPlacesAsync(true);
    }

    private async void DeleteItem(object parameter)
    {
        // Any parameter that is not a list item is ignored.
        if (parameter is not OnPremServerPlaceItem item)
        {
            return;
        }

        // Any answer other than Yes stops before a request is sent.
        if (MessageDialogService.ShowYesNo(
                GetDeleteConfirmationMessage(item),
                CustomDialogIcons.Question) != CustomDialogResults.Yes)
        {
            return;
        }

        await RunBusyActionAsync(async cancellationToken =>
        {
            var client = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();

            // Places and systems use different delete endpoints. Both replies go through
            // ApplyDeleteResponse, which uses the returned ids to decide whether the tree changes.
            if (item.IsPlace)
            {
                var deleteResponse =
                    await client.DeletePlace(item.Xid, cancellationToken);
                Log.LogInformation(
                    "Successfully deleted place '{PlaceName}' (XID: {Xid}) from server '{ServerUrl}'",
                    item.Name,
                    item.Xid,
                    ServerModeServerUrl);
                ApplyDeleteResponse(item, deleteResponse);
            }
            else
            {
                var deleteResponse =
                    await client.DeleteSystemCluster(item.Xid, cancellationToken);
                Log.LogInformation(
                    "Successfully deleted system '{SystemName}' (XID: {Xid}) from server '{ServerUrl}'",
                    item.Name,
                    item.Xid,
                    ServerModeServerUrl);
                ApplyDeleteResponse(item, deleteResponse);
            }
        }, true);
    }

    /// <summary>
    /// A row is removed only when the server returns its id, compared ordinally. If the id is not
    /// returned, the tree stays as it is until the next refresh.
    /// </summary>
    private void ApplyDeleteResponse(OnPremServerPlaceItem item, DeleteResponse response)
    {
        if (item.IsPlace)
        {
            if (string.Equals(
                    response.DeletedPlaceId,
                    item.Xid,
                    StringComparison.Ordinal))
            {
                Items.Remove(item);
            }

            return;
        }

        // A null id list counts as nothing deleted.
        if (response.DeletedSystemClusterIds == null ||
            !response.DeletedSystemClusterIds.Contains(
                item.Xid,
                StringComparer.Ordinal))
        {
            return;
        }

        // Systems live only under places, so the parent is found by checking which top-level row
        // contains the item.
        var parentPlace = Items.FirstOrDefault(place => place.Children.Contains(item));
        if (parentPlace == null)
        {
            return;
        }

        parentPlace.Children.Remove(item);

        // This matches the shape a refresh builds, where a place with a single system has no
        // children and shows that system's type itself. For example, 3 children minus one leaves
        // 2, so nothing else changes. 2 children minus one leaves 1, so the place row is replaced
        // by a childless place that shows the remaining system's type.
        if (parentPlace.Children.Count != 1)
        {
            return;
        }

        var remainingSystem = parentPlace.Children[0];
        var convertedPlace = new OnPremServerPlaceItem(
            parentPlace.Xid,
            parentPlace.Name,
            GetDisplaySystemType(remainingSystem.SystemType),
            true);
        // The index is always found because parentPlace was taken from Items.
        var itemIndex = Items.IndexOf(parentPlace);
        Items[itemIndex] = convertedPlace;
    }

    private async Task RefreshPlacesAsync(bool showErrors)
    {
        await RunBusyActionAsync(async cancellationToken =>
        {
            var placeApiService =
                OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
            await RefreshPlacesCoreAsync(
                placeApiService,
                cancellationToken);
        }, showErrors);
    }

    private async Task RefreshPlacesCoreAsync(
        IOnPremPlaceApiService placeApiService,
        CancellationToken cancellationToken)
    {
        // Reads places in pages of 100 until the server stops returning a continuation token.
        var placesResult = await GetAllPlacesAsync(
            placeApiService,
            cancellationToken,
            "100");
        // Systems for every place are fetched at the same time. Task.WhenAll returns its results
        // in input order, so rows follow the server's place order. If any single call fails, the
        // whole refresh fails and Items is not replaced.
        var placeItems = await Task.WhenAll(
            placesResult.Select(async place =>
            {
                var systems = await placeApiService.GetSystemsForPlace(
                    place.Xid,
                    cancellationToken);
                var children = new ThreadSafeObservableCollection<OnPremServerPlaceItem>();

                // Tree shape: a place with 0 systems has no children and a blank type. With 1
                // system it has no children and shows that system's type. With 2 or more it has
                // one child per system and a blank type.
                if (systems.Count > 1)
                {
                    foreach (var system in systems)
                    {
                        children.Add(new OnPremServerPlaceItem(
                            system.Xid,
                            system.Name,
                            GetDisplaySystemType(system.SystemType),
                            false));
                    }
                }

                var placeSystemType = systems.Count == 1
                    ? GetDisplaySystemType(systems[0].SystemType)
                    : string.Empty;

                return new OnPremServerPlaceItem(
                    place.Xid,
                    place.Name,
                    placeSystemType,
                    true,
                    children);
            }));

        var rebuiltItems = new ThreadSafeObservableCollection<OnPremServerPlaceItem>();
        foreach (var placeItem in placeItems) { rebuiltItems.Add(placeItem); }
        Items = rebuiltItems;
    }

    /// <summary>
    /// A call that arrives while busy returns at once without running. A second click, or a refresh
    /// during a delete, is dropped rather than queued.
    /// </summary>
    private async Task RunBusyActionAsync(
        Func<CancellationToken, Task> action,
        bool showErrors)
    {
        if (IsBusy)
        {
            return;
        }

        IsBusy = true;
        RaiseCanExecuteChanged(RefreshCommand);
        RaiseCanExecuteChanged(DeleteItemCommand);

        // Each run gets a new token source, which is disposed when the run ends.
        using var cancellationTokenSource = new CancellationTokenSource();
        try
        {
            await action(cancellationTokenSource.Token);
        }
        catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            // A 401 reply shows a localized "unable to communicate" message instead of the
            // exception text.
            Log.LogError(ex, "Delete places on server failed because the API key is invalid.");
            if (showErrors)
            {
                MessageDialogService.ShowError(
                    languageManager.GetString(I18NStringKey.UnableToCommunicateWithServer));
            }
        }
        catch (Exception ex)
        {
            // Any other failure shows the raw exception message when errors are allowed.
            Log.LogError(ex, "Delete places on server request failed.");
            if (showErrors)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        finally
        {
            // Runs after failures too, so the commands always become enabled again.
            IsBusy = false;
            RaiseCanExecuteChanged(RefreshCommand);
            RaiseCanExecuteChanged(DeleteItemCommand);
        }
    }

    private bool CanExecuteWhenIdle(object a)
    {
        return !IsBusy;
    }

    /// <summary>
    /// A missing preference gives an empty string, never null.
    /// </summary>
    private string GetPreference(
        NonProductSpecificGlobalPreferenceType preferenceType)
    {
        return nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(
            preferenceType)?.ToString() ?? string.Empty;
    }

    private static string GetDeleteConfirmationMessage(OnPremServerPlaceItem item)
    {
        return item.IsPlace
            ? languageManager.GetString(
                I18NStringKey.DeletePlaceOnServerConfirmationWithName,
                item.Name)
            : languageManager.GetString(
                I18NStringKey.DeleteSystemOnServerConfirmationWithName,
                item.Name);
    }

    /// <summary>
    /// Known system codes from the server map to localized labels, and some codes share a label.
    /// Any other value, including an empty one, is shown unchanged.
    /// </summary>
    private static string GetDisplaySystemType(string systemType)
    {
        return systemType switch
        {
            "RA" or "RadioRA3" => languageManager.GetString(
                I18NStringKey.PlaceTypeRadioRa),
            "HW" or "Homeworks" => languageManager.GetString(
                I18NStringKey.PlaceTypeHWQS),
            "myRoomXC" or "MyRoom" => languageManager.GetString(
                I18NStringKey.PlaceTypeMyRoom),
            "Athena" => languageManager.GetString(
                I18NStringKey.PlaceTypePhoenix),
            var value => value,
        };
    }

    #endregion

    #region private fields

    private static ILogger<DeletePlacesOnServerViewModel> Log =>
        BelridorLogging<DeletePlacesOnServerViewModel>.Log;

    #endregion
}
