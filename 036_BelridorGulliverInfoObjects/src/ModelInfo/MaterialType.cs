/*
 * Names material kinds with no zero member, so default(MaterialType) is 0 and names none of them.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum MaterialType
    {
        Metal = 1, 
        Plastic = 2,
        Teir1Metal = 3, 
        Teir2Metal = 4
    }
}
