namespace AILab
{
    /// <summary>
    /// Events of a round that a computer player reacts to with a sticker or a voice.
    /// </summary>
    public enum ActionType
    {
        KinhNgac,
        NghiLau,
        U,
        NanQua,
        AnBai,
        ThoiHang,
        GuiBai,
        HaPhom,
        TaiLuot,
        TaoCoHang,
        VoDoi
    }
}
