/*
 * Event payload holding a single player index, fixed at construction with no setter.
 */
using System;
using UnityEngine;

public class DoiLuotEventArgs : EventArgs
{
    private int _playerIndex;

    public DoiLuotEventArgs(int p)
    {
        _playerIndex = p;
    }

    public int PlayerIndex
    {
        get { return _playerIndex; }
    }
}
