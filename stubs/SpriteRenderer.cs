// Stand-in for the Unity engine: a sprite's tint. The sprite itself is missing art.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
