/*
 * Moves one detachable shield panel. CallShieldUp places it 5 units ahead in its parent's space,
 * turns it, drops it to world height 0 in 0.2 s, switches the FXV effect on and unparents it so it
 * stays put. Update counts the time it has been up and calls CallShieldBack once ConfigManager's
 * timeShieldDown is reached, and touching a boss body part does the same. CallShieldBack switches
 * the effect off, sinks the panel to y -5, then reattaches and hides it.
 */
using DG.Tweening;
using FXV;
using UnityEngine;

public class BossSpiderMachineShield : MonoBehaviour
{
    private Transform trans;
    private FXVShield fXVShield;
    private float dotweenFloat;

    public Transform parentTrans;
    public ParticleSystem particleSystemShieldUp;
    public bool isShieldUsed;
    public float timeCountDown;

    // Audio Shield Boss
    [SerializeField]
    private AudioSource spiderMachineShieldAudioSource;

    [SerializeField]
    private AudioClip shieldUpClip;

    [SerializeField]
    private AudioClip shieldDropClip;

    private void Awake()
    {
        trans = transform;
        fXVShield = GetComponentInChildren<FXVShield>();
    }

    private void Start()
    {
        fXVShield.SetShieldActive(false, true);
    }

    public void CallShieldUp(Vector3 playerDir)
    {
        OnPlayShieldUpClip();
        gameObject.SetActive(true);
        particleSystemShieldUp.Play(true);
        trans.localPosition = new Vector3(0, 0, 5);

        Quaternion rot = Quaternion.LookRotation(-playerDir, Vector3.up);
        // A 180 degree step covers any angle, so this sets the rotation outright, with the panel's
        // forward axis opposite playerDir.
        trans.rotation = Quaternion.RotateTowards(trans.rotation, rot, 180);

        timeCountDown = 0;

        trans.DOMoveY(0, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            fXVShield.SetShieldActive(true, true);
        });

        // Detached after the drop tween starts, so the boss can move away while the panel stays in
        // place.
        trans.SetParent(null);

        isShieldUsed = true;
    }

    public void CallShieldBack()
    {
        timeCountDown = 0;

        if (isShieldUsed)
        {
            OnPlayShieldDropClip();
        }

        // The 0.05 s tween on dotweenFloat only delays the switch-off; isShieldUsed turns false
        // only after the sink finishes, about 0.55 s later.
        DOTween.To(() => dotweenFloat, x => dotweenFloat = x, 52, 0.05f).OnComplete(() =>
        {
            fXVShield.SetShieldActive(false, true);
            trans.DOMoveY(-5, 0.5f).OnComplete(() =>
            {
                trans.SetParent(parentTrans);
                trans.localPosition = new Vector3(0, 0, 5);

                isShieldUsed = false;

                gameObject.SetActive(false);
            });
        });
    }

    private void Update()
    {
        if (isShieldUsed)
        {
            timeCountDown += Time.deltaTime;
        }

        if (timeCountDown >= ConfigManager.configDefault.timeShieldDown)
        {
            CallShieldBack();
        }
    }

    private void OnPlayShieldUpClip()
    {
        spiderMachineShieldAudioSource.PlayOneShot(shieldUpClip);
    }

    private void OnPlayShieldDropClip()
    {
        spiderMachineShieldAudioSource.PlayOneShot(shieldDropClip);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<BossSpiderMachineBodyPart>())
        {
            CallShieldBack();
        }
    }
}
