// Stand-in for Unity's rendering types (Camera, Material, Renderer, Light, ParticleSystem, post-processing): they keep
// the state the code sets; nothing is drawn. Camera projections use plain perspective math on the fixed Screen.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1 }

    public partial class Material : Object
    {
        public Material() { }
        public Material(Material source) { color = source.color; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public DepthTextureMode depthTextureMode { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // the enabled camera tagged MainCamera, else the first enabled camera
        public static Camera main
        {
            get { var all = FindObjectsOfType<Camera>(); return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(); }
        }

        float FocalPixels => pixelHeight * 0.5f / Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z, f = FocalPixels / z;
            return new Vector3(pixelWidth * 0.5f + l.x * f, pixelHeight * 0.5f + l.y * f, l.z);
        }
        public Ray ScreenPointToRay(Vector3 pos)
            => new Ray(transform.position, transform.rotation * new Vector3(pos.x - pixelWidth * 0.5f, pos.y - pixelHeight * 0.5f, FocalPixels));
    }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }
    public partial class SpriteRenderer : Renderer { }
    public partial class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
    }
    public partial class Light : Behaviour { }

    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = true; }
        public void Stop(bool withChildren = true) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = false; }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed partial class PostProcessLayer : MonoBehaviour { }
}
