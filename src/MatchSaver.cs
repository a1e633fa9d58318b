/*
 * Builds a JSON record of one match field by field, then appends it to a JSON list kept in
 * PlayerPrefs under "savedMatchs". Setters may run in any order and may overwrite each other's
 * fields. SetDanhSachBai, SetMoneysChange and AddHitCard build on earlier calls for the same
 * match. Save writes the record and then starts an empty one, so the calls for one match must come
 * before its Save.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class MatchSaver
{
    JSONObject _match = new JSONObject();
    public MatchSaver()
    {
        _match = new JSONObject();
    }

    public void SetFirstPlayer(int index)
    {
        _match.SetField("firstPlayer", index);
    }
    public void SetBetValue(long b)
    {
        // Bet and money amounts are stored as float, so very large longs lose precision in the
        // saved record.
        _match.SetField("bet", (float)b);
    }

    public void SetCurrentMoney(long[] moneys)
    {
        JSONObject list = new JSONObject();
        foreach (var m in moneys)
            list.Add((float)m);
        _match.SetField("money", list);
    }

    public void SetAiTypes(string[] aiTypes)
    {
        if (aiTypes == null)
        {
            _match.SetField("aiTypes", JSONObject.nullJO);
            return;
        }
        JSONObject list = new JSONObject();
        foreach (var m in aiTypes)
            list.Add(m);
        _match.SetField("aiTypes", list);
    }
    /// <summary>
    /// The first call creates the "phatBai" array holding this player's entry, and later calls
    /// append to it, giving one {p, list} entry per call.
    /// </summary>
    public void SetDanhSachBai(int indexP, ReadOnlyCollection<int> dsBai)
    {
        JSONObject field = new JSONObject();
        JSONObject listValue = new JSONObject();
        foreach (var c in dsBai)
            listValue.Add(c);
        JSONObject baiNguoiChoi = new JSONObject();
        baiNguoiChoi.SetField("p", indexP);
        baiNguoiChoi.SetField("list",listValue);
        field.Add(baiNguoiChoi);
        if (!_match.HasField("phatBai"))
            _match.SetField("phatBai", field);
        else
            _match.GetField("phatBai").Add(baiNguoiChoi);
    }

    /// <summary>
    /// The first call stores a copy of the amounts. Later calls add each amount to the stored entry
    /// at the same index. The loop runs over the stored count, so moneys must have at least that
    /// many items.
    /// </summary>
    public void SetMoneysChange(ReadOnlyCollection<ObscuredLong> moneys)
    {
        if (!_match.HasField("moneyChange"))
        {
            JSONObject field = new JSONObject();

            foreach (var m in moneys)
                field.Add((float)m);


            _match.SetField("moneyChange", field);
        }
        else
        {
            List<JSONObject> field = _match.GetField("moneyChange").list;
            for (int i = 0; i < field.Count; i++)
                field[i].i += moneys[i];
        }
    }

    public void SetBxh(int[] bxh)
    {
        JSONObject field = new JSONObject();
        foreach (var c in bxh)
            field.Add(c);
        _match.SetField("bxh", field);
    }

    public void AddHitCard(HitCard h, int roundIndex)
    {
        JSONObject cards = new JSONObject();
        foreach (var c in h.listCard)
            cards.Add(c);

        JSONObject field = new JSONObject();
        field.SetField("p", h.playerHit);
        field.SetField("list", cards);
        field.SetField("round", roundIndex);
        
        // "historyHit" is created on the first hit, so each AddHitCard appends one {p, list,
        // round} entry in call order.
        if (_match.GetField("historyHit") == null)
            _match.AddField("historyHit", new JSONObject());

        _match.GetField("historyHit").Add(field);
    }


    public void Save()
    {
        // Nothing is written while _match is still a null JSON value.
        if (_match.IsNull)
            return;
        // Parses the saved list from its PlayerPrefs string, appends this match and writes the
        // whole list back, so the stored string grows with every saved match.
        JSONObject matchs = new JSONObject(PlayerPrefs.GetString("savedMatchs"), -2, false, false);
        matchs.Add(_match);

        PlayerPrefs.SetString("savedMatchs", matchs.ToString());
        PlayerPrefs.Save();
        Debug.Log("savedMatchs" + matchs.ToString());
        // The next match starts from an empty record and does not inherit fields from the one just
        // saved.
        _match = new JSONObject();
    }
}
