/*
 * Event payload carrying one player index, set in the constructor and read through PlayerIndex.
 */
using System;
using UnityEngine;

public class WaitForPlayerEventArgs : EventArgs
{
    private int _playerIndex;

    public WaitForPlayerEventArgs(int p)
    {
        _playerIndex = p;
    }

    public int PlayerIndex
    {
        get { return _playerIndex; }
    }
}
