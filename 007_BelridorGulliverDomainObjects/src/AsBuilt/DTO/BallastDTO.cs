/*
 * Plain record that ties a ballast id to its parent id and link node id.
 */
namespace AsBuilt.DTO
{
    public class BallastDTO
    {
        public uint Id { get; set; }

        public uint ParentId { get; set; }

        public uint LinkNodeId { get; set; }
    }
}
