// The make-money popup (PopupThemXu and what sits in it), built in code under a scene's canvas; the
// MenuStart and Play scenes both hold one. Returned inactive, as it waits to be opened.
using UnityEngine;

public static class PopupThemXuPart
{
    public static GameObject Build(Transform parent)
    {
        GameObject popup = global::Build.Obj("PopupThemXu", parent);
        popup.SetActive(false);
        return popup;
    }
}
