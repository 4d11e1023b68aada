// Stand-in for 2D Toolkit (tk2d) sprites and text meshes: the fields and calls the game uses, kept as
// plain state on MonoBehaviours. Nothing is drawn.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { MiddleCenter = 4 }

    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _sortingOrder;

    public Color color { get => _color; set => _color = value; }
    public int SortingOrder { get => _sortingOrder; set => _sortingOrder = value; }

    /// <summary>There is no sprite collection here, so any name is accepted.</summary>
    public bool SetSprite(string spriteName)
    {
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite { }

public class tk2dSpriteCollectionSize
{
    public float pixelsPerMeter = 100f;
}

/// <summary>Makes a sprite of a texture: a tk2dSprite is put on the same object.</summary>
public class tk2dSpriteFromTexture : MonoBehaviour
{
    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        if (gameObject.GetComponent<tk2dSprite>() == null)
            gameObject.AddComponent<tk2dSprite>();
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;

    public string text { get => _text; set => _text = value; }
    public Color color { get => _color; set => _color = value; }
    public Vector3 scale { get => _scale; set => _scale = value; }

    /// <summary>tk2d builds the mesh here; with nothing drawn, the text is already all there is.</summary>
    public void Commit() { }
}
