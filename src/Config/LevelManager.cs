/*
 * Maps a coin balance to a level by comparing it against ascending cumulative thresholds, then
 * uses that level to pick a display name, three table stakes or a random balance for the level.
 * XuLyLevelUp compares the balance stored under "playerXu" with the level saved under "level". It
 * stores the new level, shows an up or down notice and then runs the supplied callbacks.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Phom.NgonNgu;
using System;
using UnityEngine;

namespace Config
{
    class LevelManager
    {
        /// <summary>
        /// Each row is the three stakes offered at one level, indexed by the MoneyToLevel result.
        /// </summary>
        static ObscuredLong[,] _moneyBet = new ObscuredLong[,]{
                 {20,50,100},
                {50,100,200},
                {100,200,500},
                {200,500,1000},
                {500,1000,2000},
                {1000,2000,5000},
                {2000,5000,10000},
                {5000,10000,20000},
                {10000,20000,50000},
                {20000,50000,100000},
                {50000,100000,200000}
            };
        /// <summary>
        /// Exclusive upper bound of each level's balance; the values must stay ascending for the
        /// scan in MoneyToLevel to work.
        /// </summary>
        static ObscuredLong[] _Money_Level = new ObscuredLong[] { 4300, 16200, 64500, 207000, 666000,
                                                4335000,14010000,73260000,296250000,958500000};//tổng tiền của level đó tích luỹ
        static string[] _Name_Level = new string[] {"Tập Chơi","Sơ Cấp","Trung Cấp"
            ,"Chuyên nghiệp","Lão Luyện","Cao Thủ","Siêu Cao Thủ",
            "Vua Bạc Bịp","Huyền Thoại","Bài Tiên","Thần Bài" };
        /// <summary>
        /// Tính level to trên Money
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        public static int MoneyToLevel(long money)
        {
            // Returns the first index whose threshold exceeds the balance, so levels run 0..9. For
            // example, 20000 is not below 4300 or 16200 but is below 64500, giving level 2.
            // Negative balances give 0, and any balance at or above 958500000 gives 9.
            for (int i = 0; i < _Money_Level.Length; i++)
            {
                if (money < _Money_Level[i])
                    return i;
            }
            return _Money_Level.Length - 1;
        }
        //Chuyển từ biến money sang level
        public static string MoneyToLevelName(long money)
        {

            int index = MoneyToLevel(money);
            return _Name_Level[index];
        }

        //So sánh level hiện tai
        public static string CheckLevelUp(long money, int levelNow)
        {
            // Returns "+name" on a rise, "-name" on a fall and "" when unchanged; XuLyLevelUp
            // reads the first character as the direction.
            int levelNew = MoneyToLevel(money);
            if (levelNow < levelNew)
            {
                return "+" + _Name_Level[levelNew];
            }
            else if (levelNow > levelNew)
                return "-" + _Name_Level[levelNew];
            else return "";
        }
        public static ObscuredLong RandomMoneyAtLevel(int level)
        {
            // Draws between the previous threshold (200 for level 0) and this level's threshold,
            // e.g. level 2 draws between 16200 and 64500. Level must be 0..9 or the array read
            // throws.
            return (long)UnityEngine.Random.Range((long)(level <= 0 ? 200 : _Money_Level[level - 1]), (long)_Money_Level[level]);
        }
        public static long[] GetMoneyBet(long money)
        {
            int level = MoneyToLevel(money);
            // e.g. a balance of 20000 is level 2 and yields {100, 200, 500}.
            return new long[]{_moneyBet[level, 0],
            _moneyBet[level, 1],
                _moneyBet[level, 2]};
        }

        public static void XuLyLevelUp(System.Action act = null, System.Action actUp = null, System.Action actDown = null)
        {
            string levelType = CheckLevelUp(ZPlayerPrefs.GetLong("playerXu"), PlayerPrefs.GetInt("level"));
            if (levelType != "")
            {
                var typeCompare = levelType[0];
                // Strips the sign so only the level name goes into the notice.
                levelType = levelType.Remove(0, 1);
                //Save level moi
                PlayerPrefs.SetInt("level", MoneyToLevel(ZPlayerPrefs.GetLong("playerXu")));
                PlayerPrefs.Save();
                if (typeCompare == '+') //Up level
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.LevelUp} \n<color=#ffa500ff>{levelType}</color>", NgonNguFactory.Instance.Congratulation);
                    actUp?.Invoke();
                }
                else
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.LevelDown} \n <color=#ffa500ff>{levelType}</color>", NgonNguFactory.Instance.Aww);
                    actDown?.Invoke();
                }
                // act runs after the direction-specific callback, and only when the level changed.
                act?.Invoke();
            }
        }
    }
}
