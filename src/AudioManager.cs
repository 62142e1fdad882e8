using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the BGM and the sound effects (clips under Resources/Sounds) at the volumes kept in
/// PlayerPrefs under BGM_VOLUME_KEY and SE_VOLUME_KEY. It lives on the GameManager object.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string BGM_VOLUME_KEY = "BGM_VOLUME_KEY";
    private const string SE_VOLUME_KEY = "SE_VOLUME_KEY";

    private AudioSource bgmSource;
    private AudioSource seSource;

    public static AudioManager Instance
    {
        get
        {
            AudioManager audioManager = GameManager.Instance.GetComponent<AudioManager>();
            if (audioManager == null)
            {
                audioManager = GameManager.Instance.gameObject.AddComponent<AudioManager>();
            }
            return audioManager;
        }
    }

    void Awake()
    {
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        bgmSource.volume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1.0f);
        seSource = gameObject.AddComponent<AudioSource>();
        seSource.volume = PlayerPrefs.GetFloat(SE_VOLUME_KEY, 1.0f);
    }

    public void PlayOK()
    {
        PlaySE("ok", 0f);
    }

    public void PlayCancel()
    {
        PlaySE("cancel", 0f);
    }

    public void PlaySE(string name, float delay)
    {
        StartCoroutine(DoPlaySE(Resources.Load<AudioClip>("Sounds/" + name), delay));
    }

    private IEnumerator DoPlaySE(AudioClip clip, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        seSource.PlayOneShot(clip);
    }

    // Switches to another BGM, fading it in over fadeTime seconds.
    public void PlayBGM(string name, float fadeTime)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        if (bgmSource.isPlaying && bgmSource.clip != null && bgmSource.clip.name == clip.name)
        {
            return;
        }
        bgmSource.clip = clip;
        bgmSource.Play();
        StartCoroutine(FadeIn(fadeTime));
    }

    // Fades towards the volume set now, so a change during the fade holds.
    private IEnumerator FadeIn(float fadeTime)
    {
        for (float time = 0; time < fadeTime; time += Time.deltaTime)
        {
            bgmSource.volume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1.0f) * time / fadeTime;
            yield return null;
        }
        bgmSource.volume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1.0f);
    }

    public void SetVolumeBGM(float volume)
    {
        PlayerPrefs.SetFloat(BGM_VOLUME_KEY, volume);
        bgmSource.volume = volume;
    }

    public void SetVolumeSE(float volume)
    {
        PlayerPrefs.SetFloat(SE_VOLUME_KEY, volume);
        seSource.volume = volume;
    }
}
