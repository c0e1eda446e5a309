/*
 * Opens the address of whichever configured link button a tap lands on, after passing the tap to
 * the base window; Awake marks the window as cancellable.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using IXVELIX.Touching;

public class CreditsScreen : BaseWindow 
{	
	[System.Serializable]
	public class LinkButton : SettingsScreen.Button
	{
		public string address = string.Empty;
	}
	
	[SerializeField]
	private LinkButton[] linkButtons;
	
	public void Awake ()
	{
		_canCancel = true;
	}

	public override void OnTap (TouchData touchData)
	{
		base.OnTap (touchData);
		for (int i = 0; i < linkButtons.Length; i++)
		{
			if (touchData.LastTouchedObject == linkButtons[i].button) 
			{
				Application.OpenURL (linkButtons[i].address);
			}
		}
	}
}
