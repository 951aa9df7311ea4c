// Stand-in for Unity's Social API (leaderboard sign-in): the local user signs in; a reported score is logged and succeeds.
using System;

namespace UnityEngine;

public interface ILocalUser
{
    bool authenticated { get; }
    void Authenticate(Action<bool> callback);
}

public static class Social
{
    static LocalUser user;
    public static ILocalUser localUser => user ?? (user = new LocalUser());

    public static void ReportScore(long score, string board, Action<bool> callback)
    {
        Debug.Log("Social: score " + score + " reported to " + board);
        callback(true);
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}
