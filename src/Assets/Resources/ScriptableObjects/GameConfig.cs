/*
 * ScriptableObject asset holding every config section as a serialized field, created from the
 * "Create GameConfig" asset menu entry. Global reads it through m_config and exposes most sections
 * statically, but modelConfig and assetBundleConfig have no Global shortcut.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "GameConfig", menuName = "Create GameConfig", order = 1)]
public class GameConfig : ScriptableObject
{
    public MissionConfig missionConfig;
    public CollectionConfig collectionConfig;
    public MemberConfig memberConfig;
    public LevelConfig levelConfig;
    public ZoneConfig zoneConfig;
    public GadgetConfig gadgetConfig;
    public RewardConfig rewardConfig;
    public HelicopterConfig helicopterConfig;
    public PlayerSkinConfig skinConfig;
    public NewsConfig newsConfig;
    public ModelConfig modelConfig;
    public TimerConfig timerConfig;
    public DialogConfig dialogConfig;
    public DialogActorConfig dialogActorConfig;
    public ShopBundleConfig shopBundleConfig;
    public EventConfig eventConfig;
    public AssetBundleConfig assetBundleConfig;
    public TipsConfig tipsConfig;
}
