/// <summary>
/// Static holder imported with <c>using static</c> by AchievementsManager; it declares no member
/// that the code uses.
/// </summary>
public static class GameSignals
{
}
