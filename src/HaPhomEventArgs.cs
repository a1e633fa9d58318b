/*
 * Event payload holding a player index and a dictionary from int keys to lists of ints; the
 * dictionary is kept as passed in, not copied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HaPhomEventArgs : EventArgs
{
	private int _playerIndex;
	private Dictionary<int, List<int>> _danhSachPhomHa;

	public HaPhomEventArgs(int p, Dictionary<int, List<int>> d)
	{
		_playerIndex = p;
		_danhSachPhomHa = d;
	}

	public int PlayerIndex { get { return _playerIndex; } }
	public Dictionary<int, List<int>> DanhSachPhomHa { get { return _danhSachPhomHa; } }
}
