using System;
using UnityEngine;

/// <summary>
/// The minigames' sounds, played on MusicController's effects source unless given one of their
/// own. A missing clip or source is skipped.
/// </summary>
[Serializable]
public class MinigameMusic
{
    public AudioSource Effects;

    public AudioClip BonusOn;
    public AudioClip BonusOff;
    public AudioClip PairMatched;
    public AudioClip PairMissed;
    public AudioClip Scratch;

    /// <summary>
    /// Entering (true) or leaving (false) a minigame.
    /// </summary>
    public void PlayToggleBonus(bool on)
    {
        Play(on ? BonusOn : BonusOff);
    }

    public void PlayMatchPairCards(bool matched)
    {
        Play(matched ? PairMatched : PairMissed);
    }

    public void PlayScratch()
    {
        Play(Scratch);
    }

    private void Play(AudioClip clip)
    {
        if (Effects != null && clip != null)
        {
            Effects.PlayOneShot(clip);
        }
    }
}
