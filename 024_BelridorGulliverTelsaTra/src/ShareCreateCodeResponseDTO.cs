  /*
   * Holds the passcode returned after a share code is created, read from the passcode key.
   */
  namespace Belridor.Gulliver.TelsaTra
  {
    using Newtonsoft.Json;

    /// <summary>
    /// <para>
    ///  Provides the response model for a Project Sharing Create Code response.
    /// </para>
    /// </summary>
    public class ShareCreateCodeResponseDTO
    {
        /// <summary>
        /// AKA the 'passcode' - a 6 digit PIN code
        /// </summary>
        [JsonProperty("passcode")]
        public string Passcode
        {
            get; set;
        }
    }
}
