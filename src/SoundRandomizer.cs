using UnityEngine;

/// <summary>
/// Plays one clip picked at random from clips; needs an AudioSource on the same object and a
/// non-empty clips array.
/// </summary>
public class SoundRandomizer : MonoBehaviour {
	public AudioClip[] clips;

	public void Play() {
		AudioSource asource = gameObject.GetComponent<AudioSource>();
		asource.clip = clips[Random.Range(0, clips.Length)];
		asource.Play();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
