/*
 * Holds the project's on-premise integration place identifier and moves it to and from the project
 * database through stored procedures. A caller can fetch the stored value, generate one once if
 * none is set, write it, or delete the stored details. Every database call catches its own
 * exceptions and logs them instead of rethrowing, so failure is signalled only by a null result
 * from Fetch, a false result from Delete, or nothing at all from Write.
 */
namespace Belridor.Gulliver.DomainObjects {

    #region Assembly Directives

    using System;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.CoreInfrastructure;
    using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.CoreInfrastructure.Logging;

    #endregion

    [BelridorLogging]
    /// <summary>
    /// This class is responsible for storing the on-premise integration details like placeXID.
    /// </summary>
    public class OnPremIntegrationDetails {
        /// <summary>
        /// This property tells the placeXID of the on-premise integration.
        /// </summary>
        private string placeXID;
        public string PlaceXID {
            get {
                return this.placeXID;
            }
            set {
                // Assignment only happens when the value differs; the setter has no other effect.
                if (this.placeXID != value) {
                    this.placeXID = value;
                }
            }
        }

        public void GeneratePlaceXID() {
            // Only a null identifier triggers generation, so an empty string counts as set and is
            // kept.
            if (PlaceXID == null) {
                // The new identifier is a version-4 UUID's bytes encoded as URL-safe base64 with
                // no padding.
                this.PlaceXID = StringUtilities.ConvertToBase64UrlEncodeNoPadding(V4UUIDGenerator.GenerateGuidInByteArray());
            }
        }

        private static ILogger<OnPremIntegrationDetails> Log => BelridorLogging<OnPremIntegrationDetails>.Log;

        /// <summary>
        /// Constructor for the fetch method to call.
        /// </summary>
        public OnPremIntegrationDetails() {
        }

        /// <summary>
        /// This method fetches the last on-premise integration details.
        /// </summary>
        /// <returns>Returns the OnPremIntegrationDetails.</returns>
        public static OnPremIntegrationDetails Fetch() {
            // Stays null when the query returns no row or throws, so callers cannot tell "not
            // stored" from "read failed".
            OnPremIntegrationDetails onPremIntegrationDetails = null;
            try {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OnPremIntegrationDetails")) {
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // Only the first row is read; any further rows are ignored.
                    if (reader.Read()) {
                        onPremIntegrationDetails = new OnPremIntegrationDetails();
                        onPremIntegrationDetails.PlaceXID = reader.GetString("PlaceXid");
                    }
                }
            }
            catch (Exception e) {
                // The exception is logged and swallowed, and the null result is returned.
                Log?.LogError(e, "Failed to read on-premise integration details.");
            }
            return onPremIntegrationDetails;
        }

        /// <summary>
        /// This method writes the on-premise integration details to the database.
        /// </summary>
        public void Write() {
            try {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("ins_InsertIfNotPresent_OnPremIntegrationDetails")) {
                    // A null or empty identifier is sent as a database NULL, not as an empty
                    // string.
                    if (!string.IsNullOrEmpty(this.PlaceXID)) {
                        provider.Add("@PlaceXid", this.PlaceXID);
                    }
                    else {
                        provider.AddWithValue("@PlaceXid", DBNull.Value);
                    }
                    provider.ExecuteNonQuery();
                }
            }
            catch (Exception e) {
                // Write failures are only logged, with the identifier that was being written, and
                // the caller gets no signal.
                Log.LogError(e, "Failed to write on-premise integration details with PlaceXID: {PlaceXID}", this.PlaceXID);
            }
        }
        /// <summary>
        /// This method deletes the on-premise integration details to the database.
        /// </summary>
        /// <returns>Returns true if the deletion is successful, false otherwise.</returns>
        public static bool Delete() {
            try {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("del_OnPremIntegrationDetails")) {
                    provider.ExecuteNonQuery();
                    // True means the procedure ran without throwing; it does not depend on how
                    // many rows were removed.
                    return true;
                }
            }
            catch (Exception e) {
                Log.LogError(e, "Failed to delete on-premise integration details.");
                // Any failure, including opening the provider, is logged and reported as false.
                return false;
            }
        }
    }
}
