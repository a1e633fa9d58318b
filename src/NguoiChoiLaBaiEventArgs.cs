/*
 * Event payload pairing a player index with one further int value, both fixed when constructed and
 * exposed through getters.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class NguoiChoiLaBaiEventArgs : EventArgs
{
    private int _playerIndex;
    private int _laBai;

    public NguoiChoiLaBaiEventArgs(int p, int l)
    {
        _playerIndex = p;
        _laBai = l;
    }

    public int PlayerIndex { get { return _playerIndex; } }
    public int LaBai { get { return _laBai; } }
}
