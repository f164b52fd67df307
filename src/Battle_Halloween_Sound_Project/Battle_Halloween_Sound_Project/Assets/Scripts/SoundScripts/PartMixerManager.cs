/*
 * Singleton that switches masterMixer to a named snapshot using a 0.01-second transition.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PartMixerManager : SingletonMono <PartMixerManager>
{
    public AudioMixer masterMixer;

    public void SetSnapShot (string snapShotName)
    {
        masterMixer.FindSnapshot(snapShotName).TransitionTo(0.01f);
    }
}
