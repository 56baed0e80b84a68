/*
 * Lists the upgrade modes a caller can choose; EMPTY, the zero value, is the default.
 */
namespace QS_Flash_Tool
{
    public enum ENUM_UPGRADE_MODE
    {
        EMPTY,
        OLD_ALGO,
        OLD_ALGO_BLOCK_COMM,
        NEW_ALGO,
        NEW_ALGO_BLOCK_COMM
    }
}
