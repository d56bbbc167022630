using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On an atlas prefab's root: its sprites, looked up by name.
/// </summary>
public class WAtlas : MonoBehaviour
{
    public Sprite[] sprites;

    private Dictionary<string, Sprite> _name2Sprite;

    /// <summary>
    /// Null, with a warning, for a name the atlas does not hold.
    /// </summary>
    public Sprite GetSpriteByName(string spriteName)
    {
        if (_name2Sprite == null)
        {
            _name2Sprite = new Dictionary<string, Sprite>();
            if (sprites != null)
            {
                foreach (Sprite sprite in sprites)
                {
                    if (sprite != null && !_name2Sprite.ContainsKey(sprite.name))
                    {
                        _name2Sprite.Add(sprite.name, sprite);
                    }
                }
            }
        }
        Sprite result;
        if (!_name2Sprite.TryGetValue(spriteName, out result))
        {
            Debug.LogWarning("图集 " + name + " 中没有图片: " + spriteName);
        }
        return result;
    }
}
