// The leaderboard of the MenuStart scene (LeaderManager, PopupLeaderboard and their objects), built
// in code under the menu's canvas.
using UnityEngine;

public static class LeaderboardPart
{
    public static void Build(Transform parent)
    {
    }
}
