// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the TextMesh Pro module; the plug-in is
// not available here): the DO... calls the game makes on transforms and TextMeshPro labels, each a tween of that target.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener On(Tweener t, Object target)
		{
			t.target = target;
			return t;
		}

		/// <summary>
		/// Has no snapping option here, unlike DOTween's DOMove.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return On(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return On(DOTween.To(() => target.position.x, x => { Vector3 p = target.position; target.position = new Vector3(x, p.y, p.z); }, endValue, duration), target);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return On(DOTween.To(() => target.position.y, y => { Vector3 p = target.position; target.position = new Vector3(p.x, y, p.z); }, endValue, duration), target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return On(DOTween.To(() => target.localPosition.y, y => { Vector3 p = target.localPosition; target.localPosition = new Vector3(p.x, y, p.z); }, endValue, duration), target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		// Fast takes the shortest way to the end angles; FastBeyond360 turns through the full difference
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Tweener t = new Tweener();
			Vector3 start = Vector3.zero;
			Vector3 end = endValue;
			t.duration = duration;
			t.startup = () =>
			{
				start = target.eulerAngles;
				if (mode == RotateMode.Fast) end = start + new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
			};
			t.setter = f => target.eulerAngles = start + (end - start) * f;
			return On(t, target);
		}

		static float Shortest(float delta)
		{
			delta %= 360f;
			return delta > 180f ? delta - 360f : (delta < -180f ? delta + 360f : delta);
		}

		// vibrato random offsets within strength over the duration, fading out if asked; ends at the start position
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			// The randomness argument is unused here, and each axis takes its own uniform offset;
			// DOTween uses randomness, in degrees, to vary the direction of each shake.
			Tweener t = new Tweener();
			Vector3 start = Vector3.zero;
			Vector3[] shakes = null;
			t.duration = duration;
			t.startup = () =>
			{
				start = target.position;
				shakes = new Vector3[vibrato < 1 ? 1 : vibrato];
				for (int i = 0; i < shakes.Length; i++)
					shakes[i] = new Vector3(strength.x * Random.Range(-1f, 1f), strength.y * Random.Range(-1f, 1f), strength.z * Random.Range(-1f, 1f));
			};
			t.setter = f =>
			{
				Vector3 p = start;
				if (f < 1f)
				{
					p += shakes[Mathf.Min(shakes.Length - 1, (int)(f * shakes.Length))] * (fadeOut ? 1f - f : 1f);
					if (snapping) p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
				}
				target.position = p;
			};
			return On(t, target);
		}

		public static Tweener DOFade(this TMPro.TextMeshPro target, float endValue, float duration)
		{
			return On(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);
		}
	}
}
