// The make-money popup (PopupThemXu and what sits in it), built in code under a scene's canvas; the
// MenuStart and Play scenes both hold one. Returned inactive, as it waits to be opened.
// PopupThemXu's bodies: Top (title, coins, close), MainBody (dealer, video and purchase buttons),
// NapCardBody (CardChargeManager, CardPrice and the IAP buttons; ButtonNapCard leads back from it) and
// ChiaBai = WaiterDiv, the dealer mini-game (baseMoney = MainBody, backMoney = Top, as its exit shows them).
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class PopupThemXuPart
{
    static readonly string[] Products = { "10k", "20k", "50k", "100k", "200k", "500k" };
    // Seats of WaiterDiv in its turn order: the deal directions of WaiterDiv.dealDirections point at them.
    static readonly Vector2[] Seats = { new Vector2(-200, -200), new Vector2(300, 0), new Vector2(0, 200), new Vector2(-300, 0) };

    public static GameObject Build(Transform parent)
    {
        GameObject popup = global::Build.Obj("PopupThemXu", parent);
        popup.SetActive(false);
        Transform p = popup.transform;
        GameObject top = global::Build.Obj("Top", p);
        GameObject main = global::Build.Obj("MainBody", p);
        GameObject back = global::Build.Button("ButtonNapCard", p).gameObject;
        GameObject nap = global::Build.Obj("NapCardBody", p);
        GameObject div = global::Build.Obj("WaiterDiv", p);
        back.SetActive(false);
        nap.SetActive(false);
        div.SetActive(false);

        PopupThemXu themXu = popup.AddComponent<PopupThemXu>();
        themXu.TitleText = global::Build.Text("Title", top.transform);
        themXu.XuPlayer = global::Build.Text("Xu", top.transform);
        themXu.XuPlayer.gameObject.AddComponent<UpdateLabelMakeMoney>().moneyLabel = themXu.XuPlayer;
        global::Build.Button("ButtonClose", top.transform, popup, "SetActive", false);

        Button dealer = global::Build.Button("ButtonDealer", main.transform, div, "SetActive", true);
        global::Build.Wire(dealer, main, "SetActive", false);
        global::Build.Wire(dealer, top, "SetActive", false);
        themXu.DealerLabelText = global::Build.Text("Label", dealer.transform);
        themXu.ChiaBaiXu = global::Build.Text("Xu", dealer.transform);
        // AdVideoManager keeps itself (a Singleton made on first use, kept across scenes): the button calls that one.
        Button video = global::Build.Button("ButtonVideo", main.transform, Singleton<AdVideoManager>.Instance, "PlayAdVideo", TypePromoteVideo.MakeMoney);
        themXu.WatchVideoLabelText = global::Build.Text("Label", video.transform);
        themXu.XemVideoXu = global::Build.Text("Xu", video.transform);
        Button purchase = global::Build.Button("PurchaseButtonElement", main.transform, nap, "SetActive", true);
        global::Build.Wire(purchase, main, "SetActive", false);
        global::Build.Wire(purchase, back, "SetActive", true);
        themXu.PurchaseLabelText = global::Build.Text("Label", purchase.transform);
        global::Build.Wire(back.GetComponent<Button>(), nap, "SetActive", false);
        global::Build.Wire(back.GetComponent<Button>(), main, "SetActive", true);
        global::Build.Wire(back.GetComponent<Button>(), back, "SetActive", false);
        themXu.ButtonNapCard = back;
        themXu.NapCardBody = nap;
        themXu.MainBody = main;
        themXu.Top = top;
        themXu.ChiaBai = div;
        themXu.PurchaseButtonElement = purchase.gameObject;

        BuildNapCard(nap);
        BuildWaiterDiv(div, main, top);
        return popup;
    }

    static void BuildNapCard(GameObject nap)
    {
        CardChargeManager charge = nap.AddComponent<CardChargeManager>();
        charge.TitleText = global::Build.Text("Title", nap.transform);
        var prices = new Text[Products.Length];
        for (int i = 0; i < Products.Length; i++)
        {
            Button b = global::Build.Button("Card" + Products[i], nap.transform);
            IAPButton iap = b.gameObject.AddComponent<IAPButton>();
            iap.productId = Products[i];
            global::Build.Wire(iap.onPurchaseComplete, charge, "PurchaseComplete");
            global::Build.Wire(iap.onPurchaseFailed, charge, "PurchaseFailed");
            prices[i] = global::Build.Text("Price", b.transform);
        }
        nap.AddComponent<CardPrice>().Prices = prices;
    }

    static void BuildWaiterDiv(GameObject div, GameObject main, GameObject top)
    {
        Transform d = div.transform;
        // PlayerAvatars on WaiterDiv's object, before it: its Awake loads the avatars before WaiterDiv.OnEnable seats the players.
        PlayerAvatars avatars = div.AddComponent<PlayerAvatars>();
        WaiterDiv waiter = div.AddComponent<WaiterDiv>();
        avatars.PlayerObjs = new GameObject[4];
        avatars.AvatarImages = new Image[4];
        avatars.NameTexts = new Text[4];
        avatars.XuTexts = new Text[4];
        waiter.backCards = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = global::Build.Obj("Player" + i, d);
            global::Build.Rect(seat, Seats[i].x, Seats[i].y, 0, 0);
            avatars.PlayerObjs[i] = seat;
            avatars.AvatarImages[i] = global::Build.Add<Image>("Avatar", seat.transform);
            avatars.NameTexts[i] = global::Build.Text("Name", seat.transform);
            avatars.XuTexts[i] = global::Build.Text("Xu", seat.transform);
            waiter.backCards[i] = global::Build.Add<Image>("BackCard", seat.transform).gameObject;
        }
        waiter.playerAvatar = avatars;
        waiter.numberCardLeft = global::Build.Text("CardsLeft", d, "52");
        waiter.backMiddle = global::Build.Add<Image>("Deck", d).gameObject;
        global::Build.Rect(waiter.backMiddle, 0, 0, 100, 140);
        waiter.card = global::Build.Add<Image>("Card", d).gameObject;
        waiter.card.SetActive(false);
        waiter.handAnimation = global::Build.Add<Animation>("Hand", d);
        waiter.baseMoney = main;
        waiter.backMoney = top;
    }
}
