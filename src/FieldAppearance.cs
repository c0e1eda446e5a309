/*
 * Singleton holding the tile meshes, indexed by field type and checkerboard tile number, plus two
 * mesh sequences for the ice switch animation.
 */
using UnityEngine;

public class FieldAppearance : Singleton<FieldAppearance> {

	public Mesh[] fieldMesh;
    public Mesh[] fieldIceMesh;
    public Mesh[] fieldStartMesh;
    public Mesh[] fieldEndMesh;
    public Mesh[] fieldPlaceMesh;
    public Mesh[] fieldSwitchMesh;

    public Mesh[] firstAnimation;
    public Mesh[] secondAnimation;

    /// <summary>
    /// Reused two-slot array; SwitchAnimations refills it on every read so slot 0 is firstAnimation
    /// and slot 1 secondAnimation, matching tileNumber 0 and 1.
    /// </summary>
    Mesh[][] switchAnimations = new Mesh[2][];

    public void Awake() {
        _instance = this;
    }

    public Mesh[][] SwitchAnimations {
        get {
            switchAnimations[0] = firstAnimation;
            switchAnimations[1] = secondAnimation;
            return switchAnimations;
        }
    }

    /// <summary>
    /// tileNumber must be a valid index into the chosen array; any type not listed falls back to
    /// fieldPlaceMesh.
    /// </summary>
    public Mesh GetMesh(FieldType fieldType, int tileNumber) {
        switch (fieldType) {
            case FieldType.Default:
                return fieldMesh[tileNumber];
            case FieldType.Ice:
                return fieldIceMesh[tileNumber];
            case FieldType.Start:
                return fieldStartMesh[tileNumber];
            case FieldType.End:
                return fieldEndMesh[tileNumber];
            case FieldType.Switch:
                return fieldSwitchMesh[tileNumber];
        }
        return fieldPlaceMesh[tileNumber];
    }
	
}
