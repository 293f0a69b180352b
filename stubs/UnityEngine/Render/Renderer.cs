// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SpriteRenderer, ParticleSystemRenderer, TrailRenderer) and SortingLayer (Unity engine): hold their drawing state; draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        // Instance id of the renderer that made m_Material its own copy (a copy of this renderer made
        // by Instantiate shares the material, but makes its own copy on first read, as Unity does).
        int m_MaterialOwnerID;
        int m_SortingLayerID;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_MaterialOwnerID = 0;
            }
        }

        // The first read gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (m_MaterialOwnerID != GetInstanceID() && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    m_MaterialOwnerID = GetInstanceID();
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialOwnerID = GetInstanceID();
            }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = SortingLayer.IsValid(value) ? value : 0; }
        }

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(m_SortingLayerID); }
            set { m_SortingLayerID = SortingLayer.NameToID(value); }
        }

        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
        // A particle system's renderer starts with the engine's default particle material.
        public ParticleSystemRenderer()
        {
            sharedMaterial = new Material(Shader.Find("Particles/Alpha Blended Premultiply")) { name = "Default-Particle" };
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    // The project's sorting layers (its tag manager settings are engine content); the id is the
    // layer's place in the list, Default being 0.
    public struct SortingLayer
    {
        static readonly string[] s_Names = { "Default", "Background", "Character", "Foreground", "UI" };

        // An unknown name gives the Default layer's id, as Unity does.
        public static int NameToID(string name)
        {
            int i = System.Array.IndexOf(s_Names, name);
            return i < 0 ? 0 : i;
        }

        internal static string IDToName(int id)
        {
            return IsValid(id) ? s_Names[id] : "";
        }

        public static bool IsValid(int id)
        {
            return id >= 0 && id < s_Names.Length;
        }
    }
}
