/*
 * Carries one read-only list of ObscuredLong amounts; the wrapper blocks edits through this object
 * but still reflects changes made to its underlying list.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ThayDoiXuEventArgs : EventArgs
{
	private ReadOnlyCollection<ObscuredLong> _soXuThayDoi;

	public ThayDoiXuEventArgs(ReadOnlyCollection<ObscuredLong> s)
	{
		_soXuThayDoi = s;
	}

	public ReadOnlyCollection<ObscuredLong> SoXuThayDoi { get { return _soXuThayDoi; } }
}
