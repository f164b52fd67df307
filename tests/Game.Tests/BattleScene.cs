/// <summary>The player's half of a battle scene, as the engine scene holds it: the start point and two covers, the player
/// rig (motor, health, guns, camera with the hands), the input, the pools (with the enemies' hubs) and the HUD.</summary>
static class BattleScene
{
    public const string PlayerSide = """
      {"name": "Start", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": -10}}}]},
      {"name": "Covers", "children": [
        {"name": "Cover1", "components": [{"type": "PlayerCover", "fields": {"isPlayerCover": true, "hideState": "CROUCH", "aimState": "NORMAL", "transForward": "Covers/Cover1/Stand"}}],
         "children": [{"name": "Stand", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": -1}}}]}]},
        {"name": "Cover2", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 5, "y": 0, "z": 0}}},
          {"type": "PlayerCover", "fields": {"isPlayerCover": true, "hideState": "CROUCH", "aimState": "NORMAL", "transForward": "Covers/Cover2/Stand"}}],
         "children": [{"name": "Stand", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 0, "z": -1}}}]}]} ]},
      {"name": "Player", "components": [{"type": "NavMeshAgent"}, {"type": "PlayerHealth"},
        {"type": "CharacterMotor", "fields": {"thirdPersonCamera": "Player/Camera"}},
        {"type": "WeaponControl", "fields": {"weaponRoot": "Player/Camera/Hands/Tilt/Breath/Sway/Weapons"}},
        {"type": "PlayerControl", "fields": {"playerHealth": "Player", "characterMotor": "Player", "thirdCameraControl": "Player/Camera", "weaponControl": "Player", "anchorPosShootEnemy": "Player/Head"}},
        {"type": "PlayerStartAction", "fields": {"m_Agent": "Player", "thirdPersonCamera": "Player/Camera"}}],
       "children": [
        {"name": "Head", "components": [{"type": "Transform", "fields": {"localPosition": {"x": 0, "y": 1.7, "z": 0}}}]},
        {"name": "Camera", "tag": "MainCamera", "components": [{"type": "Camera"}, {"type": "PostProcessLayer"},
          {"type": "ThirdPersonCamera", "fields": {"characterMotor": "Player", "Target": "Player", "_camera": "Player/Camera", "weaponControl": "Player"}}],
         "children": [{"name": "Hands", "components": [{"type": "PlayerStateAnimControl", "fields": {"weaponControl": "Player", "characterMotor": "Player"}}],
           "children": [{"name": "Tilt", "components": [{"type": "WeaponTilt"}], "children": [{"name": "Breath", "components": [{"type": "WeaponBreathEffect"}],
             "children": [{"name": "Sway", "components": [{"type": "Animation"}, {"type": "WeaponMoveAnim", "fields": {"weaponRoot": "Player/Camera/Hands/Tilt/Breath/Sway/Weapons"}}],
               "children": [{"name": "Weapons"}]}]}]}]}]} ]},
      {"name": "InputManager", "components": [{"type": "InputManager"}]},
      {"name": "InGameManager", "components": [{"type": "InGameManager"}]},
      {"name": "PoolBulletPlayer", "components": [{"type": "SpawnPool", "fields": {"poolName": "PoolBulletPlayer"}}]},
      {"name": "PoolBulletEnemy", "components": [{"type": "SpawnPool", "fields": {"poolName": "PoolBulletEnemy"}}]},
      {"name": "PoolInGameUI", "components": [{"type": "SpawnPool", "fields": {"poolName": "PoolInGameUI",
          "_perPrefabPoolOptions": [{"prefab": "PoolInGameUI/prefabEnemyHub"}, {"prefab": "PoolInGameUI/prefabEnemyTransporterHub"}, {"prefab": "PoolInGameUI/prefabRewardKillEnemy"}]}}],
       "children": [
        {"name": "prefabEnemyHub", "active": false, "components": [{"type": "EnemyNormalHub", "fields": {"groupHub": "PoolInGameUI/prefabEnemyHub/Group"}}], "children": [{"name": "Group"}]},
        {"name": "prefabEnemyTransporterHub", "active": false, "components": [{"type": "EnemyNormalHub", "fields": {"groupHub": "PoolInGameUI/prefabEnemyTransporterHub/Group"}}], "children": [{"name": "Group"}]},
        {"name": "prefabRewardKillEnemy", "active": false, "components": [{"type": "CanvasGroup"}, {"type": "PrefabRewardKillEnemy", "fields": {"arrayText": ["HEADSHOT", "DOUBLE KILL", "TRIPLE KILL", "ULTRA KILL", "RAMPAGE", "MULTI KILL", "CASH"]}}]} ]},
      {"name": "UIIngame", "components": [{"type": "Canvas"}, {"type": "UIIngame", "fields": {
          "crossHairs": ["UIIngame/CrossHairs/Auto", "UIIngame/CrossHairs/Hand", "UIIngame/CrossHairs/Shotgun", "UIIngame/CrossHairs/Machine", "UIIngame/CrossHairs/Sniper"],
          "sniperCrossHair": "UIIngame/SniperCrossHair", "imgCover": "UIIngame/BtnCover", "goNormalUIContainer": "UIIngame/Normal",
          "rectContainEquippedItemButton": "UIIngame/Normal/Items", "txtCurrentAmo": "UIIngame/Normal/TxtAmmo", "lbHealth": "UIIngame/Normal/TxtHealth"}}],
       "children": [
        {"name": "CrossHairs", "children": [{"name": "Auto", "components": [{"type": "CrossHairControl"}]}, {"name": "Hand", "components": [{"type": "CrossHairControl"}]},
          {"name": "Shotgun", "components": [{"type": "CrossHairControl"}]}, {"name": "Machine", "components": [{"type": "CrossHairControl"}]},
          {"name": "Sniper", "components": [{"type": "CrossHairControl"}]}]},
        {"name": "SniperCrossHair", "components": [{"type": "CrossHairSniperControl"}]},
        {"name": "BtnCover", "components": [{"type": "Image"}, {"type": "Button", "fields": {"onClick": "UIIngame.OnToggleCover"}}]},
        {"name": "Normal", "children": [{"name": "Items"}, {"name": "TxtAmmo", "components": [{"type": "Text"}]}, {"name": "TxtHealth", "components": [{"type": "Text"}]}]} ]}
    """;
}
