// Stand-in for the iTween plug-in: ShakePosition, as a component on the target that shakes it over scaled time and then removes itself.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A shake under way on its object. Each frame the object sits at its start position plus a
/// random offset within ±amount on each axis, shrinking to nothing over the time (scaled time).
/// At the end the object is put back at its start position and the component removes itself.
/// The shake works on localPosition, so a parent moving meanwhile does not shift where the object
/// ends up. A new shake on an object already shaking restarts that shake with the new amount and
/// time and keeps the first start position.
/// </summary>
public class iTween : MonoBehaviour
{
	// Kept apart from the engine's Random, so shaking does not change the game's random draws.
	private static readonly System.Random random = new System.Random(0);

	private bool armed;
	private bool done;
	private Vector3 start;
	private Vector3 amount;
	private float time;
	private float passed;

	/// <summary>
	/// Reads "amount" (Vector3) and "time" (seconds, 1 when missing) from args.
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Vector3 amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		iTween shake = target.GetComponent<iTween>();
		if(shake == null || !shake.armed || shake.done)
		{
			shake = target.AddComponent<iTween>();
			shake.start = target.transform.localPosition;
			shake.armed = true;
		}
		shake.amount = amount;
		shake.time = time;
		shake.passed = 0f;
	}

	private void Update()
	{
		if(done)
		{
			return;
		}
		if(!armed)
		{
			// A copy made by Instantiate has no shake of its own.
			done = true;
			Destroy(this);
			return;
		}
		passed += Time.deltaTime;
		if(passed >= time)
		{
			transform.localPosition = start;
			done = true;
			Destroy(this);
			return;
		}
		float left = 1f - passed / time;
		transform.localPosition = start + new Vector3(Spread(amount.x), Spread(amount.y), Spread(amount.z)) * left;
	}

	private static float Spread(float size)
	{
		return (float)(random.NextDouble() * 2.0 - 1.0) * size;
	}
}
