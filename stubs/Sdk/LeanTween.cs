// Stand-in for the LeanTween tweening library: a small tween engine the engine ticks once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeOutBack,
	easeInBack,
	easeSpring
}

public class LTDescr
{
	internal enum Kind { Scale, MoveX, MoveY, MoveLocalX, MoveLocalY, RotateY }

	internal GameObject target;
	internal Kind kind;
	internal Vector3 to;
	internal float time;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool pingPong;
	internal int loopsLeft = 1;   // -1 loops forever
	internal bool useEstimatedTime;
	internal Action onComplete;

	internal bool started;
	internal Vector3 from;
	internal Vector3 startEuler;
	internal float passed;
	internal bool backwards;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	// Goes to the target and back again, forever.
	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		loopsLeft = -1;
		return this;
	}

	// Plays the tween this many times from its start value; -1 repeats forever.
	public LTDescr setRepeat(int repeat)
	{
		loopsLeft = repeat;
		return this;
	}

	// Runs in unscaled time, so it keeps moving while Time.timeScale is 0.
	public LTDescr setUseEstimatedTime(bool useEstimated)
	{
		useEstimatedTime = useEstimated;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}
}

public static class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Scale, to, time);
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveY, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0f, 0f), time);
	}

	// Turns the object around its y axis to the given angle in degrees (may be more than 360).
	public static LTDescr rotateY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.RotateY, new Vector3(to, 0f, 0f), time);
	}

	// Stops every tween on the object where it stands.
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => d.target == gameObject);
	}

	private static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector3 to, float time)
	{
		LTDescr d = new LTDescr();
		d.target = gameObject;
		d.kind = kind;
		d.to = to;
		d.time = time;
		tweens.Add(d);
		return d;
	}

	// Called by the engine once a frame, after all Update calls. Tweens added during a Tick
	// (from an onComplete) begin on the next one.
	internal static void Tick()
	{
		LTDescr[] current = tweens.ToArray();
		foreach (LTDescr d in current)
		{
			if (d.target == null)
			{
				tweens.Remove(d);
				continue;
			}
			if (!d.started)
			{
				d.started = true;
				d.from = Read(d);
				d.startEuler = d.target.transform.eulerAngles;
			}
			d.passed += d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
			float ratio = d.time > 0f ? Mathf.Clamp01(d.passed / d.time) : 1f;
			float eased = Ease(d.ease, ratio);
			Vector3 a = d.backwards ? d.to : d.from;
			Vector3 b = d.backwards ? d.from : d.to;
			Write(d, a + (b - a) * eased);
			if (ratio < 1f)
				continue;

			// One pass is over.
			d.passed = d.time > 0f ? d.passed - d.time : 0f;
			if (d.pingPong)
			{
				d.backwards = !d.backwards;
				continue;
			}
			if (d.loopsLeft > 0)
				d.loopsLeft--;
			if (d.loopsLeft != 0)
				continue;   // repeats: the next pass starts again from the start value
			tweens.Remove(d);
			if (d.onComplete != null)
				d.onComplete();
		}
	}

	private static Vector3 Read(LTDescr d)
	{
		Transform t = d.target.transform;
		switch (d.kind)
		{
			case LTDescr.Kind.Scale: return t.localScale;
			case LTDescr.Kind.MoveX: return new Vector3(t.position.x, 0f, 0f);
			case LTDescr.Kind.MoveY: return new Vector3(t.position.y, 0f, 0f);
			case LTDescr.Kind.MoveLocalX: return new Vector3(t.localPosition.x, 0f, 0f);
			case LTDescr.Kind.MoveLocalY: return new Vector3(t.localPosition.y, 0f, 0f);
			default: return new Vector3(t.eulerAngles.y, 0f, 0f);
		}
	}

	private static void Write(LTDescr d, Vector3 v)
	{
		Transform t = d.target.transform;
		Vector3 p;
		switch (d.kind)
		{
			case LTDescr.Kind.Scale:
				t.localScale = v;
				break;
			case LTDescr.Kind.MoveX:
				p = t.position;
				t.position = new Vector3(v.x, p.y, p.z);
				break;
			case LTDescr.Kind.MoveY:
				p = t.position;
				t.position = new Vector3(p.x, v.x, p.z);
				break;
			case LTDescr.Kind.MoveLocalX:
				p = t.localPosition;
				t.localPosition = new Vector3(v.x, p.y, p.z);
				break;
			case LTDescr.Kind.MoveLocalY:
				p = t.localPosition;
				t.localPosition = new Vector3(p.x, v.x, p.z);
				break;
			case LTDescr.Kind.RotateY:
				t.rotation = Quaternion.Euler(d.startEuler.x, v.x, d.startEuler.z);
				break;
		}
	}

	// Maps 0..1 progress to 0..1 (the back and spring curves overshoot on the way).
	private static float Ease(LeanTweenType ease, float t)
	{
		const float back = 1.70158f;
		switch (ease)
		{
			case LeanTweenType.easeInBack:
				return t * t * ((back + 1f) * t - back);
			case LeanTweenType.easeOutBack:
				float u = t - 1f;
				return u * u * ((back + 1f) * u + back) + 1f;
			case LeanTweenType.easeSpring:
				float r = 1f - t;
				return 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * r * r * r;
			default:
				return t;
		}
	}
}
