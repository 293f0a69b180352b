// Stand-in for UnityEngine.Material, Shader, Texture, Texture2D and Sprite (Unity engine): hold their properties; no pixels, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        // Instantiate copies a material member by member; the copy takes its own table on first write.
        int m_ColorsOwnerID;
        Vector2 m_MainTextureOffset = Vector2.zero;
        Vector2 m_MainTextureScale = Vector2.one;

        public Material(Shader shader)
        {
            this.shader = shader;
            renderQueue = 2000;
            m_ColorsOwnerID = GetInstanceID();
        }

        // A copy of another material, as Renderer.material makes.
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            renderQueue = source.renderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_ColorsOwnerID = GetInstanceID();
            m_MainTextureOffset = source.m_MainTextureOffset;
            m_MainTextureScale = source.m_MainTextureScale;
        }

        public Shader shader { get; set; }

        // The shader's queue (the shaders are engine content; 2000 is Unity's default, "Geometry").
        public int renderQueue { get; private set; }

        public Vector2 mainTextureOffset
        {
            get { return m_MainTextureOffset; }
            set { m_MainTextureOffset = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return m_MainTextureScale; }
            set { m_MainTextureScale = value; }
        }

        // With no shader source, a material has the properties that have been given to it.
        public bool HasProperty(string propertyName)
        {
            return m_Colors.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : default(Color);
        }

        public void SetColor(string propertyName, Color color)
        {
            if (m_ColorsOwnerID != GetInstanceID())
            {
                m_Colors = new Dictionary<string, Color>(m_Colors);
                m_ColorsOwnerID = GetInstanceID();
            }
            m_Colors[propertyName] = color;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader(string name)
        {
            this.name = name;
        }

        // Every shader name is known (the shaders themselves are engine content); one instance per name.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader))
            {
                shader = new Shader(name);
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // A blank placeholder of the given size (the core's Resources.Load returns one for images).
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            return s;
        }
    }
}
