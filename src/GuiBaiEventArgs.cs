/*
 * Event payload of four ints: a sending player, a receiving player, an index and one further
 * value, all assigned once in the constructor and read-only afterwards.
 */
using System;
using UnityEngine;

public class GuiBaiEventArgs : EventArgs
{
	private int _nguoiChuyen;
	private int _nguoiNhan;
	private int _indexPhom;
	private int _laBai;

	public GuiBaiEventArgs(int p1, int p2, int i, int q)
	{
		_nguoiChuyen = p1;
		_nguoiNhan = p2;
		_indexPhom = i;
		_laBai = q;
	}

	public int NguoiChuyen { get { return _nguoiChuyen; } }
	public int NguoiNhan { get { return _nguoiNhan; } }
	public int IndexPhom { get { return _indexPhom; } }
	public int LaBai { get { return _laBai; } }
}
