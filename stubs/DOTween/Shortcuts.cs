// Stand-in for DOTween's shortcut extensions (DG.Tweening: ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite,
// ShortcutExtensionsTMPro): tweens on Transform, RectTransform, Material, CanvasGroup, Image, SpriteRenderer and
// TextMeshPro that read their start value when they start.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		internal static float snap(float v, bool snapping) => snapping ? MathF.Round(v) : v;

		// A tween on one component of a value: the other components are read live at each update.
		internal static Tweener axis(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration, bool snapping)
		{
			float start = 0;
			return new Tweener(target, duration, () => start = get(), e => set(snap(DOTween.lerp(start, endValue, e), snapping)));
		}

		internal static Vector3 snap(Vector3 v, bool s) => new Vector3(snap(v.x, s), snap(v.y, s), snap(v.z, s));

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
			=> DOTween.make(target, () => target.position, v => target.position = snap(v, snapping), endValue, duration, DOTween.lerp);

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
			=> axis(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration, snapping);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
			=> axis(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, snapping);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
			=> DOTween.make(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.lerp);

		public static Tweener DOScale(this Transform target, float endValue, float duration)
			=> target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			if (mode == RotateMode.LocalAxisAdd) {
				// The turn is added about the object's own axes, from the rotation it has when the tween starts.
				Quaternion from = Quaternion.identity;
				return new Tweener(target, duration, () => from = target.localRotation, e => target.localRotation = from * Quaternion.Euler(endValue * e));
			}
			// Fast: each angle takes the shortest way (at most 180 degrees) to its end value.
			Vector3 start = default, delta = default;
			return new Tweener(target, duration, () => {
				start = target.localEulerAngles;
				delta = new Vector3(shortest(endValue.x - start.x), shortest(endValue.y - start.y), shortest(endValue.z - start.z));
			}, e => target.localEulerAngles = new Vector3(start.x + delta.x * e, start.y + delta.y * e, start.z + delta.z * e));
		}

		static float shortest(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

		// The scale swings towards punch and back with a linearly fading amplitude, ending at its start; elasticity
		// scales the swings past the start (0: none, 1: as far as towards the punch).
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			Vector3 start = default;
			elasticity = Math.Clamp(elasticity, 0f, 1f);
			return new Tweener(target, duration, () => start = target.localScale, e => {
				float f = (1 - e) * MathF.Sin(MathF.PI * Math.Max(vibrato, 1) * e);
				if (f < 0) f *= elasticity;
				target.localScale = new Vector3(start.x + punch.x * f, start.y + punch.y * f, start.z + punch.z * f);
			});
		}

		// Moves through vibrato-per-second random offsets on the x/y plane (each about opposite the last one, turned by
		// up to randomness degrees), of size strength (fading towards the end if fadeOut), and ends at the start.
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			Vector3 start = default;
			Vector2[] pts = null;
			var t = new Tweener(target, duration, () => {
				start = target.position;
				int n = Math.Max(2, (int)Math.Round(vibrato * duration));
				pts = new Vector2[n + 1];
				float angle = UnityEngine.Random.Range(0f, 360f);
				for (int i = 1; i < n; i++) {
					float amp = fadeOut ? strength * (n - i) / n : strength;
					pts[i] = new Vector2(MathF.Cos(angle * MathF.PI / 180) * amp, MathF.Sin(angle * MathF.PI / 180) * amp);
					angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
				}
			}, e => {
				float at = Math.Clamp(e, 0f, 1f) * (pts.Length - 1);
				int i = Math.Min((int)at, pts.Length - 2);
				Vector2 p = DOTween.lerp(pts[i], pts[i + 1], at - i);
				target.position = snap(new Vector3(start.x + p.x, start.y + p.y, start.z), snapping);
			});
			return t.SetEase(Ease.Linear);
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
			=> DOTween.make(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, DOTween.lerp);

		// A fade changes only the alpha, keeping the colour's other channels as they are at each update.
		internal static Tweener fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
			=> axis(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, endValue, duration, false);
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
			=> DOTween.make(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v, endValue, duration, DOTween.lerp);

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
			=> ShortcutExtensions.axis(target, () => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, snapping);

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
			=> DOTween.make(target, () => target.sizeDelta, v => target.sizeDelta = snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v, endValue, duration, DOTween.lerp);

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
			=> DOTween.make(target, () => target.alpha, v => target.alpha = v, endValue, duration, DOTween.lerp);

		public static Tweener DOFade(this Image target, float endValue, float duration)
			=> ShortcutExtensions.fade(target, () => target.color, c => target.color = c, endValue, duration);

		public static Tweener DOColor(this Image target, Color endValue, float duration)
			=> DOTween.make(target, () => target.color, c => target.color = c, endValue, duration, DOTween.lerp);
	}

	public static class DOTweenModuleSprite
	{
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
			=> ShortcutExtensions.fade(target, () => target.color, c => target.color = c, endValue, duration);

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
			=> DOTween.make(target, () => target.color, c => target.color = c, endValue, duration, DOTween.lerp);
	}

	public static class ShortcutExtensionsTMPro
	{
		public static Tweener DOFade(this TextMeshPro target, float endValue, float duration)
			=> ShortcutExtensions.fade(target, () => target.color, c => target.color = c, endValue, duration);
	}
}
