/*
 * Holds a studio's name, ID and game list, and builds display-name arrays from a list of studios
 * or from one studio's games. Both builders can put "-" first and add one more trailing space to
 * each later name.
 */
namespace GameAnalyticsSDK
{
	using System.Collections.Generic;

	public class Studio
	{
		public Studio(string name, string id, List<Game> games)
		{
			this.Name = name;
			this.ID = id;
			this.Games = games;
		}

		public string Name { get; private set; }

		public string ID { get; private set; }

		public List<Game> Games { get; private set; }

		/// <summary>
		/// Example: two studios both named A, with addFirstEmpty, give {"-", "A", "A "}. The nth
		/// name gets n-1 trailing spaces, so equal names never yield equal strings. A null list
		/// returns only {"-"}.
		/// </summary>
		public static string[] GetStudioNames(List<Studio> studios, bool addFirstEmpty = true)
		{
			if (studios == null)
			{
				return new string[] { "-" };
			}

			if (addFirstEmpty)
			{
				string[] studioNames = new string[studios.Count + 1];
				studioNames[0] = "-";
				string padding = string.Empty;
				for (int i = 0; i < studios.Count; i++)
				{
					studioNames[i + 1] = studios[i].Name + padding;
					padding += " ";
				}

				return studioNames;
			}
			else
			{
				string[] studioNames = new string[studios.Count];
				string padding = string.Empty;
				for (int i = 0; i < studios.Count; i++)
				{
					studioNames[i] = studios[i].Name + padding;
					padding += " ";
				}

				return studioNames;
			}
		}

		public static string[] GetGameNames(int index, List<Studio> studios)
		{
			// Returns only {"-"} when the list or the chosen studio's game list is null. Otherwise
			// game i goes into slot i+1, after the leading "-".
			if (studios == null || studios[index].Games == null)
			{
				return new string[] { "-" };
			}

			string[] gameNames = new string[studios[index].Games.Count + 1];
			gameNames[0] = "-";

			string padding = string.Empty;
			for (int i = 0; i < studios[index].Games.Count; i++)
			{
				gameNames[i + 1] = studios[index].Games[i].Name + padding;
				padding += " ";
			}

			return gameNames;
		}
	}
}
