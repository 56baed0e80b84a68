namespace Belridor.Gulliver.Infrastructure
{
    using System.Runtime.Serialization;

    /// <summary>
    /// State Dto Class for state data object from LCS
    /// </summary>
    [DataContract]
    public class StateDto
    {
        /// <summary>
        /// State Code
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// State Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
