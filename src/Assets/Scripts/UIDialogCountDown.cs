/*
 * Counts down from 3 using real time, which keeps running while game time is paused. Each full
 * second it shows the new number. At 0 it unpauses the level, resumes sounds, resets itself and
 * deactivates.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UIDialogCountDown : MonoBehaviour {
	[SerializeField]
	private Text m_text;
	// Use this for initialization
	void Start () {
		_lastTime = Time.realtimeSinceStartup;
		_start = true;
		_time = 3;
	}
	private double _lastTime;
	private float _count = 0;
	private int _time;
	private bool _start;
	// Update is called once per frame
	void Update () {
		if(_start){


			float _currentTime = Time.realtimeSinceStartup - (float)_lastTime;

			_lastTime = Time.realtimeSinceStartup;

			_count += _currentTime;
			if(_count >= 1f)
			{
				_time--;
				// The leftover fraction is dropped, so each tick takes at least one full second.
				_count = 0f;
				m_text.text = _time.ToString();
			}
			if(_time <= 0){
				DisPose ();
			}
		}
	}

	private void DisPose(){
		_start = false;
		_count = 0; 
		_time = 3;

		LevelManager.instance.SetPauseState (false);
		SoundManager.Instance.ResumeAllEvents ();

		gameObject.SetActive (false);
	}
}
