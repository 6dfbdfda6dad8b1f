// Replacement for DOTween (DG.Tweening): the shortcut extensions (DOScale, DOLocalMove, DOFade...) that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.localScale;
                return e => target.localScale = Vector3.LerpUnclamped(a, endValue, e);
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float a = target.localScale.y;
                return e => { Vector3 s = target.localScale; s.y = Lerp(a, endValue, e); target.localScale = s; };
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                return e => target.localPosition = Snap(Vector3.LerpUnclamped(a, endValue, e), snapping);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float a = target.localPosition.x;
                return e => { Vector3 p = target.localPosition; p.x = Snap(Lerp(a, endValue, e), snapping); target.localPosition = p; };
            });
        }

        /// <summary>Fast: each angle turns the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored here, so every mode turns each angle the short way;
            // DOTween itself honours FastBeyond360 and the additive modes.
            return Make(target, duration, () =>
            {
                Vector3 a = target.localEulerAngles, d = AngleDelta(a, endValue);
                return e => target.localEulerAngles = a + d * e;
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // As in DOLocalRotate, the mode argument is ignored in this stub, while DOTween
            // applies the chosen RotateMode.
            return Make(target, duration, () =>
            {
                Vector3 a = target.rotation.eulerAngles, d = AngleDelta(a, endValue);
                return e => target.rotation = Quaternion.Euler(a + d * e);
            });
        }

        /// <summary>Moves the world position from where it is through the points, at an even speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // This stub ignores pathType, pathMode and resolution and always joins the points with
            // straight segments, whereas DOTween with PathType.CatmullRom curves through them.
            return Make(target, duration, () =>
            {
                var points = new Vector3[path.Length + 1];
                points[0] = target.position;
                Array.Copy(path, 0, points, 1, path.Length);
                var lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                    lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                float total = lengths[points.Length - 1];
                return e =>
                {
                    float d = Math.Min(Math.Max(e, 0f), 1f) * total;
                    int i = 1;
                    while (i < points.Length - 1 && lengths[i] < d)
                        i++;
                    float seg = lengths[i] - lengths[i - 1];
                    target.position = seg > 0 ? Vector3.LerpUnclamped(points[i - 1], points[i], (d - lengths[i - 1]) / seg) : points[i];
                };
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                var shake = Shake(duration, strength, vibrato, randomness, fadeOut);
                return e => target.localPosition = Snap(a + shake(e), snapping);
            });
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.localEulerAngles;
                var shake = Shake(duration, strength, vibrato, randomness, fadeOut);
                return e => target.localEulerAngles = a + shake(e);
            });
        }

        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            return DOTween.Add(new Tweener(target, duration, startup));
        }

        internal static float Lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        internal static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        internal static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
        }

        static Vector3 AngleDelta(Vector3 from, Vector3 to)
        {
            return new Vector3(AngleDelta(from.x, to.x), AngleDelta(from.y, to.y), AngleDelta(from.z, to.z));
        }

        static float AngleDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d <= -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// A shake: about vibrato points a second, each a random offset roughly opposite the last
        /// (randomness: degrees of spread), shrinking to nothing with fadeOut, ending at no offset.
        /// Gives the offset at progress 0..1.
        /// </summary>
        internal static Func<float, Vector3> Shake(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            double angle = DOTween.random.NextDouble() * 360;
            for (int i = 1; i < n; i++)
            {
                angle += 180 + (DOTween.random.NextDouble() * 2 - 1) * randomness;
                float decay = fadeOut ? 1f - (float)(i - 1) / (n - 1) : 1f;
                float c = (float)Math.Cos(angle * Math.PI / 180), s = (float)Math.Sin(angle * Math.PI / 180);
                points[i] = new Vector3(strength.x * c, strength.y * s, strength.z * c) * decay;
            }
            return e =>
            {
                float f = Math.Min(Math.Max(e, 0f), 1f) * n;
                int i = Math.Min((int)f, n - 1);
                return Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
            };
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                float a = target.alpha;
                return e => target.alpha = ShortcutExtensions.Lerp(a, endValue, e);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this RawImage target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                float a = get().a;
                return e => { Color c = get(); c.a = ShortcutExtensions.Lerp(a, endValue, e); set(c); };
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                Vector2 a = target.anchoredPosition;
                return e => target.anchoredPosition = ShortcutExtensions.Snap(Vector2.LerpUnclamped(a, endValue, e), snapping);
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                float a = target.anchoredPosition.x;
                return e => { Vector2 p = target.anchoredPosition; p.x = ShortcutExtensions.Snap(ShortcutExtensions.Lerp(a, endValue, e), snapping); target.anchoredPosition = p; };
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                float a = target.anchoredPosition.y;
                return e => { Vector2 p = target.anchoredPosition; p.y = ShortcutExtensions.Snap(ShortcutExtensions.Lerp(a, endValue, e), snapping); target.anchoredPosition = p; };
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                Vector2 a = target.sizeDelta;
                return e => target.sizeDelta = ShortcutExtensions.Snap(Vector2.LerpUnclamped(a, endValue, e), snapping);
            });
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                Vector2 a = target.anchoredPosition;
                var shake = ShortcutExtensions.Shake(duration, new Vector3(strength, strength, 0), vibrato, randomness, fadeOut);
                return e => target.anchoredPosition = ShortcutExtensions.Snap(a + (Vector2)shake(e), snapping);
            });
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, duration, () =>
            {
                float a = target.horizontalNormalizedPosition;
                return e => target.horizontalNormalizedPosition = ShortcutExtensions.Snap(ShortcutExtensions.Lerp(a, endValue, e), snapping);
            });
        }
    }
}
