/*
 * Sets up a Phom environment for AI-only test runs. Each constructor sets the move delay to zero
 * and the type to TestAI. The player-list constructor also copies the players and builds a
 * GameRules bound to this instance, exposed as m_GameRules.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Phom;

public class EnviromentTest : Enviroment
{
    public EnviromentTest()
    {
        _timeWaitToHit = 0;
        _enviromentType = EnviromentType.TestAI;
    }

    public EnviromentTest(ThongSoVanBai t) : base(t)
    {
        _timeWaitToHit = 0;
        _enviromentType = EnviromentType.TestAI;
    }

    public EnviromentTest(ThongSoVanBai t, List<ThongTinNguoiChoi> nc) : base(t)
    {
        _timeWaitToHit = 0;
        _enviromentType = EnviromentType.TestAI;
        foreach (ThongTinNguoiChoi item in nc)
        {
            _thongTinNguoiChoi.Add(item);
        }
        _gameRule = new GameRules(this);
    }

    public GameRules m_GameRules
    {
        get
        {
            return _gameRule;
        }
    }
}
