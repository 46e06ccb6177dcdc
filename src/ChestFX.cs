/*
 * Turns a drag across the chest into a swipe that shortens the running work timer. OnMouseDown
 * arms the swipe when the tutorial, minigame and timer state allow; Update spawns a trail once the
 * pointer has moved more than 20 pixels and makes it follow and point along the drag; OnMouseUp,
 * or a drag past 250 pixels, ends the swipe. A swipe of at least 50 pixels tints chips by chest
 * rarity, emits them, spawns a falling-seconds effect and lowers the timer's end time by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestFX : MonoBehaviour
{
    public GameObject SwipeTrails;
    public ParticleSystem ChipEmitter;

    public Color[] ChipColors;

    public FallingAnimation FallingSecondsObject;

    private ParticleSystem.EmissionModule chipEmission;
    private ParticleSystem.MainModule mainModule;

    private bool touched;

    private Vector3 initialPosition;
    private Vector3 previousPosition;
    private Transform spawnedTrails;

    private float swipeCounter;

    private void Start()
    {
        // Particle modules are handles into the system, so setting fields on these cached copies
        // changes the emitter.
        chipEmission = ChipEmitter.emission;
        mainModule = ChipEmitter.main;
    }

    private void OnMouseDown()
    {
        if (ServiceLocator.Instance.TutorialController.SearchTimes() < 2)
        {
            return;
        }

        //Bubble was shot
        if (ServiceLocator.Instance.LocationLoader.GetLocationController().MinigameInProgress())
        {
            return;
        }
        
        //Already touched
        if (touched)
        {
            return;
        }

        //Look for timer
        var timer = (CatsWorkTimer)ServiceLocator.Instance.LocationLoader.GetLocationController().GetWorkTimer();
        // A timer that is finished, waiting or already taken cannot be swiped.
        if (timer == null || timer.Done || timer.IsWaiting || timer.IsTaken)
        {
            return;
        }

        touched = true;

        // Emission stays off while dragging and is turned back on only by a completed swipe.
        chipEmission.enabled = false;

        initialPosition = Input.mousePosition;
    }

    private void Update()
    {
        if (!touched)
        {
            return;
        }

        if (spawnedTrails != null)
        {
            var trailsWorldPos = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            trailsWorldPos.z = -0.1f;
            var vector = trailsWorldPos - previousPosition;

            //Update previous pos
            if ((previousPosition - spawnedTrails.position).magnitude > 0.5f)
            {
                previousPosition = spawnedTrails.position;
            }
            
            spawnedTrails.position = trailsWorldPos;
            // Signed angle from world up to the drag direction around z, so the trail turns to
            // face the way the pointer moves.
            var angle = Vector3.SignedAngle(Vector3.up, vector, Vector3.forward);
            spawnedTrails.localRotation = Quaternion.Euler(0, 0, angle);

            //If mouse reached border
            if ((initialPosition - Input.mousePosition).magnitude > 250)
            {
                OnMouseUp();
            }
        }
        else
        {
            if ((initialPosition - Input.mousePosition).magnitude > 20)
            {
                var worldPos = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
                spawnedTrails = Instantiate(SwipeTrails, worldPos, Quaternion.identity).transform;
                previousPosition = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(initialPosition);
            }
        }
    }

    private void OnMouseUp()
    {
        if (!touched)
        {
            return;
        }

        touched = false;

        // Drags under 50 px count as taps and change nothing but the trail; touched is already
        // cleared.
        if ((initialPosition - Input.mousePosition).magnitude < 50f)
        {
            if (spawnedTrails != null)
            {
                Destroy(spawnedTrails.gameObject);
            }
            spawnedTrails = null;
            return;
        }

        var timer = (CatsWorkTimer)ServiceLocator.Instance.LocationLoader.GetLocationController().GetWorkTimer();
        if (timer != null)
        {
            // ChestRarity indexes ChipColors, so the array needs an entry for every rarity value.
            mainModule.startColor = ChipColors[timer.ChestRarity];
        }
        else
        {
            return;
        }

        chipEmission.enabled = true;
        
        Instantiate(FallingSecondsObject, Vector3.zero, Quaternion.identity).Create(new Vector3(0,-1.5f,0));

        timer.TimeEnd--;
        
        // Counts swipes modulo 15 so timers are written to the profile on every 15th swipe rather
        // than each one.
        swipeCounter = (swipeCounter + 1) % 15;

        if (swipeCounter == 0)
        {
            ServiceLocator.Instance.Profile.SaveTimers();
        }

        // With a trail present, the swipe tutorial is finished, the trail fades over one second
        // and is then destroyed, and chip emission stops after 0.6 s.
        if (spawnedTrails != null)
        {
            ServiceLocator.Instance.LocationLoader.GetLocationController().LocationTutorial.FinishSwipeTutorial();
            
            var fadingTrail = spawnedTrails.gameObject;
            spawnedTrails = null;
            LeanTween.alpha(fadingTrail, 0, 1).setEaseInOutQuad().setOnComplete(() =>
            {
                if (fadingTrail != null)
                {
                    Destroy(fadingTrail);
                }
            });
            
            LeanTween.delayedCall(0.6f, () => { chipEmission.enabled = false; });
        }
    }
}
