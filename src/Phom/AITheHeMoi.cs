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
        public ActionHit ChonHanhDong(List<ActionHit> _dsHanhDong)
        {
            // An empty list yields ActionHit.Null.
            if (_dsHanhDong.Count <= 0)
                return ActionHit.Null;
            // Always takes An when it is offered. Otherwise the pick is uniform at random.
            if (_dsHanhDong.Contains(ActionHit.An))
                return ActionHit.An;
            int i = UnityEngine.Random.Range(0, _dsHanhDong.Count);
            return _dsHanhDong[i];
        }
        public int ChonBaiDanh(List<int> _dsBaiDanh)
        {
            // Returns whichever card ends up last after GameRules.XepBai orders the hand.
            _dsBaiDanh = _gameRule.XepBai(_dsBaiDanh.AsReadOnly());
            return _dsBaiDanh[_dsBaiDanh.Count - 1];
        }
    }

}
