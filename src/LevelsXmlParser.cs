/*
 * Reads levels.xml from streaming assets into a list of LevelInfo, one per level element, each
 * holding a GameObjInfo for every obj element inside it. On Android, streaming assets are not a
 * plain file path, so the file is first fetched with WWW and copied to persistent data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

public class LevelsXmlParser
{
  public static List<LevelInfo> GetLevelsInfos(string path = null)
  {
    string source = string.Empty;
    if (Application.platform == RuntimePlatform.Android)
    {
      string dataPath = Path.Combine(Application.streamingAssetsPath, "levels.xml");
      WWW www = new WWW(dataPath);
      // Blocks the calling thread by spinning until the download completes.
      while (!www.isDone)
      {
      }

      string localCopyPath = Application.persistentDataPath + "/levels.xml";
      File.WriteAllBytes(localCopyPath, www.bytes);
      
      Debug.Log(localCopyPath);
      source = localCopyPath;
    }
    else
    {
      source = Path.Combine(Application.streamingAssetsPath, "levels.xml");
    }


    using XmlReader reader = XmlReader.Create(source);
    List<LevelInfo> levelsInfos = new List<LevelInfo>();
    // Start elements other than level are ignored here.
    while (reader.Read())
    {
      if (!reader.IsStartElement())
      {
        continue;
      }

      switch (reader.Name)
      {
          //level
        case "level":
        {
          string name = reader["name"];
          List<GameObjInfo> lvlObjects = new List<GameObjInfo>();
          XmlReader subTreeRead = reader.ReadSubtree();

          while (subTreeRead.Read())
          {
            // An obj written with its own end tag must not be read a second time at that end tag.
            if (!subTreeRead.IsStartElement())
            {
              continue;
            }

            switch (subTreeRead.Name)
            {
                // obj
              case "obj":
                // The name attribute must match a GameObjType member exactly, because Enum.Parse
                // throws otherwise. Missing coordinates default to 0, and present ones are parsed
                // with the invariant culture, so a dot is the decimal separator.
                GameObjType type = (GameObjType)Enum.Parse(typeof(GameObjType), subTreeRead["name"]);
                float x = subTreeRead["x"] != null ? float.Parse(subTreeRead["x"], CultureInfo.InvariantCulture) : 0;
                float y = subTreeRead["y"] != null ? float.Parse(subTreeRead["y"], CultureInfo.InvariantCulture) : 0;
                float z = subTreeRead["z"] != null ? float.Parse(subTreeRead["z"], CultureInfo.InvariantCulture) : 0;

                lvlObjects.Add(new GameObjInfo(type, new Vector3(x, y, z)));
                break;
            }

          }

          levelsInfos.Add(new LevelInfo(name, lvlObjects));
          break;
        }
      }
    }

    return levelsInfos;
  }
}
