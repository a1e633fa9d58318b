/*
 * Opens a fixed Google Play store page with Application.OpenURL.
 */
using UnityEngine;

public class MyAdsApp : MonoBehaviour
{
    public void OpenAppStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }
}
