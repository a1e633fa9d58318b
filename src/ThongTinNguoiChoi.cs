using System;
using UnityEngine;

/// <summary>
/// Holds a player's coins, name and avatar id. Setting the name or avatar, or adding coins, calls
/// ChangeHandler if one is set; the constructor does not call it.
/// </summary>
public class ThongTinNguoiChoi
{
    public delegate void ThayDoiEventHandler(object sender, EventArgs e);
    /// <summary>
    /// Plain delegate field, so assigning it replaces any earlier handler.
    /// </summary>
    public ThayDoiEventHandler ChangeHandler;

    private long _soXu;
    private string _ten = "";
    private int _idAvt;
    public long SoXu
    {
        get { return _soXu; }
    }
    public string Ten
    {
        set
        {
            _ten = value;
            if(ChangeHandler!=null)
                ChangeHandler(this, EventArgs.Empty);
        }
        get { return _ten; }
    }
    public int IdAvt {
        set
        {
            _idAvt = value;
            if (ChangeHandler != null)
                ChangeHandler(this, EventArgs.Empty);
        }
        get { return _idAvt; }
    }

    public ThongTinNguoiChoi(long xu, string ten, int id)
    {
        _soXu = xu;
        _ten = ten;
        _idAvt = id;
    }

    public void ThemXu(long value)
    {
        // A negative value lowers the balance, and the result is not range-checked.
        _soXu += value;
        if (ChangeHandler != null)
            ChangeHandler(this, EventArgs.Empty);
    }
}
