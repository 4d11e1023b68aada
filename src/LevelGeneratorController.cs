/*
 * Builds and tears down playable levels under the _game object. Each generator first replaces the
 * LevelObjects container that holds every placed object. Hit-the-apple levels also keep a reusable
 * row of ground pieces under LevelGround, grow or trim it by round, and place both characters, a
 * wall and a round signboard on it. Multiplayer and AI levels instead instantiate a LevelInfo map,
 * mirrored when the player is on the right. Generators update MinX and MaxX (and, for map levels,
 * MinY and MaxY) and set LvlIsDone only after everything is placed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelGeneratorController : MonoBehaviour
{
  /// <summary>
  /// With DistanceStep, this fixes the ground length per round in GenerateHitTheAppleLvl: round 0
  /// gives 2 + 2 × 1 = 4 pieces, and round 3 gives 7.
  /// </summary>
  private const int MinGroundSize = 2;
  private const int DistanceStep = 1;
  /// <summary>
  /// Fraction of a ground piece's width by which the wall is shifted right of that piece's centre.
  /// </summary>
  private const float WallPositionRatio = 0.3f;
  private const float RoundSignboardPositionRatio = 0.25f;
  private const int RoundSignboardPositionIndex = 0;
  private const int MultiplayerGroundParts = 5;

  [SerializeField] private GameObject _game;
  [SerializeField] private List<GameObject> _treesPrefabs;
  [SerializeField] private List<GameObject> _rocksPrefabs;
  
  /// <summary>
  /// Ground pieces in order from x = 0. _trees holds one tree per piece at the same index, and
  /// GenerateGround and DestroyAll rely on the two lists staying the same length.
  /// </summary>
  private List<GameObject> _ground = new List<GameObject>();
  private List<GameObject> _trees = new List<GameObject>();

  /// <summary>
  /// Parent of the ground row, created once and kept across hit-the-apple rounds, while _lvlObjects
  /// is rebuilt by ClearGameObjects for every level.
  /// </summary>
  private GameObject _lvlGround;
  private GameObject _lvlObjects;

  public float MinX { get; private set; }
  public float MaxX { get; private set; }
  public float MinY { get; private set; }
  public float MaxY { get; private set; }
  
  public bool LvlIsDone { get; private set; }
  /// <summary>
  /// Multiplies the width of the last piece's Obstacle renderer by the piece count, which assumes
  /// every piece has the same width.
  /// </summary>
  public float GroundWidth
  {
    get
    {
      return _ground[_ground.Count - 1].GetComponentInChildren<Obstacle>().gameObject.GetComponent<Renderer>().bounds.size.x * _ground.Count;
    }
  }

  public int GroundCount
  {
    get
    {
      return _ground.Count;
    }
  }
  
  /// <summary>
  /// Replaces both characters with fresh prefabs at the GameController start positions and keeps
  /// their maximum hit points, which are read before the old objects are destroyed. The opponent
  /// takes whichever side the player is not on. _lvlObjects must exist from an earlier generator,
  /// because the new characters are parented to it.
  /// </summary>
  public void SetPlayerInRematch()
  {
    int playerHp = AppModel.Instance.GameController.Player.MaxHitPoints;
    int opponentHp = AppModel.Instance.GameController.Opponent.MaxHitPoints;
    
    Destroy(AppModel.Instance.GameController.Player.transform.parent.gameObject);
    Destroy(AppModel.Instance.GameController.Opponent.transform.parent.gameObject);

    GameSide opponentPosition = AppModel.Instance.GameController.PlayerPosition == GameSide.Left
      ? GameSide.Right
      : GameSide.Left;

    GameObject playerObj = (GameObject) Instantiate(
      Resources.Load(GameObjType.Character.ToString()),
      AppModel.Instance.GameController.PlayerStartPosition,
      Quaternion.identity);

    GameObject opponentObj = (GameObject) Instantiate(
      Resources.Load(GameObjType.Opponent.ToString()),
      AppModel.Instance.GameController.OpponentStartPosition,
      Quaternion.identity);

    AppModel.Instance.GameController.SetPlayers(playerObj.GetComponentInChildren<Character>(), opponentObj.GetComponentInChildren<Character>());
    AppModel.Instance.GameController.Player.Initialize(playerHp, AppModel.Instance.GameController.PlayerPosition);
    AppModel.Instance.GameController.Opponent.Initialize(opponentHp, opponentPosition);
    
    playerObj.transform.parent = _lvlObjects.transform;
    opponentObj.transform.parent = _lvlObjects.transform;
  }

  /// <summary>
  /// Destroys each ground piece together with the tree at the same index, then both containers, so
  /// the next GenerateGround starts from an empty row.
  /// </summary>
  public void DestroyAll()
  {
    for (int i = 0; i < _ground.Count; i++)
    {
      Destroy(_ground[i]);
      Destroy(_trees[i]);
    }
    _ground.Clear();
    _trees.Clear();

    if (_lvlGround != null)
    {
      Destroy(_lvlGround);
    }

    if (_lvlObjects != null)
    {
      Destroy(_lvlObjects);
    }
  }

  public void GenerateHitTheAppleLvl(int round, GameController gameController)
  {
    // Replaces the object container and clears LvlIsDone before anything is built.
    ClearGameObjects();

    // The ground container survives between rounds so that GenerateGround can reuse existing
    // pieces instead of rebuilding them.
    if (_lvlGround == null)
    {
      _lvlGround = new GameObject("LevelGround");
      _lvlGround.transform.parent = _game.transform;
    }    
    
    int parts = MinGroundSize + (MinGroundSize + round) * DistanceStep;
    
    GenerateGround(parts);
    AddHitTheAppleObjects(round, gameController);
    
    // Pieces are centred at i × width, so the bounds run from half a piece left of 0 to half a
    // piece past the last centre. For example, width 10 and 5 pieces give GroundWidth 50, MinX −5
    // and MaxX 45.
    MinX = -GroundWidth / GroundCount / 2f;
    MaxX = GroundWidth - (GroundWidth / GroundCount / 2f);

    LvlIsDone = true;
  }
  
  /// <summary>
  /// Uses the player's hit points from PlayerInfo and the first opponent's hit points from
  /// AppModel.
  /// </summary>
  public void GenerateMultiplayerLvl(GameSide playerPosition, int mapIndex)
  {
    ClearGameObjects();
    
    int playerHp = AppModel.Instance.PlayerInfo.HitPoints;
    int opponentHp = AppModel.Instance.GetOpponentByIndex(0).HitPoints;
    
    AddMultiplayerObjects(playerHp, opponentHp, playerPosition, mapIndex);

    LvlIsDone = true;
  }
  
  public void GenerateAiLvl(GameSide playerPosition, int mapIndex)
  {
    ClearGameObjects();
    
    bool isTutor = AppModel.Instance.GameController.IsTutor;
    int playerHp = AppModel.Instance.PlayerInfo.HitPoints;
    // In the tutorial the opponent gets 60% of the player's HP, truncated by the cast, so 100
    // gives 60.
    int opponentHp = (int)(isTutor ? playerHp * 0.6 : playerHp);
    
    AddMultiplayerObjects(playerHp, opponentHp, playerPosition, mapIndex);

    LvlIsDone = true;
  }
  
  /// <summary>
  /// Instantiates every map object except the two characters, flipping x when the player is on the
  /// right, and then places the characters. MinX and MaxX restart from 0, while MinY and MaxY keep
  /// their previous values.
  /// </summary>
  private void AddMultiplayerObjects(int playerHp, int opponentHp, GameSide playerPosition, int mapIndex)
  {
    GameSide opponentPosition = playerPosition == GameSide.Left ? GameSide.Right : GameSide.Left;
    LevelInfo lvlInfo = LevelManager.Instance.LevelsInfos[mapIndex];

    // Multiplier for every x read from the map: the stored layout is used as is for a left-side
    // player and mirrored otherwise.
    int levelOrientation = playerPosition == GameSide.Left ? 1 : -1;
    MaxX = 0;
    MinX = 0;

    foreach (GameObjInfo objInfo in lvlInfo.LevelObjects)
    {
      if (objInfo.Type == GameObjType.Character || objInfo.Type == GameObjType.Opponent)
      {
        continue;
      }

      Vector3 position = new Vector3(objInfo.Position.x * levelOrientation, objInfo.Position.y, objInfo.Position.z);
      GameObjType type = objInfo.Type;
      // Mirroring also swaps the GroundUp and GroundDown prefabs.
      if (playerPosition == GameSide.Right)
      {
        if (type == GameObjType.GroundUp)
        {
          type = GameObjType.GroundDown;
        }
        else if (type == GameObjType.GroundDown)
        {
          type = GameObjType.GroundUp;
        }
      }
      
      GameObject obj = (GameObject) Instantiate(
        Resources.Load(type.ToString()),
        position,
        Quaternion.identity);

      GameObject levelObject = obj.GetComponentInChildren<Obstacle>().gameObject;
      float objMinY = position.y - levelObject.GetComponent<Renderer>().bounds.size.y / 2f;
      float objMaxY = position.y + levelObject.GetComponent<Renderer>().bounds.size.y / 2f;


      // A bound moves only when an object's centre passes it, and it is then set to that object's
      // renderer edge rather than its centre.
      if (position.x > MaxX)
      {
        MaxX = position.x + levelObject.GetComponent<Renderer>().bounds.size.x / 2f;
      }

      if (position.x < MinX)
      {
        MinX = position.x - levelObject.GetComponent<Renderer>().bounds.size.x / 2f;
      }

      if (objMinY < MinY)
      {
        MinY = objMinY;
      }

      if (objMaxY > MaxY)
      {
        MaxY = objMaxY;
      }
      
      // Each plain Ground piece gets one random decoration. An index below the tree count picks a
      // tree and the rest pick a rock, so with 3 trees and 2 rocks, index 4 gives rock 1.
      if (type == GameObjType.Ground)
      {
        int treeRockIndex = UnityEngine.Random.Range(0, _treesPrefabs.Count + _rocksPrefabs.Count);

        if (treeRockIndex > _treesPrefabs.Count - 1)
        {
          int rock = treeRockIndex - _treesPrefabs.Count;
          GameObject objRock = Instantiate(_rocksPrefabs[rock],
            position,
            Quaternion.identity);

          objRock.transform.parent = _lvlObjects.transform;
        }
        else
        {
          GameObject objTree = Instantiate(_treesPrefabs[treeRockIndex],
            position,
            Quaternion.identity);

          objTree.transform.parent = _lvlObjects.transform;
        }
      }
      
      obj.transform.parent = _lvlObjects.transform;
    }

    // The characters are placed after the scenery, from their own map entries.
    GameObjInfo playerInfo = lvlInfo.LevelObjects.Find(ob => ob.Type == GameObjType.Character);
    GameObjInfo opponentInfo = lvlInfo.LevelObjects.Find(ob => ob.Type == GameObjType.Opponent);

    // For a left-side player, both characters go to their stored positions.
    if (playerPosition == GameSide.Left)
    {
      GameObject playerObj = (GameObject) Instantiate(
       Resources.Load(playerInfo.Type.ToString()),
       playerInfo.Position,
       Quaternion.identity);

      GameObject opponentObj = (GameObject) Instantiate(
       Resources.Load(opponentInfo.Type.ToString()),
       opponentInfo.Position,
       Quaternion.identity);

      playerObj.GetComponentInChildren<Character>().Initialize(playerHp, playerPosition);
      opponentObj.GetComponentInChildren<Character>().Initialize(opponentHp, opponentPosition);
      
      playerObj.transform.parent = _lvlObjects.transform;
      opponentObj.transform.parent = _lvlObjects.transform;
    }
    else
    {
      // For a right-side player, the x of both entries is negated and the entries swap: the player
      // prefab goes to the opponent entry's mirrored position, and the opponent prefab goes to the
      // character entry's mirrored position.
      Vector3 mirroredOpponentPosition = new Vector3(opponentInfo.Position.x * levelOrientation, opponentInfo.Position.y, opponentInfo.Position.z);
      Vector3 characterPosition = new Vector3(playerInfo.Position.x * levelOrientation, playerInfo.Position.y, playerInfo.Position.z);
      
      GameObject playerObj = (GameObject) Instantiate(
        Resources.Load(playerInfo.Type.ToString()),
        mirroredOpponentPosition,
        Quaternion.identity);

      GameObject opponentObj = (GameObject) Instantiate(
        Resources.Load(opponentInfo.Type.ToString()),
        characterPosition,
        Quaternion.identity);

      playerObj.GetComponentInChildren<Character>().Initialize(playerHp, playerPosition);
      opponentObj.GetComponentInChildren<Character>().Initialize(opponentHp, opponentPosition);
      
      playerObj.transform.parent = _lvlObjects.transform;
      opponentObj.transform.parent = _lvlObjects.transform;
    }
    
  }

  /// <summary>
  /// Needs at least two ground pieces. The character stands 1 unit left of piece 1's centre and the
  /// man with the apple 1 unit right of the second-to-last piece's centre, both at y 0.6. The size
  /// of that second-to-last piece sets the wall offset and the signboard depth.
  /// </summary>
  private void AddHitTheAppleObjects(int currentRoundNumber, GameController gameController)
  {
    GameObject character = (GameObject) Instantiate(Resources.Load(GameObjType.Character.ToString()));
    character.transform.position = new Vector3(_ground[1].transform.position.x - 1f, 0.6f, 0f);
    character.transform.parent = _lvlObjects.transform;

    GameObject refObj = _ground[_ground.Count - 2].GetComponentInChildren<Obstacle>().gameObject;
    Vector3 size = refObj.GetComponent<Renderer>().bounds.size;
    
    GameObject manWithApple = (GameObject) Instantiate(Resources.Load(GameObjType.ManWithApple.ToString()));
    GameObject wall = (GameObject) Instantiate(Resources.Load(GameObjType.Wall.ToString()));
    GameObject roundSignboard = (GameObject) Instantiate(Resources.Load(GameObjType.RoundSignboard.ToString()));
    RoundSignboardController roundSignboardController = roundSignboard.GetComponent<RoundSignboardController>();
    
    // The signboard is given the round number passed in before it is positioned.
    roundSignboardController.SetRound(currentRoundNumber);

    Character opponent = manWithApple.GetComponentInChildren<Character>();
    // The man with the apple is the right-side opponent, with a fixed HP from GameConstants.
    opponent.Initialize(GameConstants.ManHpForHitTheApple, GameSide.Right);

    manWithApple.transform.position = new Vector3(_ground[_ground.Count - 2].transform.position.x + 1f, 0.6f, 0f);
    // Places the wall on top of the second-to-last piece, raised by half its own height and
    // shifted right by 30% of the piece width.
    wall.transform.position = GetObjOnGroundPosition(_ground.Count - 2, wall.GetComponentInChildren<Obstacle>().gameObject, new Vector3(size.x * WallPositionRatio, 0f, 0f));
    // With no object, only the ground top and the offsets count. Piece 0 is created at x 0, so the
    // signboard lands 5 units left of the man, raised by the PostHandler y and at a depth of half
    // the piece's depth.
    roundSignboard.transform.position = GetObjOnGroundPosition(
                                          RoundSignboardPositionIndex, 
                                          null, 
                                          new Vector3(manWithApple.transform.position.x - 5, roundSignboardController.PostHandler.position.y, size.z / 2f));
    
    manWithApple.transform.parent = _lvlObjects.transform;
    wall.transform.parent = _lvlObjects.transform;
    roundSignboard.transform.parent = _lvlObjects.transform;

    // Registers the new character and the man with the apple as the game's two players.
    gameController.SetPlayers(character.GetComponentInChildren<Character>(), opponent);
  }

  /// <summary>
  /// Stacks a position on a ground piece. x is the piece centre plus offsets.x, and y is the
  /// piece's y plus half its height, half the object's height and offsets.y. z is offsets.z taken
  /// as is, not relative to the piece.
  /// </summary>
  private Vector3 GetObjOnGroundPosition(int groundPartIndex, GameObject obj = null, Vector3 offsets = new Vector3())
  {
    GameObject groundBlock = _ground[groundPartIndex].GetComponentInChildren<Obstacle>().gameObject;
    float groundHeight = groundBlock.GetComponent<Renderer>().bounds.size.y / 2;
    float objHeight = obj == null ? 0 : obj.GetComponent<Renderer>().bounds.size.y / 2f;
    
    return new Vector3(
        _ground[groundPartIndex].transform.position.x + offsets.x, 
                       _ground[groundPartIndex].transform.position.y + groundHeight + objHeight + offsets.y,
                       offsets.z);
  }

  private void ClearGameObjects()
  {
    // LvlIsDone stays false until the calling generator finishes placing objects.
    LvlIsDone = false;

    if (_lvlObjects != null)
    {
      Destroy(_lvlObjects);
    }
    _lvlObjects = new GameObject("LevelObjects");
    _lvlObjects.transform.parent = _game.transform;
  }

  /// <summary>
  /// Resizes the ground row to the requested number of pieces and leaves the pieces it keeps
  /// untouched. Growing from 4 to 6 adds pieces at indices 4 and 5, and shrinking from 6 to 4
  /// destroys them. _lvlGround must already exist.
  /// </summary>
  private void GenerateGround(int parts)
  {
    if (_ground.Count == parts)
    {
      return;
    }

    if (_ground.Count < parts)
    {
      for (int i = _ground.Count; i < parts; i++)
      {
        GameObject ground = (GameObject)Instantiate(Resources.Load(GameObjType.Ground.ToString()));
        GameObject refObj = ground.GetComponentInChildren<Obstacle>().gameObject;
        // Piece i sits at x = i × its width and is lowered by half its height, then raised by 0.5.
        ground.transform.position = new Vector3(i * refObj.GetComponent<Renderer>().bounds.size.x, -refObj.GetComponent<Renderer>().bounds.size.y / 2 + 0.5f, 0f);
        ground.transform.parent = _lvlGround.transform;
        
        // Each piece gets the first tree prefab beneath it at y −5, tracked in _trees at the same
        // index.
        GameObject tree = Instantiate(_treesPrefabs[0]);
        tree.transform.position = new Vector3(ground.transform.position.x , -5, 0);
        tree.transform.parent = _lvlGround.transform;
        _trees.Add(tree);
        

        _ground.Add(ground);
      }
    }
    else
    {
      for (int i = parts; i < _ground.Count; i++)
      {
        Destroy(_trees[i]);
        Destroy(_ground[i]);

      }
      // _trees is trimmed first because the removal count is taken from _ground, which must still
      // hold its old length. Both lists lose the same tail and stay parallel.
      _trees.RemoveRange(parts, _ground.Count - parts);
      _ground.RemoveRange(parts, _ground.Count - parts);
    }
  }
}
