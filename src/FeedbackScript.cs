/*
 * Moves the object upward at speed units per second, then destroys it after time seconds.
 */
using UnityEngine;
using System.Collections;

public class FeedbackScript : MonoBehaviour
{

		public float speed;
		public float time;
		private bool isMoving;

		void Start ()
		{
				StartCoroutine (upFeedback ());
		}

		void Update ()
		{
				// The flag stays false until the timer fires, so the object rises for its whole
				// life.
				if (!isMoving) {
						transform.Translate (Vector3.up * speed * Time.deltaTime);
				}
		}

		private IEnumerator upFeedback ()
		{
				yield return new WaitForSeconds (time);
				isMoving = true;
				Destroy (gameObject);
		}
}
