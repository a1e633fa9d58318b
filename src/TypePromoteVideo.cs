/// <summary>
/// Why a rewarded video is played.
/// </summary>
public enum TypePromoteVideo
{
    MakeMoney,
    DoubleWin,
    DecreaseLose,
    DoubleBet
}
