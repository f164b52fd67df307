// Stand-in for Unity's rendering types (Camera, Material, Renderer, Light, ...): they keep the state the code sets;
// nothing is drawn.
namespace UnityEngine
{
    public partial class Material : Object
    {
        public Material() { }
        public Material(Material source) { color = source.color; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }
    public partial class SpriteRenderer : Renderer { }
    public partial class LineRenderer : Renderer { }
    public partial class Light : Behaviour { }
    public partial class ParticleSystem : Component { }
}
