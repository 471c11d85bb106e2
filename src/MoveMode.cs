/// <summary>
/// Ways a moving menu element repeats or ends its motion.
/// </summary>
public enum MoveMode
{
    loop,
    pingPong,
    thereAndBack,
    thereAndTeleport,
    thereAndDisable
}
