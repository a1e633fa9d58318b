/*
 * Builds a display name for a card number: the remainder mod 4 picks the suit word and the
 * quotient plus one picks the rank.
 */
namespace AILab
{
    public class Card
    {
        public static string GetName(int quanBai)
        {
            string name = "";
            string type = "";

            switch (quanBai % 4)
            {
                case 0:
                    type = "bich";
                    break;
                case 1:
                    type = "chuong";
                    break;
                case 2:
                    type = "ro";
                    break;
                case 3:
                    type = "co";
                    break;
            }
            // For example, 45 gives suit 1 ("chuong") and rank 45/4+1 = 12, so the name is "Q
            // chuong". Values past 51 print as plain numbers, such as "14 bich". A negative number
            // leaves the suit empty: -1 gives "A ".
            int laBai = (quanBai / 4) + 1;
            switch (laBai)
            {
                case 11:
                    name = "J " + type;
                    break;
                case 12:
                    name = "Q " + type;
                    break;
                case 13:
                    name = "K " + type;
                    break;
                case 1:
                    name = "A " + type;
                    break;
                default:
                    name = laBai.ToString() + " " + type;
                    break;
            }
            return name;
        }
    }
}
