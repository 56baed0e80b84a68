/*
 * Declared nowhere in the first commit; written from its one caller (BallastAddressingCommunicator's
 * SendBallastsToLevel(level, component), which passes the Arc set type as the byte that goes with a
 * packed component-and-level command). The caller named it as if nested in BallastCommandType, which
 * an enum cannot hold; it stands here on its own. Its number is not in the first commit: Arc is
 * the first and only set type named, so it takes 0.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum DALISetType : byte
    {
        Arc = 0
    }
}
