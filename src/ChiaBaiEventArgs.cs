/*
 * Event payload pairing a player index with a read-only list of ints; both are set once in the
 * constructor and exposed only through getters, with no setters.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

public class ChiaBaiEventArgs : EventArgs
{
    private int _playerIndex;
    private ReadOnlyCollection<int> _danhSachQuanBai;

    public ChiaBaiEventArgs(int p, ReadOnlyCollection<int> d)
    {
        _playerIndex = p;
        _danhSachQuanBai = d;
    }

    public int PlayerIndex { get { return _playerIndex; } }
    public ReadOnlyCollection<int> DanhSachQuanBai { get { return _danhSachQuanBai; } }
}
