/*
 * Runs a per-frame state machine that fades three audio sources (ambient, music and secondary
 * music) in and out, and uses the current map mode to pick which group of states applies: own or
 * visited base, replay, or everything else as an enemy-base attack. Public calls such as
 * ResetAmbientAndMusic, StartBattle, WinBattle, LoseBattle, the tutorial calls and the silence
 * calls only set musicMode and sometimes swap a clip; Update then does the work over the next
 * frames. Each fade helper advances a lerp counter by deltaTime times a speed and returns true
 * once the counter reaches 1, so callers zero the counters after every finished transition. The
 * file also builds the sound lookup tables from SoundsHelper arrays and chooses the base ambient
 * clip by terrain.
 */
using UnityEngine;
using System.Collections;

public partial class SoundManager : MonoBehaviour
{ 
    /// <summary>
    /// States fall into groups for own base, editor, tutorial, replay and enemy base; each map-mode
    /// branch of Update lists only its own group, and any other value goes to that branch's
    /// default, which switches to the branch's Reset state.
    /// </summary>
    private enum MusicMode
    {
        /// <summary>
        /// Every branch leaves NONE untouched, so Update changes nothing until another mode is set.
        /// </summary>
        NONE,
        Own_Base_Building_Mode,

        OwnBaseReset,
        OwnBaseAmbientFadeIn,
        OwnBaseAmbient,
        OwnBaseAmbientFadeOutAndMusicFadeIn,
        OwnBaseMusic,
        OwnBaseMusicFadeOutAndAmbientFadeIn,

        EditorAmbientFadeOutAndMusicFadeIn,
        EditorMusicFadeIn,
        EditorMusic,

        TutorialReset,
        TutorialMusicFadeIn,
        TutorialAttackFadeIn,
        TutorialAttack,
        TutorialAttackFadeOut,

        ReplayBaseReset,
        BattleMusicFadeIn,
        BattleMusic,

        EnemyBaseReset,
        DebloyMusicFadeIn,
        DebloyMusic,
        DebloyMusicFadeOutAndBattleMusicFadeIn,
        BattleMusicFadeOutAndWinMusicFadeIn,
        WinMusic,
        BattleMusicFadeOutAndLoseMusicFadeIn,
        LoseMusic,

        Silence
    };

    /// <summary>
    /// Keeps the object alive across scene loads so the current music state and sources survive
    /// scene changes.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
        
        myTransform = transform;  
    }


    /// <summary>
    /// Clip tables are built in Start, after every Awake has run.
    /// </summary>
    void Start()
    {
        InitAudioClips();
    }

    /// <summary>
    /// The flags are per frame: a state moves on only when every fade it runs has reported
    /// completion in the same frame.
    /// </summary>
    void Update()
    {
        bool fade1 = false;
        bool fade2 = false;
        bool fade3 = false;

        // OurHq and VisitHq share the own-base states, ReplayHq has its own branch, and every
        // other map mode uses the enemy-base branch. If the map mode changes without a reset, a
        // state from another group hits the new branch's default and restarts that branch.
        switch (GVar.Instance.playerMap.GetCurrentMapMode())
        {
            case PlayerMap.MapMode.OurHq:
            case PlayerMap.MapMode.VisitHq:
                switch (musicMode)
                {
                    case MusicMode.NONE:
                        break;


                    // Refreshes the terrain ambient clip, then sets up a looping ambient and a
                    // non-looping music source, both at zero volume, so the fades that follow
                    // start from silence.
                    case MusicMode.OwnBaseReset:
                        SetAmbientRelatedToTerrain();
                        if (ambientAudioSource != null)
                        {
                            ambientAudioSource.clip = ownBaseAmbientClip;
                            ambientAudioSource.volume = 0f;
                            ambientAudioSource.loop = true;
                        }

                        if (musicAudioSource != null)
                        {
                            musicAudioSource.clip = ownBaseMusicClip;
                            musicAudioSource.volume = 0f;
                            musicAudioSource.loop = false;
                        }

                        // The non-looping music lets the clip length drive the OwnBaseMusic timer
                        // later.
                        musicMode = MusicMode.OwnBaseAmbientFadeIn;
                        break;


                    case MusicMode.OwnBaseAmbientFadeIn:
                        // FadeAmbientIn also starts ambient playback if it is stopped.
                        fade1 = FadeAmbientIn(fadeInSpeedFast);

                        if (fade1)
                        {
                            // Random.Range with float bounds returns a value from min to max
                            // inclusive; only this first wait and the one after a tutorial attack
                            // use the "first time" range.
                            musicWaitToChangeModeTimeCounter = Random.Range(minTimeToFadeOwnBaseMusicOnFirstTime, maxTimeToFadeOwnBaseMusicOnFirstTime);
                            // With shouldFadeEditorMusicIn set, the ambient wait is skipped and
                            // music is faded straight in at fast speed.
                            if (shouldFadeEditorMusicIn)
                            {
                                musicMode = MusicMode.EditorAmbientFadeOutAndMusicFadeIn;
                            }
                            else
                            {
                                musicMode = MusicMode.OwnBaseAmbient;
                            }
                            // Zeroed so the next ambient fade starts at its beginning rather than
                            // completing on its first frame.
                            ambientLerpValue = 0f;
                        }
                        break;


                    case MusicMode.OwnBaseAmbient:
                        // Counts down in real frame time; at zero the ambient-to-music crossfade
                        // begins.
                        musicWaitToChangeModeTimeCounter -= Time.deltaTime;
                        if (musicWaitToChangeModeTimeCounter <= 0.0f)
                        {
                            musicMode = MusicMode.OwnBaseAmbientFadeOutAndMusicFadeIn;
                        }
                        break;


                    case MusicMode.OwnBaseAmbientFadeOutAndMusicFadeIn:
                        // Ambient and music crossfade at slow speeds; both must finish before the
                        // state changes.
                        fade1 = FadeAmbientOut(fadeOutSpeedSlow);
                        fade2 = FadeMusicIn(fadeInSpeedSlow);

                        if (fade1 && fade2)
                        {
                            // Music plays for its length minus a lead time, so the ambient fade
                            // back starts before the clip ends. Example: a 120 s clip with a 10 s
                            // lead gives OwnBaseMusic a 110 s wait.
                            musicWaitToChangeModeTimeCounter = musicAudioSource.clip.length - timeBeforeToStartAmbiendFadeIn;
                            if (shouldFadeEditorMusicIn)
                            {
                                musicMode = MusicMode.EditorMusic;
                            }
                            else
                            {
                                musicMode = MusicMode.OwnBaseMusic;
                            }
                            ambientLerpValue = 0f;
                            musicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.OwnBaseMusic:
                        // When this reaches zero, the music fades out while the ambient fades back
                        // in.
                        musicWaitToChangeModeTimeCounter -= Time.deltaTime;
                        if (musicWaitToChangeModeTimeCounter <= 0.0f)
                        {
                            musicMode = MusicMode.OwnBaseMusicFadeOutAndAmbientFadeIn;
                        }
                        break;


                    case MusicMode.OwnBaseMusicFadeOutAndAmbientFadeIn:
                        // FadeMusicOut stops the music source at the end of the fade, so the next
                        // fade-in plays the clip again from its start.
                        fade1 = FadeMusicOut(fadeOutSpeedSlow);
                        fade2 = FadeAmbientIn(fadeInSpeedSlow);

                        if (fade1 && fade2)
                        {
                            // Later ambient waits use the regular range instead of the "first
                            // time" range.
                            musicWaitToChangeModeTimeCounter = Random.Range(minTimeToFadeOwnBaseMusicOn, maxTimeToFadeOwnBaseMusicOn);
                            if (shouldFadeEditorMusicIn)
                            {
                                musicMode = MusicMode.EditorAmbientFadeOutAndMusicFadeIn;
                            }
                            else
                            {
                                musicMode = MusicMode.OwnBaseAmbient;
                            }
                            ambientLerpValue = 0f;
                            musicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.EditorAmbientFadeOutAndMusicFadeIn:
                        // Editor switch-over uses the fast speeds in both directions.
                        fade1 = FadeAmbientOut(fadeOutSpeedFast);
                        fade2 = FadeMusicIn(fadeInSpeedFast);

                        if (fade1 && fade2)
                        {
                            // A request to go back from the editor rejoins the normal music state;
                            // the wait also subtracts the current playback time because the clip
                            // is already partway through. Example: 120 s clip, 10 s lead, 30 s
                            // played gives 80 s.
                            if (shouldChangeOwnBaseMusicFromEditor)
                            {
                                shouldChangeOwnBaseMusicFromEditor = false;
                                musicWaitToChangeModeTimeCounter = musicAudioSource.clip.length - timeBeforeToStartAmbiendFadeIn - musicAudioSource.time;
                                musicMode = MusicMode.OwnBaseMusic;
                                ambientLerpValue = 0f;
                                musicLerpValue = 0f;
                            }
                            else
                            {
                                musicMode = MusicMode.EditorMusic;
                            }
                            ambientLerpValue = 0f;
                            musicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.EditorMusicFadeIn:
                        // Fades only the music, with no ambient crossfade, then follows the same
                        // exit rules as the editor crossfade.
                        fade1 = FadeMusicIn(fadeInSpeedFast);

                        if (fade1)
                        {
                            if (shouldChangeOwnBaseMusicFromEditor)
                            {
                                shouldChangeOwnBaseMusicFromEditor = false;
                                musicWaitToChangeModeTimeCounter = musicAudioSource.clip.length - timeBeforeToStartAmbiendFadeIn - musicAudioSource.time;
                                musicMode = MusicMode.OwnBaseMusic;
                                ambientLerpValue = 0f;
                                musicLerpValue = 0f;
                            }
                            else
                            {
                                musicMode = MusicMode.EditorMusic;
                            }
                            ambientLerpValue = 0f;
                            musicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.EditorMusic:
                        // The music source does not loop, so the clip is replayed each time it
                        // ends, which keeps editor music going with no limit.
                        if (!musicAudioSource.isPlaying)
                        {
                            musicAudioSource.Play();
                        }
                        break;


                    // Same source setup as OwnBaseReset but without reloading the terrain ambient,
                    // and the next state fades music in directly, skipping the ambient intro.
                    case MusicMode.TutorialReset:
                        if (ambientAudioSource != null)
                        {
                            ambientAudioSource.clip = ownBaseAmbientClip;
                            ambientAudioSource.volume = 0f;
                            ambientAudioSource.loop = true;
                        }

                        if (musicAudioSource != null)
                        {
                            musicAudioSource.clip = ownBaseMusicClip;
                            musicAudioSource.volume = 0f;
                            musicAudioSource.loop = false;
                        }

                        musicMode = MusicMode.TutorialMusicFadeIn;
                        break;


                    case MusicMode.TutorialMusicFadeIn:
                        fade1 = FadeMusicIn(fadeInSpeedSlow);

                        if (fade1)
                        {
                            // After the tutorial intro the normal music timer and loop take over,
                            // using the same clip-length-minus-lead wait.
                            musicWaitToChangeModeTimeCounter = musicAudioSource.clip.length - timeBeforeToStartAmbiendFadeIn;
                            musicMode = MusicMode.OwnBaseMusic;
                            ambientLerpValue = 0f;
                            musicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.TutorialAttackFadeIn:
                        // Music and ambient fade out while the secondary source, holding the clip
                        // set by StartTutorialAttack and scaled by the music volume setting, fades
                        // in, all at the fastest speeds.
                        fade1 = FadeMusicOut(fadeOutSpeedFastest);
                        fade2 = FadeAmbientOut(fadeOutSpeedFastest);
                        fade3 = FadeSecondaryMusicIn(fadeInSpeedFastest, true);

                        if (fade1 && fade2 && fade3)
                        {
                            musicMode = MusicMode.TutorialAttack;
                            ambientLerpValue = 0f;
                            musicLerpValue = 0f;
                            secondaryMusicLerpValue = 0f;
                        }
                        break;


                    // Held until EndTutorialAttack changes the mode.
                    case MusicMode.TutorialAttack:
                        break;


                    case MusicMode.TutorialAttackFadeOut:
                        // Ambient returns and the secondary fades out; the music source stays
                        // stopped from the earlier fade-out until the ambient timer brings it
                        // back.
                        fade1 = FadeAmbientIn(fadeInSpeedFastest);
                        fade2 = FadeSecondaryMusicOut(fadeOutSpeedFastest, true);

                        if (fade1 && fade2)
                        {
                            musicWaitToChangeModeTimeCounter = Random.Range(minTimeToFadeOwnBaseMusicOnFirstTime, maxTimeToFadeOwnBaseMusicOnFirstTime);
                            musicMode = MusicMode.OwnBaseAmbient;
                            ambientLerpValue = 0f;
                            secondaryMusicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.Silence:
                        DoSilence();
                        break;

                    // Any state outside the own-base group, such as one left over from another map
                    // mode, restarts the own-base sequence.
                    default:
                        musicMode = MusicMode.OwnBaseReset;
                        break;
                }
                break;



            case PlayerMap.MapMode.ReplayHq:
                switch (musicMode)
                {
                    case MusicMode.NONE:
                        break;


                    // Replay uses only the music source, with the attack clip looping; ambient and
                    // secondary sources are not touched here.
                    case MusicMode.ReplayBaseReset:
                        if (musicAudioSource != null)
                        {
                            musicAudioSource.clip = attackMusicClip;
                            musicAudioSource.volume = 0f;
                            musicAudioSource.loop = true;
                        }

                        musicMode = MusicMode.BattleMusicFadeIn;
                        break;


                    case MusicMode.BattleMusicFadeIn:
                        fade1 = FadeMusicIn(fadeInSpeedFast);

                        if (fade1)
                        {
                            musicMode = MusicMode.BattleMusic;
                            musicLerpValue = 0f;
                        }
                        break;


                    // Battle music holds at full volume; only Silence or a reset leaves this state
                    // in replay.
                    case MusicMode.BattleMusic:
                        break;


                    case MusicMode.Silence:
                        DoSilence();
                        break;

                    default:
                        // Any non-replay state restarts replay music setup.
                        musicMode = MusicMode.ReplayBaseReset;
                        break;
                }
                break;



            default:
                switch (musicMode)
                {
                    case MusicMode.NONE:
                        break;


                    // Both music sources are prepared at zero volume: the secondary gets the
                    // looping planning clip and plays first, while the music source holds the
                    // looping attack clip for StartBattle.
                    case MusicMode.EnemyBaseReset:
                        if (secondaryMusicAudioSource != null)
                        {
                            secondaryMusicAudioSource.clip = attackPlanningMusicClip;
                            secondaryMusicAudioSource.volume = 0f;
                            secondaryMusicAudioSource.loop = true;
                        }

                        if (musicAudioSource != null)
                        {
                            musicAudioSource.clip = attackMusicClip;
                            musicAudioSource.volume = 0f;
                            musicAudioSource.loop = true;
                        }

                        musicMode = MusicMode.DebloyMusicFadeIn;
                        break;


                    case MusicMode.DebloyMusicFadeIn:
                        // The true argument scales the secondary by the music volume setting.
                        fade1 = FadeSecondaryMusicIn(fadeInSpeedFast, true);

                        if (fade1)
                        {
                            musicMode = MusicMode.DebloyMusic;
                            secondaryMusicLerpValue = 0f;
                        }
                        break;


                    // Planning music holds until StartBattle requests the crossfade.
                    case MusicMode.DebloyMusic:
                        break;


                    case MusicMode.DebloyMusicFadeOutAndBattleMusicFadeIn:
                        // Planning music fades out as battle music fades in, both at the fastest
                        // speed.
                        fade1 = FadeSecondaryMusicOut(fadeOutSpeedFastest, true);
                        fade2 = FadeMusicIn(fadeInSpeedFastest);

                        if (fade1 && fade2)
                        {
                            musicMode = MusicMode.BattleMusic;
                            secondaryMusicLerpValue = 0f;
                            musicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.BattleMusic:
                        break;


                    case MusicMode.BattleMusicFadeOutAndLoseMusicFadeIn:
                        // LoseBattle has already put the defeat clip on the secondary source;
                        // false scales it by the sfx volume setting instead of music, and the very
                        // fastest speeds are used.
                        fade1 = FadeMusicOut(fadeOutSpeedFastestThanFastest);
                        fade2 = FadeSecondaryMusicIn(fadeInSpeedFastestThanFastest, false);

                        if (fade1 && fade2)
                        {
                            musicMode = MusicMode.LoseMusic;
                            musicLerpValue = 0f;
                            secondaryMusicLerpValue = 0f;
                        }
                        break;


                    // The defeat clip does not loop, so it plays once and the state then holds
                    // silently.
                    case MusicMode.LoseMusic:
                        break;


                    case MusicMode.BattleMusicFadeOutAndWinMusicFadeIn:
                        // Same crossfade as the defeat path, using the victory clip set by
                        // WinBattle.
                        fade1 = FadeMusicOut(fadeOutSpeedFastestThanFastest);
                        fade2 = FadeSecondaryMusicIn(fadeInSpeedFastestThanFastest, false);

                        if (fade1 && fade2)
                        {
                            musicMode = MusicMode.WinMusic;
                            musicLerpValue = 0f;
                            secondaryMusicLerpValue = 0f;
                        }
                        break;


                    case MusicMode.WinMusic:
                        break;


                    case MusicMode.Silence:
                        DoSilence();
                        break;

                    default:
                        // Any state outside the enemy-base group restarts the planning-music
                        // setup.
                        musicMode = MusicMode.EnemyBaseReset;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Adds deltaTime times fadeSpeed to musicLerpValue and sets the volume linearly from 0 toward
    /// musicVolume times the player's music setting. Example: speed 0.5 at 60 fps adds about 0.0083
    /// per frame and finishes in about 2 s. The ramp starts at 0 whatever the current volume is; a
    /// counter already at 1 or more completes on the first call. A null source counts as finished
    /// so states do not stall.
    /// </summary>
    private bool FadeMusicIn(float fadeSpeed)
    {
        if (musicAudioSource != null)
        {
            if (!musicAudioSource.isPlaying)
            {
                musicAudioSource.Play();
            }

            musicLerpValue += Time.deltaTime * fadeSpeed;

            if (musicLerpValue < 1f)
            {
                musicAudioSource.volume = Mathf.Lerp(0f, musicVolume * GVar.Instance.musicVolume, musicLerpValue);
                return false;
            }
            else
            {
                musicAudioSource.volume = (musicVolume * GVar.Instance.musicVolume);
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Ramps from the full target level, not from the current volume, down to 0, then stops the
    /// source and reports completion.
    /// </summary>
    private bool FadeMusicOut(float fadeSpeed)
    {
        if (musicAudioSource != null)
        {
            musicLerpValue += Time.deltaTime * fadeSpeed;

            if (musicLerpValue < 1f)
            {
                musicAudioSource.volume = Mathf.Lerp((musicVolume * GVar.Instance.musicVolume), 0f, musicLerpValue);
                return false;
            }
            else
            {
                musicAudioSource.volume = 0f;
                musicAudioSource.Stop();
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// The base level is musicVolume in both cases; useMusicVolume picks whether the player's music
    /// or sfx setting scales it.
    /// </summary>
    private bool FadeSecondaryMusicIn(float fadeSpeed, bool useMusicVolume)
    {
        if (secondaryMusicAudioSource != null)
        {
            if (!secondaryMusicAudioSource.isPlaying)
            {
                secondaryMusicAudioSource.Play();
            }

            secondaryMusicLerpValue += Time.deltaTime * fadeSpeed;

            if (secondaryMusicLerpValue < 1f)
            {
                secondaryMusicAudioSource.volume = Mathf.Lerp(0f, (musicVolume) * (useMusicVolume ? GVar.Instance.musicVolume : GVar.Instance.sfxVolume), secondaryMusicLerpValue);
                return false;
            }
            else
            {
                secondaryMusicAudioSource.volume = (musicVolume) * (useMusicVolume ? GVar.Instance.musicVolume : GVar.Instance.sfxVolume);
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Mirrors FadeSecondaryMusicIn: ramps from the chosen target level to 0, then stops the
    /// source.
    /// </summary>
    private bool FadeSecondaryMusicOut(float fadeSpeed, bool useMusicVolume)
    {
        if (secondaryMusicAudioSource != null)
        {
            secondaryMusicLerpValue += Time.deltaTime * fadeSpeed;

            if (secondaryMusicLerpValue < 1f)
            {
                secondaryMusicAudioSource.volume = Mathf.Lerp((musicVolume) * (useMusicVolume ? GVar.Instance.musicVolume : GVar.Instance.sfxVolume), 0f, secondaryMusicLerpValue);
                return false;
            }
            else
            {
                secondaryMusicAudioSource.volume = 0f;
                secondaryMusicAudioSource.Stop();
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Unlike the music fade-outs, the ambient source is paused rather than stopped at the end.
    /// </summary>
    private bool FadeAmbientOut(float fadeSpeed)
    {
        if (ambientAudioSource != null)
        {
            ambientLerpValue += Time.deltaTime * fadeSpeed;

            if (ambientLerpValue < 1f)
            {
                ambientAudioSource.volume = Mathf.Lerp(ambientVolume * GVar.Instance.musicVolume, 0f, ambientLerpValue);
                return false;
            }
            else
            {
                ambientAudioSource.volume = 0f;
                ambientAudioSource.Pause();
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Starts the ambient source if it is not playing, then ramps it from 0 to ambientVolume times
    /// the player's music setting.
    /// </summary>
    private bool FadeAmbientIn(float fadeSpeed)
    {
        if (ambientAudioSource != null)
        {
            if (!ambientAudioSource.isPlaying)
            {
                ambientAudioSource.Play();
            }

            ambientLerpValue += Time.deltaTime * fadeSpeed;

            if (ambientLerpValue < 1f)
            {
                ambientAudioSource.volume = Mathf.Lerp(0f, ambientVolume * GVar.Instance.musicVolume, ambientLerpValue);
                return false;
            }
            else
            {
                ambientAudioSource.volume = ambientVolume * GVar.Instance.musicVolume;
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs every frame in Silence, fading each source from the level captured by
    /// SilenceAmbientAndMusic at the fastest fade-out speed; when a counter reaches 1 the source is
    /// stopped and its counter is zeroed.
    /// </summary>
    private void DoSilence()
    {
        if (ambientAudioSource != null)
        {
            ambientLerpValue += Time.deltaTime * fadeOutSpeedFastest;

            if (ambientLerpValue < 1f)
            {
                ambientAudioSource.volume = Mathf.Lerp(silenceAmbientFrom, 0f, ambientLerpValue);
            }
            else
            {
                ambientAudioSource.volume = 0f;
                ambientAudioSource.Stop();
                ambientLerpValue = 0f;
            }
        }

        if (musicAudioSource != null)
        {
            musicLerpValue += Time.deltaTime * fadeOutSpeedFastest;

            if (musicLerpValue < 1f)
            {
                musicAudioSource.volume = Mathf.Lerp(silenceMusicFrom, 0f, musicLerpValue);
            }
            else
            {
                musicAudioSource.volume = 0f;
                musicAudioSource.Stop();
                musicLerpValue = 0f;
            }
        }

        if (secondaryMusicAudioSource != null)
        {
            secondaryMusicLerpValue += Time.deltaTime * fadeOutSpeedFastest;

            if (secondaryMusicLerpValue < 1f)
            {
                secondaryMusicAudioSource.volume = Mathf.Lerp(silenceSecondaryMusicFrom, 0f, secondaryMusicLerpValue);
            }
            else
            {
                secondaryMusicAudioSource.volume = 0f;
                secondaryMusicAudioSource.Stop();
                secondaryMusicLerpValue = 0f;
            }
        }
    }

    /// <summary>
    /// A set doNotForceSilenceFlag absorbs one call and is cleared; otherwise all three sources are
    /// muted and paused at once, the counters are zeroed, and the Silence state takes over.
    /// </summary>
    public void ForceSilence()
    {
        if (doNotForceSilenceFlag)
        {
            doNotForceSilenceFlag = false;
        }
        else
        {
            if (ambientAudioSource != null)
            {
                ambientAudioSource.volume = 0f;
                ambientAudioSource.Pause();
                ambientLerpValue = 0f;
            }

            if (musicAudioSource != null)
            {
                musicAudioSource.volume = 0f;
                musicAudioSource.Pause();
                musicLerpValue = 0f;
            }

            if (secondaryMusicAudioSource != null)
            {
                secondaryMusicAudioSource.volume = 0f;
                secondaryMusicAudioSource.Pause();
                secondaryMusicLerpValue = 0f;
            }

            musicMode = MusicMode.Silence;
        }
    }

    /// <summary>
    /// Has the same one-call skip flag. Otherwise every source is stopped at zero volume and the
    /// counters are zeroed, then the Reset state for the current map mode is chosen; the next
    /// Update performs the clip setup.
    /// </summary>
    public void ResetAmbientAndMusic(bool requestTutorialStart)
    {
        if (doNotResetAmbientAndMusicFlag)
        {
            doNotResetAmbientAndMusicFlag = false;
        }
        else
        {
            ambientLerpValue = 0f;
            musicLerpValue = 0f;
            secondaryMusicLerpValue = 0f;

            if (ambientAudioSource != null)
            {
                ambientAudioSource.volume = 0f;
                ambientAudioSource.Stop();
                ambientLerpValue = 0f;
            }

            if (musicAudioSource != null)
            {
                musicAudioSource.volume = 0f;
                musicAudioSource.Stop();
                musicLerpValue = 0f;
            }

            if (secondaryMusicAudioSource != null)
            {
                secondaryMusicAudioSource.volume = 0f;
                secondaryMusicAudioSource.Stop();
                secondaryMusicLerpValue = 0f;
            }


            switch (GVar.Instance.playerMap.GetCurrentMapMode())
            {
                case PlayerMap.MapMode.OurHq:
                case PlayerMap.MapMode.VisitHq:
                    // requestTutorialStart only matters on own or visited bases; replay and
                    // enemy-base modes ignore it.
                    if (requestTutorialStart)
                    {
                        musicMode = MusicMode.TutorialReset;
                    }
                    else
                    {
                        musicMode = MusicMode.OwnBaseReset;
                    }
                    break;

                case PlayerMap.MapMode.ReplayHq:
                    musicMode = MusicMode.ReplayBaseReset;
                    break;

                default:
                    musicMode = MusicMode.EnemyBaseReset;
                    break;
            }
        }
    }

    /// <summary>
    /// Ignored in replay, where battle music already plays. In own-base modes the own-base branch
    /// does not list this state and resets to OwnBaseReset.
    /// </summary>
    public void StartBattle()
    {
        if (GVar.Instance.playerMap.GetCurrentMapMode() != PlayerMap.MapMode.ReplayHq)
            musicMode = MusicMode.DebloyMusicFadeOutAndBattleMusicFadeIn;
    }

    public void LoseBattle()
    {
        // The clip is swapped here, before Update starts fading, and is non-looping so the defeat
        // music plays once.
        musicMode = MusicMode.BattleMusicFadeOutAndLoseMusicFadeIn;

        if (secondaryMusicAudioSource != null)
        {
            secondaryMusicAudioSource.clip = defeatMusicClip;
            secondaryMusicAudioSource.loop = false;
        }
    }

    public void WinBattle()
    {
        musicMode = MusicMode.BattleMusicFadeOutAndWinMusicFadeIn;

        if (secondaryMusicAudioSource != null)
        {
            secondaryMusicAudioSource.clip = victoryMusicClip;
            secondaryMusicAudioSource.loop = false;
        }
    }

    /// <summary>
    /// Reuses the attack clip on the secondary source, non-looping, for the tutorial attack
    /// fade-in.
    /// </summary>
    public void StartTutorialAttack()
    {
        musicMode = MusicMode.TutorialAttackFadeIn;

        if (secondaryMusicAudioSource != null)
        {
            secondaryMusicAudioSource.clip = attackMusicClip;
            secondaryMusicAudioSource.loop = false;
        }
    }

    public void EndTutorialAttack()
    {
        musicMode = MusicMode.TutorialAttackFadeOut;
    }

    /// <summary>
    /// Records each source's current volume as the starting level for DoSilence. The lerp counters
    /// are not zeroed here, so a fade left partway through makes the silence fade start partway as
    /// well.
    /// </summary>
    public void SilenceAmbientAndMusic()
    {
        if (ambientAudioSource != null)
        {
            silenceAmbientFrom = ambientAudioSource.volume;
        }

        if (musicAudioSource != null)
        {
            silenceMusicFrom = musicAudioSource.volume;
        }

        if (secondaryMusicAudioSource != null)
        {
            silenceSecondaryMusicFrom = secondaryMusicAudioSource.volume;
        }
        musicMode = MusicMode.Silence;
    }

    /// <summary>
    /// The four overloads store into the same soundsHashtable, keyed by values of different enum
    /// types; a second call with the same key replaces the earlier entry.
    /// </summary>
    private void InitAudioClipsHelper(UnitBase.UnitType unitType, SoundsHelper[] soundsHelpers)
    {
        soundsHashtable[unitType] = InitAudioClipsHelperHelper(soundsHelpers);
    }

    private void InitAudioClipsHelper(Base.BuildingType buildingType, SoundsHelper[] soundsHelpers)
    {
        soundsHashtable[buildingType] = InitAudioClipsHelperHelper(soundsHelpers);
    }

    private void InitAudioClipsHelper(SoundType soundType, SoundsHelper[] soundsHelpers)
    {
        soundsHashtable[soundType] = InitAudioClipsHelperHelper(soundsHelpers);
    }

    private void InitAudioClipsHelper(BattleCardBase.CardType cardType, SoundsHelper[] soundsHelpers)
    {
        soundsHashtable[cardType] = InitAudioClipsHelperHelper(soundsHelpers);
    }

    /// <summary>
    /// Builds five tables keyed by each helper's soundType. With getFromResources false, the clips
    /// are loaded now through Resources.Load, and a path that fails to load or is not an AudioClip
    /// leaves null through the as cast. With it true, only the path strings are stored. A repeated
    /// soundType replaces the earlier entry.
    /// </summary>
    private Sounds InitAudioClipsHelperHelper(SoundsHelper[] soundsHelpers)
    {
        Hashtable soundsHashtable2 = new Hashtable();
        Hashtable lastPlayedSoundTimeHashtable = new Hashtable();
        Hashtable canPlaySoundTimeHashtable = new Hashtable();
        Hashtable getFromResourcesHashtable = new Hashtable();
        Hashtable volumeHashtable = new Hashtable();

        for (int i = 0; i < soundsHelpers.Length; i++)
        {
            if (!soundsHelpers[i].getFromResources)
            {
                AudioClip[] audioClipsHelper = new AudioClip[soundsHelpers[i].audioClipStrings.Length];
                for (int j = 0; j < soundsHelpers[i].audioClipStrings.Length; j++)
                {
                    audioClipsHelper[j] = Resources.Load(soundsHelpers[i].audioClipStrings[j]) as AudioClip;
                }
                soundsHashtable2[soundsHelpers[i].soundType] = audioClipsHelper;
            }
            else
            {
                soundsHashtable2[soundsHelpers[i].soundType] = soundsHelpers[i].audioClipStrings;
            }
            // The last-played time starts at the time of loading, not at zero.
            lastPlayedSoundTimeHashtable[soundsHelpers[i].soundType] = Time.time;
            canPlaySoundTimeHashtable[soundsHelpers[i].soundType] = soundsHelpers[i].canPlaySoundTime;
            getFromResourcesHashtable[soundsHelpers[i].soundType] = soundsHelpers[i].getFromResources;
            volumeHashtable[soundsHelpers[i].soundType] = soundsHelpers[i].volume;
        }

        return new Sounds(soundsHashtable2, lastPlayedSoundTimeHashtable, canPlaySoundTimeHashtable, getFromResourcesHashtable, volumeHashtable);
    }

    /// <summary>
    /// Only updates ownBaseAmbientClip and does not touch the source; City reuses the sand ambient,
    /// and a terrain type not listed leaves the previous clip in place.
    /// </summary>
    public void SetAmbientRelatedToTerrain()
    {
        switch (GVar.Instance.GetCurrentBase().terrainType)
        {
            case Base.TerrainType.Sand:
                ownBaseAmbientClip = Resources.Load(ownBaseAmbientSand) as AudioClip;
                break;

            case Base.TerrainType.Grass:
                ownBaseAmbientClip = Resources.Load(ownBaseAmbientGrass) as AudioClip;
                break;

            case Base.TerrainType.Snow:
                ownBaseAmbientClip = Resources.Load(ownBaseAmbientSnow) as AudioClip;
                break;

            case Base.TerrainType.City:
                ownBaseAmbientClip = Resources.Load(ownBaseAmbientSand) as AudioClip;
                break;
        }
    }

    public void SetAmbientWhenTerrainChange()
    {
        SetAmbientRelatedToTerrain();
        if (ambientAudioSource != null)
        {
            // Playing state and position are read before the clip is replaced, so playback can
            // resume with the new clip.
            bool wasPlaying = ambientAudioSource.isPlaying;
            float currentAudioTime = ambientAudioSource.time;
            ambientAudioSource.clip = ownBaseAmbientClip;
            if (wasPlaying)
            {
                // The old position is reused only if it fits within the new clip's length;
                // otherwise it is not carried over.
                if (ownBaseAmbientClip != null && currentAudioTime < ownBaseAmbientClip.length)
                {
                    ambientAudioSource.time = currentAudioTime;
                }
                ambientAudioSource.Play();
            }
        }
    }
}
