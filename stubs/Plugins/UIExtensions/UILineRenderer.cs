// Stand-in for UI Extensions' UILineRenderer (UnityEngine.UI.Extensions): a UI graphic that keeps its color; nothing
// is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic { }
}
