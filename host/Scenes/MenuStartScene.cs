// Scene "MenuStart": built in code with only the objects, fields and wiring its scripts use.
using Phom.NgonNgu;
using UnityEngine;
using UnityEngine.UI;

public static class MenuStartScene
{
    /// <summary>
    /// Builds the whole scene in one pass, and the order matters where a Set or Wire needs its
    /// target already made: Lily is built before the avatar popup, whose Save button is also wired
    /// to her StartGuide.
    /// </summary>
    public static void Create()
    {
        // MenuStart, its AudioSource, FirstRun and ExitGame all sit on this one root object, so
        // the Set and Wire calls below take these components from menu.
        GameObject menu = Build.Obj("MenuStart", null, typeof(MenuStart), typeof(AudioSource), typeof(FirstRun), typeof(ExitGame));
        MenuStart menuStart = menu.GetComponent<MenuStart>();
        FirstRun firstRun = menu.GetComponent<FirstRun>();
        Build.Set(menuStart, "AudioBackground", menu.GetComponent<AudioSource>());

        // Most of the UI hangs under this canvas, while CanvasNoti and CanvasOverLay are built as
        // separate roots at the end.
        Transform canvas = Build.Obj("Canvas", null, typeof(Canvas)).transform;

        // Lily: tapping her steps the guide (or, once it is over, her chats); her other tap target calls SexyAction.
        GuideMenuStart lily = Build.Add<GuideMenuStart>("Lily", canvas);
        Button guide = Build.Button("Guide", lily.transform, lily, "NextState");
        Build.Button("Sexy", lily.transform, lily, "SexyAction");
        GameObject chat = Build.Obj("Chat", guide.transform);
        Text chatText = Build.Text("Text", chat.transform);
        // The chat bubble is a child of the Guide button and starts hidden; Lily's objChat field
        // points at it.
        chat.SetActive(false);

        // Create a table: the button opens the popup with the level, the bet and its slider.
        Button taoBan = Build.Button("TaoBan", canvas);
        PopupTaoBan taoBanPopup = Build.Add<PopupTaoBan>("PopupTaoBan", canvas);
        // The popup's GameObject is the target, so the tap runs SetActive(true) on the popup,
        // which is itself built inactive further down.
        Build.Wire(taoBan, taoBanPopup.gameObject, "SetActive", true);
        Build.Set(taoBanPopup, "CapDoText", Build.Text("CapDo", taoBanPopup.transform));
        Build.Set(taoBanPopup, "MucCuocText", Build.Text("MucCuoc", taoBanPopup.transform));
        Slider slider = Build.Add<Slider>("Slider", taoBanPopup.transform);
        slider.maxValue = 2;
        // With wholeNumbers set, the value snaps to whole steps no higher than 2, and each change
        // reaches UpdateMucCuoc through the persistent listener below.
        slider.wholeNumbers = true;
        Build.Wire(slider.onValueChanged, taoBanPopup, "UpdateMucCuoc");
        Build.Set(taoBanPopup, "SliderMucCuoc", slider);
        Build.Button("Play", taoBanPopup.transform, menuStart, "LoadPlayScene");
        // The popup is deactivated only after its children, fields and listeners are set up.
        taoBanPopup.gameObject.SetActive(false);

        UpdateLabelMakeMoney xu = Build.Add<UpdateLabelMakeMoney>("Xu", canvas);
        // The Text is added to Xu's own object, and later a Button is added there too, so Look
        // shows the coin count and "button" on the same path.
        Build.Set(xu, "moneyLabel", xu.gameObject.AddComponent<Text>());

        GameObject amThanh = Build.Obj("AmThanh", canvas);
        Toggle sound = Build.Add<Toggle>("Toggle", amThanh.transform);
        // Both toggles are named "Toggle" but have different parents, so their paths are
        // AmThanh/Toggle and GiongNoi/Toggle. Each toggle has its own AudioToggle, calling
        // ToggleAudio and ToggleVoice respectively.
        Build.Wire(sound.onValueChanged, sound.gameObject.AddComponent<AudioToggle>(), "ToggleAudio");
        Toggle voice = Build.Add<Toggle>("Toggle", Build.Obj("GiongNoi", canvas).transform);
        Build.Wire(voice.onValueChanged, voice.gameObject.AddComponent<AudioToggle>(), "ToggleVoice");
        Build.Button("BaoLoi", canvas, firstRun, "OpenFeedbackForm");
        MyAdsApp ads = Build.Add<MyAdsApp>("MyAdsApp", canvas);
        Build.Wire(ads.gameObject.AddComponent<Button>(), ads, "OpenAppStore");
        Build.Add<VersionGet>("Version", canvas).gameObject.AddComponent<Text>();

        // First run: the name popup, then the avatar popup, whose save also starts Lily's guide.
        InputName inputName = Build.Add<InputName>("PopupInputName", canvas);
        Build.Set(inputName, "inputName", Build.Add<InputField>("Input", inputName.transform));
        Build.Button("Save", inputName.transform, inputName, "SavePlayerName");
        // FirstRun is given the name popup object, which starts hidden.
        Build.Set(firstRun, "PopupInputName", inputName.gameObject);
        inputName.gameObject.SetActive(false);

        SelectAvatarManager avatars = Build.Add<SelectAvatarManager>("ChonAvatar", canvas);
        Build.Set(avatars, "contentElement", Build.Obj("Content", avatars.transform));
        Build.Set(avatars, "borderAvatarElement", Build.Obj("Border", avatars.transform, typeof(Image)));
        Button save = Build.Button("Save", avatars.transform, avatars, "SaveAvatar");
        // Save gets two listeners: SaveAvatar on the manager, added first, then Lily's StartGuide.
        Build.Wire(save, lily, "StartGuide");
        GameObject template = Build.Obj("Template", avatars.transform);
        GameObject element = Build.Button("AvatarElement", template.transform).gameObject;
        // The element passes itself as SetAvatar's argument; by Build.Wire's summary, a copy made
        // with Instantiate passes that copy instead.
        Build.Wire(element.GetComponent<Button>(), avatars, "SetAvatar", element);
        Build.Set(avatars, "avatarElement", element);
        // Hiding the template keeps the element out of Find and Look while avatarElement still
        // refers to it.
        template.SetActive(false);
        Build.Set(inputName, "ChonAvatar", avatars.gameObject);
        avatars.gameObject.SetActive(false);

        // The guide's texts point at the create-table button, the coins and the sound switch.
        GameObject[] touches = { taoBan.gameObject, xu.gameObject, amThanh };
        // Each guide target gets its own inactive "hand" child.
        foreach (GameObject g in touches) Build.Obj("hand", g.transform).SetActive(false);
        string[] chats = new string[NgonNguFactory.GuideChatCount];
        for (int i = 0; i < chats.Length; i++) chats[i] = NgonNguFactory.Instance.GuideChat(i);
        string[] sexyChats = new string[NgonNguFactory.GuideChatSexCount];
        // Both arrays are sized by the NgonNguFactory counts and filled index by index from
        // NgonNguFactory.Instance.
        for (int i = 0; i < sexyChats.Length; i++) sexyChats[i] = NgonNguFactory.Instance.LilySexy(i);
        Build.Set(lily, "listTouch", touches);
        Build.Set(lily, "listTexts", new[] {
            "Bấm 'Tạo Bàn' để chọn mức cược và vào bàn chơi với ba người chơi khác.",
            "Mỗi cấp độ có ba mức cược. Cấp độ của bạn tăng theo số Xu bạn có.",
            "Đây là số Xu của bạn. Khi hết Xu, hãy 'Chia Bài' hoặc 'Xem Video' để kiếm thêm.",
            "Bạn có thể bật tắt âm thanh ở đây. Chúc bạn chơi game vui vẻ!" });
        Build.Set(lily, "listChats", chats);
        Build.Set(lily, "listSexyChats", sexyChats);
        Build.Set(lily, "objGuide", guide.gameObject);
        Build.Set(lily, "objChat", chat);
        Build.Set(lily, "objText", chatText.gameObject);

        // The same popup serves as MenuStart's PopupThemXu and as the coin label's napCard, and a
        // Button added on Xu opens it.
        GameObject themXu = PopupThemXuPart.Build(canvas);
        Build.Set(menuStart, "PopupThemXu", themXu);
        Build.Set(xu, "napCard", themXu);
        Build.Wire(xu.gameObject.AddComponent<Button>(), themXu, "SetActive", true);
        LeaderboardPart.Build(canvas);

        Build.Obj("CanvasNoti", null, typeof(Canvas));
        Build.Obj("ContainFadeText", Build.Obj("CanvasOverLay", null, typeof(Canvas)).transform);
    }
}
