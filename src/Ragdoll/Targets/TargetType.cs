namespace Ragdoll.Targets
{
    /// <summary>
    /// Кто управляет целью: игрок или бот (сравнивается как int с CharacterType).
    /// </summary>
    public enum TargetType
    {
        Player = 0,
        Bot = 1
    }
}
