/*
 * Plays sound effects and looping background music from clips loaded by name under
 * Resources/sound. Effects go through PlayOneShot, so they can overlap. SE_PRELOAD clips are
 * cached by name after their first load; other effects are loaded on every call. PlayBgm2 replaces
 * the current clip and ignores its state argument.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 効果音とBGM。音は Resources/sound から読む
/// </summary>
public class soundManager : MonoBehaviour
{
    public static soundManager instance { get; private set; }

    [SerializeField]
    private AudioSource seSource;
    [SerializeField]
    private AudioSource bgmSource;

    // SE_PRELOAD で読んだものは持っておく
    private Dictionary<string, AudioClip> preloadClips = new Dictionary<string, AudioClip>();

    void Awake()
    {
        instance = this;
    }

    AudioClip load(string name)
    {
        var clip = Resources.Load<AudioClip>("sound/" + name);

        if (clip == null)
        {
            Debug.LogError(name + "って音はないよ");
        }

        return clip;
    }

    public void PlaySe(string name, soundManger_clipState state)
    {
        AudioClip clip;

        if (state == soundManger_clipState.SE_PRELOAD)
        {
            if (!preloadClips.TryGetValue(name, out clip))
            {
                // A missing clip is also cached, as null, so its error is logged once for that
                // name and no sound plays.
                clip = preloadClips[name] = load(name);
            }
        }
        else
        {
            clip = load(name);
        }

        if (clip != null)
        {
            seSource.PlayOneShot(clip);
        }
    }

    public void PlayBgm2(string name, soundManger_clipState state)
    {
        bgmSource.clip = load(name);
        bgmSource.loop = true;
        bgmSource.Play();
    }

    public void StopBgm2()
    {
        bgmSource.Stop();
    }
}
