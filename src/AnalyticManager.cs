/*
 * Reports gameplay and payment events to Unity Analytics through static helpers, with no state of
 * their own. Each call sends a single event at once, so callers decide when a match summary, a
 * coin-out or a top-up is reported.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class AnalyticManager
{
    public static void TongKetVanBai(long xuNhanDuoc, float time, int soLanBamTuDong, bool thangGame, bool hienThiVideo, bool xemVideo, bool boQuaLily, bool hienThiTrungGian)
    {
        string eventName = "tongKetVanBai";
        var eventData = new Dictionary<string, object>();
        eventData.Add("xuNhanDuoc", xuNhanDuoc);
        eventData.Add("time", time);
        eventData.Add("soLanBamTuDong", soLanBamTuDong);
        // The key is "winGame", not the parameter's own name, so reports built on this event must
        // use that key.
        eventData.Add("winGame", thangGame);
        eventData.Add("hienThiVideo", hienThiVideo);
        eventData.Add("xemVideo", xemVideo);
        eventData.Add("boQuaLily", boQuaLily);
        eventData.Add("hienThiTrungGian", hienThiTrungGian);
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void HetXu()
    {
        Analytics.CustomEvent("hetXu");
    }

    public static void NapTien(decimal soTienVND)
    {
        // The amount is reported in VND, with null receipt and signature, so the transaction
        // carries no receipt data.
        Analytics.Transaction("napThe", soTienVND, "VND", null, null);
    }
}
