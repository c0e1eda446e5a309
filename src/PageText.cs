/*
 * Thin wrapper that shows, hides and sets text on the UI Text component fetched from its own
 * object in Awake.
 */
using UnityEngine;

public class PageText : MonoBehaviour {
    
    UnityEngine.UI.Text txt;

    void Awake()
    {
        txt = GetComponent<UnityEngine.UI.Text>();
    }

    public void Show()
    {
        txt.enabled = true;
    }

    public void Hide()
    {
        txt.enabled = false;
    }

    public void SetText(string text)
    {
        txt.text = text;
    }
}
