/// <summary>
/// A game-mode enum whose only value is Original.
/// </summary>
public enum GameMode
{
    Original
}
