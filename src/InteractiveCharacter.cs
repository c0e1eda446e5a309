/*
 * The player crate. After the base setup it plays an entry animation and registers itself with
 * CharacterManager so input reaches it. It counts each move and, on reaching the win tile, reports
 * the result either to the level editor or to the level, menus, result screen and analytics.
 */
using UnityEngine;

/// <summary>
/// The player-controlled character.
/// </summary>
public class InteractiveCharacter : BaseCharacter
{
    public override void Initialize(FieldManager fieldManager)
    {
        base.Initialize(fieldManager);

        // Both intros aim at the world point built from position[0] and offset[currentPosition];
        // the editor uses IntroFly and play uses IntroOutro.
        if (Master.Stage == Stage.LevelEditor)
            StartCoroutine(IntroFly(FieldManager.ConvertToVector3(position[0], offset[currentPosition])));
        else
        {
            StartCoroutine(IntroOutro(true, FieldManager.ConvertToVector3(position[0], offset[currentPosition])));
        }
        
        CharacterManager.instance.SetCharacter(this);
    }

    public override void CrateOnWinTile()
    {
        AudioManager.Play(currentSkin.completeSFX, null, 1f, 1f);

        if (PlayerPrefs.GetInt("FirstPlay", 0) == 0)
        {
            LevelManager.instance.tutorialLevel = 1;
            PlayerPrefs.SetInt("FirstPlay", 1);
        }

        var level = LevelManager.instance.CurrentLevel;
        if (Master.Stage == Stage.LevelEditor)
        {
            LevelEditor.instance.LevelWon();
        }
        else
        {
            // Uploads only when both auto-save prefs are 1, the runtime type is exactly
            // CustomLevel (subclasses fail the GetType check) and no local copy exists.
            if (PlayerPrefs.GetInt("AutoSaveCustomLevels") == 1 &&
                PlayerPrefs.GetInt("AutoSaveCurrentLevel") == 1 && level.GetType() == typeof(CustomLevel) &&
                !LevelManager.instance.LevelExistLocal(level.CrateType, level.Id))
                StartCoroutine(((CustomLevel) level).UploadStar(true, null));

            var levelResult = level.LevelComplete();

            // Skipped when CrateType is 0 or less, so the index passed is never negative.
            if (level.CrateType > 0)
                LevelManager.instance.UpdateThirdNonCompletedLevel(level.CrateType - 1);

            MenuManager.instance.HideSign(MenuManager.SignType.Skip);
            MenuManager.instance.HideSign(MenuManager.SignType.Hint);
            HandSwipeTutorial.instance.StopTutorial();

            WindowManager.instance.resultScreen.Initate(levelResult,
                CharacterManager.instance.moves);
            DataLog.instance.LogData("LevelComplete:"+LevelManager.instance.CurrentLevel.Id, 1);
        }
    }

    public override void OnMove()
    {
        CharacterManager.instance.moves++;
    }
}
