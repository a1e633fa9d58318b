namespace Phom
{
    /// <summary>
    /// What a player does at the start of a turn: draw (Boc), take the last discard (An), lay down
    /// melds (Ha) or send cards (Gui). Null means nothing chosen yet.
    /// </summary>
    public enum ActionHit
    {
        Null,
        Boc,
        An,
        Ha,
        Gui
    }
}
