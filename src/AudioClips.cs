using UnityEngine;


public class AudioClips : Singleton<AudioClips>
{
	public bool debug = false;
	public Audio[] audios = new Audio[] { };
	int columns = 0;
	float buttonWidth = 125, buttonHeight = 30;

	void Awake()
	{
		/// Making this object unable to be destoryed as it doesn't belongs to an scene, but to the app instance
		DontDestroyOnLoad(gameObject);
    }

    void Start () {
	}
	
	public void OnGUI(){
		if (debug)
        {
			// Number of 125 px columns. Screens narrower than 125 px make columns 0 and the division
			// below throw.
			columns = Screen.width / 125;
			buttonWidth = Screen.width / columns;
			
			for (int i = 0; i < audios.Length; i++)
			{
				// The last button in each row is widened by the leftover pixels so the row fills
				// the screen.
				if (GUI.Button(new Rect((i % columns) * buttonWidth, (i / columns) * buttonHeight, buttonWidth + (((i + 1) % columns == 0 ? Screen.width % columns : 0)), buttonHeight), audios[i].key))
				{
					audios[i].Play();
				}
			}
		}
	}

}
