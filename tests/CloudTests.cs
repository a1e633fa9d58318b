// Cloud and leaderboard, and the update prompt, over the Firebase stand-in, from the Loading scene
// to the menu. Task continuations run on thread-pool threads, so WaitFor runs
// frames until what they write has arrived.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance of this class for each test, so the constructor and Dispose wrap
/// every test. Each test starts from a fresh host and the default seed. Dispose clears the seed
/// variable again, so a seed one test edited does not outlive it.
/// </summary>
public class CloudTests : IDisposable
{
    /// <summary>
    /// These flags reach FirebaseDatabase's private static field in Cloud.
    /// </summary>
    const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
    readonly string id;

    /// <summary>
    /// id is read after the host reset and the new cloud. The tests build their database paths
    /// under leaders/ and users/ from it.
    /// </summary>
    public CloudTests()
    {
        TestHost.Fresh();
        Cloud(null);
        id = DeviceUniqueIdentifier.Id;
    }

    public void Dispose()
    {
        Cloud(null);
    }

    /// <summary>A new cloud: the database read again from the default seed edited by edit (none: as it is).</summary>
    static void Cloud(Func<string, string> edit)
    {
        // A null seed clears the environment variable, which selects the default seed file.
        string seed = null;
        if (edit != null)
        {
            // A new Guid in format "N" (32 hex digits, no hyphens) gives each edited seed its own
            // temp file, so no two tests write the same file.
            seed = Path.Combine(Path.GetTempPath(), "phom-seed-" + Guid.NewGuid().ToString("N") + ".json");
            // The edit is applied to the text of firebase-seed.json from the test output folder.
            // In the tests it is a string replace or regex, so a pattern that does not match
            // leaves the seed as it is.
            File.WriteAllText(seed, edit(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "firebase-seed.json"))));
        }
        Environment.SetEnvironmentVariable("PHOM_FIREBASE_SEED", seed);
        // Nulling the cached instance makes the next FirebaseDatabase.DefaultInstance build a new
        // database, which reads the seed chosen just above.
        typeof(FirebaseDatabase).GetField("instance", Static).SetValue(null, null);
        // Signing out means no user from an earlier test is current when the game starts again.
        FirebaseAuth.DefaultInstance.SignOut();
    }

    /// <summary>
    /// MenuTests.Start restarts the program and returns with the menu up. The extra Engine.Wait(1)
    /// runs one more second of frames before the test reads the cloud.
    /// </summary>
    static void Start()
    {
        MenuTests.Start();
        Engine.Wait(1);
    }

    /// <summary>
    /// This allows at most 400 tries, each a 5 ms sleep and one frame, so about 2 s of sleeping in
    /// all. The final Assert checks once more, so a condition that comes true on the last frame
    /// still passes.
    /// </summary>
    static void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++) { Thread.Sleep(5); Engine.Frame(); }
        Assert.True(done());
    }

    /// <summary>
    /// The read is answered while frames run, so this loops Engine.Frame until the task completes.
    /// Value is null when nothing is stored at the path; the tests cast numbers to long and objects
    /// to Dictionary&lt;string, object&gt;.
    /// </summary>
    static object Db(string path)
    {
        Task<DataSnapshot> read = FirebaseDatabase.DefaultInstance.GetReference(path).GetValueAsync();
        while (!read.IsCompleted) Engine.Frame();
        return read.Result.Value;
    }

    /// <summary>
    /// Unlike MenuTests.Player, this only writes the three preferences. It neither sets first_run
    /// nor starts the program.
    /// </summary>
    static void Returning(string name, long xu, int avatar)
    {
        ZPlayerPrefs.SetString("playerName", name);
        ZPlayerPrefs.SetLong("playerXu", xu);
        ZPlayerPrefs.SetInt("idAvatar", avatar);
    }

    /// <summary>
    /// For example, tab "Top" lists the children of Canvas/PopupLeaderboard/ScrollTop/Content, one
    /// per leaderboard row.
    /// </summary>
    static List<GameObject> Rows(string tab) => Commands.Children(Commands.Find("Canvas/PopupLeaderboard/Scroll" + tab + "/Content"));
    static string Text(GameObject row, string child) => row.transform.Find(child).GetComponent<Text>().text;
    /// <summary>
    /// NumberStyles.Number accepts group separators, so a grouped coin cell parses back to the
    /// plain number when the game formats it in the same current culture.
    /// </summary>
    static long Xu(GameObject row) => long.Parse(Text(row, "TextXu"), NumberStyles.Number, CultureInfo.CurrentCulture);

    [Fact]
    public void ReachingTheMenuSignsInWritesThePlayerUploadsSavedMatchesOnceAndReadsTheVersion()
    {
        // Changing the seeded version from 1.0 to 1.3 lets the test see the cloud version copied
        // into nowVersion.
        Cloud(s => s.Replace("\"version\": \"1.0\"", "\"version\": \"1.3\""));
        Returning("Lan", 5000, 12);
        // With a bet of 100, one automatic round in the Play scene leaves one match in the local
        // savedMatchs list. xu is the coin count after that round.
        ZPlayerPrefs.SetLong("moneyBet", 100);
        TestHost.Load("Play");
        TestHost.RoundOnAuto();
        long xu = ZPlayerPrefs.GetLong("playerXu");

        Start();
        // This waits for two things at once: the upload of saved matches and the version read.
        // They finish on thread-pool continuations in no fixed order.
        WaitFor(() => Db("matchsSaved") != null && ZPlayerPrefs.GetString("nowVersion") == "1.3");
        Assert.True(FirebaseAuth.DefaultInstance.CurrentUser.IsAnonymous);
        Assert.Equal("Lan", Db("leaders/" + id + "/name"));
        Assert.Equal(12L, Db("leaders/" + id + "/avatar"));
        Assert.Equal(xu, Db("leaders/" + id + "/chip"));
        Assert.Equal(xu, Db("users/" + id + "/chip"));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Db("users/" + id + "/currentDevice"));
        var saved = (Dictionary<string, object>)Db("matchsSaved");
        JSONObject match = new JSONObject((string)Assert.Single(saved.Values));
        // The tuple checks in one step that the bet is 100, that the first player's money before
        // the round is 5000, and that there are four deals and four ranks.
        Assert.Equal((100, 5000, 4, 4), (match.GetField("bet").i, match.GetField("money").list[0].i, match.GetField("phatBai").list.Count, match.GetField("bxh").list.Count));
        // The first money change equals the coins gained over the round. For example, ending on
        // 5200 from 5000 gives 200.
        Assert.Equal(xu - 5000, match.GetField("moneyChange").list[0].i);
        // After the upload the local list is emptied.
        Assert.Equal("", PlayerPrefs.GetString("savedMatchs"));
        Assert.Equal("Bảng xếp hạng mới và sửa lỗi nhỏ.", ZPlayerPrefs.GetString("newFeatures"));

        Start();
        // A second start has nothing local left to send, so matchsSaved still holds exactly one
        // match.
        Assert.Single((Dictionary<string, object>)Db("matchsSaved"));
    }

    [Fact]
    public void ANewerCloudVersionBringsTheUpdatePromptWithItsFeaturesOnTheNextStart()
    {
        Returning("Lan", 5000, 0);
        // The first start of a returning player has the name; the second start is asserted to show
        // the welcome-back chat with no notice board.
        Start();
        Start();
        Assert.Contains("quay trở lại", TestHost.Run("look Canvas/Lily"));
        Assert.Empty(Commands.Children(GameObject.Find("CanvasNoti")));

        Cloud(s => s.Replace("\"version\": \"1.0\"", "\"version\": \"1.1\""));
        Start();
        // The first start after the cloud moves to 1.1 only records nowVersion, and no prompt
        // appears yet.
        WaitFor(() => ZPlayerPrefs.GetString("nowVersion") == "1.1");
        Assert.Empty(Commands.Children(GameObject.Find("CanvasNoti")));
        // The prompt comes on the following start. The look output writes the body's line break as
        // \n, so the features line is asserted right after a break.
        Start();
        string board = TestHost.Run("look CanvasNoti");
        Assert.Contains("\\nBảng xếp hạng mới và sửa lỗi nhỏ.", board);
        Assert.Contains("ButtonYes/Text  text=\"Ok\"", board);
        Assert.Contains("ButtonNo/Text  text=\"Để sau\"", board);
    }

    [Fact]
    public void TheLeaderboardListsThePlayersRangeAndTheTopByCoinsLoadsMoreAtTheEndAndSavesTheStatus()
    {
        Cloud(s => s.Replace("a2c95f0e18b7d463", id));   // the player holds rank 3
        Returning("Lan", 5000, 7);
        Start();
        // The start-up upload rewrites the player's seeded chip to 5000. The test waits for it so
        // the leaderboard reads the new value.
        WaitFor(() => (long?)Db("leaders/" + id + "/chip") == 5000);
        TestHost.Run("click Canvas/ButtonLeaderboard", "wait 2");

        // The player's page is the block of one hundred ranks holding it, so rank 3 shows
        // "(1-100)".
        Assert.Contains("text=\"(1-100)\"", TestHost.Run("look Canvas/PopupLeaderboard/MyRankRange"));
        List<GameObject> mine = Rows("MyRank");
        Assert.Equal(8, mine.Count);   // ranks 1..8 around rank 3
        Assert.Equal(mine.Select(Xu).OrderByDescending(x => x), mine.Select(Xu));
        // The player's chip is now 5000, the lowest of the eight rows. With the rows sorted by
        // coins, its row is the last one, index 7, although the seed ranks it 3.
        Assert.Equal("Lan - " + Config.LevelManager.MoneyToLevelName(5000), Text(mine[7], "TextTen"));
        // Only the player's row takes the highlight colour; the other rows stay white.
        Assert.Equal((Color)Const.MauDoXepHang, mine[7].GetComponent<Image>().color);
        Assert.Equal(Color.white, mine[2].GetComponent<Image>().color);
        Assert.Equal("Minh Thư - " + Config.LevelManager.MoneyToLevelName(74200000), Text(mine[1], "TextTen"));

        TestHost.Run("click Canvas/PopupLeaderboard/TabTop", "wait 2");
        List<GameObject> top = Rows("Top");
        Assert.Equal(8, top.Count);
        // Moving the scrollbar to 0 reaches the end of the list, which loads more rows: 8 become
        // 10.
        TestHost.Run("slide Canvas/PopupLeaderboard/ScrollTop/Scrollbar 0", "wait 2");
        top = Rows("Top");
        Assert.Equal(10, top.Count);
        long[] coins = { 98500000, 74200000, 23750000, 8800000, 2450000, 640000, 415000, 230000, 96000, 5000 };
        Assert.Equal(coins, top.Select(Xu));
        // The player's 5000 coins come last among the ten, so the row shows rank 10.
        Assert.Equal("10", Text(top[9], "MyRank"));
        Assert.Equal("Hoàng Long - " + Config.LevelManager.MoneyToLevelName(98500000), Text(top[0], "TextTen"));

        TestHost.Run("type Canvas/PopupLeaderboard/StatusField Chơi vui là chính");
        Assert.Equal("Chơi vui là chính", ZPlayerPrefs.GetString("status"));
        // The status is stored locally at once, but the cloud write lands on a continuation, so
        // the test waits for it.
        WaitFor(() => (string)Db("leaders/" + id + "/status") == "Chơi vui là chính");

        // Back from a table, the new rows show the entries the resumed listeners fill.
        TestHost.Load("Play");
        TestHost.Load("MenuStart");
        TestHost.Run("click Canvas/ButtonLeaderboard", "wait 2");
        Assert.Equal("Minh Thư - " + Config.LevelManager.MoneyToLevelName(74200000), Text(Rows("MyRank")[1], "TextTen"));
        TestHost.Run("click Canvas/PopupLeaderboard/TabTop", "wait 2");
        Assert.Equal(coins, Rows("Top").Select(Xu));
    }

    [Fact]
    public void ThePublicCallsWriteChipNameAvatarAndSavedGame()
    {
        Start();
        FirebaseManager cloud = Singleton<FirebaseManager>.Instance;
        // The test waits until the start-up upload has made the player's leader entry, before the
        // calls below change it.
        WaitFor(() => Db("leaders/" + id) != null);
        Returning("Huy", 42000, 30);
        cloud.UpdateChip();
        cloud.UpdateChip();
        cloud.UpdateNameAvatar();
        cloud.SaveGame("{\"xu\":42000}");
        // These reads are not wrapped in WaitFor. Frames running in Db until its own read
        // completes are enough for the writes above to show.
        Assert.Equal(42000L, Db("leaders/" + id + "/chip"));
        Assert.Equal(42000L, Db("users/" + id + "/chip"));
        Assert.Equal(2L, Db("users/" + id + "/saveCount"));
        Assert.Equal("Huy", Db("leaders/" + id + "/name"));
        Assert.Equal(30L, Db("users/" + id + "/avatar"));
        Assert.Equal("{\"xu\":42000}", Db("users/" + id + "/saveGame"));
    }

    [Fact]
    public async Task EmailAccountsAreCreatedAndSignedInOrRefused()
    {
        Start();
        FirebaseManager cloud = Singleton<FirebaseManager>.Instance;
        WaitFor(() => FirebaseAuth.DefaultInstance.CurrentUser != null);
        var said = new List<string>();
        // Say returns a callback that records its word under a lock, because the callbacks can run
        // on thread-pool threads.
        Action Say(string what) => () => { lock (said) said.Add(what); };

        await cloud.CreateAccountEmail("lan@example.com", "matkhau1", Say("created"), Say("refused"));
        await cloud.CreateAccountEmail("lan-at-example", "matkhau1", Say("created"), Say("bad email"));
        await cloud.SigninAsync("lan@example.com", "sai", Say("in"), Say("wrong password"));
        // a new e-mail is linked to the anonymous account, so signed in not yet verified: refused
        string linked = FirebaseAuth.DefaultInstance.CurrentUser.UserId;
        await cloud.SigninAsync("moi@example.com", "matkhau1", Say("in"), Say("unverified"));
        // Each call reports through exactly one of its two callbacks, in call order. A
        // syntactically bad address and a wrong password are both refused.
        Assert.Equal(new[] { "created", "bad email", "wrong password", "unverified" }, said);
        Assert.True(FirebaseAuth.DefaultInstance.CurrentUser.IsAnonymous);
        // the first e-mail account signed in on this device holds its id
        WaitFor(() => (string)Db("users/" + linked + "/uniqueId") == id);

        // The right password for the created account succeeds, and its user id is stored as
        // fireBaseId.
        await cloud.SigninAsync("lan@example.com", "matkhau1", Say("in"), Say("refused"));
        Assert.Equal("in", said.Last());
        FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
        Assert.Equal("lan@example.com", user.Email);
        Assert.Equal(user.UserId, ZPlayerPrefs.GetString("fireBaseId"));
    }

    [Fact]
    public void MatchSaverAccumulatesItsListsAndSaveAppendsEachMatchThenStartsEmpty()
    {
        var m = new MatchSaver();
        // Saving before anything is set writes nothing, so savedMatchs stays empty.
        m.Save();
        Assert.Equal("", PlayerPrefs.GetString("savedMatchs"));

        m.SetFirstPlayer(1);
        // The last first player wins: 3.
        m.SetFirstPlayer(3);
        m.SetDanhSachBai(0, new List<int> { 5, 6 }.AsReadOnly());
        m.SetDanhSachBai(1, new List<int> { 7 }.AsReadOnly());
        m.SetMoneysChange(new List<ObscuredLong> { 100, -100 }.AsReadOnly());
        // Money changes are summed per player: 100 + (-30) = 70 and -100 + 30 = -70.
        m.SetMoneysChange(new List<ObscuredLong> { -30, 30 }.AsReadOnly());
        // The JSON shows the third HitCard argument as "p" and the second AddHitCard argument as
        // "round": p 2, round 0 here, and p 0, round 1 next.
        m.AddHitCard(new HitCard(1, 5, 2, new List<int> { 5 }), 0);
        m.AddHitCard(new HitCard(1, 9, 0, new List<int> { 9 }), 1);
        m.Save();
        // The first Save appends the match and starts empty. This second Save therefore adds
        // nothing, and only the rank list set below becomes the next entry.
        m.Save();
        m.SetBxh(new[] { 0, 1, 2, 3 });
        m.Save();

        Assert.Equal("[{\"firstPlayer\":3,\"phatBai\":[{\"p\":0,\"list\":[5,6]},{\"p\":1,\"list\":[7]}],\"moneyChange\":[70,-70],"
            + "\"historyHit\":[{\"p\":2,\"list\":[5],\"round\":0},{\"p\":0,\"list\":[9],\"round\":1}]},{\"bxh\":[0,1,2,3]}]",
            PlayerPrefs.GetString("savedMatchs"));
    }

    [Fact]
    public void APageAfterTheFirstHundredSkipsTheLeaderJustAboveIt()
    {
        // ranks 100-111, the player 102; the query at the page's start - 1 returns rank 100 (its key sorts after "rank")
        Cloud(s => System.Text.RegularExpressions.Regex.Replace(s.Replace("a2c95f0e18b7d463", id).Replace("3fa81c07d92e4b65", "u366b3eb334f6646"),
            "\"rank\": (\\d+)", m => "\"rank\": " + (int.Parse(m.Groups[1].Value) + 99)));
        Returning("Lan", 5000, 7);
        Start();
        WaitFor(() => (long?)Db("leaders/" + id + "/chip") == 5000);
        // Logged captures what the leaderboard logs while it opens, so an exception thrown while
        // loading a later page is caught by the next assert.
        string log = TestHost.Logged(() => TestHost.Run("click Canvas/ButtonLeaderboard", "wait 2"));
        Assert.DoesNotContain("Exception", log);
        // After the ranks are shifted by 99, the player's rank 102 falls on the page of ranks 101
        // to 200.
        Assert.Contains("text=\"(101-200)\"", TestHost.Run("look Canvas/PopupLeaderboard/MyRankRange"));
        Assert.Contains(Rows("MyRank"), r => Text(r, "TextTen").StartsWith("Lan - "));
    }

    [Fact]
    public void TheCloudVersionIsSavedWithoutFeaturesAndOnlyDuringAFrame()
    {
        // Renaming "features" to "note" leaves the version without a feature text, so newFeatures
        // stays empty.
        Cloud(s => s.Replace("\"version\": \"1.0\"", "\"version\": \"1.3\"").Replace("\"features\"", "\"note\""));
        Start();
        WaitFor(() => ZPlayerPrefs.GetString("nowVersion") == "1.3");
        Assert.Equal("", ZPlayerPrefs.GetString("newFeatures"));

        FirebaseDatabase.DefaultInstance.GetReference("versions/android/version").SetValueAsync("1.4");
        Singleton<FirebaseManager>.Instance.CheckUpdateVersion();
        Engine.Frame();
        Engine.Frame();   // the read is answered
        // The sleep gives the continuation time to run. nowVersion still reads 1.3 after it, so
        // the value is only saved when the next frame runs.
        Thread.Sleep(100);
        Assert.Equal("1.3", ZPlayerPrefs.GetString("nowVersion"));
        Engine.Frame();
        Assert.Equal("1.4", ZPlayerPrefs.GetString("nowVersion"));
    }
}
