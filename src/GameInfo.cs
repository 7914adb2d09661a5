/// <summary>
/// Carries the last run's end score from the game scene to the menus.
/// </summary>
public static class GameInfo
{
    public static int endScore;
}
