using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Owns the tiles of one level in a dictionary keyed by grid position. The ghost variant keeps its
/// tiles hidden and tears itself down when the level is destroyed.
/// </summary>
public class FieldManager {

    /// <summary>
    /// Level loaded event handler
    /// </summary>
    public delegate void OnLevelLoadedEvent();
    /// <summary>
    /// The on level loaded event
    /// </summary>
    public event OnLevelLoadedEvent LevelLoadedEvent;

    /// <summary>
    /// The on level destroyed event
    /// </summary>
    public event Action LevelDestroyedEvent;

    /// <summary>
    /// The start field
    /// </summary>
    [HideInInspector]
    public Field startField;

    /// <summary>
    /// The parent for the objects
    /// </summary>
    [HideInInspector]
    public Transform parent;

    public bool isAnimating = false;

    /// <summary>
    /// Set to true if this instance is a emtpy level
    /// </summary>
    bool isGhostLevel;
    /// <summary>
    /// The field objects
    /// </summary>
    Dictionary<Vector2, Field> fieldDictinoary = new Dictionary<Vector2, Field>();

    /// <summary>
    /// The running switch animation
    /// </summary>
    Coroutine switchAnimation;

    /// <summary>
    /// Awake this instanace, new FieldManager(true) for creating an empty level
    /// </summary>
    public FieldManager(bool isGhostLevel = false) {
        parent = new GameObject("Fields").transform;
        this.isGhostLevel = isGhostLevel;
        if (isGhostLevel) {
            // A ghost level unsubscribes from this event inside ClearGhostLevel, so it is cleared
            // only once.
            LevelManager.instance.OnLevelDestroy += ClearGhostLevel;
        }
    }

    /// <summary>
    /// Clears out the data for the ghost level
    /// </summary>
    private void ClearGhostLevel () {
        LevelManager.instance.OnLevelDestroy -= ClearGhostLevel;
        DestroyFields();
    }

    /// <summary>
    /// Gets the field at posiiton.
    /// </summary>
    /// <returns>The field at posiiton.</returns>
    /// <param name="position">Position.</param>
    public Field GetField(Vector2 position) {
        Field field;
        // The lookup is rounded so that world-space float positions match the integer keys. Add
        // stores position unrounded, so fields must be placed at whole coordinates.
        fieldDictinoary.TryGetValue(ReConvertToVector2(position), out field);
        return field;
    }

    /// <summary>
    /// Determines whether there is a field at the specified position.
    /// </summary>
    /// <returns><c>true</c> if this instance has field the specified position; otherwise, <c>false</c>.</returns>
    /// <param name="position">Position.</param>
    public bool HasField(Vector2 position) {
        Field field = GetField(position);
        if (field != null)
            if (field.type == FieldType.End || field.type == FieldType.Ice || field.type == FieldType.Start || field.type == FieldType.Default || field.type == FieldType.Switch) {
                return true;
            }
        return false;
    }

    /// <summary>
    /// Determines whether the field at the specified position is an end field.
    /// </summary>
    /// <returns><c>true</c> if the field at the specified position is an end field; otherwise, <c>false</c>.</returns>
    /// <param name="position">Position.</param>
    public bool HasWon(Vector2 position) {
        Field field = GetField(position);
        if (field != null)
            if (field.type == FieldType.End) {
                return true;
            }
        return false;
    }

    /// <summary>
    /// Adds the field to the dictionary
    /// </summary>
    /// <param name="field">Field.</param>
    /// <param name="start">If set to <c>true</c> start.</param>
    public void Add(Field field, bool start) {
        // Throws on a duplicate position.
        fieldDictinoary.Add(field.position, field);
        if (isGhostLevel) {
            field.renderer.enabled = false;
        } else  {
            field.renderer.enabled = true;
        }
        if (start) {
            startField = field;
        }
    }

    /// <summary>
    /// Destroys all filed objects.
    /// </summary>
    public void DestroyFields() {
        // Each pooled tile is deactivated and released from its editor subscription before the map
        // is cleared.
        foreach (KeyValuePair<Vector2, Field> pair in fieldDictinoary) {
            pair.Value.DestroyTile();
        }
        fieldDictinoary.Clear();
        if (LevelDestroyedEvent != null)
            LevelDestroyedEvent();
    }
    /// <summary>
    /// Instantiates the tile at the given position.
    /// </summary>
    /// <returns>The tile.</returns>
    /// <param name="position">Position.</param>
    public Field InstantiateField(Vector2 position, FieldType fieldType = FieldType.Default, Transform parent = null, bool addColliders = false ) {
        Field field = new Field();
        field.Initialize(position, this, fieldType, parent, addColliders);
        return field;
    }

    /// <summary>
    /// Converts the vector2 to a vector3.
    /// </summary>
    /// <returns>The A vector 3.</returns>
    /// <param name="vector">Vector.</param>
    public static Vector3 ConvertToVector3(Vector2 vector, float offset = 0) {
        return new Vector3(vector.x, offset, vector.y);
    }

    /// <summary>
    /// Converts the vector3 to a rounded vector2.
    /// </summary>
    /// <returns>The A vector 2.</returns>
    /// <param name="vector">Vector.</param>
    public static Vector2 ConvertToVector2(Vector3 vector) {
        // The y component (height) is dropped. For example, (1.6, 3, -0.4) becomes (2, 0).
        return new Vector2((int)Mathf.Round(vector.x), (int)Mathf.Round(vector.z));
    }

    /// <summary>
    /// Rounds the components of the vector2.
    /// </summary>
    /// <returns>The A vector 2.</returns>
    /// <param name="vector">Vector.</param>
    public static Vector2 ReConvertToVector2(Vector2 vector) {
        return new Vector2((int)Mathf.Round(vector.x), (int)Mathf.Round(vector.y));
    }

    /// <summary>
    /// Gets the start position.
    /// </summary>
    /// <returns>The start position.</returns>
    public Vector2 GetStartPosition() {
        return startField.position;
    }

    /// <summary>
    /// Plays the switch animation.
    /// </summary>
    public void OnSwitch() {
        // A running switch animation is cut short, so the types are flipped again from the state
        // they are in now.
        if (isAnimating) {
            if (switchAnimation != null)
                LevelManager.instance.StopCoroutine(switchAnimation);
            isAnimating = false;
        }
        // The volume is quieter on the level-selection stage; a random pitch from 0.9 to 1.1
        // varies repeated switches.
        AudioManager.Play(AudioType.IceSwitch, null, UnityEngine.Random.Range(0.9f,1.1f), Master.Stage == Stage.LevelSelection ? 0.1f : 1);
        switchAnimation = LevelManager.instance.StartCoroutine(PlaySwitchAnimation());
    }

    public void RevertLevel() {
        foreach (KeyValuePair<Vector2, Field> pair in fieldDictinoary) {
            pair.Value.OnTileReset();
        }
    }

    public void MakeTilesInteractable() {
        foreach (KeyValuePair<Vector2, Field> pair in fieldDictinoary) {
            pair.Value.AssignAsEditorTile();
        }
    }

    /// <summary>
    /// Plays the switch animation.
    /// </summary>
    IEnumerator PlaySwitchAnimation() {
        isAnimating = true;
        foreach (KeyValuePair<Vector2, Field> pair in fieldDictinoary) {
            // Types are swapped at once, with the mesh left alone (playAnimation), so game logic
            // sees the new type before the animation ends.
            if (pair.Value.type == FieldType.Default) {
                pair.Value.ChangeTile(FieldType.Ice, false, true);
            } else if (pair.Value.type == FieldType.Ice) {
                pair.Value.ChangeTile(FieldType.Default, false, true);
            }
        }
        Mesh[][] animations = FieldAppearance.instance.SwitchAnimations;
        // Assumes both parity arrays have the same length.
        int animationLength = animations[0].Length;
        for (int i = 0; i < animationLength ; i++) {
            foreach (KeyValuePair<Vector2, Field> pair in fieldDictinoary) {
                if (pair.Value.type == FieldType.Ice || pair.Value.type == FieldType.Default) {
                    int textureIndex = i;
                    if (pair.Value.type == FieldType.Default) {
                        // Tiles that are now Default play the frames backwards, so the same
                        // sequence serves both directions.
                        textureIndex = animationLength - i - 1;
                    }
                    pair.Value.meshFilter.mesh = animations[pair.Value.tileNumber][textureIndex];
                }
            }
            // At 0.025 s per frame, 20 frames take about half a second.
            yield return new WaitForSeconds(0.025f);
        }
        isAnimating = false;
    }

}
