/*
 * Measures this object's velocity each frame from its position change and keeps two
 * SmoothDamp-filtered versions, one over smoothTime and a slower one over superSmoothTime, with
 * their magnitudes exposed as speeds; outside play mode it runs only when execInEditor is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Speedometer : MonoBehaviour {
 Vector3 lastPos;
 
 public Vector3 instantVelocity;
 public float instantSpeed;
 
 public Vector3 smoothedVelocity;
 public float smoothedSpeed;
 
 public Vector3 superSmoothedVelocity;
 public float supersSmoothedSpeed;
 
 [Space]
 public float smoothTime = 1f;
 public float superSmoothTime = 5f;
 
 Vector3 currSpeedChangeVel;
 Vector3 superCurrSpeedChangeVel;
 
 public bool spamToLog;
 
 public bool execInEditor;

	void Update () {
  if(!execInEditor && !Application.isPlaying) return;
  Vector3 pos = transform.position;
  Vector3 posChange = pos - lastPos;
		instantVelocity = posChange/Time.deltaTime;
		instantSpeed = instantVelocity.magnitude;
		
  //if speedchng is NaN
  if(float.IsNaN(smoothedVelocity.x) || float.IsNaN(currSpeedChangeVel.x)){
   smoothedVelocity = Vector3.zero;
   currSpeedChangeVel = Vector3.zero;
  }
  if(float.IsNaN(superSmoothedVelocity.x) || float.IsNaN(superCurrSpeedChangeVel.x)){
   superSmoothedVelocity = Vector3.zero;
   superCurrSpeedChangeVel = Vector3.zero;
  }
		
		smoothedVelocity = Vector3.SmoothDamp(smoothedVelocity, instantVelocity, ref currSpeedChangeVel, smoothTime); 
		smoothedSpeed = smoothedVelocity.magnitude;
		
		superSmoothedVelocity = Vector3.SmoothDamp(superSmoothedVelocity, instantVelocity, ref superCurrSpeedChangeVel, superSmoothTime); 
		supersSmoothedSpeed = superSmoothedVelocity.magnitude;
		
		if(spamToLog) Debug.Log(name + " speed:" + smoothedSpeed);
		
  lastPos = pos;
 }

}
