/*
 * Drives the cat's Spine skeleton on track 0. Initialize binds a skeleton asset; then each public
 * state method (pick up, run, sit in chair, rest, work) replaces the track's current animation,
 * often queueing follow-ups so that a one-shot clip flows into a looping one. Rest and Work choose
 * among variants at random. Run is the only state wired to a callback: each completed cycle of its
 * clip invokes the handler registered through SubscribeToRunCycle. Initialize must run first,
 * because every other method reads _animator.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

public class CatAnimator : MonoBehaviour
{
    private SkeletonAnimation _animator;
    private Action _runCycleHandler;

    public void Initialize(SkeletonDataAsset skeleton)
    {
        _animator = GetComponent<SkeletonAnimation>();
        _animator.skeletonDataAsset = skeleton;
        // Passing true forces a rebuild even if the component was already initialized, so the
        // newly assigned asset takes effect before any SetAnimation call.
        _animator.Initialize(true);
    }

    public void PickUp()
    {
        // SetAnimation clears whatever was queued and plays the one-shot clip; AddAnimation with
        // delay 0 queues the looping clip to start when the first one ends.
        _animator.state.SetAnimation(0, "поднять", false);
        _animator.state.AddAnimation(0, "висит", true, 0);
        // Order 3 draws the cat above renderers with lower orders; Rest puts it back to 1.
        _animator.GetComponent<MeshRenderer>().sortingOrder = 3;
    }

    public void SubscribeToRunCycle(Action callback)
    {
        // Only one handler is kept: a second subscription replaces the first, and passing null
        // turns the callback off.
        _runCycleHandler = callback;
    }
    
    public void Run()
    {
        var track = _animator.state.SetAnimation(0, "прыжок", true);
        // The clip loops, so Complete fires at the end of every cycle rather than once. Each Run
        // creates a new TrackEntry, so handlers do not pile up on one entry.
        track.Complete += HandleEvent;
    }

    private void HandleEvent(TrackEntry entry)
    {
        if (_runCycleHandler == null)
        {
            return;
        }

        _runCycleHandler();
    }
    
    public void SitInChair()
    {
        _animator.GetComponent<MeshRenderer>().sortingOrder = 3;
        _animator.state.SetAnimation(0, "ложится", false);
        _animator.state.AddAnimation(0, "лежит", false, 0);
        _animator.state.AddAnimation(0, "спит", true, 0);
    }

    public void Rest()
    {
        ChooseNextRestingAnimation();
        _animator.GetComponent<MeshRenderer>().sortingOrder = 1;
    }

    public void Work()
    {
        ChooseNextWorkingAnimation();
    }

    private void ChooseNextWorkingAnimation()
    {
        var rand = UnityEngine.Random.Range(0, 100);

        if (rand < 50)
        {
            _animator.state.SetAnimation(0, "работа открывает сундук", true);
        }
        else
        {
            _animator.state.SetAnimation(0, "работа открывает сундук2", true);
        }
        
    }

    private void ChooseNextRestingAnimation()
    {
        var rand = UnityEngine.Random.Range(0, 100);
        
        // rand is 0..99: 0–54 (55%) sits, 55–94 (40%) lies down and sleeps, 95–99 (5%) stands.
        // Example: rand 80 lies down and, being over 75, ends in the first sleeping loop.
        if (rand < 55)
        {
            ChooseNextSittingAnimation();
        }
        else if (rand < 95)
        {
            _animator.state.SetAnimation(0, "ложится", false);
            _animator.state.AddAnimation(0, "лежит", false, 0);

            // Within the lying branch, 76–94 picks the first sleep loop and 55–75 the second.
            if (rand > 75)
            {
                _animator.state.AddAnimation(0, "спит", true, 0);
            }
            else
            {
                _animator.state.AddAnimation(0, "спит2", true, 0);
            }
        }
        else
        {
            _animator.state.SetAnimation(0, "стоит", true);
        }
    }

    private void ChooseNextSittingAnimation()
    {
        var size = 5;
        // Range with int bounds excludes the upper bound, so rand is 0..4 and each of the five
        // branches has a one-in-five chance.
        var rand = UnityEngine.Random.Range(0, size);

        if (rand == 0)
        {
            _animator.state.SetAnimation(0, "сидит 1", true);
        }
        else if(rand == 1)
        {
            _animator.state.SetAnimation(0, "сидит 2", true);
        }
        else if (rand == 2)
        {
            _animator.state.SetAnimation(0, "сидит зевнул", false);
            _animator.state.AddAnimation(0, "сидит 2", true, 0);
        }
        else if (rand == 3)
        {
            // Unlike the other sitting branches, this clip does not loop and nothing is queued
            // after it.
            _animator.state.SetAnimation(0, "сидит 3 (следит глазами)", false);
        }
        else if (rand == 4)
        {
            _animator.state.SetAnimation(0, "сидит кладет хвост", false);
            _animator.state.AddAnimation(0, "сидит с хвостом на полу", true, 0);
        }
    }
}
