using UnityEngine;
using IXVELIX.ObjectPooling;

/// <summary>
/// One level preview: the level's board in small, with an AI crate wandering on it.
/// </summary>
public class LevelPreview : MonoBehaviour
{
    /// <summary>
    /// The size of a preview against the level itself.
    /// </summary>
    public static float previewScale = 0.25f;

    [SerializeField]
    private GameObject lockIcon;

    /// <summary>
    /// The level shown, or null.
    /// </summary>
    public Level level;
    public bool locked;

    private FieldManager fieldManager;
    private GameObject crate;

    private void Awake()
    {
        transform.localScale = Vector3.one * previewScale;
        lockIcon.SetActive(false);
    }

    /// <summary>
    /// Shows the level at the index of LevelManager.GetLevelArray(crateType).
    /// </summary>
    public void Show(int crateType, int index, bool locked)
    {
        if (fieldManager == null)
            fieldManager = new FieldManager();
        level = LevelManager.instance.GetLevelArray<Level>(crateType)[index];
        this.locked = locked;
        lockIcon.SetActive(locked);
        LevelManager.instance.InitializePreview(crateType, index, transform, fieldManager);

        switch (Mathf.Abs(level.CrateType))
        {
            case 1:
                crate = ObjectPooling.Get(MDObjectPooling.GhostSmall);
                break;
            case 2:
                crate = ObjectPooling.Get(MDObjectPooling.GhostMedium);
                break;
            default:
                crate = ObjectPooling.Get(MDObjectPooling.GhostLarge);
                break;
        }
        crate.SetActive(true);
        crate.transform.SetParent(transform, false);
        crate.transform.rotation = Quaternion.identity;
        AICrate aiCrate = crate.GetComponent<AICrate>();
        aiCrate.characterType = BaseCharacter.CharacterType.AICrate;
        aiCrate.Initialize(fieldManager);
    }

    /// <summary>
    /// Removes the board and sends the crate back to its pool.
    /// </summary>
    public void Clear()
    {
        if (fieldManager != null)
            fieldManager.DestroyFields();
        if (crate != null)
            crate.SetActive(false);
        crate = null;
        level = null;
        lockIcon.SetActive(false);
    }
}
