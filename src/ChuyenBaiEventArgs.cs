/*
 * Event payload of three ints, two player positions and one further value, all assigned once in
 * the constructor and read through getters.
 */
using System;
using UnityEngine;

public class ChuyenBaiEventArgs : EventArgs
{
	private int _nguoiChuyen;
	private int _nguoiNhan;
	private int _laBai;

	public ChuyenBaiEventArgs(int p1, int p2, int l)
	{
		_nguoiChuyen = p1;
		_nguoiNhan = p2;
		_laBai = l;
	}

	public int NguoiChuyen { get { return _nguoiChuyen; } }
	public int NguoiNhan { get { return _nguoiNhan; } }
	public int LaBai { get { return _laBai; } }
}
