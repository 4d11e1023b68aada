/*
 * Bobs the object between two local positions after Play shows it; Close destroys it.
 */
using UnityEngine;

public class EndBattleFingerEffect : MonoBehaviour {
	private float _timer = 0f;
	private bool _isPlay = false;
	private Vector3 _startPosition = new Vector3( -0.1f, -1.5f, 0f );
	private Vector3 _finishPosition = new Vector3( -0.1f, -1f, 0f );
	private int _direction = 1;

	private void Start(){
		gameObject.SetActive(false);
	}

	public void Play(){
		gameObject.SetActive(true);
		_isPlay = true;
	}
	
	public void Close(){
		Destroy (gameObject);
	}

	private void Update () {
		if (_isPlay) {
			transform.localPosition = Vector3.Lerp( _startPosition, _finishPosition, _timer );
			// One second each way: the timer can overshoot 1 or drop below 0 for a frame, which
			// Lerp clamps, before the direction flips.
			_timer += Time.deltaTime * _direction;
			if( 1f < _timer ){
				_direction = -1;
			}
			else if( _timer < 0f ){
				_direction = 1;
			}
		}
	}
}
