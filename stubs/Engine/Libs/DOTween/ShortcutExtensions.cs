// Stand-in for DOTween's shortcut extensions (DG.Tweening), not available here: the DOxxx calls the game makes on
// Transform, RectTransform, CanvasGroup, Graphic/Image (and TMP_Text through Graphic), Material, AudioSource and
// ScrollRect, each a tween whose target is the receiver, plus DOKill/DOPlay/DOPause on a Component.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, TweenMath<T> math,
                                       Func<T, T, float, T> evaluate = null)
            => TweenManager.Add(new ValueTweener<T>(target, get, set, end, duration, math, evaluate));

        private static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
        private static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        private static Vector2 Snap(Vector2 v, bool snapping) =>
            snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;

        // ---- Transform ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Maths.Vec3);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Make(target, () => target.localScale.y,
                 v => { var s = target.localScale; target.localScale = new Vector3(s.x, v, s.z); }, endValue, duration, Maths.Float);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Maths.Vec3);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Maths.Vec3);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.localPosition.x,
                 v => { var p = target.localPosition; target.localPosition = new Vector3(Snap(v, snapping), p.y, p.z); },
                 endValue, duration, Maths.Float);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.localPosition.y,
                 v => { var p = target.localPosition; target.localPosition = new Vector3(p.x, Snap(v, snapping), p.z); },
                 endValue, duration, Maths.Float);

        /// <summary>
        /// mode is ignored here and in DOLocalRotate, while DOTween uses it to choose the rotation
        /// path.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Maths.Euler);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Maths.Euler);

        /// <summary>Shakes the scale around its start by punch, vibrato swings, ending back at the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Make(target, () => target.localScale, v => target.localScale = v, punch, duration, Maths.Vec3,
                 (start, p, t) => Maths.Punch(start, p, t, vibrato, elasticity));

        // ---- RectTransform ----
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration, Maths.Vec2);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.anchoredPosition.x,
                 v => target.anchoredPosition = new Vector2(Snap(v, snapping), target.anchoredPosition.y), endValue, duration, Maths.Float);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.anchoredPosition.y,
                 v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Snap(v, snapping)), endValue, duration, Maths.Float);

        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.anchorMin, v => target.anchorMin = Snap(v, snapping), endValue, duration, Maths.Vec2);

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.anchorMax, v => target.anchorMax = Snap(v, snapping), endValue, duration, Maths.Vec2);

        public static Tweener DOPivotY(this RectTransform target, float endValue, float duration) =>
            Make(target, () => target.pivot.y, v => target.pivot = new Vector2(target.pivot.x, v), endValue, duration, Maths.Float);

        // ---- CanvasGroup, Graphic (Image, TMP_Text), Image, Material, AudioSource ----
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Maths.Float);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Make(target, () => target.color.a,
                 v => { var c = target.color; target.color = new Color(c.r, c.g, c.b, v); }, endValue, duration, Maths.Float);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Make(target, () => target.color, v => target.color = v, endValue, duration, Maths.Colour);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Make(target, () => target.fillAmount, v => target.fillAmount = Math.Clamp(v, 0f, 1f), endValue, duration, Maths.Float);

        public static Tweener DOColor(this Material target, Color endValue, float duration) =>
            Make(target, () => target.color, v => target.color = v, endValue, duration, Maths.Colour);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Make(target, () => target.volume, v => target.volume = v, endValue, duration, Maths.Float);

        // ---- ScrollRect ----
        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.normalizedPosition, v => target.normalizedPosition = v, endValue, duration, Maths.Vec2);

        /// <summary>
        /// snapping is ignored by all three ScrollRect calls, while DOTween rounds the values to
        /// integers when it is true.
        /// </summary>
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration, Maths.Float);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration, Maths.Float);

        // ---- control by target ----
        public static int DOKill(this Component target, bool complete = false) => TweenManager.KillTarget(target, complete);

        public static int DOPlay(this Component target) => TweenManager.ForTarget(target, t => t.Play());

        public static int DOPause(this Component target) => TweenManager.ForTarget(target, t => t.Pause());
    }
}
