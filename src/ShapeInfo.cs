/*
 * Each piece on the board runs its own per-step motion and look. Normally it eases toward
 * visualDestinationPosition, which ShapeManager sets. After BeginFallingToGravity it falls under
 * GameSettings.Gravity instead, then snaps and plays a click when it lands. MatchCount, which
 * ShapeManager writes, makes the piece wobble and jitter once it reaches 3. FlaggedForExplosion
 * makes the piece spawn its effect and destroy itself on the next step.
 */
using UnityEngine;

public class ShapeInfo : MonoBehaviour {
	public int ShapeTypeID;
	public GameObject ExplosionObject;
	public bool FlaggedForExplosion;

	public int MatchCount;
	
	float verticalVelocityForGravity;
	bool _fallingToGravity;
	public bool fallingToGravity {
		get { return _fallingToGravity; }
		set { _fallingToGravity = value; }
	}

	bool _beingDragged;
	public bool beingDragged {
		get { return _beingDragged; }
		set { 
			_beingDragged = value;
			// Ending a drag resets scale at once instead of waiting for the next FixedUpdate.
			if (!value) {
				gameObject.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// The initial velocity is added to y on the first step, and Gravity is added to it after each
	/// step.
	/// </summary>
	public void BeginFallingToGravity(float initialVelocity) {
		fallingToGravity = true;
		verticalVelocityForGravity = initialVelocity;
	}

	// Use this for initialization
	void Start () {
		myRandomSeed = Random.value;
	}
	
	float myRandomSeed;
	// Update is called once per frame
	void FixedUpdate () {
		Vector3 delta = visualDestinationPosition - gameObject.transform.position;
		
		if (fallingToGravity) {
			// This snaps when the next step would pass the target. For example, with delta.y -0.3
			// and velocity -0.5, -0.3 > -0.5, so the piece lands instead of overshooting.
			if (delta.y > verticalVelocityForGravity) {
				gameObject.transform.position = visualDestinationPosition;
				fallingToGravity = false;
				GameManager.Instance.ClickSounds.Play();
			} else {
				Vector3 moveAmt = new Vector3(0, verticalVelocityForGravity, 0);
				gameObject.transform.position += moveAmt;
				verticalVelocityForGravity += GameSettings.Gravity;
			}
		} else {
			if (delta.magnitude < .2f) {
				gameObject.transform.position = visualDestinationPosition;
			} else {
				// The piece covers 30% of the remaining gap per step. A gap of 1 becomes 0.7, then
				// 0.49, and it snaps once the gap is under 0.2.
				gameObject.transform.position += delta * .3f;
			}
		}

		if (MatchCount > 2) {
			float pingpongTime = 0.5f;
			// The phase is offset by the per-piece seed, so matched pieces do not swing in sync.
			// The value is normalized to 0..1 over 0.5 seconds and mapped to -45..45 degrees.
			float pFloat = Mathf.PingPong(myRandomSeed + Time.time, pingpongTime) / pingpongTime;
			float rotation = Mathf.Lerp(-45, 45, pFloat);
			gameObject.transform.localRotation = Quaternion.Euler(0, 0, rotation);
		} else {
			gameObject.transform.localRotation = Quaternion.identity;
		}

		float scale = 1;
		if (beingDragged) {
			scale *= 1.1f;
		} else {
			scale *= Mathf.Lerp(0.95f, 1.05f, Mathf.PingPong(Time.time + myRandomSeed, 1));
		}
		if (MatchCount > 2) {
			// A new random factor is drawn every step, which makes matched pieces visibly jitter.
			scale *= Random.Range(1.0f, 1.2f);
		}
		gameObject.transform.localScale = new Vector3(scale, scale, 1);

		if (FlaggedForExplosion) {
			if (ExplosionObject != null) {
				Instantiate(ExplosionObject, this.transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
		}
	}

	public Vector3 visualDestinationPosition = Vector3.zero;
}
