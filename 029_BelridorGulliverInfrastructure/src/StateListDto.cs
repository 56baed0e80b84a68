namespace Belridor.Gulliver.Infrastructure
{
    using System.Runtime.Serialization;
    using System.Collections.Generic;

    /// <summary>
    /// State List Dto which holds the state objects from LCS
    /// </summary>
    [DataContract]
    public class StateListDto : QTTDtoBase
    {
        /// <summary>
        /// state List
        /// </summary>
        [DataMember(Name = "StateList")]
        public StateDto[] States { get; set; }
    }
}
