using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioGroup
{
    [SerializeField] private string groupName;
    [SerializeField] public AudioType audioType;
    [SerializeField] private AudioTag audioTag = AudioTag.Effect;
    [SerializeField] private float volume = 1f;
    [SerializeField] private bool loop;
    [SerializeField] public bool sequence;
    [SerializeField] private AudioClip[] audioClips;
    private int index;

    private List<int> lastPlayed = new List<int>();

    public AudioTag GetAudioTag{
        get{return audioTag;}
    }
    public float Volume{
        get{return volume;}
    }
    public bool Loop{
        get {return loop;}
    }

    public AudioClip GetClip()
    {
        return sequence ? GetSequenceClip() : GetRandomClip();
    }

    public AudioClip GetRandomClip()
    {
        /// if there are no audioclips
        if (audioClips.Length == 0)
            return null;

        /// if there is one audio clip in the array
        if (audioClips.Length == 1)
            return audioClips[0];

        /// If lastplayed array is empty, fill it with -1 floor/2 
        if(lastPlayed.Count == 0)
        {
            // The history length is half the clip count, floored. Example: 5 clips remember 2, so
            // each pick comes from at least 3.
            for(int i = 0; i < Mathf.Floor(audioClips.Length / 2); i++){
                // Entries of -1 never match an index, so the first picks are unrestricted.
                lastPlayed.Add(-1);
            }
        }
        // Pick a random index that wasn't played recently
        int index;
        // Terminates because the history is always shorter than the clip count.
        do
        {
            index = Random.Range(0, audioClips.Length);
        } while (lastPlayed.Contains(index));
        /// Remove the first element of the collection
        lastPlayed.RemoveAt(0);
        /// Remember the chosen index
        lastPlayed.Add(index);
        return audioClips[index];
    }

    public AudioClip GetSequenceClip()
    {
        // Wraps to the start after the last clip; an empty array throws here.
        if(index > audioClips.Length - 1)
        {
            index = 0;
        }
        return audioClips[index++];
    }
}
