/*
 * Plays music and synthesized sound effects, with volumes driven by three UI sliders. Start sets
 * the sliders to their default values, and the volume properties read them back. Update resets the
 * per-frame sound tracking and restarts the music whenever the player has stopped. PlayMusic only
 * picks the track index and stops the player, and Update then starts the new track. PlaySound
 * builds and caches one synth per sound settings string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {

    public List<AudioClip> MusicTracks;
    public AudioSource MusicPlayer;
    public AudioSource SoundPlayer;

    public AudioData selectItemBlipAudioData;
    public AudioData meleeHitAudioData;
    public AudioData swordHitAudioData;
    public AudioData arrowShootAudioData;
    public AudioData arrowHitAudioData;
    public AudioData fireballShootAudioData;
    public AudioData fireballHitAudioData;
    public AudioData levelUpSound;

    // Setting Variables
    public Slider masterVolumeSlider;
    public Slider sfxVolumeSlider;
    public Slider musicVolumeSlider;

    [Range(0, 1)]
    public float MasterVolumeDefault = 0.5f;
    [Range(0, 1)]
    public float MusicVolumeDefault = 0.2f;
    [Range(0, 1)]
    public float SFXVolumeDefault = 0.2f;

    public float masterVolume
    {
        get
        {
            return masterVolumeSlider.value;
        }
    }

    /// <summary>
    /// Scaled by the master slider, so master 0.5 and sfx 0.2 give an effective 0.1. musicVolume
    /// works the same way.
    /// </summary>
    public float sfxVolume
    {
        get
        {
            return sfxVolumeSlider.value * masterVolume;
        }
    }

    public float musicVolume
    {
        get
        {
            return musicVolumeSlider.value * masterVolume;
        }
    }

    public int maxSoundsPerFrame = 10;

    /// <summary>
    /// Counts every PlaySound request that gets past the duplicate check this frame, including ones
    /// the cap keeps silent. Update resets it.
    /// </summary>
    private int numSoundsPlayedThisFrame;
    private int notPlayingCount;
    private int currSynth;
    private int songToPlay;

    private List<string> SoundsPlayedThisFrame = new List<string>();

    /// <summary>
    /// Keyed by the settings string, so each distinct sound is parsed and cached only once, on its
    /// first play.
    /// </summary>
    private Dictionary<string, SfxrSynth> synthDict = new Dictionary<string, SfxrSynth>();

    private void Awake()
    {
        
    }

    // Use this for initialization
    public void Start () {

        // With looping off, a finished clip makes isPlaying false, and Update then plays the track
        // at songToPlay again.
        MusicPlayer.loop = false;

        musicVolumeSlider.value = MusicVolumeDefault;
        sfxVolumeSlider.value = SFXVolumeDefault;
        masterVolumeSlider.value = MasterVolumeDefault;

    }

    // Update is called once per frame
    public void Update () {

        if (MusicPlayer == null) {
            return;
        }
        numSoundsPlayedThisFrame = 0;
        SoundsPlayedThisFrame.Clear();


        // Make Sure the song player is playing, and if not then pick 
        if (Application.isFocused == true && MusicPlayer.isPlaying == false) {
            notPlayingCount++;
            // The player has to be idle for two focused frames in a row before a track starts, so
            // a single idle frame does not restart the music.
            if (notPlayingCount > 1) {
                Random.InitState(Time.frameCount);
                // An index past the end of MusicTracks wraps to the first track.
                if (songToPlay >= MusicTracks.Count ) {
                    songToPlay = 0;
                }
                MusicPlayer.clip = MusicTracks[songToPlay];
                MusicPlayer.Play();

            }
        } else {
            notPlayingCount = 0;
        }

        MusicPlayer.mute = false;
        MusicPlayer.volume = musicVolume;

    }

    
    public void PlaySound(AudioData audioData) {
        if (audioData == null) {
            return;
        }
        if (ApplicationManager.instance.gameManager != null && ApplicationManager.instance.gameManager.catchUpTimeManager.activated) {
            return;
        }

        // The same sound requested twice in one frame plays only once.
        if (SoundsPlayedThisFrame.Contains(audioData.sound) == true) {
            return;
        }
        SoundsPlayedThisFrame.Add(audioData.sound);

        if (!synthDict.ContainsKey(audioData.sound)) {
            SfxrSynth newSynth = new SfxrSynth();
            newSynth.parameters.SetSettingsString(audioData.sound);
            newSynth.CacheSound();
            synthDict.Add(audioData.sound, newSynth);
        }

        // If less than the max sounds in a frame occured, play sound sample
        if (numSoundsPlayedThisFrame < maxSoundsPerFrame) {
            // Effective volume is sfxVolume times the clip's volHighRange, e.g. 0.1 × 0.8 = 0.08.
            synthDict[audioData.sound].parameters.masterVolume = sfxVolume * audioData.volHighRange;
            synthDict[audioData.sound].Play();
        }
        numSoundsPlayedThisFrame++;
    }

    public void PlayMusic(MusicType type) {
        // Stopping only when the type changes lets Update start the new track within two frames,
        // while asking for the current track again leaves it playing.
        if ((int)type != songToPlay) {
            MusicPlayer.Stop();
        }
        songToPlay = (int)type;
    }

    public void PlaySoundFile(AudioClip clip) {

        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated) {
            return;
        }

        SoundPlayer.volume = sfxVolume;
        SoundPlayer.clip = clip;
        SoundPlayer.Play();
    }



}
