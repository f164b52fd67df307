/*
 * Central audio control: mute settings stored in PlayerPrefs, mixer fades between menu and in-game
 * music, and one-shot playback of UI and combat sounds on dedicated AudioSources. Awake restores
 * the saved mute flags and subscribes to scene loads. Each load stores the scene and routes
 * ViewManager's view changes into ChangeViewEvent, which fades mixers down on the loading view and
 * back up elsewhere. Fades are DOTween tweens that write the exposed masterVol parameter through
 * PartMixerManager's current mixer, tracking the last written level per mixer so the next fade
 * starts from it. Voice and beep playback use coroutines and flags to space repeats.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Manager Sound Of All Game
/// </summary>
public class SoundManager : SingletonMono<SoundManager>
{
    [Header("--------------Audio Mixer-------------")]
    public AudioMixer masterMixerMenu;
    public AudioMixer masterMixerIngame;
    public GameObject partMixerMenu;
    public GameObject[] groupAudioMixer;
    public AudioSource[] groupAudioSourceBGM;
    public Transform contaierAudioMixer;
    /// <summary>
    /// Last level written by a menu fade. Each fade starts from here, so an interrupted fade
    /// resumes where it stopped; the initial -80 means the first fade up rises from that level.
    /// </summary>
    private float currentVolumeMenu = -80f;
    private float currentVolumeIngame = -80f;

    [Header("--------------Audio Source-------------")]

    public AudioSource sfxAudioSource;
    public AudioSource sfxImpactAudioSource;
    public AudioSource sfxMoveAudioSource;
    public AudioSource sfxBreathAudioSource;
    public AudioSource sfxBeepAudioSource;
    public AudioSource sfxVoiceCommandAudioSource;

    [Header("--------------Audio Clip-------------")]

    [SerializeField] private AudioClip button_sfx;
    [SerializeField] private AudioClip waveEndSfx;
    [SerializeField] private AudioClip tickInfoSfx;
    [SerializeField] private AudioClip claimRewardSfx;
    [SerializeField] private AudioClip upgradeSfx;
    [SerializeField] private AudioClip openChestSfx;
    [SerializeField] private AudioClip swipeSfx;
    [SerializeField] private AudioClip unlockSfx;
    [SerializeField] private AudioClip recieveRewardSfx;
    [SerializeField] private AudioClip buySuccessSfx;
    [SerializeField] private AudioClip tickOpenChestSfx;
    [SerializeField] private AudioClip levelUpSfx;
    [SerializeField] private AudioClip loseSfx;
    [SerializeField] private AudioClip tickLoseSfx;
    [SerializeField] private AudioClip tickHitGrenade;
    [SerializeField] private AudioClip tickDescription;
    [SerializeField] private AudioClip[] footStepSfx_Concrete;
    [SerializeField] private AudioClip[] footStepSfx_Dirt;
    [SerializeField] private AudioClip[] footStepSfx_Metal;
    [SerializeField] private AudioClip footStepSfx_Stop;
    [SerializeField] private AudioClip breathHealthSfx;
    [SerializeField] private AudioClip[] playerDeadSfx;
    [SerializeField] private AudioClip[] playerGruntSfx;
    [SerializeField] private AudioClip beepSfx;
    [SerializeField] private AudioClip[] bulletZipSfx;
    [SerializeField] private AudioClip metalSfx;
    [SerializeField] private AudioClip concreteSfx;
    [SerializeField] private AudioClip dirtSfx;
    [SerializeField] private AudioClip[] grenadeSfx;
    [SerializeField] private AudioClip[] coverSfx;

    /// <summary>
    /// Targets of the menu and in-game fades up; volumeLow is the target of every fade down.
    /// </summary>
    [SerializeField] private float volumeMenu;
    [SerializeField] private float volumeIngame;
    public bool isMuteSFX = false;
    public bool isMuteBGM = false;
    private Scene scene;
    private bool isGrenade;
    private bool isPlayVoiceCommand;
    [SerializeField] private float volumeLow = -80f;
    private void Awake()
    {
        SceneManager.sceneLoaded += OnScenceLoaded;

        // A saved value above 0 means muted. Missing keys are left alone, so the flags keep their
        // defaults (not muted).
        if (PlayerPrefs.HasKey("SFX"))
        {
            if (PlayerPrefs.GetInt("SFX") > 0)
            {
                OnToggleSFX(true);
            }
            else
            {
                OnToggleSFX(false);
            }
        }
        if (PlayerPrefs.HasKey("BGM"))
        {
            if (PlayerPrefs.GetInt("BGM") > 0)
            {
                OnToggleBGM(true);
            }
            else
            {
                OnToggleBGM(false);
            }
        }
    }

    /// <summary>
    /// true mutes: stores 1 and zeroes the volume of every background music source directly instead
    /// of pausing them.
    /// </summary>
    public void OnToggleBGM(bool isMute_)
    {
        isMuteBGM = isMute_;
        if (!isMute_)
        {
            PlayerPrefs.SetInt("BGM", 0);
            foreach (var t in groupAudioSourceBGM)
            {
                t.volume = 1f;
            }
        }
        else
        {
            PlayerPrefs.SetInt("BGM", 1);
            foreach (var t in groupAudioSourceBGM)
            {
                t.volume = 0f;
            }
        }
    }
    /// <summary>
    /// true mutes by pausing the AudioListener, which silences every source except those with
    /// ignoreListenerPause. The music sources are given that flag here, so music keeps playing
    /// while sound effects are muted.
    /// </summary>
    public void OnToggleSFX(bool isMute_)
    {
        isMuteSFX = isMute_;
        if (!isMute_)
        {
            PlayerPrefs.SetInt("SFX", 0);
            AudioListener.pause = false;
        }
        else
        {
            PlayerPrefs.SetInt("SFX", 1);
            AudioListener.pause = true;
            foreach (var t in groupAudioSourceBGM)
            {
                t.ignoreListenerPause = true;
            }
        }
    }
    private void ChangeViewEvent(ViewIndex _viewIndex)
    {
        switch (_viewIndex)
        {
            // AudioListener.volume is global, so this silences everything, music included. The
            // in-game mixer is faded too only when the menu part is inactive, i.e. after an
            // in-game scene has hidden it.
            case ViewIndex.LoadingView:
                AudioListener.volume = 0f;
                foreach (var t in groupAudioSourceBGM)
                {
                    t.ignoreListenerPause = true;
                }

                ChangeVolumeMenuDown();
                if (!partMixerMenu.activeSelf)
                {
                    ChangeVolumeIngameDown();
                }
                StopAllSFX();
                break;
            case ViewIndex.BootView:
                // A stored 0 means sound effects are not muted. A missing key also reads as 0, so
                // the volume is restored then as well.
                if (PlayerPrefs.GetInt("SFX") == 0)
                {
                    AudioListener.volume = 1f;
                }
                break;
            default:
                if (PlayerPrefs.GetInt("SFX") == 0)
                {
                    AudioListener.volume = 1f;
                }

                ChangeVolumeMenuUp();
                if (!partMixerMenu.activeSelf)
                {
                    partMixerMenu.SetActive(true);
                }
                break;
        }
    }

    private void OnScenceLoaded(Scene s, LoadSceneMode mode)
    {
        // Stored so TickHitGrenadeSFX can check the current scene name.
        scene = s;
        SingletonMono<ViewManager>.instance.ChangeViewEvent += ChangeViewEvent;
        // Buffer and BootScene deactivate every child of the mixer container. Any other scene
        // counts as in-game: the menu part is hidden, the first mixer group is activated and
        // in-game music fades up.
        if (s.name == "Buffer" || s.name == "BootScene")
        {
            if (contaierAudioMixer.childCount > 0)
            {
                foreach (Transform t in contaierAudioMixer)
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            partMixerMenu.SetActive(false);
            groupAudioMixer[0].SetActive(true);
            StartMusicInGame();
        }
    }

    public void SetVolumeLayer(string nameVol, float volume_)
    {
        SingletonMono<LayerMixerManager>.instance.layersMixer.SetFloat(nameVol, volume_);
    }
    public void SetVolumePart(string nameVol, float volume_)
    {
        SingletonMono<PartMixerManager>.instance.masterMixer.SetFloat(nameVol, volume_);
    }
    public void ChangeVolumeMenuUp()
    {
        // Assigns the menu mixer first, so SetVolumePart writes masterVol into it. The fade runs
        // from currentVolumeMenu to volumeMenu over 3.5 seconds, saving each step.
        SingletonMono<PartMixerManager>.instance.masterMixer = masterMixerMenu;
        var volume = currentVolumeMenu;
        DOTween.To(() => volume, x => volume = x, volumeMenu, 3.5f).OnUpdate(() =>
        {

            SetVolumePart("masterVol", volume);
            currentVolumeMenu = volume;
        });
    }
    public void ChangeVolumeMenuDown()
    {
        // Does not reassign the mixer, so it writes into whichever mixer PartMixerManager holds at
        // that moment.
        var volume = currentVolumeMenu;
        DOTween.To(() => volume, x => volume = x, volumeLow, 3.4f).OnUpdate(() =>
        {
            SetVolumePart("masterVol", volume);
            currentVolumeMenu = volume;
        });
    }


    public void ChangeVolumeIngameUp()
    {
        // Same as the menu fade, but with the in-game mixer, volumeIngame and a 4-second duration.
        SingletonMono<PartMixerManager>.instance.masterMixer = masterMixerIngame;
        var volume = currentVolumeIngame;
        DOTween.To(() => volume, x => volume = x, volumeIngame, 4f).OnUpdate(() =>
        {
            SetVolumePart("masterVol", volume);
            currentVolumeIngame = volume;
        });
    }
    public void ChangeVolumeIngameDown()
    {
        var volume = currentVolumeIngame;
        DOTween.To(() => volume, x => volume = x, volumeLow, 3f).OnUpdate(() =>
        {
            SetVolumePart("masterVol", volume);
            currentVolumeIngame = volume;
        });
    }

    public void StartMusicInGame()
    {
        ChangeVolumeIngameUp();
        // The snapshot is applied right away, while the fade up is still running.
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Parts Mute");
    }

    /// <summary>
    /// Stops only the breath, beep, voice and impact sources; the UI source and the footstep source
    /// are left playing.
    /// </summary>
    public void StopAllSFX()
    {
        StopBreathSFX();
        StopBeepSFX();
        StopVoiceCommandSFX();
        StopImpactSFX();
    }
    public void StopSfx()
    {
        // The zero volume persists until StartSfx restores it, so every UI one-shot below stays
        // silent meanwhile.
        sfxAudioSource.volume = 0f;
        sfxAudioSource.Stop();
    }
    public void StartSfx()
    {
        sfxAudioSource.volume = 1f;
    }
    public void StopBreathSFX()
    {
        // Each Stop method zeroes its source; the matching Play methods set the volume again
        // before playing.
        sfxBreathAudioSource.volume = 0f;
        sfxBreathAudioSource.Stop();
    }
    public void StopBeepSFX()
    {
        sfxBeepAudioSource.volume = 0f;
        sfxBeepAudioSource.Stop();
    }
    public void StopVoiceCommandSFX()
    {
        sfxVoiceCommandAudioSource.volume = 0f;
        sfxVoiceCommandAudioSource.Stop();
    }

    public void StopImpactSFX()
    {
        sfxImpactAudioSource.volume = 0f;
        sfxImpactAudioSource.Stop();
    }
    /// <summary>
    /// Material 1 is concrete, 2 dirt, 3 metal and 4 the stop step; any other value plays nothing.
    /// Pitch is 0.9 + pitch × Random.value, so the defaults give 0.9 to 1.0.
    /// </summary>
    public void PlayMoveSFX(int meterial = 1, float pitch = 0.1f, float volume = 0.6f)
    {
        AudioClip arr = null;
        switch (meterial)
        {
            case 1:
                sfxMoveAudioSource.volume = volume;
                arr = footStepSfx_Concrete[Random.Range(0, footStepSfx_Concrete.Length)];
                sfxMoveAudioSource.pitch = 0.9f + pitch * Random.value;
                sfxMoveAudioSource.PlayOneShot(arr);
                break;
            case 2:
                sfxMoveAudioSource.volume = volume;
                arr = footStepSfx_Dirt[Random.Range(0, footStepSfx_Dirt.Length)];
                sfxMoveAudioSource.pitch = 0.9f + pitch * Random.value;
                sfxMoveAudioSource.PlayOneShot(arr);
                break;
            case 3:
                sfxMoveAudioSource.volume = volume;
                arr = footStepSfx_Metal[Random.Range(0, footStepSfx_Metal.Length)];
                sfxMoveAudioSource.pitch = 0.9f + pitch * Random.value;
                sfxMoveAudioSource.PlayOneShot(arr);
                break;
            case 4:
                sfxMoveAudioSource.volume = volume;
                arr = footStepSfx_Stop;
                sfxMoveAudioSource.pitch = 0.9f + pitch * Random.value;
                sfxMoveAudioSource.PlayOneShot(arr);
                break;
        }
    }

    public void PlayPlayerHitImpactSFX(int hp)
    {
        // On death the breath source is cut, a grunt plays on it and a death clip plays on the
        // beep source at 0.8.
        if (hp <= 0)
        {
            sfxBreathAudioSource.Stop();
            sfxBreathAudioSource.volume = 1f;
            AudioClip arr = playerGruntSfx[Random.Range(0, playerGruntSfx.Length)];
            sfxBreathAudioSource.PlayOneShot(arr);
            sfxBeepAudioSource.volume = 0.8f;
            AudioClip arrDead = playerDeadSfx[Random.Range(0, playerDeadSfx.Length)];
            sfxBeepAudioSource.PlayOneShot(arrDead);
        }
        else
        {
            // While alive, a grunt plays only if the breath source is idle, so rapid hits don't
            // stack grunts.
            if (sfxBreathAudioSource.isPlaying == false)
            {
                sfxBreathAudioSource.volume = 1f;
                AudioClip arr = playerGruntSfx[Random.Range(0, playerGruntSfx.Length)];
                sfxBreathAudioSource.PlayOneShot(arr);
            }
        }
    }
    public void PlayImpactSFX()
    {
        sfxImpactAudioSource.volume = 0.6f;
        // Integer Random.Range excludes the upper bound, giving 0 to 4. Bullet zips are picked on
        // 3 and 4, so two chances in five.
        int random = Random.Range(0, 5);
        switch (random)
        {
            case 0:
                sfxImpactAudioSource.PlayOneShot(metalSfx);
                break;
            case 1:
                sfxImpactAudioSource.PlayOneShot(concreteSfx);
                break;
            case 2:
                sfxImpactAudioSource.PlayOneShot(dirtSfx);
                break;
            case 3:
                sfxImpactAudioSource.PlayOneShot(bulletZipSfx[Random.Range(0, bulletZipSfx.Length)]);
                break;
            case 4:
                sfxImpactAudioSource.PlayOneShot(bulletZipSfx[Random.Range(0, bulletZipSfx.Length)]);
                break;
            case 5:
                sfxImpactAudioSource.PlayOneShot(bulletZipSfx[Random.Range(0, bulletZipSfx.Length)]);
                break;
        }
    }

    public void PlayBeepSFX()
    {
        sfxBeepAudioSource.volume = 0.8f;
        StartCoroutine(DelayBeepSFX());
    }

    private IEnumerator DelayBeepSFX()
    {
        // Plays two beeps one second apart.
        sfxBeepAudioSource.PlayOneShot(beepSfx);
        yield return new WaitForSeconds(1f);
        sfxBeepAudioSource.PlayOneShot(beepSfx);
    }
    public void PlayVoiceGrenadeSFX()
    {
        sfxVoiceCommandAudioSource.volume = 1f;
        // isGrenade blocks repeats for 2 seconds after a grenade line starts; the volume is still
        // set when a call is skipped.
        if (!isGrenade) StartCoroutine(TimeDelayGrenade());
    }
    IEnumerator TimeDelayGrenade()
    {
        isGrenade = true;
        sfxVoiceCommandAudioSource.PlayOneShot(grenadeSfx[Random.Range(0, SingletonMono<SoundManager>.instance.grenadeSfx.Length)]);
        yield return new WaitForSeconds(2f);
        isGrenade = false;
    }
    public void PlayVoiceCommandSFX()
    {

        sfxVoiceCommandAudioSource.volume = 0.25f;
        if (!isPlayVoiceCommand)
        {
            StopCoroutine(DelayPlayVoiceCommand());
            StartCoroutine(DelayPlayVoiceCommand());
        }
    }

    private IEnumerator DelayPlayVoiceCommand()
    {
        // The flag blocks new calls for a random 2 to 3 seconds. Random.Range(0, 2) returns 0 or
        // 1, so half the calls play a cover line.
        isPlayVoiceCommand = true;
        int randomPlayVoice = Random.Range(0, 2);
        if (randomPlayVoice == 1) sfxVoiceCommandAudioSource.PlayOneShot(coverSfx[Random.Range(0, coverSfx.Length)]);
        float timDelay = Random.Range(2f, 3f);
        yield return new WaitForSeconds(timDelay);
        isPlayVoiceCommand = false;
    }
    public void WaveEndSFX()
    {
        // All UI sounds share sfxAudioSource, so StopSfx silences them together.
        sfxAudioSource.PlayOneShot(waveEndSfx);
    }
    public void TickInfoSFX()
    {
        sfxAudioSource.PlayOneShot(tickInfoSfx);
    }
    public void ClaimRewardSFX()
    {
        sfxAudioSource.PlayOneShot(claimRewardSfx);
    }
    public void UpgradeSuccessSFX()
    {
        sfxAudioSource.PlayOneShot(upgradeSfx);
    }
    public void OpenChestSFX()
    {
        sfxAudioSource.PlayOneShot(openChestSfx);
    }
    public void SwipeSFX()
    {
        sfxAudioSource.PlayOneShot(swipeSfx);
    }
    public void UnlockSFX()
    {
        sfxAudioSource.PlayOneShot(unlockSfx);
    }
    public void RecieveRewardSFX()
    {
        sfxAudioSource.PlayOneShot(recieveRewardSfx);
    }
    public void BuySuccessSFX()
    {
        sfxAudioSource.PlayOneShot(buySuccessSfx);
    }
    public void TickOpenChestSFX()
    {
        sfxAudioSource.PlayOneShot(tickOpenChestSfx);
    }
    public void LevelUpSFX()
    {
        sfxAudioSource.PlayOneShot(levelUpSfx);
    }
    public void WaveLoseSFX()
    {
        sfxAudioSource.PlayOneShot(loseSfx);
    }
    public void TickLoseSFX()
    {
        sfxAudioSource.PlayOneShot(tickLoseSfx);
    }
    public void TickHitGrenadeSFX()
    {
        // Skipped while the Buffer scene is loaded.
        if (scene.name != "Buffer") sfxAudioSource.PlayOneShot(tickHitGrenade);
    }
    public void TickDescriptionSFX()
    {
        sfxAudioSource.PlayOneShot(tickDescription);
    }
    public void ButtonSFX()
    {
        sfxAudioSource.PlayOneShot(button_sfx);
    }
}
