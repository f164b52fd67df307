/*
 * Thrown enemy grenade that arcs to a slightly randomized point with a DOTween jump while
 * spinning, then slides a little and starts beeping. Start begins one `waitTime` countdown and
 * landing begins a second one. Whichever runs out first explodes the grenade, and the Destroy in
 * Explode ends the other. Every sound path, the explosion and the countdown ending are skipped
 * once the mission has ended.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EnemyGrenade : MonoBehaviour
{
    public float waitTime = 5;

    public Transform explosion;

    public AudioSource grenadeAudio;
    public AudioClip grenadeSound, explosionSound;

    [SerializeField] private int damage;

    [SerializeField] private float range = 50;

    void Awake()
    {
    }

    void Start()
    {
        StartCoroutine(WaitAndDestroy());
    }

    public void SetupData(DataEnemyGrenade data)
    {
        damage = data.damage;
        range = data.radius;
    }


    public void JumpToTarget(Vector3 target)
    {

        // Scatters the landing point by up to one unit in x and z; height is kept as given.
        Vector3 randomPos = new Vector3(target.x + Random.Range(-1f, 1f), target.y, target.z + Random.Range(-1f, 1f));
        
        Tween rotateTw = transform.DORotate(new Vector3(180, 0, 0), 0.5f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);

        Vector3 direction = (randomPos - transform.position).normalized;

        transform.forward = direction;

        // Only an upward climb to the target adds to the arc height; lower targets add nothing.
        float yTargetPos = target.y - transform.position.y;
        if (yTargetPos <= 0)
        {
            yTargetPos = 0;
        }

        float dis = Vector3.Distance(randomPos, transform.position);

        float height;

        if (dis <= 8)
        {
            height = 2;
        }else
        {
            height = Random.Range(2f, 5f);
        }

        height = height + yTargetPos;

        // Takes the launch speed v = √(2gh) and the time to apex v/g, and uses that time as the
        // whole jump duration. For a height of 2, v ≈ 6.26 and the time ≈ 0.64 s.
        float vf = Mathf.Sqrt(height * 2 * 9.8f);
        float time = vf / 9.8f;

        transform.DOJump(randomPos, height, 1, time, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The grenade is instantiated without a parent, so the local move works in world
            // space. It slides one horizontal unit along the throw direction, then stops the spin.
            transform.DOLocalMove(transform.position + new Vector3(direction.x, 0, direction.z), 0.5f, false).OnComplete(() =>
            {
                rotateTw.Kill();
            });
            EnemyGrenade grenade = transform.GetComponent<EnemyGrenade>();
            grenade.PlayContactSound();
        });
    }

    private void Explode()
    {
        if (MissionManager.instance.isEndMission) return;

        if (Vector3.Distance(SingletonMono<PlayerControl>.instance.GetPlayerPosHealth(), transform.position) <= range)
        {
            SingletonMono<PlayerControl>.instance.OnTakeDamage(damage);

            SingletonMono<SoundManager>.instance.TickHitGrenadeSFX();
        }

        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
    }

    IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(waitTime);

        // The beep is stopped only on this timer path.
        if (!MissionManager.instance.isEndMission)
        {
            SingletonMono<SoundManager>.instance.StopBeepSFX();
            Explode();
        }
    }

    public void PlayContactSound()
    {
        if (MissionManager.instance.isEndMission) return;


        StartCoroutine(WaitAndDestroy());

        SingletonMono<SoundManager>.instance.PlayBeepSFX();
        // The int overload of Random.Range gives a repeat interval of 2, 3 or 4 seconds, and the
        // first rattle plays after 0.02 s.
        InvokeRepeating("PlayGrenadeCollider", 0.02f, Random.Range(2, 5));
    }

    void PlayGrenadeCollider()
    {
        if (MissionManager.instance.isEndMission) return;


        grenadeAudio.clip = grenadeSound;
        // Pitch varies between 0.9 and 1.0 for each rattle.
        grenadeAudio.pitch = 0.9f + 0.1f * Random.value;
        grenadeAudio.Play();
    }

}
