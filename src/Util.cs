using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the menu, the play scene and the dealer mini-game.
/// </summary>
public static class Util
{
    /// <summary>
    /// Dots group the thousands: 1000 reads "1.000".
    /// </summary>
    public static string MoneyToString(long money)
    {
        return money.ToString("N0", Const.CultureXu);
    }

    /// <summary>
    /// A number from min (inclusive) to max (exclusive) other than khac.
    /// </summary>
    public static int RandomKhac(int min, int max, int khac)
    {
        int i;
        do
        {
            i = UnityEngine.Random.Range(min, max);
        } while (i == khac && max - min > 1);
        return i;
    }

    /// <summary>
    /// One computer player per seat of the round, each with a different name drawn from the
    /// nine-wide band of the level, the name's index as avatar and coins of that level.
    /// </summary>
    public static List<ThongTinNguoiChoi> RandomNguoiChoi(ThongSoVanBai thongSo)
    {
        List<ThongTinNguoiChoi> ds = new List<ThongTinNguoiChoi>();
        for (int i = 0; i < thongSo.SoNguoiChoi; i++)
        {
            ds.Add(TaoNguoiChoi(ds, thongSo.Level));
        }
        return ds;
    }

    /// <summary>
    /// A computer player for seat viTri whose name differs from every player at the table,
    /// including the one it replaces.
    /// </summary>
    public static ThongTinNguoiChoi RandomNguoiChoiMoi(int viTri, List<ThongTinNguoiChoi> dsNguoiChoi, int level)
    {
        return TaoNguoiChoi(dsNguoiChoi, level);
    }

    private static ThongTinNguoiChoi TaoNguoiChoi(List<ThongTinNguoiChoi> daCo, int level)
    {
        int id;
        do
        {
            id = UnityEngine.Random.Range(level * 9, (level + 1) * 9);
            // An index past the end of the name list is drawn again from the last nine names.
            if (id >= Names.TiengViet.Length)
            {
                id = UnityEngine.Random.Range(Names.TiengViet.Length - 9, Names.TiengViet.Length);
            }
        } while (daCo.Exists(p => p.Ten == Names.TiengViet[id]));
        return new ThongTinNguoiChoi(Config.LevelManager.RandomMoneyAtLevel(level), Names.TiengViet[id], id);
    }

    /// <summary>
    /// Reports after one frame whether the device has a network connection.
    /// </summary>
    public static IEnumerator checkInternetConnection(Action<bool> action)
    {
        yield return null;
        action(Application.internetReachability != NetworkReachability.NotReachable);
    }
}
