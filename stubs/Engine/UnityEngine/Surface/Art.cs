// Stand-in for UnityEngine's art assets (engine not available here): blank placeholder objects with a name and sizes, nothing drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Mesh : Object { }
}
