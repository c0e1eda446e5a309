/*
 * Holds one skin's mesh, material, animation choice and sounds, serializable for the editor. A
 * shared static table maps each animation choice to a coroutine factory that runs on a character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Skin
{
    public Mesh mesh;
    public Material material;
    public SkinAnimation skinAnim;

    public AudioType uniqueSound = AudioType.CrateSqueak;
    public AudioType tiltSound = AudioType.SnowWalk;
    public AudioType iceSlide = AudioType.IceSlice;
    public AudioType completeSFX = AudioType.LevelComplete;

	public static Dictionary<SkinAnimation, System.Func<BaseCharacter, IEnumerator>> AnimationList = new Dictionary<SkinAnimation, System.Func<BaseCharacter, IEnumerator>> ();
}
