/*
 * Shakes a rock in place and then lifts it, once StartShaking is called. Update jitters it for
 * ShakeDur seconds and enables its AutoMoveAndRotate component. It then eases the rock toward a
 * point raised by GoUpAmount on y and z, over a duration picked once in Start.
 */
using UnityEngine;

public class StartingRockLogic : MonoBehaviour {

	public float ShakeDur = 1.5f;
	public float UpDurMin = .5f;
	public float UpDurMax = .5f;
	public float ShakeStrength = 1f;

	public float GoUpAmount = 1.5f;

	private bool startShaking;
	private bool shakeDone;
	private bool upDone;

	private float shakeTimer;
	private float upTimer;
	private float upDur;

	private Vector3 rockOrigPos;
	private Vector3 upRockPos;

	// Use this for initialization
	void Start () {
		rockOrigPos = transform.position;
		upRockPos = new Vector3 (rockOrigPos.x, rockOrigPos.y + GoUpAmount, rockOrigPos.z + GoUpAmount);
		upDur = Random.Range (UpDurMin, UpDurMax);
	}
	
	// Update is called once per frame
	void Update () {
		if (startShaking) {
			if (shakeTimer < ShakeDur) {
				shakeTimer += Time.deltaTime;
				// Offsets are always taken around rockOrigPos, so the jitter never accumulates.
				float shakeDist = Random.Range(-ShakeStrength, ShakeStrength);
				transform.position = new Vector3(rockOrigPos.x, rockOrigPos.y+shakeDist, rockOrigPos.z+shakeDist);
			} else {
				startShaking = false;
				GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = true;
				shakeDone = true;
			}
		}
		if (shakeDone && !upDone) {
			if (upTimer < upDur) {
				upTimer += Time.deltaTime;
				// Each step starts from the current position, so the rise begins wherever the last
				// shake frame left the rock. SmoothStep clamps upTimer/upDur at 1, so an
				// overshooting timer still lands exactly on upRockPos.
				float x = Mathf.SmoothStep(transform.position.x, upRockPos.x, upTimer/upDur);
				float y = Mathf.SmoothStep(transform.position.y, upRockPos.y, upTimer/upDur);
				float z = Mathf.SmoothStep(transform.position.z, upRockPos.z, upTimer/upDur);
				transform.position = new Vector3(x, y, z);
			} else {
				upDone = true;
			}
		}
	}

	public void StartShaking() {
		startShaking = true;
	}
}
