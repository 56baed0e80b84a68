/*
 * Declared nowhere in the first commit; written from its one caller (BallastAddressingCommunicator's
 * SendBallastsToLevel(level, component), which passes the Arc set type as the byte that goes with a
 * packed component-and-level command). The caller named it as if nested in BallastCommandType, which
 * an enum cannot hold; it stands here on its own. Its number is not in the first commit: the
 * caller hands it to SetBallastProperty(code, commandFrequency), which sends it as the frame's
 * repeat count, where the verify dialog gives 1 for once and the command map gives 1 for a
 * command sent once. The level command is sent once, so Arc takes 1.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum DALISetType : byte
    {
        Arc = 1
    }
}
