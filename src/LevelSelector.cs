/*
 * Makes a 3D object act as a level button. When the scene is not locked, a press plays a button
 * effect and sound, then opens the menu level, a random level, or a level-selection preview. With
 * useSkin set, it dresses its character in the selected skin on enable and on start.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour 
{
    public enum SelectedLevel {Menu = 0, LevelEditor = 0, Crate_1x1x1 = 1, Crate_2x1x1 = 2, Crate_3x1x1 = 3, CustomLevel = -1, RandomLevel = -2};

    [SerializeField]
    private SelectedLevel level;
    [SerializeField]
    private bool useSkin;
    private BaseCharacter baseCharacter;
	private ButtonEffect3D buttonEffect;

    void OnEnable ()
    {
        if (useSkin)
            SetSkin();
    }

    public void Start () 
    {
		buttonEffect = new ButtonEffect3D (transform);

        if (useSkin)
            SetSkin();
    }

    public void SetSkin ()
    {
        if (!baseCharacter)
            baseCharacter = GetComponent<BaseCharacter>();
        baseCharacter.SetSkin(SkinManager.instance.selectedSkinBundle);
    }

	void OnMouseDown ()
	{
        if (!Master.IsLocked())
        {
			buttonEffect.Play();
            AudioManager.Play(AudioType.HitCrate);
            // Menu and LevelEditor both equal 0, so either one calls SetupLevel(0, 0).
            if (level == 0)	
                LevelManager.instance.SetupLevel (0, 0);
            else if (level == SelectedLevel.RandomLevel)
                LevelManager.instance.LoadNextRandomLevel(Random.Range(1, 4));
            else
            {
                // The saved page key uses the absolute value, so CustomLevel (-1) and Crate_1x1x1
                // (1) both read "LastPreviewPage:1"; a missing key gives page 0.
                LevelSelection.instance.BuildPreview((int)level, PlayerPrefs.GetInt("LastPreviewPage:" + Mathf.Abs((int)level), 0));
                Previewer.instance.GoToStageHorizontal(Stage.LevelSelection);
            }
        }
	}
}
