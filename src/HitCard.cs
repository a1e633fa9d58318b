/*
 * Holds a played set of cards: a type, a max card, the player who played it and the list of cards;
 * the first two constructors copy the list element by element.
 */
using System.Collections.Generic;

public class HitCard
{
    public int type;
    public int maxCard;
    public int playerHit;
    public int roundHit;
    public List<int> listCard = new List<int>();
    public HitCard(int t, int m, int p, List<int> list)
    {
        this.type = t;
        this.maxCard = m;
        this.playerHit = p;
        this.listCard.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            this.listCard.Add(list[i]);
        }
    }
    public HitCard(int t, int m, List<int> list)
    {
        this.type = t;
        this.maxCard = m;
        // -1 marks that no player is set yet.
        this.playerHit = -1;
        this.listCard.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            this.listCard.Add(list[i]);
        }
    }
    public HitCard(HitCard hit, int p)
    {
        this.playerHit = p;
        this.type = hit.type;
        this.maxCard = hit.maxCard;
        // This list is shared with the source hit, not copied, so a change through either object
        // shows in both.
        this.listCard = hit.listCard;
    }
}
