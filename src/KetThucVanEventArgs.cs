/*
 * Event payload bundling a Phom.KieuKetThuc value, a read-only list of ObscuredLong amounts and an
 * int-to-int dictionary, all assigned once in the constructor and exposed through getters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class KetThucVanEventArgs : EventArgs
{
    private Phom.KieuKetThuc _kieuKetThuc;
    /// <summary>
    /// ObscuredLong from the CodeStage AntiCheat library keeps each value encoded in memory;
    /// elements read from this list convert implicitly to long.
    /// </summary>
    private ReadOnlyCollection<ObscuredLong> _soXuThayDoi;
    private Dictionary<int, int> _danhSachXepHang;

    public KetThucVanEventArgs(Phom.KieuKetThuc k, ReadOnlyCollection<ObscuredLong> s, Dictionary<int, int> d)
    {
        _kieuKetThuc = k;
        _soXuThayDoi = s;
        _danhSachXepHang = d;
    }

    public Phom.KieuKetThuc KieuKetThuc { get { return _kieuKetThuc; } }
    public ReadOnlyCollection<ObscuredLong> SoXuThayDoi { get { return _soXuThayDoi; } }
    public Dictionary<int, int> DanhSachXepHang { get { return _danhSachXepHang; } }
}
