// Stand-in for UniRate (a plugin that asks the player to rate the app in the store): a MonoBehaviour
// singleton whose prompt is only logged and counted.
using UnityEngine;

public class UniRate : MonoBehaviour
{
    private static UniRate _instance;

    /// <summary>Stand-in field: how many times the rating prompt was shown.</summary>
    public int PromptCount;

    /// <summary>The scene's UniRate; a GameObject "UniRate" with one is made when there is none.</summary>
    public static UniRate Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<UniRate>();
            if (_instance == null)
                _instance = new GameObject("UniRate").AddComponent<UniRate>();
            return _instance;
        }
    }

    public void ShowPrompt()
    {
        PromptCount++;
        Debug.Log("UniRate: rating prompt shown (" + PromptCount + ")");
    }
}
