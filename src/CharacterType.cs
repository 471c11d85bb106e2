/// <summary>
/// Marks a character as the player or a bot.
/// </summary>
internal enum CharacterType
{
    Player,
    Bot
}
