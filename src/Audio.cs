using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Audio
{
	[HideInInspector] public string key;
	public AudioClip audioClip;
	public AudioType audioName;
	public float volume = 1f;
	[HideInInspector] public GameObject gameObject;
	[HideInInspector] public AudioSource source;
	public AudioTag tag = AudioTag.Effect;
	[HideInInspector] public bool destroy = false;
	[HideInInspector] public bool settingInactive = false;
	[HideInInspector] private bool breakFade = false;
	[HideInInspector] private bool fadeOut = false;
	[HideInInspector] public float delay = 0;
	[HideInInspector] public bool keepPlaying = false;
	[HideInInspector] public bool dontDestroy = false;
	[HideInInspector] public bool stop = false;
	public event AudioPlayEvent AudioPlay;
	public delegate void AudioPlayEvent();

	public void Instantiate()
	{
		// The key is refreshed on every call, even when the object already exists.
		key = audioName.ToString();
		/// Checking if gameObject is null and if we have the instance of AudioClips (Singleton variable)
		if (gameObject == null && AudioClips.instance != null) {
			/// Creating the Audio Object named as the audioName variable, with its childs: "Audio: *AudioName*"
			gameObject = new GameObject ("Audio: " + key);
			gameObject.transform.parent = AudioClips.instance.transform;
			source = gameObject.AddComponent<AudioSource> ();
			gameObject.SetActive (false);
		}
	}

	public void Move(Transform transform)
	{
		/// Reparents the audio object to the given transform when it isn't already its parent.
		if (transform != null) {
			// Amounts to "parent differs from transform".
			if ((gameObject.transform.parent != null && gameObject.transform.parent != transform) || gameObject.transform.parent == null) {
				gameObject.transform.parent = transform;
			}
		}
	}

	public void Play()
	{
		if (!gameObject.activeSelf) gameObject.SetActive(true);
		stop = false;
		// During a fade the volume is left to the fade coroutine.
		if (!fadeOut) source.volume = volume * GetVolume(tag);
		if (audioClip != null)
		{
			if (!keepPlaying && source.isPlaying)
				source.Stop();

			source.clip = audioClip;
		}

		if(AudioPlay != null)
			AudioPlay();

		if (source.clip != null)
		{
			if(delay > 0)
			{
				source.PlayDelayed(delay);
			}
			//if this audio is a secondary to the main audio and is already playing let it play without calling play again. this prevents skipping
			else if((keepPlaying && !source.isPlaying) || !keepPlaying)
				source.Play();

			// settingInactive prevents a second deactivation timer from stacking while one is
			// pending.
			if (!dontDestroy && !keepPlaying && !settingInactive)
				AudioClips.instance.StartCoroutine(SetInactiveCoroutine(this));
		}
		else
			gameObject.SetActive(false);
	}

	public void Stop()
	{
		stop = true;
		if (gameObject.activeSelf)
		{
			if (source.isPlaying)
				source.Stop();
			gameObject.SetActive(false);
		}
	}


	public void SetDontDestory(bool value)
	{
		dontDestroy = value;
	}

	private void ChangeVolume(AudioTag tagType)
	{
		if (gameObject.activeSelf)
		{
			if (tag == tagType)
			{
				source.volume = volume * GetVolume(tag);
			}
		}
	}

	private float GetVolume(AudioTag tagType)
	{
		switch (tagType)
		{
			case AudioTag.Effect:
				return AudioManager.effectVolume;
			case AudioTag.Music:
				return AudioManager.musicVolume;
			default:
				return 0;
		}
	}
	public void FadeOut()
	{
		// Only a fade that runs leaves the volume to the fade coroutine.
		fadeOut = gameObject.activeSelf;
		if(gameObject.activeSelf)
			AudioClips.instance.StartCoroutine(FadeOutCoroutine(this));
	}

	IEnumerator FadeOutCoroutine(Audio audio)
	{
		// Steps down by 0.2 every 0.1 s, so fading from 1.0 takes about 0.4 s before the forced 0.
		while (!audio.breakFade && audio.source.isPlaying && audio.source.volume > .2f)
		{
			audio.source.volume -= .2f;
			yield return new WaitForSeconds(0.1f);
		}
		audio.source.volume = 0;
		audio.Stop();
		audio.fadeOut = false;
		audio.breakFade = false;
	}

	IEnumerator SetInactiveCoroutine(Audio audio)
	{
		audio.settingInactive = true;
		if (audio.source != null)
		{
			// Waits 5 s past the end of the clip and its delay before deactivating, and skips this
			// if the clip is playing again by then.
			float wait = audio.source.clip.length + audio.delay + 5;
			yield return new WaitForSeconds(wait);
			if (audio != null && audio.source != null && audio.gameObject != null && !audio.source.isPlaying)
			{
				audio.gameObject.SetActive(false);
			}
		}
		audio.settingInactive = false;
	}
}
