using System;
using PathologicalGames;
using UnityEngine;

/// <summary>The base of the player's guns: clip and reserve, fire rate, accuracy and recoil, reload, zoom and the shot's effects.</summary>
public abstract class WeaponAbstract : MonoBehaviour
{
    [Header("--------------------------WEAPON--------------------------------- ")]
    public WeaponType weaponType;
    public Sprite spriteWeapon;
    public Animation WeaponAnimationComponent;
    public AudioSource audioSource;
    public AudioClip[] fireSound;
    public AudioClip reloadSound;
    [Tooltip("Local rotation of the gun while the player hides in cover")]
    public Vector3 coverLocalRotation;
    public bool isCrosshair = true;
    [Tooltip("Field of view taken off by the zoom button, 0: the gun has no zoom")]
    public float zoom;

    [Header("--------------------------AMMO--------------------------------- ")]
    public int countBulletCurent;
    public int clipSizeBullet;
    public int totalBullet;
    public int numberNeedReload;
    public bool reloadAutomatically = true;
    public bool infiniteAmmo;
    public float reloadTime;
    public float reloadTimeUI;

    [Header("--------------------------FIRE--------------------------------- ")]
    public int idWeapon;
    public int damage;
    public float range;
    public float criticalRate;
    public LayerMask layerMaskShot = -1;
    public float actualROF;
    public float fireTimer;
    public bool canFire = true;
    public bool isFire;
    public bool reloading;
    public bool ready;
    public bool isZoom;
    public bool isWeaponSniper;
    public bool isRejectshell;

    [Header("--------------------------ACCURACY--------------------------------- ")]
    public float accuracy;
    public float currentAccuracy;
    public float accuracyDropPerShot = 1f;
    public float accuracyRecoverRate = 10f;
    public float crosshairCurentDrop;
    public float crosshairDropPerShot = 1f;
    public float crosshairRecoverRate = 5f;

    [Header("--------------------------EFFECT--------------------------------- ")]
    public Transform transMuzzle;
    public Transform transShell;
    public Transform prefabProjectile;
    public Transform prefabImpactEnemy;
    public Transform prefabImpactMetal;
    public Transform prefabImpactDirt;
    public Transform prefabImpactConcrete;
    public Transform prefabImpactShield;
    public Transform tracerPrefab;
    public Transform smokePrefab;
    public Transform shellPrefab;
    public float minEjectForce = 1f;
    public float maxEjectForce = 2f;

    [HideInInspector]
    public WeaponControl weaponControl;
    protected ShotAlgorithm shotAlgorithm;
    private bool wasReloading;

    public event Action onStartReload;
    public event Action onReady;
    public event Action onRejectShell;
    public event Action<int, int> onUpdateAmoEvent;
    public event Action<bool, bool> onZoomEvent;

    public bool IsLoading { get { return reloading; } }

    public virtual void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
    {
        weaponControl = wpc;
        idWeapon = configWeapon.id;
        weaponType = configWeapon.weaponType;
        damage = Mathf.CeilToInt(configWeapon.damage * (float)weaponLevelData.damageUI / configWeapon.progressDamage);
        accuracy = Mathf.Min(100f, configWeapon.accuracy * weaponLevelData.accuracyUI / configWeapon.progressAccuracy);
        currentAccuracy = accuracy;
        range = configWeapon.range;
        actualROF = configWeapon.rateOfFire;
        fireTimer = actualROF;
        clipSizeBullet = configWeapon.clipSizeBullet;
        countBulletCurent = clipSizeBullet;
        totalBullet = configWeapon.total_bullet;
        reloadTime = reloadTimeUI = configWeapon.replaceBulletTime;
        criticalRate = configWeapon.criticalRate * weaponLevelData.criticalUI / configWeapon.progressCritical;
        ApplyItemSupport();
    }

    // The support items chosen for the match act on the gun by their value: Damage Buff and Rapid Fire add that percent
    // to the damage and the rate of fire, Double Critical multiplies the critical rate.
    private void ApplyItemSupport()
    {
        foreach (ItemBattleData item in SingletonMono<GameManager>.instance.currentMatchData.listItemSupport)
        {
            int value = ConfigManager.configItemBattle.GetRecord(item.id).value;
            switch (item.itemFunctionType)
            {
                case ItemFunctionType.damage_buff:
                    damage = Mathf.CeilToInt(damage * (1f + value / 100f));
                    break;
                case ItemFunctionType.rate_of_fire_buff:
                    actualROF /= 1f + value / 100f;
                    break;
                case ItemFunctionType.double_critical:
                    criticalRate *= value;
                    break;
            }
        }
    }

    // Each frame while the gun is in hand (WeaponControl): the fire timer runs, aim and recoil recover.
    public virtual void OnUpdate()
    {
        fireTimer += Time.deltaTime;
        currentAccuracy = Mathf.MoveTowards(currentAccuracy, accuracy, accuracyRecoverRate * Time.deltaTime);
        crosshairCurentDrop = Mathf.MoveTowards(crosshairCurentDrop, 0f, crosshairRecoverRate * Time.deltaTime);
        if (wasReloading && !reloading && onReady != null)
        {
            onReady();
        }
        wasReloading = reloading;
    }

    public virtual void FireDown()
    {
        isFire = true;
    }

    public virtual void FireUp()
    {
        isFire = false;
    }

    // After the shot itself: the muzzle smoke.
    public virtual void FireHandle()
    {
        SpawnEffect(smokePrefab, transMuzzle);
    }

    public virtual void Reload()
    {
        OnZoom(false);
        reloading = true;
        fireTimer = -reloadTime;
        if (onStartReload != null)
        {
            onStartReload();
        }
    }

    // The reload button: the gun itself starts the reload when its clip can take more.
    public virtual void ReloadFromUI()
    {
        if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
        {
            OnZoom(false);
            if (onStartReload != null)
            {
                onStartReload();
            }
        }
    }

    public virtual void OnZoom()
    {
        OnZoom(!isZoom);
    }

    public virtual void OnZoom(bool isZoom)
    {
        if (this.isZoom == isZoom)
        {
            return;
        }
        this.isZoom = isZoom;
        SingletonMono<PlayerControl>.instance.thirdCameraControl.ZoomCamera(isZoom);
        if (onZoomEvent != null)
        {
            onZoomEvent(isZoom, isWeaponSniper);
        }
    }

    public void UpdateAmmoText()
    {
        if (onUpdateAmoEvent != null)
        {
            onUpdateAmoEvent(countBulletCurent, totalBullet);
        }
    }

    // The bolt is worked after a shot: the spent shell flies out.
    protected void OnRejectShell()
    {
        if (onRejectShell != null)
        {
            onRejectShell();
        }
        Transform shell = SpawnEffect(shellPrefab, transShell);
        Rigidbody body = shell.GetComponent<Rigidbody>();
        if (body != null)
        {
            body.velocity = transShell.right * UnityEngine.Random.Range(minEjectForce, maxEjectForce);
        }
    }

    protected void CreatePrefabPool(Transform prefab)
    {
        if (prefab == null)
        {
            return;
        }
        SpawnPool pool = PoolManager.Pools["PoolBulletPlayer"];
        if (!pool.prefabPools.ContainsKey(prefab.name))
        {
            PrefabPool prefabPool = new PrefabPool(prefab)
            {
                preloadAmount = 5,
                limitAmount = 20,
                limitInstances = true,
                limitFIFO = true,
                cullDespawned = false
            };
            pool.CreatePrefabPool(prefabPool);
        }
    }

    private Transform SpawnEffect(Transform prefab, Transform point)
    {
        SpawnPool pool = PoolManager.Pools["PoolBulletPlayer"];
        Transform effect = pool.Spawn(prefab, point.position, point.rotation);
        pool.Despawn(effect, 1f);
        return effect;
    }
}
