// Replacement for the Unity framework's AudioManager: there is no audio device here, so it logs what would
// play and at which volume.
using UnityEngine;

public static class AudioManager
{
    public static float s_MusicVolume = 1f;
    public static float s_SoundVolume = 1f;

    public static void PlayMusic2D(string musicName, bool isLoop, float volumeScale = 1f)
    {
        Debug.Log("Audio: music " + musicName + (isLoop ? " (loop)" : "") + " at volume " + s_MusicVolume * volumeScale);
    }

    public static void PlaySound2D(string soundName)
    {
        Debug.Log("Audio: sound " + soundName + " at volume " + s_SoundVolume);
    }
}
