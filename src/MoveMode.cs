/// <summary>
/// Ways a moving menu element repeats or ends its motion.
/// </summary>
public enum MoveMode
{
    loop,
    there = loop,
    resetAtEnd = loop,
    pingPong,
    thereAndBack,
    thereAndTeleport,
    thereAndDisable
}
