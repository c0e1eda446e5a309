/*
 * Plays sounds by type, each on a new child object of one shared parent, and keeps every playing
 * sound in a list so it can be stopped or have its volume changed later. Clips and settings come
 * from the first configured group whose type matches. Effect and music volumes persist in player
 * preferences, clamped to 0–1. Each source's volume is the group volume times that tag's volume
 * times a per-call modifier. Non-looping sounds are stopped, destroyed and removed from the list
 * after their clip length, and then the optional callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {
    public delegate void AudioPlayed();
	/// <summary>
	/// Records one playing sound; the modifier is kept so that a later tag volume change can apply
	/// it again.
	/// </summary>
	public struct Audio{
		private AudioSource audioSource;
		private AudioGroup audioGroup;
		private GameObject gameObject;
		private float volumeModifier;
		public Audio(AudioSource audioSource, AudioGroup audioGroup, GameObject gameObject, float volumeModifier = 1){
			this.audioSource = audioSource;
			this.audioGroup = audioGroup;
			this.gameObject = gameObject;
			this.volumeModifier = volumeModifier;
		}
		public AudioSource GetAudioSource{get{return this.audioSource;}}
		public AudioGroup GetAudioGroup{get{return this.audioGroup;}}
		public GameObject GetGameObject{get{return this.gameObject;}}
		public float GetVolumeModifier{get{return this.volumeModifier;}}

	}

	/// <summary>
	/// Shared parent for every sound object that Play creates; it is set in Awake.
	/// </summary>
	static Transform parent;
	[HideInInspector] public List<Audio> sources = new List<Audio>();

	public AudioGroup[] audioClipLists;

	void Awake(){
        // Creates an empty game object as the parent of the sound objects
		parent = new GameObject("Audio").transform;
	}

    /// <summary>
    /// True only when the stored music volume is exactly 1; an unset key counts as 1.
    /// </summary>
    public static bool HasMusic {
		get{
			return PlayerPrefs.GetFloat("musicVolume",1f) == 1f;
		}
	}
	public static bool HasEffect{
		get{
			return PlayerPrefs.GetFloat("effectVolume",1f) == 1f;
		}
	}
	public static float effectVolume{
        get{return PlayerPrefs.GetFloat("effectVolume",1f);}
        // Stored clamped, so 1.5 saves as 1 and -0.2 saves as 0.
        set{PlayerPrefs.SetFloat("effectVolume", Mathf.Clamp(value, 0f, 1f));}
    }

	public static float musicVolume
	{
		get{return PlayerPrefs.GetFloat("musicVolume", 1f);}
		set{PlayerPrefs.SetFloat("musicVolume",Mathf.Clamp(value,0f,1f));}
	}

    public static AudioClip GetClip(AudioType audioType){
        for (int i = 0; i< instance.audioClipLists.Length; i++){
            AudioGroup audioGroup = instance.audioClipLists[i];
            if(audioGroup.audioType == audioType)
            {
                // Always a random pick, even for a group marked as a sequence.
                return audioGroup.GetRandomClip();
            }
        }
        return null;
    }

    public static AudioGroup GetAudioGroup(AudioType audioType)
    {
        for (int i = 0; i < instance.audioClipLists.Length; i++)
        {
            AudioGroup audioGroup = instance.audioClipLists[i];
            if (audioGroup.audioType == audioType)
            {
                return audioGroup;
            }
        }
        return null;
    }

    public static AudioSource Play(AudioType audioType, AudioPlayed audioPlayed = null, float pitch = 1, float volumeModifier = 1){

        AudioGroup audioGroup = GetAudioGroup(audioType);
		GameObject gameObject = new GameObject(audioType.ToString());
		gameObject.transform.parent = parent;
        // Starting music first stops every tracked music source, so only one music track plays at
        // a time.
        if (audioGroup.GetAudioTag == AudioTag.Music)
        {
            instance.StopMusic();
        }

            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = audioGroup.GetClip();
            // Example: group volume 0.5, effect volume 0.8 and modifier 1 give 0.4.
            source.volume = audioGroup.Volume * (audioGroup.GetAudioTag == AudioTag.Effect ? effectVolume : musicVolume) * volumeModifier;
            source.loop = audioGroup.Loop;
            source.pitch = pitch;
            source.Play();

            Audio playingAudio = new Audio(source, audioGroup, gameObject, volumeModifier);

            instance.sources.Add(playingAudio);

            if (source.loop == false)
            {
                // Looping sounds get no timer and stay until they are stopped by type or by new
                // music.
                instance.StartCoroutine(KillSound(playingAudio, source.clip.length, audioPlayed));
            }
            return source;
        }

        static IEnumerator KillSound(Audio audio, float time, AudioPlayed audioPlayed = null){

        yield return new WaitForSeconds  (time);
        // If the object was already destroyed, both the stop and the callback are skipped.
        if (audio.GetGameObject != null)
        {
            instance.Stop(audio);
            if(audioPlayed != null){
                audioPlayed();
            }
        }
    }

    void StopMusic(){
        // Walks backward because Stop removes entries from the list.
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            if(sources[i].GetAudioGroup.GetAudioTag == AudioTag.Music)
            Stop(sources[i]);
        }
    }

	public static void Stop(AudioType audioType)
	{
		instance.StopSource(audioType);
	}

    private void StopSource(AudioType audioType)
    {
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            if (sources[i].GetAudioGroup.audioType == audioType)
            {
                Stop(sources[i]);
            }
        }
    }

    /// <summary>
    /// Reports only the first tracked entry of this type.
    /// </summary>
    public bool IsPlaying(AudioType audioType)
    {
        for (int i = 0; i < sources.Count; i++)
        {
            if (sources[i].GetAudioGroup.audioType == audioType)
            {
                return sources[i].GetAudioSource.isPlaying;
            }
        }
        return false;
    }

    void Stop(Audio audio)
    {
        // List removal matches the entry by equal field values.
        if (audio.GetGameObject == null)
        {
            sources.Remove(audio);
            return;
        }
        audio.GetAudioSource.Stop();
        Destroy(audio.GetGameObject);
        sources.Remove(audio);
    }

    public static void Mute()
    {
        SetMuteState(AudioTag.Music, true);
        SetMuteState(AudioTag.Effect, true);
    }

    public static void Unmute()
    {
        SetMuteState(AudioTag.Music, false);
        SetMuteState(AudioTag.Effect, false);
    }

    public static void SetMuteState(AudioTag tag, bool toState)
    {
        // Muting writes 0 and unmuting writes 1 to the saved volumes, so the state persists.
        SetPublicVolume(tag, toState ? 0 : 1);
    }

    public static void SetVolume(AudioTag tag, float volume)
    {
        SetPublicVolume(tag, volume);
    }

    private static void SetPublicVolume(AudioTag tag, float volume)
    {
        switch (tag)
        {
            case AudioTag.Effect:
                effectVolume = volume;
                break;
            case AudioTag.Music:
                musicVolume = volume;
                break;
        }
        // Sources get the raw value passed in, not the clamped saved one.
        instance.ChangeClipVolume(tag, volume);
    }

    private void ChangeClipVolume(AudioTag tag, float volume = 1.0f)
    {
        for (int i = 0; i< sources.Count; i++)
        {
            if (sources[i].GetAudioGroup.GetAudioTag == tag)
            {
                sources[i].GetAudioSource.volume = sources[i].GetAudioGroup.Volume * volume * sources[i].GetVolumeModifier;
            }
        }
    }
}
