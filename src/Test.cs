/*
 * Runs a test series of card games. Awake creates the players, builds an EnviromentTest that
 * shares the same round settings and player list, then starts a coroutine. The coroutine plays
 * SoVan_DinhDanh rounds one after another, waiting for each DanhBai coroutine to finish before
 * logging every player's coins, so balances carry over from round to round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    /// <summary>
    /// Four players, stake 10, level 0.
    /// </summary>
    private ThongSoVanBai _thongSoVanBai = new ThongSoVanBai(4, 10, 0);
    private EnviromentTest _enviroment;
    private List<ThongTinNguoiChoi> _playerInfos = new List<ThongTinNguoiChoi>();

    public int SoVan_DinhDanh = 100;

    private void Awake()
    {
        KhoiTaoNguoiChoi();
        _enviroment = new EnviromentTest(_thongSoVanBai, _playerInfos);
        StartCoroutine(ThiDau(SoVan_DinhDanh));
    }

    IEnumerator ThiDau(int soVan)
    {
        for (int van = 0; van < soVan; van++)
        {
            Debug.Log("----------Van thu " + van + " -----------------");
            // Waiting on the nested coroutine keeps rounds from overlapping.
            yield return StartCoroutine(_enviroment.DanhBai());
            Debug.Log(van + ". Xong!");
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
                Debug.Log(van + ". So xu nguoi choi: " + i + " la: " + _playerInfos[i].SoXu);
        }
    }

    /// <summary>
    /// Player 0 is the local player; slot 0 of idBot is never used.
    /// </summary>
    private void KhoiTaoNguoiChoi()
    {
        _playerInfos.Add(new ThongTinNguoiChoi(100000, ZPlayerPrefs.GetString("playerName"), ZPlayerPrefs.GetInt("idAvatar")));

        int[] idBot = new int[4];
        // Bot ids come from the nine-value block for the current level, from Level*9 to Level*9+8
        // because the upper bound is exclusive; at level 0 that is 0 to 8.
        idBot[1] = UnityEngine.Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
        do
        {
            idBot[2] = UnityEngine.Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
        } while (idBot[2] == idBot[1]);
        do
        {
            idBot[3] = UnityEngine.Random.Range(_thongSoVanBai.Level * 9, (_thongSoVanBai.Level + 1) * 9);
        } while (idBot[3] == idBot[1] || idBot[3] == idBot[2]);

        for (int i = 1; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            // An id past the end of the name list is replaced by one from its last nine entries.
            if (idBot[i] >= Names.TiengViet.Length)
            {
                idBot[i] = UnityEngine.Random.Range(Names.TiengViet.Length - 9, Names.TiengViet.Length);
            }
            _playerInfos.Add(new ThongTinNguoiChoi(100000, Names.TiengViet[idBot[i]], idBot[i]));
        }
    }
}
