// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core): tweens, sequences and their settings, run by the engine
// stand-in's frame loop (Host.Updating) with scaled or unscaled frame time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	/// <summary>
	/// Only these eases exist here, a subset of DOTween's Ease enum, which also has forms such as
	/// OutSine, InQuad and the Elastic curves.
	/// </summary>
	public enum Ease { Linear, InSine, InOutSine, OutQuad, InOutQuad, InCubic, OutQuart, InExpo, OutExpo, OutCirc, OutBack, OutBounce }
	/// <summary>
	/// Restart is the only loop type here. DOTween's LoopType also has Yoyo and Incremental.
	/// </summary>
	public enum LoopType { Restart }
	/// <summary>
	/// Only two of DOTween's rotate modes exist here. FastBeyond360 and WorldAxisAdd are absent.
	/// </summary>
	public enum RotateMode { Fast, LocalAxisAdd }

	public abstract class Tween
	{
		public float timeScale = 1f;
		internal UnityEngine.Object target;
		internal Sequence owner;
		internal bool active = true, playing = true, started, complete, autoKill = true, independent, fresh = true, completing;
		internal float delay, delayDone, position;
		internal int loops = 1, doneLoops, epoch;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;

		internal Tween() { DOTween.tweens.Add(this); }

		internal abstract float duration { get; }
		internal float fullDuration => delay + duration * Math.Max(loops, 1);
		internal float elapsed => doneLoops * duration + position;
		internal virtual void startup() { }
		// Moves the current loop from one position to another (to <= duration); quiet = no inner callbacks.
		internal abstract void render(float from, float to, bool quiet);
		// Puts every value back at its loop start.
		internal abstract void rewind();

		internal Tween root => owner == null ? this : owner.root;
		internal bool targetGone => target is UnityEngine.Object o && o == null;

		internal void step(float dt)
		{
			if (!active || !playing || complete) return;
			if (delayDone < delay) {
				delayDone += dt;
				if (delayDone < delay) return;
				dt = delayDone - delay; delayDone = delay;
			}
			advance(dt, false);
		}

		internal void advance(float dt, bool quiet)
		{
			// Safe mode: a tween whose target was destroyed is killed with its root, without callbacks.
			if (targetGone) { root.kill(); return; }
			if (!started) { started = true; startup(); }
			float to = position + dt;
			while (active && !complete) {
				float d = duration;
				int e = epoch;
				render(position, Math.Min(to, d), quiet);
				if (e != epoch || !active) return;
				fresh = false;
				if (to < d) { position = to; return; }
				position = d; doneLoops++;
				if (loops >= 0 && doneLoops >= loops) { finish(quiet); return; }
				to -= d; rewind(); position = 0; fresh = true;
				if (d <= 0) return;
			}
		}

		void finish(bool quiet)
		{
			complete = true; playing = false; epoch++;
			if (!quiet || owner == null) DOTween.call(onComplete);
			if (autoKill && owner == null && active && complete) kill();
		}

		internal void kill()
		{
			active = false; playing = false; epoch++;
			if (this is Sequence s) foreach (var i in s.items) i.tween?.kill();
		}

		// Back to the start for Restart and sequence loops: values of started tweens go back to their start.
		internal void reset(bool includeDelay)
		{
			epoch++;
			if (started) rewind();
			position = 0; doneLoops = 0; complete = false; fresh = true; delayDone = includeDelay ? 0 : delay;
		}

		internal void complete_()
		{
			if (!active || owner != null || complete || loops < 0 || completing) return;
			completing = true; epoch++;
			try { delayDone = delay; advance(float.PositiveInfinity, true); }
			finally { completing = false; }
		}
	}

	public class Tweener : Tween
	{
		internal float dur;
		internal Action read;
		internal Action<float> apply;

		internal Tweener(UnityEngine.Object target, float duration, Action read, Action<float> apply)
		{
			this.target = target; dur = duration; this.read = read; this.apply = apply;
		}

		internal override float duration => dur;
		internal override void startup() => read?.Invoke();
		internal override void render(float from, float to, bool quiet) => apply(DOTween.eval(ease, dur > 0 ? to / dur : 1f));
		internal override void rewind() { if (!targetGone) apply(DOTween.eval(ease, 0f)); }
	}

	public sealed class Sequence : Tween
	{
		internal class Item { public float time; public Tween tween; public TweenCallback callback; }
		internal readonly List<Item> items = new List<Item>();
		internal float dur;

		internal Sequence() { ease = Ease.Linear; }

		internal override float duration => dur;

		internal void add(float time, Tween t, TweenCallback cb)
		{
			int i = items.Count;
			while (i > 0 && items[i - 1].time > time) i--;
			items.Insert(i, new Item { time = time, tween = t, callback = cb });
			dur = Math.Max(dur, time + (t != null ? t.fullDuration : 0));
		}

		/// <summary>
		/// The sequence's own ease is never applied: items are placed on linear sequence time. In
		/// DOTween, a sequence's ease also reshapes its timeline.
		/// </summary>
		internal override void render(float from, float to, bool quiet)
		{
			int e = epoch;
			for (int n = 0; n < items.Count; n++) {
				var it = items[n];
				if (it.callback != null) {
					if (!quiet && (it.time > from || fresh && it.time >= from) && it.time <= to) DOTween.call(it.callback);
				} else if (!it.tween.complete && to >= it.time) {
					var t = it.tween;
					float local = to - it.time - t.delay;
					if (local >= 0) t.advance(Math.Max(0, local - t.elapsed), quiet);
				}
				if (e != epoch || !active) return;
			}
		}

		internal override void rewind()
		{
			for (int n = items.Count - 1; n >= 0; n--) items[n].tween?.reset(true);
		}
	}

	public static class DOTween
	{
		public static float timeScale = 1f;
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			Host.Updating += update;
			Host.Resetting += () => {
				foreach (var t in tweens.ToArray()) t.kill();
				tweens.Clear();
				timeScale = 1f;
			};
		}

		static void update()
		{
			foreach (var t in tweens.ToArray()) {
				if (!t.active || t.owner != null) continue;
				float dt = (t.independent ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale * t.timeScale;
				try { t.step(dt); }
				catch (Exception e) { Debug.LogError(e.ToString()); t.kill(); }
			}
			tweens.RemoveAll(t => !t.active || t.owner != null);
		}

		internal static void call(TweenCallback cb) => cb?.Invoke();

		public static Sequence Sequence() => new Sequence();

		internal static Tweener make<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			T start = default;
			return new Tweener(target, duration, () => start = getter(), e => setter(lerp(start, endValue, e)));
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
			=> make(null, getter, setter, endValue, duration, lerp);
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
			=> make(null, getter, setter, endValue, duration, lerp);
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
			=> make(null, () => startValue, setter, endValue, duration, lerp);

		internal static float lerp(float a, float b, float e) => a + (b - a) * e;
		internal static Vector2 lerp(Vector2 a, Vector2 b, float e) => new Vector2(lerp(a.x, b.x, e), lerp(a.y, b.y, e));
		internal static Vector3 lerp(Vector3 a, Vector3 b, float e) => new Vector3(lerp(a.x, b.x, e), lerp(a.y, b.y, e), lerp(a.z, b.z, e));
		internal static Color lerp(Color a, Color b, float e) => new Color(lerp(a.r, b.r, e), lerp(a.g, b.g, e), lerp(a.b, b.b, e), lerp(a.a, b.a, e));

		// Easing curves (Penner's equations) over t in 0..1.
		internal static float eval(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease) {
				case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
				case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
				case Ease.OutQuad: return -t * (t - 2);
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutQuart: return 1 - MathF.Pow(t - 1, 4);
				case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
				case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.OutBounce:
					const float k = 7.5625f, w = 2.75f;
					if (t < 1 / w) return k * t * t;
					if (t < 2 / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
					if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
					t -= 2.625f / w; return k * t * t + 0.984375f;
				default: return t;
			}
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
			=> DOTween.To(x => onVirtualUpdate(x), from, to, duration);

		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
			s.independent = ignoreTimeScale;
			return s;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			if (t != null && t.owner == null && t != s) { t.owner = s; s.add(atPosition, t, null); }
			return s;
		}
		public static Sequence Append(this Sequence s, Tween t) => s.Insert(s.dur, t);
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			if (callback != null) s.add(atPosition, null, callback);
			return s;
		}
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.InsertCallback(s.dur, callback);
		public static Sequence AppendInterval(this Sequence s, float interval) { s.dur += interval; return s; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetAutoKill<T>(this T t) where T : Tween => t.SetAutoKill(true);
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween => t.SetLoops(loops);
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween { if (t.active && t.owner == null && !t.complete) t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { if (t.active && t.owner == null) t.playing = false; return t; }
		public static bool IsPlaying(this Tween t) => t.active && t.playing;
		public static void Complete(this Tween t) => t.complete_();

		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.active || t.owner != null) return;
			if (complete) t.complete_();
			if (t.active) t.kill();
		}

		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
		{
			if (!t.active || t.owner != null) return;
			if (changeDelayTo >= 0) t.delay = changeDelayTo;
			t.reset(includeDelay);
			t.playing = true;
		}
	}
}
