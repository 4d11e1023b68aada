/*
 * Loads the arena table from progress.xml in streaming assets. GetLocationInfo walks the elements,
 * turning each location into an ArenaInfo keyed by its type attribute. It hands that location's
 * subtree to GetArenaExpInfo, whose range elements become the arena's experience map keyed by id.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using System.IO;

public class LevelInfoXmlReader {
	public static Dictionary<string, ArenaInfo> GetLocationInfo()
	{
		string path = string.Empty;
		// On Android the file is fetched with WWW, the empty loop blocking until the download
		// completes, and its bytes are written under persistentDataPath so XmlReader can open it
		// as an ordinary file.
		if (Application.platform == RuntimePlatform.Android) {
			 string filepath = Path.Combine (Application.streamingAssetsPath, "progress.xml");
			
			WWW reader = new WWW (filepath);
			while (!reader.isDone) {
			}
			
			string xmlDocumentPath = Application.persistentDataPath + "/progress";
			File.WriteAllBytes(xmlDocumentPath, reader.bytes);
			path = xmlDocumentPath;
		}		
		else path = Path.Combine (Application.streamingAssetsPath, "progress.xml");
		
		using XmlReader xmlReader = XmlReader.Create(path);
		Dictionary<string, ArenaInfo> levels = new Dictionary<string, ArenaInfo>();

		while(xmlReader.Read())
		{
			if(!xmlReader.IsStartElement())
				continue;

			switch(xmlReader.Name)
			{
				case "location":
					// Attributes are read unchecked: a missing type or name throws on ToString, a
					// missing or non-numeric number throws in int.Parse, and a repeated type
					// throws in Add.
					string type = xmlReader["type"].ToString();
					int buyIn = int.Parse(xmlReader["buyin"]);
					int winGold = int.Parse(xmlReader["wingold"]);
					int loseGold = int.Parse(xmlReader["losegold"]);
					var name = xmlReader["name"].ToString();


					Dictionary<int, ArenaExpInfo> arenaExpInfo = GetArenaExpInfo(xmlReader.ReadSubtree());

					ArenaInfo locationInfo = new ArenaInfo(name, buyIn, winGold, loseGold, arenaExpInfo);
					levels.Add(type, locationInfo);
					break;
			}
		}
		return levels;
	} 

	static Dictionary<int, ArenaExpInfo> GetArenaExpInfo(XmlReader reader)
	{
		Dictionary<int, ArenaExpInfo> arenaExpInfo = new Dictionary<int, ArenaExpInfo>();

		while(reader.Read())
		{
			// Only start elements count, so a range with its own end tag is read once. A repeated
			// id throws.
			if(!reader.IsStartElement())
				continue;

			switch(reader.Name)
			{
				case "range":
					// For example, a range with id 2, win 15 and lose 4 maps 2 to WinExp 15 and
					// LoseExp 4.
					ArenaExpInfo heroExpInf = new ArenaExpInfo(int.Parse(reader["win"]), int.Parse(reader["lose"]));
					arenaExpInfo.Add(int.Parse(reader["id"]), heroExpInf);
					break;
			}
		}
		return arenaExpInfo;
	}
}
