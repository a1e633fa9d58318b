/// <summary>
/// Leaderboard tab; the value is used as an array index.
/// </summary>
public enum TypeLeader
{
    MyRank = 0,
    Top = 1
}
