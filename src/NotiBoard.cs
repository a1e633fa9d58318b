/*
 * Shows modal message boards, loading boards and stacking fade-out texts as prefabs loaded from
 * Resources. The boards are parented under "CanvasNoti" and the fade texts under
 * "CanvasOverLay/ContainFadeText". Only one board exists at a time, held in the shared notiBoard
 * field. Every board opener destroys the current board first, and DestroyNoti clears the field.
 * Labels are filled by the order of Text components in the prefab, and buttons are wired by
 * GameObject name. A prefab change to either order or names breaks the mapping.
 */
using Phom.NgonNgu;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NotiBoard : MonoBehaviour
{
    static string thongBao = NgonNguFactory.Instance.Notification;
    /// <summary>
    /// This is the single live board. It is replaced by any Open call and cleared by DestroyNoti.
    /// </summary>
    public static GameObject notiBoard;
    /// <summary>
    /// Fade texts that may still be on screen. Each new one makes the earlier, still active ones
    /// play "fadeOut".
    /// </summary>
    private static List<GameObject> _fadeTextList = new List<GameObject>();

    /// <summary>
    /// The Text order in BoardNoti is assumed to be title, body, then OK label. Only the button
    /// named "ButtonOk" gets a listener.
    /// </summary>
    public static void OpenNoti(string text, string okText, string title, Action action = null)
    {
        if (notiBoard != null)
            DestroyNoti();
        notiBoard = Instantiate(Resources.Load<GameObject>("Prefab/Noti/BoardNoti"));
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        Text[] textComponent = notiBoard.transform.GetComponentsInChildren<Text>();
        textComponent[0].text = title;
        textComponent[1].text = text;
        textComponent[2].text = okText;
        Button[] buttons = notiBoard.transform.GetComponentsInChildren<Button>();
        foreach (Button b in buttons)
        {
            if (b.name == "ButtonOk")
                b.onClick.AddListener(() =>
                {
                    // The board is destroyed before the callback runs. If the callback opens a new
                    // board, that new board is left standing.
                    DestroyNoti();
                    if (action != null) action();
                });
        }
    }
    public static void OpenNoti(string text, Action action = null)
    {
        OpenNoti(text, "Ok", NgonNguFactory.Instance.Notification, action);
    }

    public static void OpenNoti(string text, string title, Action action = null)
    {
        OpenNoti(text, "Ok", title, action);
    }

    /// <summary>
    /// An empty title or cancelText falls back to the localized Notification or Cancel string. The
    /// Text order assumed is title, body, cancel label, then OK label.
    /// </summary>
    public static void OpenNotiChoosen(string text, string okText = "Ok", string cancelText = "", string title = "", Action okAction = null, Action cancelAction = null)
    {
        if (notiBoard != null)
            DestroyNoti();
        notiBoard = Instantiate(Resources.Load<GameObject>("Prefab/Noti/BoardChoose"));
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        Text[] textComponent = notiBoard.transform.GetComponentsInChildren<Text>();
        textComponent[0].text = title != "" ? title : NgonNguFactory.Instance.Notification;
        textComponent[1].text = text;
        textComponent[2].text = cancelText != "" ? cancelText : NgonNguFactory.Instance.Cancel;
        textComponent[3].text = okText;
        Button[] buttons = notiBoard.transform.GetComponentsInChildren<Button>();
        foreach (Button b in buttons)
        {
            if (b.name == "ButtonYes")
                b.onClick.AddListener(() =>
                {
                    DestroyNoti();
                    if (okAction != null) okAction();
                });
            if (b.name == "ButtonNo")
                b.onClick.AddListener(() =>
                {
                    DestroyNoti();
                    if (cancelAction != null) cancelAction();
                });
        }
    }

    /// <summary>
    /// This version uses the three-button prefab and adds a fifth Text, the later label. Empty
    /// title, cancel and later texts fall back to localized defaults.
    /// </summary>
    public static void OpenNotiChoosen(string text, string okText = "Ok", string cancelText = "Không", string laterText = "", string title = "", Action okAction = null, Action cancelAction = null, Action laterAction = null)
    {
        if (notiBoard != null)
            DestroyNoti();
        notiBoard = Instantiate(Resources.Load<GameObject>("Prefab/Noti/BoardChoose3"));
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        Text[] textComponent = notiBoard.transform.GetComponentsInChildren<Text>();
        textComponent[0].text = title == "" ? NgonNguFactory.Instance.Notification : title;
        textComponent[1].text = text;
        textComponent[2].text = cancelText == "" ? NgonNguFactory.Instance.Cancel : cancelText;
        textComponent[3].text = okText;
        textComponent[4].text = laterText == "" ? NgonNguFactory.Instance.Later : laterText;
        Button[] buttons = notiBoard.transform.GetComponentsInChildren<Button>();
        foreach (Button b in buttons)
        {
            if (b.name == "ButtonYes")
                b.onClick.AddListener(() =>
                {
                    DestroyNoti();
                    if (okAction != null) okAction();
                });
            if (b.name == "ButtonNo")
                b.onClick.AddListener(() =>
                {
                    DestroyNoti();
                    if (cancelAction != null) cancelAction();
                });
            if (b.name == "ButtonLater")
                b.onClick.AddListener(() =>
                {
                    DestroyNoti();
                    if (laterAction != null) laterAction();
                });
        }
    }

    public static void OpenNotiChoosen(string text, Action okAction = null, Action cancelAction = null)
    {
        // The fifth argument is an Action, which the three-button overload cannot take there. This
        // call therefore resolves to the two-button overload, with Notification as the title.
        OpenNotiChoosen(text, "Ok", NgonNguFactory.Instance.Cancel, NgonNguFactory.Instance.Notification, okAction, cancelAction);
    }

    public static void OpenNotiChoosen(string text, string title = "", Action okAction = null, Action cancelAction = null)
    {
        OpenNotiChoosen(text, "Ok", NgonNguFactory.Instance.Cancel, title != "" ? title : NgonNguFactory.Instance.Notification, okAction, cancelAction);
    }


    /// <summary>
    /// This resolves to the two-button overload with a localized Notification title. The default
    /// cancel label "Cancel" here is not localized.
    /// </summary>
    public static void OpenNotiChoosen(string text, string okText = "Ok", string cancelText = "Cancel", Action okAction = null, Action cancelAction = null)
    {
        OpenNotiChoosen(text, okText, cancelText, NgonNguFactory.Instance.Notification, okAction, cancelAction);
    }

    public static void FadeText(string text)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/Text/FadeText"));
        go.GetComponent<Text>().text = text;
        go.transform.SetParent(GameObject.Find("CanvasOverLay").transform.Find("ContainFadeText"), false);
        go.transform.SetAsLastSibling();
        // The loop runs backwards so that removing an entry does not skip the next one. Entries
        // that are destroyed, inactive, or throw while being handled are dropped from the list.
        for (int i = _fadeTextList.Count - 1; i >= 0; i--)
            try
            {
                if (_fadeTextList[i] != null && _fadeTextList[i].activeSelf)
                {
                    _fadeTextList[i].GetComponent<Animator>().Play("fadeOut");
                }
                else
                {
                    _fadeTextList.Remove(_fadeTextList[i]);
                }
            }
            catch (Exception)
            {
                _fadeTextList.Remove(_fadeTextList[i]);
            }
        // The new text is added after the loop, so only the earlier texts are told to fade out.
        go.SetActive(true);
        _fadeTextList.Add(go);
    }

    /// <summary>
    /// This drops a fade text from tracking, so FadeText will not touch it again.
    /// </summary>
    public static void RemoveFadeText(GameObject g)
    {
        if (_fadeTextList.Contains(g))
            _fadeTextList.Remove(g);
    }

    /// <summary>
    /// The loading board uses the same notiBoard slot, so any later Open call or DestroyNoti
    /// removes it. Its button only invokes close and does not destroy the board, and the button is
    /// hidden when no close is given.
    /// </summary>
    public static void OpenLoading(string text, Action close = null)
    {
        if (notiBoard != null)
            DestroyNoti();
        notiBoard = Instantiate(Resources.Load<GameObject>("Prefab/Noti/BoardLoading"));
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        Text[] textComponent = notiBoard.transform.GetComponentsInChildren<Text>();
        Button button = notiBoard.transform.GetComponentInChildren<Button>();
        textComponent[0].text = text;
        if (close != null)
            button.onClick.AddListener(() =>
            {
                close();
            });
        else button.gameObject.SetActive(false);
    }

    public static void DestroyNoti()
    {
        Destroy(notiBoard);
        notiBoard = null;
    }
}
