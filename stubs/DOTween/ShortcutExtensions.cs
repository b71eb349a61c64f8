// Stands in for DOTween's shortcut extension methods (DG.Tweening.ShortcutExtensions, and the UI and
// Sprite modules' DOFade/DOSizeDelta): only those that src/ calls. Each tween reads its start value when
// it starts (after its delay) and leaves its end value when it ends.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Every tween made here starts with Ease.Linear, unlike DOTween, whose default ease is OutQuad
	/// unless SetEase or DOTween.defaultEaseType changes it.
	/// </summary>
	public static class ShortcutExtensions
	{
		static Vector3 Lerp(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * t;
		}

		static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * t;
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return Tweener.Make(new Tweener(), target, duration, () => start = target.localPosition, t => target.localPosition = Lerp(start, endValue, t));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			float start = 0;
			return Tweener.Make(new Tweener(), target, duration, () => start = target.localPosition.x, t =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(Lerp(start, endValue, t), p.y, p.z);
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			float start = 0;
			return Tweener.Make(new Tweener(), target, duration, () => start = target.localPosition.y, t =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, Lerp(start, endValue, t), p.z);
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return Tweener.Make(new Tweener(), target, duration, () => start = target.localScale, t => target.localScale = Lerp(start, endValue, t));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			float start = 0;
			return Tweener.Make(new Tweener(), target, duration, () => start = target.localScale.x, t =>
			{
				Vector3 s = target.localScale;
				target.localScale = new Vector3(Lerp(start, endValue, t), s.y, s.z);
			});
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			// The Euler angles are interpolated one component at a time, so a turn from 350 to 10
			// degrees goes back through 180. DOTween's default RotateMode.Fast takes the shortest
			// way, which here is 20 degrees.
			return Tweener.Make(new Tweener(), target, duration, () => start = target.localEulerAngles, t => target.localEulerAngles = Lerp(start, endValue, t));
		}

		// Moves to endValue over duration while hopping numJumps times, jumpPower above the straight path.
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			Vector3 start = Vector3.zero;
			Tweener jump = Tweener.Make(new Tweener(), target, duration, () => start = target.localPosition, t =>
			{
				float f = t * numJumps - (float)System.Math.Floor(t * numJumps);
				target.localPosition = Lerp(start, endValue, t) + new Vector3(0, jumpPower * 4 * f * (1 - f), 0);
			});
			Sequence s = DOTween.Sequence().Append(jump);
			s.target = target;
			return s;
		}

		// The Blendable moves add what they moved since the last frame, so several of them add up.
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			Vector3 moved = Vector3.zero;
			return Tweener.Make(new Tweener(), target, duration, () => moved = Vector3.zero, t =>
			{
				Vector3 to = byValue * t;
				target.localPosition = target.localPosition + (to - moved);
				moved = to;
			});
		}

		public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			Vector3 moved = Vector3.zero;
			return Tweener.Make(new Tweener(), target, duration, () => moved = Vector3.zero, t =>
			{
				Vector3 to = byValue * t;
				target.position = target.position + (to - moved);
				moved = to;
			});
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			Vector2 start = default(Vector2);
			return Tweener.Make(new Tweener(), target, duration, () => start = target.sizeDelta, t => target.sizeDelta = new Vector2(Lerp(start.x, endValue.x, t), Lerp(start.y, endValue.y, t)));
		}

		// The DOFades (Image and Text are Graphics) change the colour's alpha only.
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Fade(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			return Fade(target, () => target.color, c => target.color = c, endValue, duration);
		}

		static TweenerCore<Color, Color, ColorOptions> Fade(Object target, System.Func<Color> get, System.Action<Color> set, float endValue, float duration)
		{
			float start = 0;
			return Tweener.Make(new TweenerCore<Color, Color, ColorOptions>(), target, duration, () => start = get().a, t =>
			{
				Color c = get();
				set(new Color(c.r, c.g, c.b, Lerp(start, endValue, t)));
			});
		}

		// Stops the tweens started on this target, leaving its values where they are.
		public static int DOKill(this Component target)
		{
			return DOTween.Kill(target);
		}
	}
}
