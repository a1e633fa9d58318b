/*
 * Holds a round's settings: player count, stake and level. They are read-only after construction
 * and default to 4, 100 and 0.
 */
using UnityEngine;

public class ThongSoVanBai
{
    private int _soNguoiChoi = 4;
    private long _soTienCuoc = 100;
    private int _level = 0;

    public int SoNguoiChoi
    {
        get { return _soNguoiChoi; }
    }
    public long SoTienCuoc
    {
        get { return _soTienCuoc; }
    }

    public int Level
    {
        get { return _level; }
    }

    public ThongSoVanBai(){}

    public ThongSoVanBai(int sn, long st, int lv)
    {
        _soNguoiChoi = sn;
        _soTienCuoc = st;
        _level = lv;
    }
}
