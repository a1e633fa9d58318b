/*
 * Supplies fixed integer lists in three sets, Test1, Test2 and Test3, each split across methods
 * suffixed p0, p1, p2, p3 and p5. Within one set the five lists together hold every value from 0
 * to 51 exactly once: four lists of nine or ten values and a p5 list of fifteen. Each method
 * builds a new list on every call, so a caller may change the result without affecting later
 * calls, and the methods share no state.
 */
using UnityEngine;
using System.Collections.Generic;
public class CombinationTest : MonoBehaviour
{
    /// <summary>
    /// Ten values, the only ten-value list in Test1; the p1, p2 and p3 lists hold nine each.
    /// </summary>
    public List<int> Test1_p0()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(4);
        f.Add(12);
        f.Add(13);
        f.Add(14);
        f.Add(19);
        f.Add(23);
        f.Add(30);
        f.Add(33);
        f.Add(34);
        f.Add(35);
        return f;
    }
    public List<int> Test1_p3()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(6);
        f.Add(15);
        f.Add(20);
        f.Add(24);
        f.Add(28);
        f.Add(40);
        f.Add(42);
        f.Add(46);
        f.Add(50);
        return f;
    }
    public List<int> Test1_p1()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(1);
        f.Add(3);
        f.Add(8);
        f.Add(11);
        f.Add(21);
        f.Add(26);
        f.Add(32);
        f.Add(49);
        f.Add(44);
        return f;
    }
    public List<int> Test1_p2()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(0);
        f.Add(9);
        f.Add(16);
        f.Add(22);
        f.Add(31);
        f.Add(38);
        f.Add(39);
        f.Add(47);
        f.Add(51);
        return f;
    }
    /// <summary>
    /// Values are added in one order and then reversed, so the returned list starts 43, 48, 45 and
    /// ends 2, 5, 18.
    /// </summary>
    public List<int> Test1_p5()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(18);
        f.Add(5);
        f.Add(2);
        f.Add(10);
        f.Add(17);
        f.Add(7);
        f.Add(25);
        f.Add(27);
        f.Add(29);
        f.Add(36);
        f.Add(37);
        f.Add(41);
        f.Add(45);
        f.Add(48);
        f.Add(43);
        f.Reverse();
        return f;
    }
    /// <summary>
    /// Test2 reuses Test1's split with some values exchanged between lists: here 31 replaces 30,
    /// which moves to Test2_p2.
    /// </summary>
    public List<int> Test2_p0()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(4);
        f.Add(12);
        f.Add(13);
        f.Add(14);
        f.Add(19);
        f.Add(23);
        f.Add(31);
        f.Add(33);
        f.Add(34);
        f.Add(35);
        return f;
    }
    /// <summary>
    /// Compared with Test1_p3, 27, 32 and 39 take the places of 24, 28 and 40, which move to
    /// Test2_p5, Test2_p1 and Test2_p2.
    /// </summary>
    public List<int> Test2_p3()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(6);
        f.Add(15);
        f.Add(20);
        f.Add(27);
        f.Add(32);
        f.Add(39);
        f.Add(42);
        f.Add(46);
        f.Add(50);
        return f;
    }
    public List<int> Test2_p1()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(1);
        f.Add(3);
        f.Add(8);
        f.Add(11);
        f.Add(21);
        f.Add(26);
        f.Add(28);
        f.Add(49);
        f.Add(44);
        return f;
    }
    public List<int> Test2_p2()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(0);
        f.Add(9);
        f.Add(16);
        f.Add(22);
        f.Add(30);
        f.Add(38);
        f.Add(40);
        f.Add(47);
        f.Add(51);
        return f;
    }
    /// <summary>
    /// Also reversed before returning, so the result begins 43, 48, 7 and ends 2, 5, 18; 24 here
    /// replaces Test1_p5's 27.
    /// </summary>
    public List<int> Test2_p5()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(18);
        f.Add(5);
        f.Add(2);
        f.Add(29);
        f.Add(17);
        f.Add(45);
        f.Add(36);
        f.Add(25);
        f.Add(24);
        f.Add(10);
        f.Add(37);
        f.Add(41);
        f.Add(7);
        f.Add(48);
        f.Add(43);
        f.Reverse();
        return f;
    }
    public List<int> Test3_p0()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(5);
        f.Add(6);
        f.Add(14);
        f.Add(17);
        f.Add(19);
        f.Add(21);
        f.Add(27);
        f.Add(40);
        f.Add(51);
        return f;
    }
    /// <summary>
    /// In Test3 the ten-value list is this p3 one rather than p0, and its values are not added in
    /// ascending order.
    /// </summary>
    public List<int> Test3_p3()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(12);
        f.Add(13);
        f.Add(15);
        f.Add(18);
        f.Add(2);
        f.Add(4);
        f.Add(44);
        f.Add(45);
        f.Add(46);
        f.Add(47);
        return f;
    }
    public List<int> Test3_p1()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(1);
        f.Add(8);
        f.Add(20);
        f.Add(28);
        f.Add(31);
        f.Add(37);
        f.Add(38);
        f.Add(41);
        f.Add(43);
        return f;
    }
    public List<int> Test3_p2()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(0);
        f.Add(3);
        f.Add(7);
        f.Add(10);
        f.Add(16);
        f.Add(29);
        f.Add(32);
        f.Add(35);
        f.Add(42);
        return f;
    }
    /// <summary>
    /// Unlike the Test1 and Test2 p5 lists, this one is returned in the order the values are added,
    /// starting at 22.
    /// </summary>
    public List<int> Test3_p5()
    {
        List<int> f = new List<int>();
        f.Clear();
        f.Add(22);
        f.Add(24);
        f.Add(26);
        f.Add(30);
        f.Add(33);
        f.Add(34);
        f.Add(23);
        f.Add(9);
        f.Add(36);
        f.Add(11);
        f.Add(39);
        f.Add(50);
        f.Add(25);
        f.Add(48);
        f.Add(49);
        return f;
    }
}
