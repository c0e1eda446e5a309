/*
 * Defines the Stage values and the IStage contract, where a stage reports its Stage, exposes its
 * root transform and receives four transition callbacks.
 */
using UnityEngine;

public enum Stage
{
    Menu,
    Level,
    LevelEditor,
    LevelSelection,
    SkinShop,
    Search,
    Nothing
}

public interface IStage
{
    Stage GetStage();

    /// <summary>
    /// Each callback gets the source stage, the target stage and a construct flag.
    /// </summary>
    void PreTransition(Stage fromStage, Stage toStage, bool construct);
    void StartTransition(Stage fromStage, Stage toStage, bool construct);
    void MidTransition(Stage fromStage, Stage toStage, bool construct);
    void EndTransition(Stage fromStage, Stage toStage, bool construct);


    /// <summary>
    /// Returns the transforms of the stage.
    /// </summary>
    Transform GetStageTransform();

}
