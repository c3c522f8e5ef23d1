/*
 * Runs an endless loop while enabled that sways this object's position along one random direction
 * and wobbles its rotation with Perlin noise. Each cycle picks a curve from shakeCurves and lasts
 * duration seconds, and the curve's value over that cycle scales both motions. OnEnable starts the
 * coroutine and OnDisable stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult {
	public class CameraNoise : MonoBehaviour {
		public float duration = 10;
		public float range = 10;
		public float angularRange = 1f;
		public float speed = 1f;
		public float distanceForce = 100f;
		public float rotationDamper = 2f;

		public List<AnimationCurve> shakeCurves = new List<AnimationCurve> {
			AnimationCurve.EaseInOut(0, 1, 1, 1),
			AnimationCurve.EaseInOut(0, 1, 1, 1),
			AnimationCurve.EaseInOut(0, 1, 1, 1),
			AnimationCurve.EaseInOut(0, 1, 1, 1)

		};
		public AnimationCurve actualyUsedCurve;
		private Coroutine shaker;

		private Vector3 newPos;
		private Vector3 velocity;

		void OnEnable() => StartShaking();

		void OnDisable() {
			if (shaker!=null) {
				StopCoroutine(shaker);
				shaker = null;
			}
		}
		
		/// <summary>
		/// Only one coroutine runs at a time, because a restart stops the previous one first.
		/// </summary>
		public void StartShaking() {
			if (shaker != null) {
				StopCoroutine(shaker);
				shaker = null;
			}
			shaker = StartCoroutine(Shake());
		}
		IEnumerator Shake() {
			 float elapsed = 0f;
			 var cameraTransform =transform;
			 var originalPosition =  newPos = cameraTransform.position;
			 var originalCamRotation = cameraTransform.rotation.eulerAngles;
			 var direction = UnityEngine.Random.insideUnitSphere;
			 var time = 0f;
			 var randomStart = UnityEngine.Random.Range(-range, range);
			 var distanceDamper = 1;
			 Vector3 oldRotation = Vector3.zero;
			 int multiplier = 1;
			 
			 
			   while (true) {
				   var shakeCurve = shakeCurves[UnityEngine.Random.Range(0, shakeCurves.Count - 1)];
				   elapsed = 0f;
				   actualyUsedCurve = shakeCurve;
				   randomStart = UnityEngine.Random.Range(-range, range);
				   // The base pose is captured again at the start of every cycle.
				   originalPosition = cameraTransform.position;
				   originalCamRotation = cameraTransform.rotation.eulerAngles;
				   while (elapsed < duration && cameraTransform != null) {
					   elapsed += Time.deltaTime;          
	
					   var percentComplete = elapsed / duration;
					   // The curve is sampled at the cycle fraction; for example, elapsed 2.5 of
					   // duration 10 samples it at 0.25.
					   var damper = shakeCurve.Evaluate(percentComplete) * distanceDamper;
					   

					   // map damper to time to make it look blinky:
					   time += Time.deltaTime * damper;

					   // map noise to [-1, 1]
					   float alpha = (randomStart) + (speed * percentComplete) / 10f;
					   // Perlin output lies near [0,1], so this maps it to roughly [-1,1]; for
					   // example, 0.75 becomes 0.5.
					   float x = Mathf.PerlinNoise(alpha, 0f) * 2f - 1f;
					   float y = Mathf.PerlinNoise(1000 + alpha, alpha+1000) * 2f - 1f;
					   float z = Mathf.PerlinNoise(0f, alpha) * 2f - 1f;

						// newPos is never reset between cycles. Each frame adds, for example, 0.02
						// s * sine 1 * damper 1 * range 10 / 2 = 0.1 units, so the camera swings
						// back and forth as the sine changes sign.
						newPos += direction * Time.deltaTime * Mathf.Sin(time * speed) * damper * range /2f * multiplier * 1;
						// Velocity is set so SmoothDamp reaches newPos in about one frame; a zero
						// deltaTime (paused game) skips the move.
						if (Time.deltaTime > 0f) {
							velocity = (newPos - transform.position) / Time.deltaTime;
						   transform.position = Vector3.SmoothDamp(transform.position, newPos, ref velocity, Time.deltaTime);
						}
					   
					   // A mismatch means something else rotated the camera since the last frame,
					   // so the base rotation is taken again from the current rotation.
					   if(Quaternion.Euler(originalCamRotation+oldRotation) != cameraTransform.rotation) {
						   originalCamRotation = cameraTransform.rotation.eulerAngles;
					   }
					   // The wobble below is added to the current angles, and the camera turns at
					   // most 10 degrees per frame toward it.
					   oldRotation = Mathf.Sin(time * speed) * damper * angularRange *
					                 new Vector3(0.5f + y, 0.3f + x, 0.3f + z)
					                 * rotationDamper;

					   // assign rotation
					   transform.rotation = Quaternion.RotateTowards(transform.rotation,
						   Quaternion.Euler(transform.rotation.eulerAngles+oldRotation), 10f);
					   
					   yield return null;
				   }
			   }
		}
	}
}
