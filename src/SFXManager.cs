/*
 * Plays game sounds. One-shot clips go through the AudioSource on this object, while looping or
 * long sounds use separately assigned sources. Mute state covers all five sources and is stored in
 * PlayerPrefs under SFXMute, then restored in Start.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip[] diamondGetSFX;
    private int curDiamondSFX = -1;
    private float lastDiamondTimeStamp;
    public AudioClip[] blastSFX;
    public AudioClip[] airBlastSFX;
    public AudioClip landRotatorSFX;
    private int curLandRotatorSFX = -1;
    public AudioClip landRotatorOldSFX;
    public AudioClip dieLavaSFX;
    public AudioClip dieBladeSFX;
    public AudioClip dieExplodeSFX;
    public AudioClip[] blastVoiceSFX;
    public AudioClip[] impactVoiceSFX;
    public AudioClip fallWarningSFX;
    public AudioClip wallImpactSFX;
    public AudioClip emptyBlastSFX;
    public AudioClip interfaceClickSFX;
    public AudioClip interfaceTweenInSFX;
    public AudioClip interfaceTweenOutSFX;
    public AudioSource fallWarningSource;
    public AudioSource timedRotatorSource;
    public AudioSource titleVoiceSource;
    public AudioSource musicSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // Until Start runs, audioSource is unset, so PlaySFX plays nothing.
        if (PlayerPrefs.GetInt("SFXMute", 0) == 1)
        {
            Mute();
        }
    }

    public void Mute()
    {
        audioSource.mute = true;
        timedRotatorSource.mute = true;
        fallWarningSource.mute = true;
        titleVoiceSource.mute = true;
        musicSource.mute = true;
        PlayerPrefs.SetInt("SFXMute", 1);
        PlayerPrefs.Save();
    }
    public void Unmute()
    {
        audioSource.mute = false;
        timedRotatorSource.mute = false;
        fallWarningSource.mute = false;
        titleVoiceSource.mute = false;
        musicSource.mute = false;
        PlayerPrefs.SetInt("SFXMute", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads only the main source, relying on Mute and Unmute keeping all five sources in the same
    /// state.
    /// </summary>
    public bool isMuted()
    {
        return audioSource.mute;
    }

    public void PlaySFX(AudioClip sfx, float volume = 1.0f)
    {
        if (audioSource && sfx != null)
        {
            audioSource.PlayOneShot(sfx, volume);
        }
    }

    public void PlayRandomSFX(AudioClip[] sfx, float volume = 1.0f)
    {
        // Integer Random.Range excludes the upper bound, so indices 0 to Length-1 can be picked.
        PlaySFX(sfx[Random.Range(0, sfx.Length)], volume);
    }

    public void PlayDiamondSFX() {
        // Pickups less than a second apart step through the clips in order and wrap around. With
        // three clips and pickups at 10.0, 10.5, 11.2 and 11.9 s, the indices are 0, 1, 2, then 0
        // again after the wrap.
        if (Time.timeSinceLevelLoad > lastDiamondTimeStamp + 1f) {
            curDiamondSFX = 0;
        } else {
            curDiamondSFX++;
        }
        if (curDiamondSFX >= diamondGetSFX.Length) {
            curDiamondSFX = 0;
        }
        PlaySFX(diamondGetSFX[curDiamondSFX], 0.35f);
        lastDiamondTimeStamp = Time.timeSinceLevelLoad;
    }

    public void PlayFallWarningSound()
    {
        // Skipped when muted, and not restarted if already playing, so repeated calls keep one
        // continuous warning.
        if (!isMuted() && !fallWarningSource.isPlaying)
        {
            fallWarningSource.Play();
        }
    }

    public void StopFallWarningSound()
    {
        fallWarningSource.Stop();
    }


    public void StartTimedRotatorSound(float loc)
    {
        if (!isMuted() && !timedRotatorSource.isPlaying)
        {
            // loc is scaled by 5.5 to give the start time in seconds, so loc 0.5 starts playback
            // 2.75 s in.
            timedRotatorSource.time = loc * 5.5f;
            timedRotatorSource.Play();
        }
    }

    public void StopTimedRotatorSound()
    {
        timedRotatorSource.Stop();
    }

    public void PlayClickSound() {
        PlaySFX(interfaceClickSFX, 1f);
    }

    public void PlayTweenInSound(float delay = 0f) {
        if (delay > 0) {
            // Invoke finds the method by its string name, so renaming PlayTweenInSoundNow or
            // PlayTweenOutSoundNow silently stops the delayed sound.
            Invoke("PlayTweenInSoundNow", delay);
        } else {
            PlaySFX(interfaceTweenInSFX);
        }
    }
    public void PlayTweenOutSound(float delay = 0f) {
        if (delay > 0) {
            Invoke("PlayTweenOutSoundNow", delay);
        } else {
            PlaySFX(interfaceTweenOutSFX);
        }
    }

    public void PlayTweenInSoundNow() {
        PlaySFX(interfaceTweenInSFX);
    }

    public void PlayTweenOutSoundNow() {
        PlaySFX(interfaceTweenOutSFX);
    }
}
