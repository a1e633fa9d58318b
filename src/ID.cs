/*
 * Plain record of an index, a money amount and a name.
 */
using UnityEngine;

public class ID
{
    public int index;
    public long money;
    public string name;
    public ID()
    {
        index = 0;
        money = 0;
        name = "";
    }
}
