/*
 * Singleton MonoBehaviour that acts as the Menu stage. It hides the level selector on Awake. After
 * an optional delay, Initialize calls Previewer.instance.GoToStageVertical(Stage.Menu). When a
 * transition ends, it either shows menu signs or deactivates the level selector, depending on the
 * construct flag.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : Singleton<MainMenu>, IStage {

    public GameObject levelSelector;

    Vector3 levelSelectorPosition;

    public void Awake()
    {
        // The selector starts hidden, and EndTransition with construct false hides it again
        // through GetStageTransform.
        levelSelector.SetActive(false);
    }

    public void Initialize(float spawnObjectsAfter = 0, float objectSpawnTime = 1f)
    {
        StartCoroutine(DisplayMenu(spawnObjectsAfter, objectSpawnTime));
    }

    IEnumerator DisplayMenu(float spawnObjectsAfter, float objectSpawnTime)
    {
        // Even with the default delay of 0, this waits at least until the next frame before going
        // to the menu.
        yield return new WaitForSeconds(spawnObjectsAfter);

        Previewer.instance.GoToStageVertical(Stage.Menu);
    }

    public Stage GetStage() { return Stage.Menu; }
    public void PreTransition(Stage fromStage, Stage toStage, bool construct) { }
    public void StartTransition(Stage fromStage, Stage toStage, bool construct) { }
    public void MidTransition(Stage fromStage, Stage toStage, bool construct) { }
    public void EndTransition(Stage fromStage, Stage toStage, bool construct) 
    {
        if (construct)
        {
            MenuManager.instance.ShowSign(MenuManager.SignType.Skins);

            // The no_ads sign is shown only when purchases are implemented and the NO_ADS_LTVG
            // balance is zero or less.
            if (Master.ImplementsInAppPurchases() && Soomla.Store.StoreInventory.GetItemBalance(MDStore.NO_ADS_LTVG.ItemId) < 1)
                MenuManager.instance.ShowSign(MenuManager.SignType.no_ads);
        }
        else
        {
            // GetStageTransform returns levelSelector's transform, so this deactivates the level
            // selector.
            GetStageTransform().gameObject.SetActive(false);
        }
    }
    public Transform GetStageTransform() { return levelSelector.transform; }

    
}
