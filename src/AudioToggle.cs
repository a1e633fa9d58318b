/*
 * Matches a Toggle to the Switcher flag "sound" or "giong_noi", picked by the parent object's
 * name, and saves the player's changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioToggle : MonoBehaviour
{
    Toggle toggle;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        // Under any other parent, isOn keeps its value from the scene.
        if(transform.parent.name == "AmThanh")
        {
            if (Switcher.Get("sound"))
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
        else if(transform.parent.name == "GiongNoi")
        {
            if (Switcher.Get("giong_noi"))
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// The flag is saved before ResetSound runs.
    /// </summary>
    public void ToggleAudio(bool b)
    {
        Switcher.Set("sound", b);
        Manager.Audio.Instance.ResetSound();
    }

    public void ToggleVoice(bool b)
    {
        Switcher.Set("giong_noi", b);
    }
}
