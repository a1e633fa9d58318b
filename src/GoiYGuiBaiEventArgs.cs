/*
 * Wraps a list of ints for an event; the list is stored by reference, not copied, so later changes
 * to it show through DsGoiYGui.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoiYGuiBaiEventArgs : EventArgs
{
    private List<int> _dsGui;

    public GoiYGuiBaiEventArgs(List<int> ds)
    {
        _dsGui = ds;
    }

    public List<int> DsGoiYGui
    {
        get { return _dsGui; }
    }
}
