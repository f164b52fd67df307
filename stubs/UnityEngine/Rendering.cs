// Stand-in for Unity's rendering types (Camera, Material, Renderer): they keep the state the code sets; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { color = source.color; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
    }
    public class MeshRenderer : Renderer { }
}
