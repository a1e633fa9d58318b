/// <summary>
/// How seat 0's hand is sorted: ascending, or by melds.
/// </summary>
public enum LoaiSort
{
    TangDan,
    Phom
}
