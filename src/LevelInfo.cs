/*
 * A named map and the list of objects placed in it, as parsed from XML.
 */
using System.Collections.Generic;

public class LevelInfo
{
  public string Name;
  public List<GameObjInfo> LevelObjects;

  public LevelInfo(string name, List<GameObjInfo> levelObjects)
  {
    Name = name;
    LevelObjects = levelObjects;
  }
}
