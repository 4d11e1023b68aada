/*
 * Gives the rest of the game one place to reach the battle scene's controllers. The inspector
 * fills the fields, the properties expose them read-only, and Awake publishes this manager as
 * AppModel.Instance.ControllersManager. Other code can only find it there after this Awake has
 * run.
 */
using UnityEngine;

/// <summary>
/// Holds the battle scene's controllers and registers itself in AppModel.
/// </summary>
public class ControllersManager : MonoBehaviour
{
    [SerializeField] private ArrowsAttackController _attackController;
    [SerializeField] private CameraController _cameraController;
    [SerializeField] private ChatController _chatController;
    [SerializeField] private LevelGeneratorController _levelGeneratorController;
    [SerializeField] private MusicController _musicController;
    [SerializeField] private ResultUIController _resultUIController;
    [SerializeField] private SoundController _soundController;

    public ArrowsAttackController AttackController { get { return _attackController; } }
    public CameraController CameraController { get { return _cameraController; } }
    public ChatController ChatController { get { return _chatController; } }
    public LevelGeneratorController LevelGeneratorController { get { return _levelGeneratorController; } }
    public MusicController MusicController { get { return _musicController; } }
    public ResultUIController ResultUIController { get { return _resultUIController; } }
    public SoundController SoundController { get { return _soundController; } }

    private void Awake()
    {
        // Each new instance overwrites the previous one in AppModel, so only the most recently
        // awakened manager can be reached through AppModel.
        AppModel.Instance.ControllersManager = this;
    }
}
