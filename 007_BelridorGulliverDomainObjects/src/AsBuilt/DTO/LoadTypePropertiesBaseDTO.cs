namespace AsBuilt.DTO
{
    /// <summary>
    /// Base class for as-built load type properties
    /// </summary>
    public class LoadTypePropertiesBaseDTO
    {
        /// <summary>
        /// The load type properties type
        /// </summary>
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadTypePropertiesType LoadTypePropertiesType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadTypePropertiesBaseDTO"/> class.
        /// </summary>
        public LoadTypePropertiesBaseDTO()
        {
        }
    }
}
