/*
 * Drives the MyRank and Top leaderboard lists shown in two scroll views. Awake binds each slot of
 * leaders to a list owned by FirebaseManager and builds 101 row objects per list, linking each
 * LeaderBoard entry to its row through MyObject and hiding rows whose UserId is empty.
 * ScrollInvoke finds this device's entry among the active rows, tints it, and passes its position
 * to SetUpRankScroll, which stores a ratio per list. MoveScroll2MyRank then applies both ratios
 * after a 0.2 s delay. ClearOfflineLeader hides a list's rows and resets its highlight and ratio.
 */
using System.Linq;
using UnityEngine;
using System;
using Firebase.Database;
using System.Collections.Generic;
using Phom.NgonNgu;
using UnityEngine.UI;

public class LeaderManager : MonoBehaviour
{
    public Text myRankRange;
    public ScrollRect[] listRankScroll;
    

    /// <summary>
    /// Per-list reference to the row currently tinted as the player's own, kept so it can be reset
    /// to white on the next scroll or clear.
    /// </summary>
    GameObject[] myRankObj = new GameObject[2];
    /// <summary>
    /// Indexed by (int)TypeLeader; the lists are the same objects FirebaseManager holds, so entries
    /// padded in here also appear in its lists.
    /// </summary>
    List<LeaderBoard>[] leaders = new List<LeaderBoard>[2];
    /// <summary>
    /// Scroll target per list as a 0 to 1 fraction measured from the top; 0.001 keeps the view at
    /// the top.
    /// </summary>
    float[] _valueToMyRank = new float[2] { 0.001f, 0.001f };

    //match with list order in leaders
    public GameObject   connectRequirement;
    public GameObject[] contentGrid;
    [HideInInspector]
    GameObject[][] rankObject = new GameObject[2][];
    CodeStage.AntiCheat.ObscuredTypes.ObscuredString uniqueId;



    /// <summary>
    /// Searches the scene with FindObjectOfType on every access instead of caching, and returns
    /// null when no LeaderManager is loaded.
    /// </summary>
    public static LeaderManager Instance
    {
        get { return FindObjectOfType<LeaderManager>(); }
    }

    void Awake()
    {
        // leaders must be assigned before LoadRankObjects runs, because it indexes into both
        // lists.
        leaders[(int)TypeLeader.MyRank] = Singleton<FirebaseManager>.Instance.ListLeaderMy;
        leaders[(int)TypeLeader.Top] = Singleton<FirebaseManager>.Instance.ListLeaderTop;
        LoadRankObjects();
        uniqueId = DeviceUniqueIdentifier.Id;
    }

    //load rank object prefab
    void LoadRankObjects()
    {
        for (int i = 0; i < 2; i++)
        {
            // Pads the shared list to 102 entries with new LeaderBoard objects, so indexes 0-100
            // used below exist even when no data has arrived.
            while (leaders[i].Count <= 101)
            {
                leaders[i].Add(new LeaderBoard());
            }
            rankObject[i] = new GameObject[101];
            //Content1
            for (int j = 1; j <= 3; j++)
            {
                rankObject[i][j - 1] = contentGrid[i].transform.Find("Rank" + j).gameObject;
                leaders[i][j - 1].MyObject = rankObject[i][j - 1];
                // A row is shown only when its entry has a non-empty UserId.
                if (leaders[i][j - 1].UserId == "")
                    rankObject[i][j - 1].SetActive(false);
                else
                    rankObject[i][j - 1].SetActive(true);
            }
            for (int j = 4; j <= 101; j++)
            {
                // Rows 4-101 are created from the Resources prefab at Prefab/Rank; SetParent with
                // false keeps local layout values so they fit the grid.
                var rankPrefab = Resources.Load<GameObject>("Prefab/Rank");
                rankObject[i][j - 1] = Instantiate(rankPrefab);
                rankObject[i][j - 1].transform.SetParent(contentGrid[i].transform, false);
                leaders[i][j - 1].MyObject = rankObject[i][j - 1];
                if (leaders[i][j - 1].UserId == "")
                    rankObject[i][j - 1].SetActive(false);
                else
                    rankObject[i][j - 1].SetActive(true);
            }
        }
    }

    public void ClearOfflineLeader(TypeLeader typeLeader)
    {
        var offlineIndex = (int)typeLeader;
        var offline = leaders[offlineIndex];
        // A null list returns at once; null entries and entries without a row are skipped.
        if (offline == null)
        {
            return;
        }
        for (int i = 0; i < offline.Count; i++)
        {
            if (offline[i] != null && offline[i].MyObject != null)
                offline[i].MyObject.SetActive(false);
        }
        if (myRankObj[offlineIndex] != null)
        {
            myRankObj[offlineIndex].GetComponent<Image>().color = Color.white;
        }
        _valueToMyRank[offlineIndex] = 0.001f;
    }

    public void SetupMyRankRange()
    {
        // A negative MyRankStart is shown as 0; for example, a start of 250 produces "(250-349)".
        int rankStart = Singleton<FirebaseManager>.Instance.MyRankStart >= 0 ? Singleton<FirebaseManager>.Instance.MyRankStart : 0;
        myRankRange.text = $"({rankStart}-{(rankStart + 99)})";
    }

    public void TurnOnline(TypeLeader typeLeader)
    {
        connectRequirement.SetActive(false);
        contentGrid[(int)typeLeader].SetActive(true);
    }

    public void SetUpRankScroll(TypeLeader typeLeader)
    {
        ScrollInvoke(typeLeader);
        Debug.Log($"Scroll my rank: {Singleton<FirebaseManager>.Instance.MyRankStart} type: {typeLeader}");
    }

    public void ScrollInvoke(TypeLeader typeLeader)
    {
        // If no active row matches this device, the value stays 0 and the list scrolls to the top.
        int myRankIndexActive = 0;
        //get data
        int index = (int)typeLeader;
        // The previous highlight is reset to white before searching, so a row that no longer
        // matches loses its tint.
        if (myRankObj[index] != null)
        {
            myRankObj[index].GetComponent<Image>().color = Color.white;
        }
        // Counts only active rows, so myRankIndexActive is the player's position among visible
        // rows, not the list index; if several rows match, the last one is kept.
        int rankIndexActive = 0;
        //get data
        for (int i = 0; i < leaders[index].Count; i++)
        {
            if (leaders[index][i].MyObject != null
                && leaders[index][i].MyObject.activeSelf)
            {
                // UserId is cast to ObscuredString so the comparison uses ObscuredString equality
                // with the stored device id.
                if (uniqueId == (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)leaders[index][i].UserId)
                {
                    myRankObj[index] = leaders[index][i].MyObject;
                    Image img = myRankObj[index].GetComponent<Image>();
                    if (img == null)
                    {
                        img = myRankObj[index].AddComponent<Image>();
                    }
                    img.color = Const.MauDoXepHang;
                    myRankIndexActive = rankIndexActive;
                }
                rankIndexActive++;
            }
        }
        SetUpRankScroll(myRankIndexActive, rankIndexActive, typeLeader);
    }

    public void SetUpRankScroll(int indexRank, int totalRank, TypeLeader typeLeader)
    {
        float ratio = 0.001f;
        int index = (int)typeLeader;
        // Example: with 50 active rows and the player at index 20, the ratio is 20/49 ≈ 0.408.
        // Indexes up to 3 pin the view to the top, and indexes from totalRank-2 onward pin it to
        // the bottom.
        if (indexRank <= 3)
        {
            ratio = 0.001f;
        }
        else if (indexRank >= totalRank - 2)
        {
            ratio = 0.999f;
        }
        else
        {
            // This branch needs indexRank of at least 4 and below totalRank-2, so totalRank is at
            // least 7 and the divisor is never zero.
            ratio = (float)indexRank / (totalRank - 1);
        }
        _valueToMyRank[index] = ratio;
        // Invoke calls the method by name after 0.2 s, so renaming MoveScroll2MyRank breaks the
        // call without a compile error.
        Invoke("MoveScroll2MyRank", 0.2f);
        Debug.Log($"My rank index: {indexRank} length: {totalRank} ratio: {ratio}");
    }

    void MoveScroll2MyRank()
    {
        for (int i = 0; i < 2; i++)
        {
            // verticalNormalizedPosition is 1 at the top, so the ratio is inverted. Both lists are
            // moved on every call, not only the one that was requested.
            listRankScroll[i].verticalNormalizedPosition = 1 - _valueToMyRank[i];
            Debug.Log($"Move name: {listRankScroll[i].name} to: {_valueToMyRank[i]}");
        }
    }
}
