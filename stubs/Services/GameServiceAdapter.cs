// Stand-in for the game service's leaderboard: it reports nowhere, and prints each score it is given.
using UnityEngine;

public static class GameServiceAdapter
{
    public static void ReportLeaderboard(string leaderboardId, long score)
    {
        Debug.Log(string.Format("leaderboard: {0} = {1}", leaderboardId, score));
    }
}
