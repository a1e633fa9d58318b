namespace Phom
{
    /// <summary>
    /// How a round ended: someone went Ù, or the hands were counted by points.
    /// </summary>
    public enum KieuKetThuc
    {
        U,
        Diem
    }
}
