using UnityEngine;

/// <summary>
/// The game's music and sounds: themes loop on Theme, sounds play once on Effects, and the world
/// map's roll loops on Roll at the speed of the drag. A missing clip or source is skipped.
/// </summary>
public class MusicController : MonoBehaviour
{
    public AudioSource Theme;
    public AudioSource Effects;
    public AudioSource Roll;

    public AudioClip LocationTheme;
    public AudioClip SpaceTheme;
    public AudioClip BonusTheme;

    public AudioClip Click;
    public AudioClip Chair;
    public AudioClip Drop;
    public AudioClip DropChair;
    public AudioClip SpawnNewCat;
    public AudioClip StartMinigame;
    public AudioClip TakeAppear;
    public AudioClip TimerAppear;
    public AudioClip TakeReward;
    public AudioClip GivePrize;
    public AudioClip ClockTicking;
    public AudioClip ClockDone;
    public AudioClip MapPinShow;
    public AudioClip MapPinHide;
    public AudioClip TeleportIn;
    public AudioClip TeleportOut;
    public AudioClip ZoomIn;
    public AudioClip ZoomOut;
    public AudioClip RollMap;

    /// <summary>
    /// The cats' step sounds, found by name (a location's SoundFileName).
    /// </summary>
    public AudioClip[] StepSounds;

    public MinigameMusic Minigame = new MinigameMusic();

    private void Awake()
    {
        if (Minigame.Effects == null)
        {
            Minigame.Effects = Effects;
        }
    }

    public void PlayLocationTheme()
    {
        PlayTheme(LocationTheme);
    }

    public void PlaySpaceTheme()
    {
        PlayTheme(SpaceTheme);
    }

    /// <summary>
    /// The minigames' theme.
    /// </summary>
    public void PlayBonus()
    {
        PlayTheme(BonusTheme);
    }

    public void PlayClick()
    {
        PlayEffect(Click);
    }

    public void PlayChair()
    {
        PlayEffect(Chair);
    }

    public void PlayDrop()
    {
        PlayEffect(Drop);
    }

    public void PlayDropChair()
    {
        PlayEffect(DropChair);
    }

    public void PlaySpawnNewCat()
    {
        PlayEffect(SpawnNewCat);
    }

    public void PlayStartMinigame()
    {
        PlayEffect(StartMinigame);
    }

    public void PlayTakeAppear()
    {
        PlayEffect(TakeAppear);
    }

    public void PlayTimerAppear()
    {
        PlayEffect(TimerAppear);
    }

    public void PlayTakeReward()
    {
        PlayEffect(TakeReward);
    }

    public void PlayGivePrize()
    {
        PlayEffect(GivePrize);
    }

    /// <summary>
    /// The clock ticks while the skipped time runs down (false) and rings when it is done (true).
    /// </summary>
    public void PlayClock(bool done)
    {
        PlayEffect(done ? ClockDone : ClockTicking);
    }

    public void PlayMapPin(bool show)
    {
        PlayEffect(show ? MapPinShow : MapPinHide);
    }

    /// <summary>
    /// Into a location (true) or back to the world map (false).
    /// </summary>
    public void PlayTeleport(bool into)
    {
        PlayEffect(into ? TeleportIn : TeleportOut);
    }

    public void PlayZoom(bool zoomIn)
    {
        PlayEffect(zoomIn ? ZoomIn : ZoomOut);
    }

    public void PlayCatStepSound(string name)
    {
        if (StepSounds == null)
        {
            return;
        }
        for (int i = 0; i < StepSounds.Length; i++)
        {
            if (StepSounds[i] != null && StepSounds[i].name == name)
            {
                PlayEffect(StepSounds[i]);
                return;
            }
        }
    }

    public void PlayRollMap()
    {
        if (Roll == null || RollMap == null)
        {
            return;
        }
        Roll.clip = RollMap;
        Roll.loop = true;
        Roll.Play();
    }

    public void SetRollSpeed(float speed)
    {
        if (Roll != null)
        {
            Roll.pitch = speed;
        }
    }

    public void StopMapRoll()
    {
        if (Roll != null)
        {
            Roll.Stop();
        }
    }

    private void PlayTheme(AudioClip clip)
    {
        if (Theme == null || clip == null)
        {
            return;
        }
        Theme.clip = clip;
        Theme.loop = true;
        Theme.Play();
    }

    private void PlayEffect(AudioClip clip)
    {
        if (Effects != null && clip != null)
        {
            Effects.PlayOneShot(clip);
        }
    }
}
