/// <summary>
/// Classifies a group of card codes, where code / 4 is the rank, and returns the kind of group as
/// an int, with 0 meaning invalid.
/// </summary>
public class Check
{
    public int checkValid(System.Collections.ArrayList temp, int length)
    {
        // Length must be between 1 and 13, and temp must hold ints at every index below length.
        int[] tempArr = new int[13];
        if (length == 1)
        {
            return 1;
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                tempArr[i] = (int)temp[i];
            }
            if (length == 2)
            {
                // A pair of the same rank returns 2. Any other pair returns 0, since a pair never
                // reaches the sequence checks.
                if (tempArr[0] / 4 == tempArr[1] / 4)
                {
                    return 2;
                }
                return 0;
            }
            // Three or four cards of one rank return 3 or 4. Otherwise they go on to the sequence
            // checks.
            if (length == 3)
            {
                if (tempArr[0] / 4 == tempArr[1] / 4 && tempArr[1] / 4 == tempArr[2] / 4)
                {
                    return 3;
                }
            }
            if (length == 4)
            {
                if (tempArr[0] / 4 == tempArr[1] / 4 && tempArr[1] / 4 == tempArr[2] / 4 && tempArr[2] / 4 == tempArr[3] / 4)
                {
                    return 4;
                }
            }
            for (int i = 0; i < length; i++)
            {
                // Any code above 47 rejects both a sequence and pairs, so only ranks 0 to 11 can
                // be used in them.
                if (tempArr[i] > 47)
                {
                    return 0;
                }
            }
            bool check = true;
            // Ranks must rise by one in the given order. For example, codes 8, 13 and 18 have
            // ranks 2, 3 and 4, so the result is 3 + 2 = 5.
            for (int i = 1; i < length; i++)
            {
                if (tempArr[i] / 4 - tempArr[i - 1] / 4 != 1)
                {
                    check = false;
                    break;
                }
            }
            if (check)
            {
                return length + 2;
            }
            // thong
            if (length >= 6 && length % 2 == 0)
            {
                bool check_thong = true;
                if (tempArr[0] / 4 != tempArr[1] / 4)
                {
                    check_thong = false;
                }
                else
                {
                    for (int i = 2; i < length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            if (tempArr[i] / 4 != tempArr[i + 1] / 4 || (tempArr[i] / 4) - (tempArr[i - 1] / 4) != 1)
                            {
                                check_thong = false;
                                break;
                            }
                        }
                    }
                }
                if (check_thong)
                {
                    return length / 2 + 12;
                }
            }
        }
        return 0;
    }
}
