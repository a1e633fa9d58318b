// Computer-only matches in the TestAI scene, as the host starts it.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TestAITests
{
    [Fact]
    public void RoundsEndOneAfterAnotherAndCoinsMoveBetweenPlayersOnly()
    {
        TestHost.Fresh();
        string log = TestHost.Logged(() =>
        {
            TestHost.Load("TestAI");
            Engine.Wait(10);
        });
        Test test = Object.FindObjectOfType<Test>();
        List<ThongTinNguoiChoi> players = TestHost.Field<List<ThongTinNguoiChoi>>(test, "_playerInfos");

        // One "N. Xong!" log line must appear per round, matching the count the Test component was
        // set to play.
        Assert.Equal(test.SoVan_DinhDanh, Regex.Matches(log, @"\d+\. Xong!").Count);
        // Each round must log four balance lines, one per seat.
        Assert.Equal(4 * test.SoVan_DinhDanh, Regex.Matches(log, @"So xu nguoi choi: \d la: \d+").Count);
        // The total staying at four times 100000 shows coins only changed hands, and the next
        // check shows some did.
        Assert.Equal(400000, players.Sum(p => p.SoXu));
        Assert.Contains(players, p => p.SoXu != 100000);
    }
}
