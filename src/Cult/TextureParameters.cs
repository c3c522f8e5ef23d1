/*
 * Serializable bundle of a texture with the tiling and offset to apply to it, all set together by
 * the constructor.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class TextureParameters
    {
        public Vector2 offset;
        public Texture texture;
        public Vector2 tiling;

        public TextureParameters(Texture texture, Vector2 tiling, Vector2 offset)
        {
            this.texture = texture;
            this.tiling = tiling;
            this.offset = offset;
        }
    }
}
