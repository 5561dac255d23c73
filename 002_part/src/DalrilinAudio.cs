/*
 * Plays music, sound effects and voice clips, each on a new AudioSource added to one child object.
 * It keeps the mute and volume of every live source in step with settings persisted in
 * DalrilinPrefs. Awake builds name-to-clip maps from the three inspector lists and creates the
 * child object, so it must run before any Play call. Each category keeps its sources in a static
 * list. The property setters walk that list to apply changes, and the AutoDestroy coroutine prunes
 * stopped sources from it every autoDestroyInterval seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DalrilinAudio : DalrilinSingleton<DalrilinAudio> {

    /// <summary>
    /// Holds every AudioSource that the Play methods create. It is set in Awake.
    /// </summary>
    private static GameObject dalrilinAudio;
    
    public List<AudioClip> musicList = new List<AudioClip>();
    public List<AudioClip> soundList = new List<AudioClip>();
    public List<AudioClip> voiceList = new List<AudioClip>();

    /// <summary>
    /// Name-to-clip maps filled from the lists in Awake, keyed by each clip's name.
    /// </summary>
    private Dictionary<string, AudioClip> musicClips = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> soundClips = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> voiceClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// These lists are static, so they are shared across instances. Sources stay here until
    /// AutoDestroy finds them not playing.
    /// </summary>
    static List<AudioSource> musicSources = new List<AudioSource>();
    static List<AudioSource> soundSources = new List<AudioSource>();
    static List<AudioSource> voiceSources = new List<AudioSource>();

    /// <summary>
    /// Seconds between sweeps for finished sources.
    /// </summary>
    public float autoDestroyInterval = 10f;

    /// <summary>
    /// Set to false to stop playing backgound music
    /// </summary>
    /// <value>
    /// Set to true to play it again 
    /// </value>
    public static bool Music {
        get { return DalrilinPrefs.Bool["DalrilinAudio:Music", true]; }
        set {
            // The setting is persisted first, then applied to every tracked music source. Sources
            // created later read the persisted value when they are made.
            DalrilinPrefs.Bool["DalrilinAudio:Music"] = value;
            for (int i = 0; i < musicSources.Count; i++) {
                musicSources[i].mute = !value;
            }
        }
    }

    /// <summary>
    /// Sets whether Sound effect should play.
    /// </summary>
    /// <value>
    /// Set to true to play or false to stop playing sound effects.
    /// </value>
    public static bool Sound {
        get { return DalrilinPrefs.Bool["DalrilinAudio:Sound", true]; }
        set {
            DalrilinPrefs.Bool["DalrilinAudio:Sound"] = value;
            for (int i = 0; i < soundSources.Count; i++) {
                soundSources[i].mute = !value;
            }
        }
    }

    /// <summary>
    /// Sets whether voice clip should play.
    /// </summary>
    /// <value>
    /// Set to true to play or false to stop playing voice clips.
    /// </value>
    public static bool Voice {
        get { return DalrilinPrefs.Bool["DalrilinAudio:Voice", true]; }
        set {
            DalrilinPrefs.Bool["DalrilinAudio:Voice"] = value;
            for (int i = 0; i < voiceSources.Count; i++) {
                voiceSources[i].mute = !value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the background music volume.
    /// </summary>
    /// <value>
    /// Returns a Float ranging from 0 to 1.0
    /// </value>
    public static float MusicVolume {
        get { return DalrilinPrefs.Float["DalrilinAudio:MusicVolume", 1f]; }
        set {
            // The value is stored and applied without clamping.
            DalrilinPrefs.Float["DalrilinAudio:MusicVolume"] = value;
            for (int i = 0; i < musicSources.Count; i++) {
                musicSources[i].volume = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the sound effect volume.
    /// </summary>
    /// <value>
    /// Returns a Float ranging from 0 to 1.0
    /// </value>
    public static float SoundVolume {
        get { return DalrilinPrefs.Float["DalrilinAudio:SoundVolume", 1f]; }
        set {
            DalrilinPrefs.Float["DalrilinAudio:SoundVolume"] = value;
            for (int i = 0; i < soundSources.Count; i++) {
                soundSources[i].volume = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the voice clip volume.
    /// </summary>
    /// <value>
    /// Returns a Float ranging from 0 to 1.0
    /// </value>
    public static float VoiceVolume {
        get { return DalrilinPrefs.Float["DalrilinAudio:VoiceVolume", 1f]; }
        set {
            DalrilinPrefs.Float["DalrilinAudio:VoiceVolume"] = value;
            for (int i = 0; i < voiceSources.Count; i++) {
                voiceSources[i].volume = value;
            }
        }
    }

    public static AudioSource Play (string name) {
        return Play(name, false);
    }

    public static AudioSource Play (string name, bool loop) {
        // Looks up soundClips by name only. An unknown name throws KeyNotFoundException from the
        // dictionary.
        return Play(Instance.soundClips[name], loop);
    }

    public static AudioSource Play(AudioClip clip) {
        return Play(clip, false);
    }

    public static AudioSource Play (AudioClip clip, bool loop) {
        // A null clip plays nothing and returns null instead of a source.
        if (clip == null)
            return null;
        AudioSource source = dalrilinAudio.AddComponent<AudioSource>();
        source.clip = clip;
        // New sources take the current persisted mute and volume, so they match sources the
        // setters have already changed.
        source.mute = !Sound;
        source.volume = SoundVolume;
        source.loop = loop;
        source.Play();
        // Tracking the source lets the Sound setter reach it and lets AutoDestroy remove it once
        // it stops. A looping source is never removed while it plays.
        soundSources.Add(source);
        return source;
    }

    public static AudioSource PlayMusic (string name) {
        return PlayMusic(Instance.musicClips[name]);
    }

    public static AudioSource PlayMusic (AudioClip clip) {
        if (clip == null)
            return null;
        AudioSource source = dalrilinAudio.AddComponent<AudioSource>();
        source.clip = clip;
        source.mute = !Music;
        source.volume = MusicVolume;
        // Music always loops, so its source stays tracked until something stops it.
        source.loop = true;
        source.Play();
        musicSources.Add(source);
        return source;
    }

    public static bool IsMusicPlaying (string name) {
        foreach (AudioSource source in musicSources) {
            // Matches by clip, not by isPlaying, so a stopped source still counts until the next
            // AutoDestroy sweep removes it. An unknown name throws.
            if (source.clip == Instance.musicClips[name]) {
                return true;
            }
        }
        return false;
    }

    public static AudioSource PlayVoice (string name) {
        return PlayVoice(Instance.voiceClips[name]);
    }

    public static AudioSource PlayVoice (AudioClip clip) {
        if (clip == null)
            return null;
        AudioSource source = dalrilinAudio.AddComponent<AudioSource>();
        source.clip = clip;
        source.mute = !Voice;
        source.volume = VoiceVolume;
        // Voice clips never loop, so the sweep clears them after they finish.
        source.loop = false;
        source.Play();
        voiceSources.Add(source);
        return source;
    }

    void Awake () {
        dalrilinAudio = new GameObject("DalrilinAudio");
        dalrilinAudio.transform.parent = transform;
        foreach (AudioClip clip in musicList) {
            // Dictionary.Add throws on a duplicate clip name within one list. That ends Awake
            // early, so AutoDestroy is never started.
            musicClips.Add(clip.name, clip);
        }
        foreach (AudioClip clip in soundList) {
            soundClips.Add(clip.name, clip);
        }
        foreach (AudioClip clip in voiceList) {
            voiceClips.Add(clip.name, clip);
        }
        StartCoroutine(AutoDestroy());
    }

    IEnumerator AutoDestroy () {
        while (true) {
            yield return new WaitForSeconds(autoDestroyInterval);
            for (int i = 0; i < musicSources.Count; i++) {
                if (!musicSources[i].isPlaying) {
                    // Destroy removes only the AudioSource component, not the shared child object.
                    Destroy(musicSources[i]);
                    // After RemoveAt, the next source moves into index i, so i-- makes the loop
                    // check it. With [stopped a, stopped b], a is removed at 0, i returns to 0,
                    // and b is removed next.
                    musicSources.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < soundSources.Count; i++) {
                if (!soundSources[i].isPlaying) {
                    Destroy(soundSources[i]);
                    soundSources.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < voiceSources.Count; i++) {
                if (!voiceSources[i].isPlaying) {
                    Destroy(voiceSources[i]);
                    voiceSources.RemoveAt(i);
                    i--;
                }
            }
        }
    }

}
