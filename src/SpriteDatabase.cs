using System.Collections.Generic;
using UnityEngine;

namespace DraviZa
{
    /// <summary>Sprites by key; the art is missing, so each is a blank placeholder named after its key.</summary>
    public class SpriteDatabase
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public T Get<T>(string key) where T : Object
        {
            Sprite sprite;
            if (!sprites.TryGetValue(key, out sprite))
            {
                sprite = new Sprite(key);
                sprites[key] = sprite;
            }
            return sprite as T;
        }
    }
}
