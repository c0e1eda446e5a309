using System.Collections.Generic;
using UnityEngine;
using IXVELIX.Touching;

/// <summary>
/// The level selection stage: a page of level previews of one crate size, or of the saved custom levels
/// (crate type -1), with arrows to the other pages. Tapping an unlocked preview plays that level.
/// </summary>
public class LevelSelection : Singleton<LevelSelection>, IStage
{
    [SerializeField]
    private Transform selection;
    [SerializeField]
    private LevelPreview[] previews;
    [SerializeField]
    private GameObject nextPage;
    [SerializeField]
    private GameObject previousPage;
    [SerializeField]
    private PageText pageText;

    private int crateType = -1;
    private int page;

    public int PreviewsPerPage { get { return previews.Length; } }

    private void Awake()
    {
        // The stage starts hidden; the stage transition shows it.
        selection.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks the page to show and saves it as the last page of the crate type; a page out of range shows the
    /// nearest one. The previews are built at once when the stage is showing, else when it is entered.
    /// </summary>
    public void BuildPreview(int crateType, int page)
    {
        this.crateType = crateType;
        this.page = Mathf.Clamp(page, 0, PageCount(LevelManager.instance.GetLevelArray<Level>(crateType).Count) - 1);
        PlayerPrefs.SetInt("LastPreviewPage:" + Mathf.Abs(crateType), this.page);
        if (selection.gameObject.activeInHierarchy)
            ShowPage();
    }

    /// <summary>
    /// Goes to the last page of the crate type; negative crate types are the custom levels.
    /// </summary>
    public void OpenLastPageOfLevelSelection(int crateType)
    {
        BuildPreview(crateType < 0 ? -1 : crateType, int.MaxValue);
        Previewer.instance.GoToStageHorizontal(Stage.LevelSelection);
    }

    private int PageCount(int levelCount)
    {
        return Mathf.Max(1, Mathf.CeilToInt(levelCount / (float)previews.Length));
    }

    private void ShowPage()
    {
        int levelCount = LevelManager.instance.GetLevelArray<Level>(crateType).Count;
        for (int i = 0; i < previews.Length; i++)
        {
            int index = page * previews.Length + i;
            previews[i].Clear();
            previews[i].gameObject.SetActive(index < levelCount);
            if (index < levelCount)
                previews[i].Show(crateType, index, crateType > 0 && LevelManager.instance.IsLevelLocked(crateType, index));
        }
        previousPage.SetActive(page > 0);
        nextPage.SetActive(page < PageCount(levelCount) - 1);
        pageText.SetText("Page " + (page + 1) + "/" + PageCount(levelCount));
    }

    private void OnTap(TouchData touchData)
    {
        GameObject tapped = touchData.LastTouchedObject;
        if (Master.IsLocked() || tapped == null)
            return;

        if (tapped == nextPage || tapped == previousPage)
        {
            AudioManager.Play(AudioType.MenuSlide);
            BuildPreview(crateType, tapped == nextPage ? page + 1 : page - 1);
            return;
        }
        for (int i = 0; i < previews.Length; i++)
        {
            if (tapped == previews[i].gameObject && previews[i].level != null)
            {
                if (previews[i].locked)
                {
                    AudioManager.Play(AudioType.NotFound);
                }
                else
                {
                    AudioManager.Play(AudioType.HitCrate);
                    if (crateType > 0)
                        LevelManager.instance.SetupLevel(crateType, page * previews.Length + i);
                    else
                        LevelManager.instance.SetupLevel(previews[i].level.CrateType, previews[i].level);
                }
            }
        }
    }

    public Stage GetStage() { return Stage.LevelSelection; }
    public void PreTransition(Stage fromStage, Stage toStage, bool construct) { }
    public void StartTransition(Stage fromStage, Stage toStage, bool construct) { }

    public void MidTransition(Stage fromStage, Stage toStage, bool construct)
    {
        if (construct)
        {
            TouchHandler.instance.Subscribe(TouchPatterns.Tap, OnTap);
            MenuManager.instance.ShowSign(MenuManager.SignType.Menu);
            pageText.Show();
            ShowPage();
        }
        else
        {
            TouchHandler.instance.UnSubscribe(TouchPatterns.Tap, OnTap);
            pageText.Hide();
            for (int i = 0; i < previews.Length; i++)
                previews[i].Clear();
        }
    }

    public void EndTransition(Stage fromStage, Stage toStage, bool construct) { }

    public Transform GetStageTransform()
    {
        return selection;
    }
}
