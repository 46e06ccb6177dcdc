// Stand-in for the LeanTween tweening library (not available here): the hidden component that
// LeanTween puts on its own "~LeanTween" object (kept across scene loads); its Update advances
// every tween by the frame's game time (Time.deltaTime).
using UnityEngine;

internal sealed class LeanTweenRunner : MonoBehaviour
{
	private void Update()
	{
		LeanTween.Advance(this, Time.deltaTime);
	}
}
