/*
 * Turns game statistics into coarse bucket labels and sends them as Unity Analytics custom events.
 * The instance is set in Start, so other scripts can reach it through instance only after this
 * object's Start has run. The three AnalyticsEvent overloads pass their arguments straight to
 * Analytics.CustomEvent. GameContinue sends one "Continue" event, and GameResult reads counters
 * from GameStatus and sends two events, "Game" and "GameResult".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    [HideInInspector]
    public static AnalyticsManager instance;

    void Start()
    {
        instance = this;
    }

    public void AnalyticsEvent(string eventname)
    {
        Analytics.CustomEvent(eventname);
    }

    public void AnalyticsEvent(string eventname, Vector3 pos)
    {
        Analytics.CustomEvent(eventname, pos);
    }

    public void AnalyticsEvent(string eventname, Dictionary<string, object> param)
    {
        Analytics.CustomEvent(eventname, param);
    }

    /// <summary>
    /// Buckets value into a label stored under the key type, so the event records which range each
    /// kind of continue fell in. For example, value 100 fails the test against 150, passes the test
    /// against 96, and gives "97-150".
    /// </summary>
    public void GameContinue(int value, string type = "Watch ADs")
    {
        // This fallback label survives only for values below 0, since every value from 0 up
        // matches one of the branches.
        string _value = "error";
        if (value > 200)
            _value = "200+";
        else if (value > 150)
            _value = "151-200";
        else if (value > 96)
            _value = "97-150";
        else if (value > 80)
            _value = "81-96";
        else if (value > 64)
            _value = "65-80";
        else if (value > 48)
            _value = "49-64";
        else if (value > -1)
            _value = "0-48";

        Analytics.CustomEvent("Continue", new Dictionary<string, object>
        {
            { type, _value},
        });
    }

    /// <summary>
    /// Each chain tests thresholds from the highest down and stops at the first match, so G_SPIKE
    /// of 30 fails the test against 50, passes the test against 25, and gives "26-50". The first
    /// event groups warp, spike and diamond counts. The second covers play time, score, coins,
    /// diamonds, floors, bricks and full floors.
    /// </summary>
    public void GameResult()
    {
        string warp;
        if (GameStatus.G_WARP > 50)
            warp = "50+";
        else if (GameStatus.G_WARP > 25)
            warp = "26-50";
        else if (GameStatus.G_WARP > 10)
            warp = "11-25";
        else
            warp = "0-10";

        string spike;
        if (GameStatus.G_SPIKE > 50)
            spike = "50+";
        else if (GameStatus.G_SPIKE > 25)
            spike = "26-50";
        else if (GameStatus.G_SPIKE > 10)
            spike = "11-25";
        else
            spike = "0-10";

        string diamond;
        if (GameStatus.G_DIAMOND > 50)
            diamond = "50+";
        else if (GameStatus.G_DIAMOND > 25)
            diamond = "26-50";
        else if (GameStatus.G_DIAMOND > 10)
            diamond = "11-25";
        else
            diamond = "0-10";

        Analytics.CustomEvent("Game", new Dictionary<string, object>
        {
            { "Warp", warp },
            { "Spike",spike},
            { "Diamond",diamond},
        });


        string timeToPlay;
        // Current time in milliseconds since 1970 minus G_TIMER, so G_TIMER has to be a
        // millisecond timestamp on the same scale. For example, 200000 ms passes the test against
        // 120000, fails the one against 300000, and gives "<=5".
        long timeToDie = (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalMilliseconds - GameStatus.G_TIMER;
        if (timeToDie > 600000)//phut
            timeToPlay = ">10";
        else if (timeToDie > 300000)
            timeToPlay = "<=10";
        else if (timeToDie > 120000)
            timeToPlay = "<=5";
        else if (timeToDie > 60000)
            timeToPlay = "<=2";
        else
            timeToPlay = "<=1";

        string score;
        if (GameStatus.SCORE > 10000000)
            score = "10000000+";
        else if (GameStatus.SCORE > 5000000)
            score = "5000001-10000000";
        else if (GameStatus.SCORE > 1000000)
            score = "1000001-5000000";
        else if (GameStatus.SCORE > 500000)
            score = "500001-1000000";
        else if (GameStatus.SCORE > 100000)
            score = "100001-500000";
        else
            score = "0-100000";

        string coin;
        if (GameStatus.COIN > 200)
            coin = "200+";
        else if (GameStatus.COIN > 150)
            coin = "151-200";
        else if (GameStatus.COIN > 100)
            coin = "101-150";
        else if (GameStatus.COIN > 50)
            coin = "51-100";
        else
            coin = " 0-50";

        string diamond2;
        if (GameStatus.DIAMOND > 50)
            diamond2 = "50+";
        else if (GameStatus.DIAMOND > 25)
            diamond2 = "26-50";
        else if (GameStatus.DIAMOND > 10)
            diamond2 = "11-25";
        else
            diamond2 = "0-10";

        string floor;
        if (GameStatus.FLOOR > 200)
            floor = "200+";
        else if (GameStatus.FLOOR > 150)
            floor = "151-200";
        else if (GameStatus.FLOOR > 96)
            floor = "97-150";
        else if (GameStatus.FLOOR > 80)
            floor = "81-96";
        else if (GameStatus.FLOOR > 64)
            floor = "65-80";
        else if (GameStatus.FLOOR > 48)
            floor = "49-64";
        else
            floor = "0-48";

        string block;
        if (GameStatus.BRICK > 1000)
            block = "1000+";
        else if (GameStatus.BRICK > 500)
            block = "501-1000";
        else if (GameStatus.BRICK > 250)
            block = "251-500";
        else if (GameStatus.BRICK > 100)
            block = "101-250";
        else
            block = "0-100";

        string blfull;
        if (GameStatus.G_FLOORFULL > 200)
            blfull = "200+";
        else if (GameStatus.G_FLOORFULL > 100)
            blfull = "101-200";
        else if (GameStatus.G_FLOORFULL > 50)
            blfull = "51-100";
        else if (GameStatus.G_FLOORFULL > 25)
            blfull = "26-50";
        else
            blfull = "0-25";

        // The first entry's key and value are built from the G_GHOST and G_KEEP counts themselves
        // rather than from buckets, so each distinct pair of counts becomes its own parameter
        // name.
        Analytics.CustomEvent("GameResult", new Dictionary<string, object>
        {
            { "Spit " + GameStatus.G_GHOST, "keep " + GameStatus.G_KEEP },
            { "Time to play", timeToPlay },
            { "Score", score },
            { "Coin", coin },
            { "Diamond", diamond2 },
            { "Floor", floor },
            { "Block", block },
            { "BlFull", blfull },
        });
    }
}
