/*
 * Flash commands for a light level. Stopflashing is 0 and so the default, and the three speeds are
 * the consecutive 16-bit codes 0xFF21 to 0xFF23.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum FlashRate
    {
        Stopflashing = 0x0000,                  
        LightLevelFlashFast = 0xFF21,                    
        LightLevelFlashMedium = 0xFF22,                  
        LightLevelFlashSlow = 0xFF23                    
    }
}
