// Stand-in for 2D Toolkit (tk2d) sprites and text meshes: the fields and calls the game uses, kept as
// plain state on MonoBehaviours. Nothing is drawn; a sprite only remembers which sprite it shows.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { MiddleCenter = 4 }

    /// <summary>Stand-in field: the sprite last given to SetSprite (or the texture's name, see tk2dSpriteFromTexture).</summary>
    public string CurrentSpriteName;

    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _sortingOrder;

    public Color color { get => _color; set => _color = value; }
    public int SortingOrder { get => _sortingOrder; set => _sortingOrder = value; }

    /// <summary>There is no sprite collection here, so any non-empty name is accepted.</summary>
    public bool SetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
            return false;
        CurrentSpriteName = spriteName;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite { }

public class tk2dSpriteCollectionSize
{
    public float pixelsPerMeter = 100f;
}

/// <summary>Makes a sprite of a texture: the texture is kept and a tk2dSprite is put on the same object.</summary>
public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;
    public tk2dSpriteCollectionSize spriteCollectionSize;
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        this.spriteCollectionSize = spriteCollectionSize;
        this.texture = texture;
        this.anchor = anchor;
        var sprite = gameObject.GetComponent<tk2dSprite>();
        if (sprite == null)
            sprite = gameObject.AddComponent<tk2dSprite>();
        sprite.CurrentSpriteName = texture != null ? texture.name : null;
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
