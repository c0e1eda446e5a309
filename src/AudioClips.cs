using UnityEngine;


public class AudioClips : Singleton<AudioClips>
{
	public bool debug = false;
	public Audio[] audios = new Audio[] { };
	int width = 0;
	float x = 125, y = 30;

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
			// Number of 125 px columns. Screens narrower than 125 px make width 0 and the division
			// below throw.
			width = Screen.width / 125;
			x = Screen.width / width;
			
			for (int i = 0; i < audios.Length; i++)
			{
				// The last button in each row is widened by the leftover pixels so the row fills
				// the screen.
				if (GUI.Button(new Rect((i % width) * x, (i / width) * y, x + (((i + 1) % width == 0 ? Screen.width % width : 0)), y), audios[i].key))
				{
					audios[i].Play();
				}
			}
		}
	}

}
