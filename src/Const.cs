/*
 * Holds shared static settings: a debug switch, several float timings, five colors and a number
 * culture. The flag and floats use obscured types, which convert implicitly to and from bool and
 * float.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;
using UnityEngine;	

public static class Const
{

	public static ObscuredBool ThanhDebug = false;
	public static ObscuredFloat UpDownLaBai = 0.3f;
	public static ObscuredFloat TimeUpDownLaBai = 0.1f;
	public static ObscuredFloat ThoiGianPhatBai = 0.5f;
	public static ObscuredFloat TimeChangeXu = 4f;
	public static ObscuredFloat ThoiGianEmotion = 3f;
	public static ObscuredFloat ThoiGianChiaBai = 0f;
	public static ObscuredFloat ThoiGianChoLoad1Leader = 0.1f;
	public static ObscuredFloat ThoiGianChoAI = 1.2f;


	public static Color BoiDenLaBai_Nhat = new Color32(210,210,210,255);
	public static Color BoiDenLaBai_Dam = new Color32(100,100,100,255);
	public static Color MauTrongSuot = new Color32(255,255,255,0);
	public static Color MauDoXepHang = new Color32(255,81,84,255);
	public static Color MauXamXepHang = new Color32(210,210,210,170);

    /// <summary>
    /// The de-DE culture formats numbers with a period as thousands separator and a comma for
    /// decimals, e.g. 1234567 as 1.234.567.
    /// </summary>
    public static CultureInfo CultureXu = new CultureInfo("de-DE");
}
