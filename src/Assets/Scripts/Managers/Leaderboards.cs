// Signs the player in to the leaderboard at start and reports each new high score there.
using UnityEngine;

public class Leaderboards : MonoBehaviour
{
    public static Leaderboards instance;

    public string LeaderboardId;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    void Start()
    {
        Social.localUser.Authenticate(success => { });
    }

    public void UploadScore()
    {
        if (Social.localUser.authenticated)
            Social.ReportScore(GameController.instance.HiScore, LeaderboardId, success => { });
    }
}
