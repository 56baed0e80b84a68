/*
 * Holds the single HardStart setting, which FixtureDTO fills for the Fan case.
 */
namespace AsBuilt.DTO
{
    public class FanLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public bool HardStart { get; set; }
    }
}
