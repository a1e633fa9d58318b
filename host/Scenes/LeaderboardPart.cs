// The leaderboard of the MenuStart scene (LeaderManager, PopupLeaderboard and their objects), built
// in code under the menu's canvas. LeaderManager stays active (FirebaseManager finds it on the menu's
// sceneLoaded); the popup opens from ButtonLeaderboard. Each tab's content holds Rank1..Rank3, and
// LeaderManager adds the other rows from Prefab/Rank. A slider plays each list's vertical scroll bar
// (0 = scrolled to the end, 1 = the top).
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class LeaderboardPart
{
    public static void Build(Transform parent)
    {
        GameObject popup = B.Obj("PopupLeaderboard", parent, typeof(PopupLeaderboard));
        popup.SetActive(false);
        var board = popup.GetComponent<PopupLeaderboard>();
        B.Button("ButtonLeaderboard", parent, popup, "SetActive", true);

        Text range = B.Text("MyRankRange", popup.transform);
        B.Set(board, "myRankRange", range);
        B.Set(board, "TitleText", B.Text("TitleText", popup.transform));

        GameObject[] scrolls = new GameObject[2], grids = new GameObject[2];
        string[] tabs = { "MyRank", "Top" };
        for (int i = 0; i < 2; i++)
        {
            scrolls[i] = B.Obj("Scroll" + tabs[i], popup.transform, typeof(ScrollRect));
            grids[i] = B.Obj("Content", scrolls[i].transform);
            for (int j = 1; j <= 3; j++)
            {
                GameObject row = B.Obj("Rank" + j, grids[i].transform, typeof(Image));
                B.Obj("Avatar", row.transform, typeof(Image));
                B.Text("TextTen", row.transform);
                B.Text("TextXu", row.transform);
            }
            grids[i].SetActive(false);
            Slider bar = B.Add<Slider>("Scrollbar", scrolls[i].transform);
            B.Set(bar, "value", 1f);
            B.Wire(bar.onValueChanged, board, "OnChangeScroll" + (i == 0 ? "My" : "Top"));
        }
        scrolls[1].SetActive(false);

        for (int i = 0; i < 2; i++)
        {
            Button tab = B.Button("Tab" + tabs[i], popup.transform, scrolls[i], "SetActive", true);
            B.Wire(tab, scrolls[1 - i], "SetActive", false);
            if (i == 0) B.Wire(tab, board, "MoveScroll2MyRank", 0);
            else B.Wire(tab, board, "StartListenerTop");
            B.Set(board, tabs[i] + "Text", B.Text("Text", tab.transform));
        }

        GameObject connect = B.Obj("ConnectRequirement", popup.transform);
        B.Set(board, "OfflineText", B.Text("OfflineText", connect.transform));

        InputField status = B.Add<InputField>("StatusField", popup.transform);
        B.Set(board, "HolderStatus", B.Text("Placeholder", status.transform, "Trạng thái..."));
        B.Set(board, "StatusField", status);
        B.Wire(status.onEndEdit, board, "UpdateStatus");
        B.Button("ButtonClose", popup.transform, popup, "SetActive", false);

        LeaderManager manager = B.Add<LeaderManager>("LeaderManager", parent);
        B.Set(manager, "myRankRange", range);
        B.Set(manager, "listRankScroll", scrolls);
        B.Set(manager, "connectRequirement", connect);
        B.Set(manager, "contentGrid", grids);
    }
}
