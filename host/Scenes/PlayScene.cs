// Scene "Play": built in code with only the objects, fields and wiring its scripts use.
// Seat 0 (you) sits at the bottom, seat 1 right, seat 2 top, seat 3 left. Each seat has its
// PlayerN (back card, avatar with border/name/coins, coin spot, emotion sticker; your cards are
// Player0's LaBai(Clone) children) and its TableN (discards and laid melds land under it).
using Phom;
using UnityEngine;
using UnityEngine.UI;

public static class PlayScene
{
    /// <summary>
    /// The position tables are indexed by seat 0 to 3. seatPos places PlayerN on the canvas, and
    /// backPos and avatarPos are local to PlayerN. For example, seat 1's avatar sits at (0, 160)
    /// inside Player1, which is at (560, 0).
    /// </summary>
    static readonly Vector2[] seatPos = { new Vector2(0, -260), new Vector2(560, 0), new Vector2(0, 260), new Vector2(-560, 0) };
    static readonly Vector2[] backPos = { new Vector2(-300, 0), new Vector2(0, 0), new Vector2(300, 0), new Vector2(0, 0) };
    static readonly Vector2[] avatarPos = { new Vector2(-420, 0), new Vector2(0, 160), new Vector2(-420, 0), new Vector2(0, 160) };
    /// <summary>
    /// tablePos places each TableN directly under the canvas, apart from its player.
    /// </summary>
    static readonly Vector2[] tablePos = { new Vector2(-60, -120), new Vector2(330, 0), new Vector2(-60, 130), new Vector2(-330, 0) };

    public static void Create()
    {
        // Switcher's Awake is guarded by its static `inited`, so it may sit in more than the Loading
        // scene: here it lets the Play scene start on its own with the saved settings.
        Build.Add<Switcher>("Switcher", null);
        // GameManager carries PlayerAvatars, GameObjectManager, VideoPromoteManager and RealPlay,
        // and their fields are assigned at the end from the objects built in between.
        GameObject canvas = Build.Obj("Canvas", null, typeof(Canvas));
        GameObject game = Build.Obj("GameManager", null);
        var avatars = game.AddComponent<PlayerAvatars>();
        var objects = game.AddComponent<GameObjectManager>();
        var video = game.AddComponent<VideoPromoteManager>();
        var realPlay = game.AddComponent<RealPlay>();

        Transform c = canvas.transform;
        GameObject deck = Build.Button("Deck", c, realPlay, "HanhDongBoc").gameObject;
        Build.Rect(deck, 0, 30, 50, 70);
        GameObject tempCard = Build.Obj("TempCard", c, typeof(Image));
        tempCard.GetComponent<Image>().enabled = false;
        // TempCard shares the Deck's rectangle (0, 30, 50, 70), but its Image starts disabled, so
        // Describe shows no sprite for it.
        Build.Rect(tempCard, 0, 30, 50, 70);
        GameObject invisible = Build.Obj("MatBaiVoHinh", c);
        Text cardsLeft = Build.Text("CardsLeft", c, "52");
        Build.Rect(cardsLeft.gameObject, 0, -30, 60, 30);

        var players = new GameObject[4];
        var discards = new GameObject[4];
        var melds = new GameObject[4];
        var coins = new GameObject[4];
        var emotions = new Image[4];
        var avatarImages = new Image[4];
        var names = new Text[4];
        var xu = new Text[4];
        // Each pass builds one seat and stores its parts at index i of the eight arrays, so index
        // i means the same seat in every array.
        for (int i = 0; i < 4; i++)
        {
            GameObject p = players[i] = Build.Obj("Player" + i, c);
            Build.Rect(p, seatPos[i].x, seatPos[i].y, 0, 0);
            Build.Rect(Build.Obj("BackCard", p.transform, typeof(Image)), backPos[i].x, backPos[i].y, 50, 70);
            GameObject avatar = Build.Obj("Avatar", p.transform, typeof(Image));
            Build.Rect(avatar, avatarPos[i].x, avatarPos[i].y, 100, 100);
            avatarImages[i] = avatar.GetComponent<Image>();
            Build.Obj("Border", avatar.transform, typeof(Image));
            names[i] = Build.Text("Name", avatar.transform);
            xu[i] = Build.Text("Xu", avatar.transform);
            coins[i] = Build.Obj("CoinSpot", p.transform);
            // The coin spot sits 70 below the avatar; for seat 0 the avatar is at (-420, 0), so
            // the coins land at (-420, -70).
            Build.Rect(coins[i], avatarPos[i].x, avatarPos[i].y - 70, 0, 0);
            emotions[i] = Build.Add<Image>("Emotion", p.transform);
            // The emotion sticker sits 80 right and 60 up from the avatar and starts hidden.
            Build.Rect(emotions[i].gameObject, avatarPos[i].x + 80, avatarPos[i].y + 60, 60, 60);
            emotions[i].gameObject.SetActive(false);

            GameObject table = Build.Obj("Table" + i, c);
            Build.Rect(table, tablePos[i].x, tablePos[i].y, 0, 0);
            discards[i] = Build.Obj("Discards", table.transform);
            melds[i] = Build.Obj("Melds", table.transform);
            // Melds sits 60 below Discards for every seat except seat 2 at the top, where it sits
            // 60 above.
            Build.Rect(melds[i], 0, i == 2 ? 60 : -60, 0, 0);
        }

        GameObject danh = Build.Button("ButtonDanh", c, realPlay, "HanhDongDanhHaGui").gameObject;
        Build.Text("Text", danh.transform, "Đánh");
        // ButtonDanh and ButtonChoiLai start inactive, and Commands.Find skips inactive objects,
        // so "click ButtonDanh" prints "no object" until the game shows the button.
        danh.SetActive(false);
        GameObject xep = Build.Button("ButtonXepBai", c, realPlay, "HanhDongXepBai").gameObject;
        Build.Text("Text", xep.transform, "Xếp bài");
        GameObject choiLai = Build.Button("ButtonChoiLai", c, realPlay, "ChoiLai").gameObject;
        Build.Text("Text", choiLai.transform, "Chơi lại");
        choiLai.SetActive(false);

        Toggle auto = Build.Add<Toggle>("ToggleAuto", c);
        // Setting isOn through Build.Set writes the serialized field, so BatTatAuto, which is
        // wired on the next line, is not called during the build.
        Build.Set(auto, "isOn", false);
        Build.Wire(auto.onValueChanged, realPlay, "BatTatAuto");
        GameObject amThanh = Build.Obj("AmThanh", c);
        Toggle sound = Build.Add<Toggle>("Toggle", amThanh.transform);
        sound.gameObject.AddComponent<AudioToggle>();
        Build.Wire(sound.onValueChanged, sound.GetComponent<AudioToggle>(), "ToggleAudio");

        var state = Build.Add<StateManager>("StateManager", null);
        // StateManager is a scene root, and the back button calls its BackScene.
        Build.Button("ButtonBack", c, state, "BackScene");
        Build.Add<ExitGame>("ExitGame", null);

        GetParameterTopRight topRight = Build.Add<GetParameterTopRight>("TopRight", c);
        Build.Rect(topRight.gameObject, 520, 320, 0, 0);
        topRight.bet = Build.Text("Bet", topRight.transform);
        topRight.level = Build.Text("Level", topRight.transform);

        GuidePlay guide = Build.Add<GuidePlay>("GuidePlay", c);
        GameObject lily = Build.Obj("Lily", guide.transform, typeof(Image), typeof(Button), typeof(Animator));
        Animator lilyAnim = lily.GetComponent<Animator>();
        lilyAnim.states.Add(new AnimatorState { name = "Appear" });
        // The guide's Animator gets two named states; the second lasts 0.5 seconds and names
        // DisAppearBehavior as its behaviour.
        lilyAnim.states.Add(new AnimatorState { name = "DisAppearGuideUI", length = 0.5f, behaviour = "DisAppearBehavior" });
        GameObject chat = Build.Obj("Chat", lily.transform, typeof(Image));
        guide.objGuide = lily;
        guide.objChat = chat;
        guide.objText = Build.Text("Text", chat.transform).gameObject;
        // An empty listTouch array gives GuidePlay no hand targets in this scene.
        guide.listTouch = new GameObject[0];
        lily.SetActive(false);

        GameObject voice = Build.Obj("Voice", null, typeof(AudioSource));
        GameObject popup = PopupThemXuPart.Build(c);

        Build.Obj("CanvasNoti", null, typeof(Canvas));
        Build.Obj("ContainFadeText", Build.Obj("CanvasOverLay", null, typeof(Canvas)).transform);

        objects._boBaiMiddle = deck;
        objects._tempMatBai = tempCard;
        objects._matBaiVoHinh = invisible;
        objects._buttonDanh = danh;
        objects._buttonXepBai = xep;
        objects._buttonChoiLai = choiLai;
        objects._popupThemXU = popup;
        // Players is the same array instance that is given to avatars.PlayerObjs below, so both
        // managers see the same seat objects.
        objects.Players = players;
        objects._viTriDanh = discards;
        objects._viTriHa = melds;
        objects._viTriTien = coins;
        objects._numberCardLeft = cardsLeft;
        objects._emotionImages = emotions;
        // The voice AudioSource is on its own root object, named Voice.
        objects._voiceSources = voice.GetComponent<AudioSource>();

        avatars.PlayerObjs = players;
        avatars.AvatarImages = avatarImages;
        avatars.NameTexts = names;
        avatars.XuTexts = xu;

        // Resources.Load returns null when nothing is found at Prefab/VideoPromote, and the field
        // then stays null.
        video.VideoPrefab = Resources.Load<GameObject>("Prefab/VideoPromote");
        video.CanvasObj = canvas;
        video.TopRight = topRight.gameObject;
    }
}
