namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class contains helper methods to create differnt types of LEAP Messages
    /// </summary>
    public class LeapMessageBuilder
    {
        /// <summary>
        /// Check if message needs to be built for network settings
        /// </summary>
        /// <param name="ProcVersion"></param>
        /// <returns></returns>
        public bool CreateMessageForNetworkSetting(System.Version ProcVersion) => ProcVersion.Minor >= 201;
    }
}
