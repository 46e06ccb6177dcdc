/*
 * Tracks tutorial progress in PlayerPrefs: one "Tutorial Step n" flag for each of 40 steps, plus a
 * "Tutorial Finished" flag. A step's action runs only when its number equals the current step and
 * the tutorial is not finished. FinishStep also advances the current step.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using System;

public class TutorialController : MonoBehaviour {

	private int _currentStep;

	bool[] _finished;

	public bool IsTutorialFinished {get; private set;}

	public Sprite[] TutorialMapPieces;

	public void Start()
	{
		IsTutorialFinished = PlayerPrefs.GetInt("Tutorial Finished", 0) == 1;
		_finished = new bool[40];
		// The current step becomes the highest step whose flag is set.
		for (int i = 0; i < _finished.Length; ++i) 
		{
			_finished [i] = PlayerPrefs.GetInt (string.Format ("Tutorial Step {0}", i), 0) == 1;
			if (_finished [i])
				_currentStep = i;
		}
	}

	public void StartStep(int step, Action action = null)
	{
		if(!IsTutorialFinished)
		{
			// Other step numbers are ignored, so callers can request a step at any time.
			if (_currentStep == step) 
			{
				PlayerPrefs.SetInt (string.Format ("Tutorial Step {0}", step), 1);
				if (action != null)
					action ();
			}
		}
	}

	public void FinishStep(int step, Action action = null)
	{
		if(!IsTutorialFinished)
		{
			if (_currentStep == step) {
				PlayerPrefs.SetInt (string.Format ("Tutorial Step {0}", step), 1);
				_finished [_currentStep] = true;
				_currentStep++;
				if (action != null)
					action ();
			}
		}
	}

	public void CountSearchtime()
	{
		PlayerPrefs.SetInt ("Search Times", SearchTimes () + 1);
	}

	public int SearchTimes()
	{
		return PlayerPrefs.GetInt ("Search Times", 0);
	}

	public void FinishTutorial()
	{
		PlayerPrefs.SetInt ("Tutorial Finished", 1);
		IsTutorialFinished = true;
	}

	public int CurrentStep()
	{
		// 40 matches the number of step flags.
		if (IsTutorialFinished)
			return 40;
		return _currentStep;
	}



}
