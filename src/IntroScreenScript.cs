/*
 * Runs the startup sequence. After Unity's splash screen ends, it fades the logo in over a black
 * background and initializes the store, database, levels and skins. It then opens either the
 * instructions level or the main menu, starts the title, fades everything out and deactivates
 * itself. With debugIntro set, both fades are skipped but the setup order stays the same.
 */
using System.Collections;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class IntroScreenScript : MonoBehaviour
{

    private float t;
    public Image background;
    public Image logo;
    private Color whiteTrans = new Color(1, 1, 1, 0);

    [SerializeField]
    private bool debugIntro;

    private StoreEventHandler eventHandler;


    private IEnumerator Start()
    {
        background.color = Color.black;
        while (Application.isShowingSplashScreen)
        {
            yield return null;
        }
        StartCoroutine(FadingRoutine());
        yield return null;
    }

    private IEnumerator FadingRoutine()
    {
        float fadeInDuration = 1;
        float fadeOutDuration = 1;

        if (!debugIntro)
        {
            t = 0;

            // Wait until start
            yield return new WaitForSeconds(0.5f);

            AudioManager.Play(AudioType.DiceRoll);

            // Fade In
            while (t < 1)
            {
                logo.color = Color.Lerp(whiteTrans, Color.white, t);
                // With a duration of 1, t climbs by the frame time, so the fade takes about one
                // second. The loop exits before drawing t at 1, so the line after it sets full
                // white.
                t += Time.deltaTime / fadeInDuration;
                yield return null;
            }
            logo.color = Color.white;
        }

        // Setup Store
        if (Master.ImplementsInAppPurchases())
        {
            // The handler subscribes to store events in its constructor, so it is created before
            // SoomlaStore.Initialize below.
            eventHandler = new StoreEventHandler();
        }

        Database.Initialize(LevelManager.instance);
        // Setup Level
        LevelManager.instance.Initialize();

        // Skins load before the store is built because MDStore reads SkinManager's skin bundles in
        // its constructor.
        SkinManager.instance.LoadSkins();
        if (Master.ImplementsInAppPurchases())
        {
            SoomlaStore.Initialize(new MDStore());
        }
        SkinManager.instance.SetupSkinManager();

        // A stored 0, which is also the default when the key is absent, opens the instructions
        // level. Any other value is rewritten to -1 and the main menu opens.
        if (PlayerPrefs.GetInt("FirstPlay", 0) == 0)
        {
            LevelManager.instance.SetupLevel(2, (int)Mode.Instructions);
        }
        else
        {
            PlayerPrefs.SetInt("FirstPlay", -1);
            MainMenu.instance.Initialize(2f, 2f);
        }

        yield return new WaitForSeconds(1.5f);

        // Display Title
        TitleHolder.instance.Initialize();

        if (!debugIntro)
        {
            // Fade Out
            t = 0;
            while (t < 1)
            {
                logo.color = Color.Lerp(Color.white, whiteTrans, t);
                background.color = Color.Lerp(Color.black, Color.clear, t);
                t += Time.deltaTime / fadeOutDuration;
                yield return null;
            }
            logo.color = whiteTrans;
            background.color = Color.clear;
        }

        gameObject.SetActive(false);
    }
}
