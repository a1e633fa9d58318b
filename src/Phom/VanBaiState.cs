/*
 * A round state enum with one value, BatDau, for the start.
 */
namespace Phom
{
    public enum VanBaiState
    {
        BatDau
    }
}
