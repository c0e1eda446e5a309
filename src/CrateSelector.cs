/*
 * Clicking this crate, unless Master is locked, plays a hit sound and sends its serialized
 * CrateType to the LevelEditor.
 */
using UnityEngine;

public class CrateSelector : MonoBehaviour
{
    [SerializeField] private CrateType myType;

    private void OnMouseDown()
    {
        if (Master.IsLocked()) return;

        AudioManager.Play(AudioType.HitCrate, null, 1f, 1f);

        LevelEditor.instance.CrateSelected(myType);
    }

    public enum CrateType
    {
        c1x1x1,
        c2x1x1,
        c3x1x1
    }
}
