/*
 * Holds a serialized reference to another GameObject, which the map editor moves instead of the
 * clicked collider.
 */
using UnityEngine;

public class ParentHolder : MonoBehaviour {

    [SerializeField]
    private GameObject _globalParent;

    #region Public field

    public GameObject GlobalParent
    {
        get { return _globalParent; }
    }

    #endregion
}
