// The rules the menu's jobs rest on: ZPlayerPrefs and its fallbacks, Switcher's first_run rule,
// LevelManager's levels and bets, Parameters' pay tables.
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Config;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test exercises one rule directly through its static or instance members, usually after
/// TestHost.Fresh.
/// </summary>
public class RulesMenuTests
{
    [Fact]
    public void ZPlayerPrefsReadsTheNewStoreThenMovesOldStoreValuesThenReadsPlainPrefs()
    {
        TestHost.Fresh();
        ZPlayerPrefsOld.Initialize("p", "salt");
        // The old store keeps keys and values encoded with MaHoa. The first read finds "Cu" there
        // and copies it into ObscuredPrefs.
        PlayerPrefs.SetString(ZPlayerPrefsOld.MaHoa("playerName"), ZPlayerPrefsOld.MaHoa("Cu"));
        PlayerPrefs.SetString("status", "plain");
        Assert.Equal("Cu", ZPlayerPrefs.GetString("playerName"));
        Assert.Equal("Cu", ObscuredPrefs.GetString("playerName"));
        // A plain PlayerPrefs value is read as a last fallback but is not copied, so ObscuredPrefs
        // still returns "" for status.
        Assert.Equal("plain", ZPlayerPrefs.GetString("status"));
        Assert.Equal("", ObscuredPrefs.GetString("status"));
        ZPlayerPrefs.SetString("playerName", "Moi");
        Assert.Equal("Moi", ZPlayerPrefs.GetString("playerName"));
    }

    [Fact]
    public void ZPlayerPrefsNumbersFallBackAndCoinsNeverGoBelowZero()
    {
        TestHost.Fresh();
        ZPlayerPrefs.SetString("a", "1500.7");
        ZPlayerPrefs.SetString("b", "x");
        // "1500.7" is truncated to 1500. The unparseable "x" gives 0 for GetLong but the default 9
        // for GetInt and GetFloat.
        Assert.Equal(1500, ZPlayerPrefs.GetLong("a", 9));
        Assert.Equal(0, ZPlayerPrefs.GetLong("b", 9));
        Assert.Equal(9, ZPlayerPrefs.GetInt("b", 9));
        Assert.Equal(9f, ZPlayerPrefs.GetFloat("b", 9f));
        ZPlayerPrefs.SetLong("playerXu", -50);
        ZPlayerPrefs.SetLong("moneyBet", -50);
        // Only playerXu is clamped at 0; moneyBet keeps -50.
        Assert.Equal(0, ZPlayerPrefs.GetLong("playerXu"));
        Assert.Equal(-50, ZPlayerPrefs.GetLong("moneyBet"));
    }

    [Fact]
    public void ZPlayerPrefsTellsOfProfileChangesOnlyForCoinsNameAndAvatarWhenTheyChange()
    {
        TestHost.Fresh();
        var changes = new List<string>();
        System.Action heard = () => changes.Add(ZPlayerPrefs.GetString("playerXu"));
        ZPlayerPrefs.ChangeProfile += heard;
        try
        {
            ZPlayerPrefs.SetLong("playerXu", 5);
            ZPlayerPrefs.SetLong("playerXu", 5);
            ZPlayerPrefs.SetLong("moneyBet", 7);
            ZPlayerPrefs.SetInt("idAvatar", 3);
        }
        finally { ZPlayerPrefs.ChangeProfile -= heard; }
        // The first SetLong fires, and the repeated 5 and moneyBet do not. The new idAvatar fires,
        // and the handler reads playerXu, giving "5" a second time.
        Assert.Equal(new[] { "5", "5" }, changes);
    }

    static bool FirstRunAfterStart()
    {
        // A new Switcher component runs its startup again after ResetStatics, so each call sees
        // the current prefs.
        MenuTests.ResetStatics();
        new GameObject("s").AddComponent<Switcher>();
        return Switcher.Get("first_run");
    }

    [Fact]
    public void SwitcherFirstRunNeedsBothFlagsUnsetAndCoinsBelowTheFirstSalary()
    {
        TestHost.Fresh();
        Assert.True(FirstRunAfterStart());
        // The default 5 shows whether a key was written: the first run writes sound 0 and
        // first_video 1.
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 5));
        Assert.Equal(1, PlayerPrefs.GetInt("first_video", 5));
        // 999 is below the FirstSalary of 1000, so it is still a first run. Exactly 1000 is not.
        ZPlayerPrefs.SetLong("playerXu", 999);
        Assert.True(FirstRunAfterStart());
        ZPlayerPrefs.SetLong("playerXu", 1000);
        Assert.False(FirstRunAfterStart());

        TestHost.Fresh();
        // A first_run of 1 in either ZPlayerPrefs or plain PlayerPrefs ends the first run.
        ZPlayerPrefs.SetInt("first_run", 1);
        Assert.False(FirstRunAfterStart());

        TestHost.Fresh();
        PlayerPrefs.SetInt("first_run", 1);
        Assert.False(FirstRunAfterStart());
    }

    [Fact]
    public void SwitcherSavesSwitchesInvertedAndReadsThemBackAfterTheFirstRun()
    {
        TestHost.Fresh();
        ZPlayerPrefs.SetInt("first_run", 1);
        // Values are stored inverted: a stored 1 reads as false, Set(false) stores 1, and toggling
        // sound to true stores 0.
        PlayerPrefs.SetInt("sound", 1);
        FirstRunAfterStart();
        Assert.False(Switcher.Get("sound"));
        Assert.True(Switcher.Get("giong_noi"));
        Switcher.Set("giong_noi", false);
        Assert.Equal(1, PlayerPrefs.GetInt("giong_noi"));
        Switcher.Toggle("sound");
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.False(Switcher.Get("replay"));
    }

    [Fact]
    public void LevelsFollowTheCoinBoundsAndEachLevelHasThreeBets()
    {
        // Levels step at coin bounds such as 4300 for level 1 and 20000 for level 2. Each level
        // maps to three bets, and long.MaxValue gets the top three.
        Assert.Equal(0, LevelManager.MoneyToLevel(4299));
        Assert.Equal(1, LevelManager.MoneyToLevel(4300));
        Assert.Equal(2, LevelManager.MoneyToLevel(20000));
        Assert.Equal(9, LevelManager.MoneyToLevel(958500000));
        Assert.Equal("Tập Chơi", LevelManager.MoneyToLevelName(0));
        Assert.Equal("Trung Cấp", LevelManager.MoneyToLevelName(20000));
        Assert.Equal(new long[] { 20, 50, 100 }, LevelManager.GetMoneyBet(1000));
        Assert.Equal(new long[] { 100, 200, 500 }, LevelManager.GetMoneyBet(20000));
        Assert.Equal(new long[] { 20000, 50000, 100000 }, LevelManager.GetMoneyBet(long.MaxValue));
        // CheckLevelUp prefixes "+" for a rise and "-" for a drop, and returns "" when the level
        // is unchanged.
        Assert.Equal("+Sơ Cấp", LevelManager.CheckLevelUp(4300, 0));
        Assert.Equal("-Tập Chơi", LevelManager.CheckLevelUp(100, 1));
        Assert.Equal("", LevelManager.CheckLevelUp(100, 0));
    }

    [Fact]
    public void PayTablesFollowTheLevelAndTheCardValue()
    {
        TestHost.Fresh();
        var p = new Parameters();
        // At 0 coins the video and dealer salaries are 300 and 150. At 20000 coins (level 2) both
        // are five times higher.
        Assert.Equal(1000, (long)p.FirstSalary);
        Assert.Equal(300, (long)p.VideoSalary);
        Assert.Equal(150, (long)p.DealerSalary);
        ZPlayerPrefs.SetLong("playerXu", 20000);
        Assert.Equal(1500, (long)p.VideoSalary);
        Assert.Equal(750, (long)p.DealerSalary);
        Assert.InRange((long)p.ThuongTetSalary, 3000, 6000);
        // Card salary by product id pays 150000 for "50k". By amount, 10000 pays 12000 and 30000
        // pays 60000. An unknown id throws KeyNotFoundException.
        Assert.Equal(150000, (long)p.GetCardSalary("50k"));
        Assert.Equal(12000, (long)p.GetCardSalary(10000));
        Assert.Equal(60000, (long)p.GetCardSalary(30000));
        Assert.Throws<KeyNotFoundException>(() => p.GetCardSalary("1k"));
    }
}
