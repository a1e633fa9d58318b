/*
 * Fills up to four seat widgets (avatar, name, formatted coin balance) from a player list. Seat i
 * of the list maps to element i of each widget array. Sprites are loaded once in Awake into a
 * static array shared by all instances.
 */
using Config;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAvatars : MonoBehaviour
{
    public GameObject[] PlayerObjs;
    public Image[] AvatarImages;
    public Text[] NameTexts;
    public Text[] XuTexts;

    private static string[] _namesText = Names.TiengViet;
    private static Sprite[] _avatarsSprites;

    public void Awake()
    {
        _avatarsSprites = AvatarSprites.GetSprites();
    }

    public void SetupPlayerAvatar(System.Collections.Generic.List<ThongTinNguoiChoi> dsNguoiChoi)
    {
        for (int i = 0; i < dsNguoiChoi.Count; i++)
        {
            // IdAvt is a direct index into the sprite array, so it must lie within the loaded
            // sprite count.
            AvatarImages[i].sprite = _avatarsSprites[dsNguoiChoi[i].IdAvt];
            NameTexts[i].text = dsNguoiChoi[i].Ten;
            XuTexts[i].text = Util.MoneyToString(dsNguoiChoi[i].SoXu);
        }
        // Seats from dsNguoiChoi.Count up to 4 are hidden. A list longer than four would index past the
        // widget arrays.
        for (int i = dsNguoiChoi.Count; i < 4; i++)
        {
            PlayerObjs[i].SetActive(false);
        }
    }
}
