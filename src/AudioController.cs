/*
 * Restores one audio group's volume slider from PlayerPrefs and pushes it into the AudioMixer
 * parameter named by soundGroupName. On first use it stores a default of 0.8.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    public string soundGroupName;
    public Scrollbar scrollbar;
    public AudioMixer audioMixer;

    public void Start()
    {
        // GetInt returns 0 for a missing key, so until this flag is saved the default is written.
        if (PlayerPrefs.GetInt(soundGroupName + "_isChanged") != 1)
        {
            Debug.Log("Da");
            PlayerPrefs.SetInt(soundGroupName + "_isChanged", 1);
            PlayerPrefs.SetFloat(soundGroupName, 0.8f);
            scrollbar.value = 0.8f;
        }
        else
        {
            scrollbar.value = PlayerPrefs.GetFloat(soundGroupName);
        }

        SetSoundLevel();
    }

    public void SetSoundLevel()
    {
        Debug.Log("Set " + soundGroupName + " group sound level...: " + GetRealSoundLevel(scrollbar.value));
        audioMixer.SetFloat(soundGroupName, GetRealSoundLevel(scrollbar.value));
        PlayerPrefs.SetFloat(soundGroupName, scrollbar.value);
    }

    public float GetRealSoundLevel(float scrollbarValue)
    {
        // Maps 0..1 linearly to -80..20: 0 gives -80, the default 0.8 gives 0, and 1 gives 20.
        return -80 + scrollbarValue * 100;
    }
}
