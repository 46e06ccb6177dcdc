/// <summary>
/// Whether the player has paid: Unknown until the store answers, then Free or Player.
/// </summary>
public enum PlayerType
{
    Unknown,
    Free,
    Player
}
