// Stand-in for the LeanTween tweening plug-in: move, moveX and scale over scaled time, driven by one hidden "~LeanTween" object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The easings the scripts ask for. animationCurve without a curve runs linear.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeOutSine,
	easeInOutCubic,
	easeInBack,
	animationCurve
}

/// <summary>
/// Starts tweens. Each one is advanced by Time.deltaTime (scaled time) in the Update of a hidden
/// object named "~LeanTween", made on first use and kept through scene loads. A tween starts
/// from where its object is when its delay is over, lands exactly on its target, then calls its
/// on-complete and destroys its object if asked. A tween whose object was destroyed is dropped.
/// </summary>
public static class LeanTween
{
	private static LeanTweenRunner runner;

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(gameObject, LTDescr.Kind.Move, to, time));
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Add(new LTDescr(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0f, 0f), time));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(gameObject, LTDescr.Kind.Scale, to, time));
	}

	private static LTDescr Add(LTDescr tween)
	{
		if(runner == null)
		{
			GameObject holder = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(holder);
			runner = holder.AddComponent<LeanTweenRunner>();
		}
		runner.tweens.Add(tween);
		return tween;
	}
}

/// <summary>
/// One tween; the setters return it so calls can be chained.
/// </summary>
public class LTDescr
{
	internal enum Kind
	{
		Move,
		MoveX,
		Scale
	}

	private readonly GameObject target;
	private readonly Kind kind;
	private readonly Vector3 to;
	private readonly float time;
	private Vector3 from;
	private bool started;
	private float delay;
	private float passed;
	private LeanTweenType ease = LeanTweenType.linear;
	private Action onComplete;
	private bool destroyOnComplete;

	internal LTDescr(GameObject target, Kind kind, Vector3 to, float time)
	{
		this.target = target;
		this.kind = kind;
		this.to = to;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setDestroyOnComplete(bool doesDestroy)
	{
		destroyOnComplete = doesDestroy;
		return this;
	}

	internal bool TargetGone
	{
		get { return target == null; }
	}

	/// <summary>
	/// Moves the object on by dt seconds; true once it has landed on the target.
	/// </summary>
	internal bool Advance(float dt)
	{
		if(delay > 0f)
		{
			delay -= dt;
			if(delay > 0f)
			{
				return false;
			}
			dt = -delay;
			delay = 0f;
		}
		Transform t = target.transform;
		if(!started)
		{
			started = true;
			if(kind == Kind.Move)
			{
				from = t.position;
			}
			else if(kind == Kind.MoveX)
			{
				from = new Vector3(t.position.x, 0f, 0f);
			}
			else
			{
				from = t.localScale;
			}
		}
		passed += dt;
		bool landed = time <= 0f || passed >= time;
		Vector3 value = landed ? to : from + (to - from) * Ease(ease, passed / time);
		if(kind == Kind.Move)
		{
			t.position = value;
		}
		else if(kind == Kind.MoveX)
		{
			Vector3 position = t.position;
			t.position = new Vector3(value.x, position.y, position.z);
		}
		else
		{
			t.localScale = value;
		}
		return landed;
	}

	/// <summary>
	/// Called once the tween has landed and left the running list.
	/// </summary>
	internal void Complete()
	{
		if(onComplete != null)
		{
			onComplete();
		}
		if(destroyOnComplete && target != null)
		{
			UnityEngine.Object.Destroy(target);
		}
	}

	private static float Ease(LeanTweenType type, float x)
	{
		switch(type)
		{
		case LeanTweenType.easeOutSine:
			return (float)Math.Sin(x * Math.PI / 2.0);
		case LeanTweenType.easeInOutCubic:
			return x < 0.5f ? 4f * x * x * x : 1f - (float)Math.Pow(-2f * x + 2f, 3) / 2f;
		case LeanTweenType.easeInBack:
			const float c1 = 1.70158f;
			return (c1 + 1f) * x * x * x - c1 * x * x;
		default:
			return x;
		}
	}
}

/// <summary>
/// The hidden component that advances every tween once a frame.
/// </summary>
internal class LeanTweenRunner : MonoBehaviour
{
	internal readonly List<LTDescr> tweens = new List<LTDescr>();

	private void Update()
	{
		float dt = Time.deltaTime;
		// A copy, since an on-complete may start new tweens; those first move next frame.
		foreach(LTDescr tween in tweens.ToArray())
		{
			if(tween.TargetGone)
			{
				tweens.Remove(tween);
			}
			else if(tween.Advance(dt))
			{
				// Removed before the call back, so an exception there cannot run it twice.
				tweens.Remove(tween);
				tween.Complete();
			}
		}
	}
}
