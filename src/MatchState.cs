/// <summary>
/// The step a round in the play scene is at.
/// </summary>
public enum MatchState
{
    BatDauVan,
    ChiaBai,
    ChoBocAn,
    Boc,
    An,
    Ha,
    HaXong,
    Gui,
    Danh,
    DanhXong,
    ChoNguoiKhac,
    KetThuc
}
