using UnityEngine;

namespace IXVELIX.Webhandling
{
	/// <summary>
	/// Starts web requests.
	/// </summary>
	public static class WebHandler
	{
		/// <summary>
		/// Posts a form built from alternating keys and values to the url.
		/// </summary>
		/// <returns>The started request; it is done when its isDone is set.</returns>
		/// <param name="url">The address posted to.</param>
		/// <param name="keysAndValues">Key, value, key, value, ...</param>
		public static WWW Post(string url, params string[] keysAndValues)
		{
			WWWForm form = new WWWForm();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			{
				form.AddField(keysAndValues[i], keysAndValues[i + 1]);
			}
			return new WWW(url, form);
		}
	}
}
