/*
 * Start runs as a coroutine. After one second it scales the object to one with a curve ease and
 * plays each ParticleSystem directly under the parent, the object itself included. One second
 * later it shrinks the object to zero over half a second.
 */
using UnityEngine;
using System.Collections;

public class TestTween : MonoBehaviour {
	
	IEnumerator Start () {
		yield return new WaitForSeconds(1);
		LeanTween.scale(gameObject, Vector3.one, 1f).setEase(LeanTweenType.animationCurve);
				
		foreach (Transform child in transform.parent){
			if(child.GetComponent<ParticleSystem>()) child.GetComponent<ParticleSystem>().Play();
		}
		
		yield return new WaitForSeconds(1f);
		LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack);
	}
}
