/*
 * Hands out sequential uint ids from one static counter shared by the whole process. The counter
 * is pre-incremented, so after Initialize(0) the first id is 1, and getCurrentId reads the last id
 * issued without advancing it.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    public static class FloorPlanIdFetcher
    {
        private static uint currentId;

        public static uint getNextId()
        {
            currentId++;
            return currentId;
        }

        public static void Initialize(uint initialValue)
        {
            currentId = initialValue;
        }

        public static uint getCurrentId()
        {
            return currentId;
        }
    }
}
