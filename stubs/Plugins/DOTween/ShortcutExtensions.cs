// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DORotate, DOFade, DOAnchorPos, DOPath, ...): each
// reads its start value when the tween starts and interpolates toward the end value on the frame loop.
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener F(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float s = 0f;
            return DOTween.Make(target, duration, () => s = get(), (e, k) => set(s + (end - s) * (e + k)));
        }
        static Tweener V2(object target, float duration, Func<Vector2> get, Action<Vector2> set, Vector2 end)
        {
            Vector2 s = default;
            return DOTween.Make(target, duration, () => s = get(), (e, k) => set(s + (end - s) * (e + k)));
        }
        static Tweener V3(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 s = default;
            return DOTween.Make(target, duration, () => s = get(), (e, k) => set(s + (end - s) * (e + k)));
        }
        static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        // ---- Transform ----
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => V3(t, duration, () => t.position, v => t.position = v, endValue);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => F(t, duration, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, duration, () => t.localPosition, v => t.localPosition = Snap(v, snapping), endValue);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
            => F(t, duration, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V3(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {   // Fast: each Euler angle turns the shortest way
            Vector3 s = default, d = default;
            return DOTween.Make(t, duration, () =>
            {
                s = t.eulerAngles;
                d = new Vector3(Mathf.DeltaAngle(s.x, endValue.x), Mathf.DeltaAngle(s.y, endValue.y), Mathf.DeltaAngle(s.z, endValue.z));
            }, (e, k) => t.rotation = Quaternion.Euler(s + d * (e + k)));
        }

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            Quaternion s = Quaternion.identity, end = Quaternion.identity;
            return DOTween.Make(t, duration, () =>
            {
                s = end = t.rotation;
                var dir = towards - t.position;
                if (dir.sqrMagnitude > 1e-10f) end = Quaternion.LookRotation(dir);
            }, (e, k) => t.rotation = Quaternion.SlerpUnclamped(s, end, e));
        }

        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 s = default;
            return DOTween.Make(t, duration, () => s = t.position, (e, k) =>
            {
                float f = Mathf.Clamp01(e) * Mathf.Max(1, numJumps);
                f -= Mathf.Floor(f); // progress within the current jump
                t.position = Snap(s + (endValue - s) * e + Vector3.up * (jumpPower * 4f * f * (1f - f)), snapping);
            });
        }

        // Moves through the points at constant speed; waypoint 0 is the start position. OnWaypointChange gets each
        // waypoint's index as it is reached. The path mode only matters to a look-at, which nothing sets here.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            Vector3[] pts = null;
            float[] at = null;
            int last = -1;
            Tweener tw = null;
            tw = DOTween.Make(t, duration, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = t.position;
                path.CopyTo(pts, 1);
                at = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            }, (e, k) =>
            {
                float d = Mathf.Clamp01(e) * at[at.Length - 1];
                int wp = 0;
                while (wp + 1 < at.Length && at[wp + 1] <= d + 1e-4f) wp++;
                if (wp + 1 < pts.Length)
                {
                    float len = at[wp + 1] - at[wp];
                    t.position = Vector3.LerpUnclamped(pts[wp], pts[wp + 1], len > 0f ? (d - at[wp]) / len : 1f);
                }
                else t.position = pts[wp];
                if (wp == last) return;
                int from = wp > last ? last + 1 : wp;
                last = wp;
                for (int i = from; i <= wp && tw.active; i++) tw.Fire(i);
            });
            return tw;
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
            => t.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);

        // Shakes the local rotation through random offsets (each turned from the previous one's opposite by up to
        // `randomness` degrees), fading out if asked, and ends on the starting rotation.
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Mathf.Max(2, (int)(vibrato * duration));
            var pts = new Vector3[n + 1];
            var dir = Random.insideUnitSphere.normalized;
            for (int i = 1; i < n; i++)
            {
                dir = Quaternion.AngleAxis(Random.Range(-randomness, randomness), Random.insideUnitSphere) * -dir;
                pts[i] = Vector3.Scale(dir, strength) * (fadeOut ? 1f - (float)i / n : 1f);
            }
            Quaternion s = Quaternion.identity;
            return DOTween.Make(t, duration, () => s = t.localRotation, (e, k) =>
            {
                float x = Mathf.Clamp(e, 0f, 1f) * n;
                int i = Mathf.Min((int)x, n - 1);
                t.localRotation = s * Quaternion.Euler(Vector3.LerpUnclamped(pts[i], pts[i + 1], x - i));
            });
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) => V2(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => F(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(Snap(x, snapping), t.anchoredPosition.y), endValue);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
            => F(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 endValue, float duration) => V3(t, duration, () => t.anchoredPosition3D, v => t.anchoredPosition3D = v, endValue);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) => V2(t, duration, () => t.sizeDelta, v => t.sizeDelta = v, endValue);

        // ---- UI, camera, material ----
        public static Tweener DOFade(this Image t, float endValue, float duration)
            => F(t, duration, () => t.color.a, a => { var c = t.color; c.a = a; t.color = c; }, endValue);
        public static Tweener DOFade(this CanvasGroup t, float endValue, float duration) => F(t, duration, () => t.alpha, a => t.alpha = a, endValue);
        public static Tweener DOFillAmount(this Image t, float endValue, float duration) => F(t, duration, () => t.fillAmount, v => t.fillAmount = v, endValue);
        public static Tweener DOFieldOfView(this Camera t, float endValue, float duration) => F(t, duration, () => t.fieldOfView, v => t.fieldOfView = v, endValue);
        public static Tweener DOFloat(this Material t, float endValue, string property, float duration)
            => F(t, duration, () => t.GetFloat(property), v => t.SetFloat(property, v), endValue);

        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
