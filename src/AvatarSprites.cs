/*
 * Loads the 81 avatar sprites once, on the first request, into a static array ordered by tier and
 * then level, and returns them by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarSprites : Singleton<AvatarSprites>
{

    static Sprite[] _avatarsSprites;

    public static Sprite[] GetSprites()
    {
        if (_avatarsSprites == null)
        {
            Instance.LoadSprite();
        }
        return _avatarsSprites;
    }

    public static Sprite GetSprite(int index)
    {
        if (_avatarsSprites == null)
        {
            Instance.LoadSprite();
        }
        // An index outside 0 to 80 throws.
        return _avatarsSprites[index];
    }

    /// <summary>
    /// All 81 names must exist among the loaded sprites, or the dictionary lookup throws. When two
    /// sprites share a name, the later one wins.
    /// </summary>
    void LoadSprite()
    {
        _avatarsSprites = new Sprite[81];
        Dictionary<string, Sprite> spritesDic = new Dictionary<string, Sprite>();
        foreach (Sprite spr in Resources.LoadAll<Sprite>("Sprites/Characters_FULL"))
        {
            spritesDic[spr.name] = spr;
        }
        for (int i = 0; i < 81; i++)
        {
            string name = SpriteNameFromIndex(i);
            _avatarsSprites[i] = spritesDic[name];
        }
    }

    /// <summary>
    /// The index splits into tier = i / 9 and level = i % 9. For example, 21 gives tier 2 and level
    /// 3, so "trungcap3". Any tier above 8 reuses the tier-8 prefix.
    /// </summary>
    static string SpriteNameFromIndex(int i)
    {
        int level = i % 9;
        int tier = i / 9;
        string s = "";
        switch (tier)
        {
            case 0:
                s = "tapchoi" + level;
                break;
            case 1:
                s = "socap" + level;
                break;
            case 2:
                s = "trungcap" + level;
                break;
            case 3:
                s = "laolang" + level;
                break;
            case 4:
                s = "chuyennghiep" + level;
                break;
            case 5:
                s = "caothu" + level;
                break;
            case 6:
                s = "sieucaothu" + level;
                break;
            case 7:
                s = "thanbai" + level;
                break;
            case 8:
                s = "vuabacbip" + level;
                break;
            default:
                s = "vuabacbip" + level;
                break;
        }
        return s;
    }

}
