/*
 * Holds reward amounts that scale with the player's level. Dealer and video rewards come from
 * ten-entry tables indexed by MoneyToLevel of the stored "playerXu" balance, so each read reflects
 * the current balance. Card rewards map a purchase id to its face value and that value to a
 * payout, doubling any value not in the table.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    class Parameters
    {
        #region Data

        /// <summary>
        /// Ten entries, one for each level 0..9 returned by MoneyToLevel.
        /// </summary>
        ObscuredLong[] dealerSalary = new ObscuredLong[]
        {
            150,
            300,
            750,
            1500,
            3000,
            7500,
            15000,
            30000,
            75000,
            150000
        };
        ObscuredLong _giftXu = 200;
        ObscuredLong firstSalary = 1000;

        ObscuredLong[] _Video_Salary = new ObscuredLong[]{
            300, 600, 1500,3000,6000,
            15000, 30000, 60000, 150000, 300000
        };

        Dictionary<ObscuredLong, ObscuredLong> cardSalary = new Dictionary<ObscuredLong, ObscuredLong>
        {
            {10000, 12000},
            {20000, 40000},
            {50000, 150000},
            {100000, 400000},
            {200000, 1000000},
            {500000, 5000000}
        };

        Dictionary<ObscuredString, ObscuredLong> _idIAP2Value = new Dictionary<ObscuredString, ObscuredLong>()
    {
        {"10k",10000},
        {"20k",20000 },
        {"50k",50000 },
        {"100k",100000 },
        {"200k",200000 },
        {"500k",500000 }
    };

        #endregion
        #region Get
        public ObscuredLong DealerSalary { get => GetSalaryDealer();}
        public ObscuredLong FirstSalary { get => firstSalary;}
        public ObscuredLong VideoSalary { get => GetSalaryVideo(); }
        /// <summary>
        /// Draws between two and four times the current video reward; e.g. at level 2 the video
        /// reward is 1500, giving 3000 to 6000.
        /// </summary>
        public ObscuredLong ThuongTetSalary { get { return (long)UnityEngine.Random.Range((long)GetSalaryVideo() * 2, (long)GetSalaryVideo() * 4); } }
        #endregion

        public ObscuredLong GetCardSalary(string id)
        {
            // An id missing from either dictionary throws KeyNotFoundException; "50k" maps to
            // 50000 and then to 150000.
            return cardSalary[_idIAP2Value[id]];
        }
        public ObscuredLong GetCardSalary(long cardValue)
        {
            if (cardSalary.ContainsKey(cardValue))
                return cardSalary[cardValue];
            // Values outside the table pay double, e.g. 30000 gives 60000.
            return cardValue * 2;
        }

        ObscuredLong GetSalaryVideo()
        {
            int level = LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("playerXu"));
            return _Video_Salary[level];
        }

        ObscuredLong GetSalaryDealer()
        {

            int level = LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("playerXu"));
            return dealerSalary[level];
        }

    }
}
