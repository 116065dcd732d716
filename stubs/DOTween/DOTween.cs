// Stand-in for DOTween (DG.Tweening): Transform.DOMove / DORotate tweens run by Engine.RunFrame on
// scaled time, with SetEase, OnComplete and Kill.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only eleven of DOTween's easings exist here; curves such as Expo, Elastic and Bounce are
	/// missing.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

	/// <summary>
	/// DOTween also has WorldAxisAdd and LocalAxisAdd; this stub supports only these two modes.
	/// </summary>
	public enum RotateMode { Fast, FastBeyond360 }

	/// <summary>
	/// Unlike DOTween's tweens, these have no delay, loops, pause or restart.
	/// </summary>
	public abstract class Tween
	{
		internal Transform target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool active = true, begun;

		internal abstract void Begin();
		internal abstract void Apply(float t);

		internal void Advance(float dt)
		{
			if (!begun) { begun = true; Begin(); }
			elapsed += dt;
			float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
			Apply(Eased(t));
			if (t >= 1)
			{
				active = false;
				onComplete?.Invoke();
			}
		}

		float Eased(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(2 - 2 * t, 3) / 2;
				default: return 1 - (1 - t) * (1 - t);
			}
		}

		public void Kill(bool complete = false)
		{
			if (!active) return;
			active = false;
			if (complete)
			{
				if (!begun) Begin();
				Apply(1);
				onComplete?.Invoke();
			}
		}
	}

	public abstract class Tweener : Tween { }

	sealed class MoveTween : Tweener
	{
		internal Vector3 from, to;
		internal override void Begin() => from = target.position;
		internal override void Apply(float t) => target.position = Vector3.LerpUnclamped(from, to, t);
	}

	sealed class RotateTween : Tweener
	{
		internal Vector3 to, fromEuler;
		internal Quaternion from;
		internal RotateMode mode;
		internal override void Begin() { from = target.rotation; fromEuler = target.eulerAngles; }
		internal override void Apply(float t) => target.rotation = mode == RotateMode.Fast
			? Quaternion.SlerpUnclamped(from, Quaternion.Euler(to), t)
			: Quaternion.Euler(Vector3.LerpUnclamped(fromEuler, to, t));
	}

	public static class DOTween
	{
		static List<Tween> tweens = new List<Tween>();

		internal static T Add<T>(T tween) where T : Tween
		{
			tweens.Add(tween);
			return tween;
		}

		internal static void Update(float dt)
		{
			foreach (var t in tweens.ToList())
				if (t.active) t.Advance(dt);
			tweens.RemoveAll(t => !t.active);
		}

		internal static void KillAll() => tweens = new List<Tween>();
		internal static void KillTarget(UnityEngine.Object target)
		{
			foreach (var t in tweens) if (ReferenceEquals(t.target, target)) t.active = false;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
			DOTween.Add(new MoveTween { target = target, to = endValue, duration = duration });
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			DOTween.Add(new RotateTween { target = target, to = endValue, duration = duration, mode = mode });
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
	}
}
