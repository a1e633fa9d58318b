/*
 * Chooses moves for a computer player: it takes the eat action whenever offered, otherwise a
 * random allowed action. For discards it sorts the hand with GameRules and throws the last card.
 */
using UnityEngine;
using System.Collections.Generic;
using Phom;
using System;

namespace Phom
{
    public class AITheHeMoi
    {
        private float _thoiGianChoToiDa;
        private Enviroment _context;
        private GameRules _gameRule;
        public AITheHeMoi(float thoiGianMax, Enviroment context)
        {
            _thoiGianChoToiDa = thoiGianMax;
            _context = context;
            _gameRule = new GameRules(context);
        }
        public ActionHit ChonHanhDong(List<ActionHit> dsHanhDong)
        {
            if (dsHanhDong.Count <= 0)
                return ActionHit.Null;
            // Eating wins over every other action when it is available.
            if (dsHanhDong.Contains(ActionHit.An))
                return ActionHit.An;
            int i = UnityEngine.Random.Range(0, dsHanhDong.Count);
            return dsHanhDong[i];
        }
        public int ChonBaiDanh(List<int> dsBaiDanh)
        {
            // Sorted through the shared rules so that the last element is the card this player
            // discards.
            dsBaiDanh = _gameRule.XepBai(dsBaiDanh.AsReadOnly());
            return dsBaiDanh[dsBaiDanh.Count - 1];
        }
    }

}
