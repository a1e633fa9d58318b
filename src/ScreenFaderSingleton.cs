using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen out, then loads the next, previous or same scene by build index. It creates
/// itself on first use and survives the scene loads it starts.
/// </summary>
public class ScreenFaderSingleton : Singleton<ScreenFaderSingleton>
{
    public float fadeTime = 1f;

    public void FadeAndLoadNextLevel()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex + 1, fadeTime));
    }

    public void FadeAndLoadNextLevelFaster()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex + 1, fadeTime / 2));
    }

    public void FadeAndLoadPreviousLevel()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex - 1, fadeTime));
    }

    public void FadeAndReloadLevel()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex, fadeTime));
    }

    IEnumerator FadeAndLoad(int buildIndex, float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene(buildIndex);
    }
}
