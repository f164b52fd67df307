// Stand-in for the device: a fixed landscape 1920x1080 screen, the system info, no input device but the back key (the
// Player's `back`), the screen/UI point conversions with plain math, and the pointer events of UnityEngine.EventSystems.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 400f;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName))).ToLowerInvariant();
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static float GetAxis(string axisName) => 0f;
        static int s_BackFrame = -1;
        static Input() { EngineLoop.ResetHooks += () => s_BackFrame = -1; }
        /// <summary>The device's back key is pressed: GetKeyDown(KeyCode.Escape) is true during the next frame.</summary>
        public static void PressBack() => s_BackFrame = Time.frameCount + 1;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && Time.frameCount == s_BackFrame;
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color) { Color32 c = color; return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}"; }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam ? cam.WorldToScreenPoint(worldPoint) : worldPoint;
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            var ray = cam ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1f), Vector3.forward);
            Vector3 n = rect.rotation * Vector3.forward;
            float dn = Vector3.Dot(ray.direction, n);
            if (Mathf.Abs(dn) < 1e-6f) return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(Vector3.Dot(rect.position - ray.origin, n) / dn));
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 delta { get; set; } }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
