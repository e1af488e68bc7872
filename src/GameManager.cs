using UnityEngine;

/// <summary>
/// Hub of the Game scene: holds every gameplay manager. It must wake before the rest of the scene,
/// since their Awake reads it through ApplicationManager.instance.gameManager.
/// </summary>
public class GameManager : MonoBehaviour
{
    public PlayerManager playerManager;
    public UIManager uiManager;
    public ItemManager itemManager;
    public CreatureManager creatureManager;
    public AbilityManager abilityManager;
    public LocationManager locationManager;
    public RouteManager routeManager;
    public ProgressManager progressManager;
    public ResourceManager resourceManager;
    public IncrementorManager incrementorManager;
    public BuildingManager buildingManager;
    public ServerTimerManager serverTimerManager;
    public CatchUpTimeManager catchUpTimeManager;
    public IdleRewardManager idleRewardManager;
    public RewardManager rewardManager;
    public TalentManager talentManager;
    public TutorialManager tutorialManager;
    public ObjectPoolManager objectPoolManager;
    public TapObjectManager tapObjectManager;
    public PetManager petManager;
    public IAPurchasingManager iaPurchasingManager;
    public GiftManager giftManager;
    public PotionManager potionManager;
    public EventManager eventManager;
    public AdManager adManager;
    public AchievementManager achievementManager;
    public KeyManager keyManager;
    public DailyLoginManager dailyLoginManager;

    public GameObject CreateCharacterScreen;

    private bool readSave;

    /// <summary>
    /// The server manager lives across scenes, so its character load counters from an earlier
    /// game are cleared here, before any of its updates in this scene.
    /// </summary>
    void Awake()
    {
        ApplicationManager.instance.gameManager = this;
        ApplicationManager.instance.serverManager.Reset();
    }

    /// <summary>
    /// The save is read on the first frame, once every manager of the scene has run its Start, as
    /// an online answer would only arrive after them.
    /// </summary>
    void Update()
    {
        if (!readSave)
        {
            readSave = true;
            ApplicationManager.instance.serverManager.ReadSaveFromServer();
        }
    }
}
