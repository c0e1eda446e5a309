using IXVELIX.Touching;
using UnityEngine;
using IXVELIX.ObjectPooling;

/// <summary>
/// One board tile. It wraps a pooled GameObject and tracks its current type and the type it returns
/// to on a level reset.
/// </summary>
public class Field {

    /// <summary>
    /// The object tile obejct reference
    /// </summary>
    GameObject _gameObject;

    /// <summary>
    /// The object transformation refernce
    /// </summary>
    public Transform transform;
    /// <summary>
    /// The position of the tile
    /// </summary>
    public Vector2 position;
    /// <summary>
    /// The tile type
    /// </summary>
    public FieldType type;
    /// <summary>
    /// The original type.
    /// </summary>
    public FieldType originalType;
    /// <summary>
    /// The renderer component
    /// </summary>
    public Renderer renderer;
    /// <summary>
    /// The mesh filter component
    /// </summary>
    public MeshFilter meshFilter;

    /// <summary>
    /// The field manager reference object
    /// </summary>
    FieldManager fieldManager;

    /// <summary>
    /// When this filed was selected as a tile in the editor.
    /// </summary>
    public bool usedAsEditorTile = false;

    /// <summary>
    /// The tile characteristics
    /// 0 or 1, alternating like a checkerboard
    /// </summary>
    public int tileNumber = -1;

    /// <summary>
    /// Set if this tile is initialized
    /// </summary>
    static int initialized;

    /// <summary>
    /// A reference to the tile object
    /// </summary>
    /// <value><c>Tile object.</c></value>
    public GameObject gameObject {
        set {
            _gameObject = value;
            // The transform is cached and parented only on the first assignment; a later object
            // assigned to the same Field keeps the old transform.
            if (transform == null) {
                transform = gameObject.transform;
                transform.parent = fieldManager.parent;
            }
        }
        get {
            return _gameObject;
        }
    }

    /// <summary>
    /// Initialize the specified atPosition, fieldType and parent.
    /// </summary>
    /// <param name="atPosition">Lv position.</param>
    /// <param name="fieldType">field type.</param>
    /// <param name="parent">parent object for the tile.</param>
    public Field Initialize(Vector2 atPosition, FieldManager fieldManager, FieldType fieldType = FieldType.Default, Transform parent = null, bool addColliders = false) {
        //Set position
        this.fieldManager = fieldManager;
        position = atPosition;
        // The offsets only shift the checkerboard parity: 6 and 4 are both even, so tile (1,2)
        // gives 7+6=13, which is odd, so tileNumber is 1. Abs keeps the result at 0 or 1 for
        // negative sums.
        int shiftedX = 6 + (int)atPosition.x;
        int shiftedY = 4 + (int)atPosition.y;
        gameObject = ObjectPooling.Get(MDObjectPooling.Field);
        renderer = gameObject.GetComponent<Renderer>();
        meshFilter = gameObject.GetComponent<MeshFilter>();
        gameObject.transform.position = new Vector3(position.x, 0, position.y);
        gameObject.transform.rotation = Quaternion.identity;
        tileNumber = Mathf.Abs(shiftedX + shiftedY) % 2;
        // This must run after gameObject is set, because the setter fills transform.
        if (parent != null) {
            transform.SetParent(parent, true);
            transform.localPosition = new Vector3(position.x, 0, position.y);
        }
        // This reads type before ChangeTile has set it, so for a new Field it is still the default
        // value. The start field is actually registered by ChangeTile below.
        fieldManager.Add(this, type == FieldType.Start);
        if (addColliders) {
            transform.GetComponent<Collider>().enabled = true;
        }
        gameObject.transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        // forceUpdate applies the mesh even when fieldType equals the current type, because the
        // pooled object may still carry an earlier mesh.
        ChangeTile(fieldType, true, false, true);
        return this;
    }

    /// <summary>
    /// Destroy the tile
    /// </summary>
    public void DestroyTile() {
        // Unsubscribing an editor handler here means a pooled tile reused later does not react to
        // editor touches.
        TouchHandler.instance.UnSubscribe(TouchPatterns.HoldInstantly, TouchEvent);
        gameObject.SetActive(false);
        usedAsEditorTile = false;
    }

    /// <summary>
    /// Assigns the current field as an editor tile.
    /// </summary>
    public void AssignAsEditorTile() {
        TouchHandler.instance.Subscribe(TouchPatterns.HoldInstantly, TouchEvent);
        usedAsEditorTile = true;
    }

    /// <summary>
    /// Changes this field to the tile type selected in the editor when it is touched.
    /// </summary>
    void TouchEvent(TouchData data) {
        // Every subscribed tile receives every hold, so only the tile that was actually touched
        // reacts, and only when its type would change.
        if (!LevelEditor.instance.InPlayMode && LevelEditor.instance.Tile.type != FieldType.None && LevelEditor.instance.Tile.type != type && gameObject == data.LastTouchedObject) {
            ChangeTile(LevelEditor.instance.Tile.type,true);
            LevelEditor.instance.ModifyLevel(LevelManager.ReconvertCoordinate(position), LevelEditor.instance.Tile.type);
        }
    }

    /// <summary>
    /// Called when the level is restarted
    /// </summary>
    public void OnTileReset() {
        // changeOriginal is false so the stored original type stays as it is.
        ChangeTile(originalType, false);
    }

    /// <summary>
    /// Changes the type of the tile.
    /// </summary>
    /// <param name="fieldType">Tile type.</param>
    public void ChangeTile(FieldType fieldType, bool changeOriginal, bool playAnimation = false, bool forceUpdate = false) {
        // Skips work when the type is unchanged, unless forceUpdate is set.
        if (fieldType != type || forceUpdate) {
            if (gameObject == null) {
                return;
            }
            if (fieldType == FieldType.Start) {
                fieldManager.startField = this;
            }
            type = fieldType;
            if (changeOriginal) {
                originalType = fieldType;
            }
            if (usedAsEditorTile) {
                if (fieldType == FieldType.Start || fieldType == FieldType.End) {
                    LevelEditor.instance.SpecialTilePlaced(this);
                }
            }
            // While animating, the mesh is left alone because the switch coroutine drives the mesh
            // frames itself.
            if (!playAnimation) {
                gameObject.GetComponent<MeshFilter>().mesh = FieldAppearance.instance.GetMesh(fieldType, tileNumber);
            }
        }

    }
}
