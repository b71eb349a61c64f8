// Stands in for DOTween (Demigiant's tweening library, DG.Tweening): the tween types, DOTween.Sequence(),
// DOVirtual.DelayedCall and the settings that src/ calls (SetDelay, SetEase, SetLoops, Append). Tweens
// advance on the Unity stand-in's frame clock (UnityEngine.Engine.onFrame); a tween whose target is
// destroyed stops.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		InSine,
		InCubic
	}

	public static class DOTween
	{
		static readonly List<Tween> active = new List<Tween>();

		static DOTween()
		{
			UnityEngine.Engine.onFrame += Update;
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		internal static T Add<T>(T t) where T : Tween
		{
			active.Add(t);
			return t;
		}

		internal static void Remove(Tween t)
		{
			active.Remove(t);
		}

		internal static int Kill(object target)
		{
			int count = 0;
			foreach (Tween t in active)
			{
				if (!t.killed && t.target == target)
				{
					t.killed = true;
					count++;
				}
			}
			return count;
		}

		static void Update(float deltaTime)
		{
			foreach (Tween t in active.ToArray())
			{
				if (!t.killed && t.Advance(deltaTime) >= 0)
				{
					t.killed = true;
				}
			}
			active.RemoveAll(t => t.killed);
		}
	}

	public abstract class Tween
	{
		internal object target;
		internal float delay;
		internal int loops = 1;
		internal Ease ease = Ease.Linear;
		internal bool killed;
		internal Sequence parent;
		internal bool started;
		float delayElapsed;
		int completedLoops;

		// Runs the tween for dt seconds: the delay, then its loops. Gives the time left over once the
		// tween has completed, or -1 while it still runs (or was killed).
		internal float Advance(float dt)
		{
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay)
				{
					return -1;
				}
				dt = delayElapsed - delay;
			}
			if (!started)
			{
				if (Gone())
				{
					KillRoot();
					return -1;
				}
				started = true;
				Startup();
			}
			while (true)
			{
				float left = AdvanceLoop(dt);
				if (left < 0)
				{
					return -1;
				}
				completedLoops++;
				if (loops >= 0 && completedLoops >= loops)
				{
					return left;
				}
				RewindValues();
				ResetLoop();
				if (left >= dt)
				{
					// A loop that takes no time repeats once a frame.
					return -1;
				}
				dt = left;
			}
		}

		// A sequence plays this tween again from its start: the delay too (it is an interval there).
		internal void Replay()
		{
			RewindValues();
			ResetLoop();
			delayElapsed = 0;
			completedLoops = 0;
		}

		internal void KillRoot()
		{
			Tween root = this;
			while (root.parent != null)
			{
				root = root.parent;
			}
			root.killed = true;
		}

		internal virtual bool Gone()
		{
			return false;
		}

		internal abstract void Startup();
		internal abstract float AdvanceLoop(float dt);
		internal abstract void RewindValues();
		internal abstract void ResetLoop();
	}

	public class Tweener : Tween
	{
		internal float duration;
		internal Action startup;
		internal Action<float> apply;
		float elapsed;

		internal static T Make<T>(T t, UnityEngine.Object target, float duration, Action startup, Action<float> apply) where T : Tweener
		{
			t.target = target;
			t.duration = duration;
			t.startup = startup;
			t.apply = apply;
			return DOTween.Add(t);
		}

		internal override bool Gone()
		{
			return (UnityEngine.Object)target == null;
		}

		internal override void Startup()
		{
			startup();
		}

		internal override float AdvanceLoop(float dt)
		{
			if (Gone())
			{
				KillRoot();
				return -1;
			}
			elapsed += dt;
			if (elapsed >= duration)
			{
				apply(1f);
				return elapsed - duration;
			}
			float t = elapsed / duration;
			if (ease == Ease.InSine)
			{
				t = 1f - (float)Math.Cos(t * Math.PI / 2);
			}
			else if (ease == Ease.InCubic)
			{
				t = t * t * t;
			}
			apply(t);
			return -1;
		}

		internal override void RewindValues()
		{
			if (started && !Gone())
			{
				apply(0f);
			}
		}

		internal override void ResetLoop()
		{
			elapsed = 0;
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> children = new List<Tween>();
		int index;

		public Sequence Append(Tween t)
		{
			DOTween.Remove(t);
			t.parent = this;
			children.Add(t);
			return this;
		}

		internal override void Startup()
		{
		}

		internal override float AdvanceLoop(float dt)
		{
			while (index < children.Count)
			{
				float left = children[index].Advance(dt);
				if (left < 0)
				{
					return -1;
				}
				dt = left;
				index++;
			}
			return dt;
		}

		internal override void RewindValues()
		{
			for (int i = children.Count - 1; i >= 0; i--)
			{
				children[i].Replay();
			}
		}

		internal override void ResetLoop()
		{
			index = 0;
		}
	}

	public delegate void TweenCallback();

	public static class DOVirtual
	{
		// A tween with no target: it waits out delay, calls back once and ends. The stand-in's
		// clock has no time scale, so ignoreTimeScale changes nothing.
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(new DelayedCallback { callback = callback }).SetDelay(delay);
		}
	}

	class DelayedCallback : Tween
	{
		internal TweenCallback callback;

		internal override void Startup()
		{
			callback();
		}

		internal override float AdvanceLoop(float dt)
		{
			return dt;
		}

		internal override void RewindValues()
		{
		}

		internal override void ResetLoop()
		{
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		// -1 repeats until the tween is killed; each loop restarts from the tween's start values.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}
	}
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct ColorOptions
	{
	}
}
