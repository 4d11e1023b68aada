/*
 * Pairs a scene GameObject with the GameObjType it was created as.
 */
using UnityEngine;

public class EditorLvlObject
{
  public GameObject SceneObj;
  public GameObjType Type;

  public EditorLvlObject(GameObject sceneObj, GameObjType type)
  {
    SceneObj = sceneObj;
    Type = type;
  }
}
