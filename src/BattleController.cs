using System;
using UnityEngine;

/// <summary>
/// There is one controller per scene, returned by the static Manager property. This class also
/// reaches its own indicator labels through Manager, so those reads go through the cached instance.
/// </summary>
public class BattleController : MonoBehaviour
{
    #region PUBLIC VARIABLES

    //UI
    public UISlider 		P1HealthBar		= null;
    /// <summary>
    /// The health sliders take the 0–1 fraction that Update computes from current over maximum
    /// health. The special bars are sprites that Update drives either by sprite name or by fill
    /// amount, depending on their sprite type.
    /// </summary>
    public UISlider 		P2HealthBar		= null;
    public UISprite 		P1SpecialBar	= null;
    public UISprite 		P2SpecialBar	= null;

    /// <summary>
    /// The HP labels are rewritten only when the matching slider value changes. They show current
    /// health rounded up, so 12.2 shows as 13.
    /// </summary>
    public UILabel 			P1HP			= null;
    public UILabel 			P2HP			= null;
    public UILabel 			P1Name			= null;
    public UILabel 			P2Name			= null;

    /// <summary>
    /// Initialize sets portraits once from the fighter's name plus " Hex", and sets the type badges
    /// from race and type joined by a space.
    /// </summary>
    public UISprite 		P1Portrait		= null;
    public UISprite 		P2Portrait		= null;
    public UISprite 		P1Type			= null;
    public UISprite 		P2Type			= null;

    /// <summary>
    /// TurnCounter shows Turns as two digits. BtnPause is enabled only while selecting outside
    /// multiplayer, and BtnScreen only while a bonus tap is awaited.
    /// </summary>
    public UILabel 			TurnCounter		= null;
    public UISprite 		BtnAttack		= null;
    public UISprite 		BtnDefend		= null;
    public UISprite 		BtnThrow		= null;
    public BoxCollider 		BtnPause		= null;
    public BoxCollider 		BtnScreen		= null;

    /// <summary>
    /// These tweens open and close the three action-choice groups. AttackOpen, DefenseOpen and
    /// BreakOpen record which group is open, and the toggle methods close the other groups when one
    /// opens.
    /// </summary>
    public TweenScale AttackActions 		= null;
    public TweenScale DefenseActions 		= null;
    public TweenScale BreakActions			= null;

    /// <summary>
    /// P1currentAction and P2currentAction show the icon of the slot being played out during
    /// Action. actionCounter shows the number of the slot being chosen next, and P2SelectedAction
    /// mirrors an icon from the opponent's filled slots.
    /// </summary>
    public UISprite 		P1currentAction	= null;
    public UISprite 		P2currentAction	= null;
    public UILabel 			actionCounter	= null;
    public UISprite 		P2SelectedAction = null;

    /// <summary>
    /// After a pick, this resets the choice menu to category 1, except during certain tutorial
    /// steps.
    /// </summary>
    public ActionController actionControl	= null;

    /// <summary>
    /// These are per-slot widgets with three entries each, indexed 0–2 to match P1Action and
    /// P2Action. The color tweens highlight the slot being resolved and may hold null entries,
    /// which the Select and Action loops check for.
    /// </summary>
    public GameObject 		ActionParent	= null;
    public UISprite[]		P1ActionSlotBG	= null;
    public TweenColor[] 	P1ActionSlotBGColor = null;
    public UISprite[]		P1ActionSlotFG	= null;
    public TweenColor[] 	P1ActionSlotFGColor = null;
    public UISprite[]		P2ActionSlotBG	= null;
    public TweenColor[] 	P2ActionSlotBGColor = null;
    public UISprite[]		P2ActionSlotFG	= null;
    public TweenColor[] 	P2ActionSlotFGColor = null;

    /// <summary>
    /// SpecialButton and EnemySpecial appear only in Select, at the first slot, with a full meter
    /// of 3. BattleTextHolder runs the BounceInOut banner that carries BattleText and SmallText.
    /// </summary>
    public Transform 		SpecialButton 	= null;
    public Transform 		EnemySpecial 	= null;
    public Transform 		BattleTextHolder = null;
    public UILabel 			BattleText 		= null;
    public UILabel 			SmallText 		= null;

    /// <summary>
    /// These are floating damage readouts over each fighter. The label text is built from NGUI
    /// color codes such as [FF8100] and closed with [-], and the indicator's animation pops it in
    /// and out. In multiplayer the player's readout also shows the choice countdown.
    /// </summary>
    public UILabel 			P1DamageType	= null;
    public UILabel 			P1Damage		= null;
    public GameObject 		P1DamageIndicator = null;

    public UILabel 			P2DamageType	= null;
    public UILabel 			P2Damage		= null;
    public GameObject 		P2DamageIndicator = null;

    /// <summary>
    /// Shown only in Survival mode, with progress written as current enemy over the node's enemy
    /// count, such as 2/5.
    /// </summary>
    public GameObject 		SurvivalProgress = null;
    public UILabel			SurvivalLabel	 = null;

    //Battle
    public static ActionTypes[] P1Action	= null;
    /// <summary>
    /// These hold the three chosen actions per side for the current round, indexed by slot, with
    /// None marking an empty slot. They are static and are replaced with fresh arrays in Awake and
    /// Reset, so every round starts with all three slots at None.
    /// </summary>
    public static ActionTypes[] P2Action	= null;

    /// <summary>
    /// This is the current step of the state machine that CheckStates advances. Update, the button
    /// handlers and OnStateEnd all branch on it.
    /// </summary>
    public BattleStates 	BattleState		= BattleStates.Start;
    /// <summary>
    /// The spawned fighter objects, which Initialize places at the P1Start and P2Start tagged
    /// transforms.
    /// </summary>
    private GameObject 		P1				= null;
    private GameObject 		P2				= null;

    /// <summary>
    /// These drive the animations of the two spawned fighters. CheckStates waits on their
    /// isAnimating and isDone flags to pace every step.
    /// </summary>
    [HideInInspector]
    public AnimationController P1Animator	= null;
    [HideInInspector]
    public AnimationController P2Animator	= null;
    /// <summary>
    /// AutoGenerate lets the local AI fill P2's slots. HideActions masks P2's slot icons during
    /// Select unless foresight reveals them.
    /// </summary>
    public bool				AutoGenerate	= false;
    public bool				HideActions		= false;

    /// <summary>
    /// lifeBars is hidden during cinematics. It is swapped with characterPanel or pauseMenu through
    /// Game.Manager.FadeToObject.
    /// </summary>
    public GameObject 		lifeBars		= null;
    public GameObject 		characterPanel	= null;
    public GameObject 		pauseMenu		= null;

    /// <summary>
    /// Each toggle method plays its group's tween and flips the group's flag. The multiplayer
    /// countdown is held at its maximum while any of these flags is true.
    /// </summary>
    private bool 			AttackOpen		= false;
    private bool 			DefenseOpen		= false;
    private bool 			BreakOpen		= false;

    /// <summary>
    /// OnUIUpdate raises this event for listeners that redraw battle UI. The call is skipped while
    /// it has no subscribers.
    /// </summary>
    public delegate void BattleUpdate 		();
    public event BattleUpdate OnBattleUpdate;

    /// <summary>
    /// OldTurns starts at -1 so the first Update always writes the round label. After that, the
    /// label is rewritten only when Turns changes.
    /// </summary>
    private int 			Turns 			= 1;
    private int 			OldTurns 		= -1;
    public bool				isInitialized	= false;
    /// <summary>
    /// When this is false, the bonus chance after the last slot is never offered.
    /// </summary>
    public bool 			enableBonus 	= true;

    /// <summary>
    /// ExpGain is the experience added per counted action and is set when the round 1 banner
    /// appears. MaxActionTime is the multiplayer countdown start, measured in OnDamageEnd ticks.
    /// specialCounter and specialTiming pace the automatic special repeats in Update.
    /// </summary>
    private float 			ExpGain			= 0f;
    private float 			MaxActionTime	= 10f;
    private float 			specialCounter	= 0f;
    private float 			specialTiming 	= 0f;

    /// <summary>
    /// The countdown remaining before an action is submitted automatically in multiplayer. It
    /// returns to MaxActionTime on each multiplayer pick, in Reset and whenever a choice menu is
    /// open.
    /// </summary>
    private float			ActionCounter;

    /// <summary>
    /// AllocateExp sets levelGained when the level rises, and enableCoins gates ApplyCoinGain.
    /// </summary>
    public int 				coinsGained     = 0;
    public bool 			levelGained 	= false;
    public bool 			enableCoins		= true;
    /// <summary>
    /// The parent transform for the player's avatar model spawned in Initialize.
    /// </summary>
    public Transform 		CharacterParent = null;
    /// <summary>
    /// These are the readiness flags for the start handshake; OnStateEnd leaves Start only after
    /// both are true. EnemyReadyForNextRound is cleared once a multiplayer round's three pairs are
    /// resolved and set again by OnEnemyReady, and OnSpecial does nothing while it is false in
    /// multiplayer.
    /// </summary>
    public bool 			PlayerReady		= false;
    private bool 			EnemyReady 		= false;
    public bool 			EnemyReadyForNextRound = true;

    #endregion

    #region PRIVATE

    /// <summary>
    /// The cached scene instance behind the Manager property.
    /// </summary>
    private static BattleController instance;
    /// <summary>
    /// GenerateAction sets this when the AI's roll to use a full special at slot 0 fails, so the
    /// roll is not repeated on later frames of the same round. Reset clears it.
    /// </summary>
    private bool SpecialCheck = false;
    /// <summary>
    /// The localization source captured by OnLocalize. The strings below are cached from it so the
    /// banners follow the current language.
    /// </summary>
    private Localization 	loc			= null;
    private String			RoundText 	= string.Empty;
    private String			BonusAttackText 	= string.Empty;
    private String			SuddenBlockText 	= string.Empty;
    private String			TapScreenText 		= string.Empty;
    private String			YouLoseText 		= string.Empty;
    private String			YouWinText 			= string.Empty;
    private String			MatchOverText 		= string.Empty;
    private String			BadText 			= string.Empty;
    private String			GoodText 			= string.Empty;
    private String			GreatText 			= string.Empty;
    private String			CriticalText 		= string.Empty;
    private String			BlockedText 		= string.Empty;
    private String			HealthText  		= string.Empty;

    /// <summary>
    /// These life-bar background tweens play forward while actions play out and backward in
    /// EndTurn.
    /// </summary>
    public UITweener 		p1LifeBG    = null;
    public UITweener 		p2LifeBG    = null;

    #endregion

    #region READONLY

    /// <summary>
    /// ActionIndex is the player's next slot to fill (0–2), EnemyIndex is the opponent's next slot
    /// in multiplayer, and ActionStateIndex is the slot being played out. All three are static and
    /// Reset sets them back to 0.
    /// </summary>
    public static int 		ActionIndex 		= 0;
    public static int 		EnemyIndex 			= 0;
    public static int 		ActionStateIndex 	= 0;
    /// <summary>
    /// The running balance of the round. It rises when P1 lands an advantaged hit or blocks, and
    /// falls when P2 does. At exactly 3 or -3 after the last slot, a bonus chance is offered
    /// outside multiplayer.
    /// </summary>
    public static int 		P1ActionSum			= 0;
    /// <summary>
    /// OnStateEnd reads this result of the fight. CheckStates sets it true only when P2 reaches
    /// zero health with no revive left.
    /// </summary>
    public static bool 		HasWon				= false;
    /// <summary>
    /// The fixed seed makes the sequence of critical-hit rolls repeat from run to run. This
    /// generator is separate from the UnityEngine.Random used elsewhere in the class.
    /// </summary>
    public static System.Random battleRandom 	= new System.Random (100);

    /// <summary>
    /// In multiplayer this breaks exact speed ties in GenerateActionState: the side holding it acts
    /// first. Initialize sets it true only when this device plays the P1 side.
    /// </summary>
    public bool 			firstBlood 			= false;

    //ROUND ACTION ICONS
    public String IconChargeAttack;
    /// <summary>
    /// Sprite names for the slot icons, set in the inspector. Update picks among them by action
    /// type, and uses the hidden pair for P2 slots that stay masked.
    /// </summary>
    public String IconFastAttack;
    public String IconNormalAttack;
    public String IconBlock;
    public String IconTaunt;
    public String IconCounter;
    public String IconBreak;
    public String IconDamageBreak;
    public String IconHealthBreak;
    public String HiddenSlotFG;
    public String HiddenSlotBG;
    public String AttackSlotBG;

    #endregion

    #region STATIC

    /// <summary>
    /// This is a lazy lookup of the scene instance. It first searches the scene, then instantiates
    /// the prefab at Controllers/Battle Controller from Resources, and if that throws it adds the
    /// component to a new empty GameObject. Each path names the object Battle Controller and caches
    /// it in instance, so later calls return at once.
    /// </summary>
    public static BattleController Manager
    {
        get{
            //Check if exist
            if (instance == null)
            {
                instance = (BattleController)FindObjectOfType(typeof(BattleController));
            }

            //Check again if it still doesnt exists
            if (instance == null)
            {
                //Load from resource
                Debug.LogWarning("Battle Controller not found! Instantiating from resources.");
                // Resources.Load returns null for a missing prefab, and instantiating null throws,
                // which sends control to the catch below.
                try
                {
                    GameObject g = (GameObject) Instantiate(Resources.Load("Controllers/Battle Controller"));
                    g.name = "Battle Controller";
                    instance = g.GetComponent<BattleController>();
                }
                catch
                {
                    Debug.LogWarning("Battle Controller not found in resources! Creating new instance.");

                    //Create new manager controller
                    GameObject g = new GameObject();
                    instance = g.AddComponent<BattleController>();
                    g.name = "Battle Controller";
                }
            }
            return instance;
        }
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// Lets other components trigger a redraw by whoever subscribed to OnBattleUpdate.
    /// </summary>
    public void OnUIUpdate()
    {
        if (OnBattleUpdate != null)
        {
            OnBattleUpdate();
        }
    }

    /// <summary>
    /// Awake runs before Start, so the fresh static arrays and Game state exist before Initialize
    /// and the first Update.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = (BattleController)FindObjectOfType(typeof(BattleController));
        }

        if (Localization.instance != null)
        {
            OnLocalize(Localization.instance);
        }

        // The action arrays and the advantage sum are static, so without this they would carry the
        // previous battle's values into this one. The Game arrays have three entries to match the
        // three slots.
        P1Action			= new ActionTypes[3];
        P2Action			= new ActionTypes[3];
        P1ActionSum 		= 0;

        Game.ActionState	= new ActionStates[3];
        Game.CounterState	= new ActionStates[3];
        Game.BonusState 	= ActionStates.None;

        // Only P2's meter is cleared here. Initialize clears P1's, except part-way through a
        // Survival node.
        Game.Manager.P2Special = 0;

        // The multiplayer countdown starts full, at 10.
        ActionCounter		= MaxActionTime;

        OldTurns = -1;

        // Hides the life bars for the length of a cinematic. OnDisable removes this handler.
        Cinematic.Manager.OnStateChange += OnCinematicUpdate;
    }

    /// <summary>
    /// The truth test on Cinematic.Manager skips the removal when that object is null or already
    /// destroyed.
    /// </summary>
    void OnDisable()
    {
        if( Cinematic.Manager )
        {
            Cinematic.Manager.OnStateChange -= OnCinematicUpdate;
        }
    }

    /// <summary>
    /// Any cinematic state other than Start and End leaves the bars as they are.
    /// </summary>
    void OnCinematicUpdate( CinematicState cstate )
    {
        if( cstate == CinematicState.Start )
        {
            lifeBars.SetActive( false );
        }
        if( cstate == CinematicState.End )
        {
            lifeBars.SetActive( true );
        }
    }

    /// <summary>
    /// Caches the localized battle strings and, when the language supplies its own font, swaps the
    /// fonts of the name, banner and damage labels. A null locale keeps the previously captured
    /// one.
    /// </summary>
    public void OnLocalize(Localization locale)
    {
        if (locale)         loc = locale;

        // A Font entry that comes back equal to its own key is treated as no override. The font
        // prefab is loaded from Fonts/<name> only when the label's current font differs, so
        // repeated calls do not reload it.
        String sLoc = loc.Get("Font");
        if(sLoc != "Font"){
            if(P1Name.font.name != sLoc){
                GameObject oRes = (GameObject) Resources.Load("Fonts/" + sLoc , typeof(GameObject));
                P1Name.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
                P2Name.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
            }
        }

        // The same check is repeated for the banner and damage labels, keyed on BattleText's
        // current font.
        sLoc = loc.Get("Font");
        if(sLoc != "Font"){
            if(BattleText.font.name != sLoc){
                GameObject oRes = (GameObject) Resources.Load("Fonts/" + sLoc , typeof(GameObject));
                BattleText.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
                SmallText.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
                P1DamageType.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
                P2DamageType.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
                P1Damage.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
                P2Damage.font = oRes.GetComponent(typeof(UIFont)) as UIFont;
            }
        }

        // These strings are read later by the banners and damage readouts, so they must be set
        // before Initialize and the first round banner.
        RoundText			= loc.Get( "Round" );
        BonusAttackText 	= loc.Get( "BonusAttack" );
        SuddenBlockText 	= loc.Get( "SuddenBlock" );
        TapScreenText 		= loc.Get( "TapScreen" );
        YouLoseText			= loc.Get( "YouLose" );
        YouWinText			= loc.Get( "YouWin" );
        MatchOverText 		= loc.Get( "MatchOver" );
        BadText 			= loc.Get( "Bad" );
        GoodText 			= loc.Get( "Good" );
        GreatText 			= loc.Get( "Great" );
        CriticalText 		= loc.Get( "Critical" );
        BlockedText 		= loc.Get( "Blocked" );
        HealthText 			= loc.Get ("Health");
    }

    /// <summary>
    /// Setup is deferred to Initialize, which other code may call earlier. The isInitialized guard
    /// turns any second call into a no-op.
    /// </summary>
    void Start()
    {
        Initialize();
    }

    #endregion

    #region INITIALIZATION

    /// <summary>
    /// Builds the fight: P1's health and meters are reset unless a Survival node is in progress,
    /// both fighters are spawned with their camera rigs, tags and hit targets, and P2's health is
    /// scaled in two story cases. Then the round is reset and polling for readiness begins.
    /// </summary>
    public void Initialize()
    {
        if( isInitialized )
            return;

        // Requires objects tagged P1Start and P2Start in the scene.
        Transform P1Start 	= GameObject.FindWithTag("P1Start").transform;

        if (Game.Mode == GameModes.Survival)
        {
            // In Survival, only the first enemy of a node restores health, clears the meter and
            // revive and zeroes coins. Later enemies face the health and meter that P1 carried
            // over.
            if (Survival.CurrentNodeProgress == 1)
            {
                Game.Manager.P1Health = Game.Manager.P1.Health;
                Game.Manager.P1Special = 0;
                Game.Manager.P1.ReviveHealth = 0;
                Game.CoinsGained = 0;
            }
            Debug.Log ("Attack EXP is " + Game.AttackExpGain);
            Debug.Log ("Coins gained: " + Game.CoinsGained);
        }
        else
        {
            Game.Manager.P1Health = Game.Manager.P1.Health;
            Game.Manager.P1Special = 0;
            Game.Manager.P1.ReviveHealth = 0;
            Game.CoinsGained = 0;
        }

        // Foresight is cleared each fight, so by default every masked P2 slot stays masked.
        Game.Manager.P1.Foresight = 0;

        P1Type.spriteName = Game.Manager.P1.race.ToString() + " " + Game.Manager.P1.Type.ToString();
        // The name label is written only when the localized text differs.
        String P1LocName = loc.Get(Game.Manager.P1.Name);
        if(P1LocName != P1Name.text)
            P1Name.text		= P1LocName;

        P1Portrait.spriteName = Game.Manager.P1.Name + " Hex";
        // The character prefab is loaded from Characters/<name> and placed at the P1Start position
        // with the prefab's own rotation.
        GameObject P1Character = (GameObject) Resources.Load("Characters/" + Game.Manager.P1.Name , typeof(GameObject));
        P1 				= (GameObject)Instantiate(P1Character, P1Start.position, P1Character.transform.rotation );

        String Cameras	= "";
        // The P1 camera folder is chosen by the opponent's wide-camera flag: a wide P2 loads the
        // rig from Big Cameras. The rig is parented to the fighter so it follows it.
        if (Game.Manager.P2.useWideCam)
        {
            Cameras = "Big Cameras/" + Game.Manager.P1.Name + " P1 Cameras";
        }
        else {
            Cameras = "Cameras/" + Game.Manager.P1.Name + " P1 Cameras";
        }
        GameObject P1Camera 	= (GameObject) Resources.Load(Cameras , typeof(GameObject));
        P1Camera 				= (GameObject)Instantiate(P1Camera, P1Camera.transform.position, P1Camera.transform.rotation );
        P1Camera.transform.parent = P1.transform;

        // Tags and hit targets tie each fighter to the other. P1 is tagged P1 and its HitReaction
        // reacts to P2, and the reverse is set for P2 below.
        ToggleObject p1Toggle = P1.GetComponent<ToggleObject> (); if (p1Toggle)     p1Toggle.SetHitTag ("P1");
        P1.tag 				= "P1";

        HitReaction p1Reaction	= P1.GetComponent<HitReaction>(); if(p1Reaction)		p1Reaction.hitTag = "P2";

        P1Animator		= P1.GetComponent<AnimationController>();

        Transform P2Start 		= GameObject.FindWithTag("P2Start").transform;

        // P2 starts at full health. The two story cases below divide it by 2.5, so 100 becomes 40.
        Game.Manager.P2Health = Game.Manager.P2.Health;

        if( Game.Mode == GameModes.Story && Application.loadedLevel == 2 )
            Game.Manager.P2Health /= 2.5f;

        if( Game.Mode == GameModes.Story && Application.loadedLevel == 3 && Campaign.CurrentNodeIndex == 1 && Campaign.CurrentMissionIndex == 0)
            Game.Manager.P2Health /= 2.5f;

        P2Type.spriteName = Game.Manager.P2.race.ToString() + " " + Game.Manager.P2.Type.ToString();
        String P2LocName = loc.Get(Game.Manager.P2.AltName);
        if(P2LocName != P2Name.text)
            P2Name.text		= P2LocName;

        P2Portrait.spriteName = Game.Manager.P2.Name + " Hex";
        GameObject P2Character 	= (GameObject) Resources.Load("Characters/" + Game.Manager.P2.Name , typeof(GameObject));
        // Unlike P1, P2 uses the P2Start rotation rather than the prefab's.
        P2 						= (GameObject)Instantiate(P2Character, P2Start.position, P2Start.rotation );
        Quaternion prot			= P2.transform.rotation;
        Vector3 pr 				= P2.transform.rotation.eulerAngles;
        // When the prefab has unit z scale, P2 is mirrored by setting x scale to -1, except for
        // the Russia Mech model. Otherwise the scale is reset to one.
        if(P2.transform.localScale.z == 1){
            if(Game.Manager.P2.Name != "Russia Mech" )
                P2.transform.localScale = new Vector3(-1,1,1);
            prot.eulerAngles.Set(pr.x,pr.y,-180);
        }
        else{
            P2.transform.localScale = Vector3.one;
            prot.eulerAngles.Set(pr.x,pr.y,0);
        }

        String Cameras2	= "";
        // As for P1, the P2 camera folder follows the other fighter's wide-camera flag.
        if (Game.Manager.P1.useWideCam)
        {
            Cameras2 = "Big Cameras/" + Game.Manager.P2.Name + " P2 Cameras";
        }
        else {
            Cameras2 = "Cameras/" + Game.Manager.P2.Name + " P2 Cameras";
        }
        GameObject P2Camera 	= (GameObject) Resources.Load(Cameras2 , typeof(GameObject));
        P2Camera 				= (GameObject)Instantiate(P2Camera, P2Camera.transform.position, P2Camera.transform.rotation );
        P2Camera.transform.parent = P2.transform;

        // P2's ToggleObject is disabled as well as given its hit tag.
        ToggleObject p2Toggle = P2.GetComponent<ToggleObject> (); if(p2Toggle){		p2Toggle.Disable();	p2Toggle.SetHitTag ("P2"); 	}
        P2.tag 				= "P2";

        HitReaction p2Reaction	= P2.GetComponent<HitReaction>(); if(p2Reaction)		p2Reaction.hitTag = "P1";

        P2Animator		= P2.GetComponent<AnimationController>();


        // Reset calls into both animators, so it can run only after they are fetched above.
        Reset();

        BattleState 	= BattleStates.Start;

        // Readiness is polled every 0.1 s after a 1 s delay. Multiplayer also polls the remote
        // side, starting at once.
        InvokeRepeating("WaitForPlayer", 1f, 0.1f);

        if (Game.Mode == GameModes.Multiplayer)
        {
            InvokeRepeating("WaitForEnemy", 0f, 0.1f);
        }

        if( Game.Mode == GameModes.Survival && SurvivalLabel )
        {
            SurvivalLabel.text = Survival.CurrentNodeProgress + "/" + Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount;
        }
        if( SurvivalProgress )
            SurvivalProgress.SetActive( Game.Mode == GameModes.Survival );

        // The avatar prefab is optional: a missing CharacterAvatar entry simply leaves no avatar.
        GameObject avatarPrefab = (GameObject) Resources.Load ("CharacterAvatar/" + Game.Manager.P1.Name , typeof(GameObject));
        GameObject avatar = null;
        if (avatarPrefab)
        {
            avatar = (GameObject)(Instantiate (avatarPrefab, CharacterParent.position, CharacterParent.rotation));
        }
        if (avatar)
        {
            avatar.transform.parent = CharacterParent;
            avatar.transform.localScale = new Vector3 (1f, 1f, 1f);
        }
        // In multiplayer this decides which device wins exact speed ties in GenerateActionState.
        if (Game.PlayerSide == PlayerSides.P1)
        {
            firstBlood = true;
        }
        else
        {
            firstBlood = false;
        }

        isInitialized = true;
    }

    /// <summary>
    /// Invoked repeatedly until it marks the player ready. It returns early while the game is still
    /// loading, so the poll continues.
    /// </summary>
    public void WaitForPlayer()
    {
        if (!PlayerReady)
        {
            if (Game.Manager.isLoading)
                return;

            // In multiplayer it only nudges the remote side when the enemy is already ready.
            // Otherwise it shows the round 1 banner, computes ExpGain and calls OnEnemyReady
            // itself.
            if (Game.Mode == GameModes.Multiplayer)
            {
                if (EnemyReady && !PlayerReady)
                {
                    BluetoothPlayer.Manager.OnEnemyReady();
                }
            }
            else
            {
                BattleText.text = RoundText + " 1";
                SmallText.text = string.Empty;
                BattleTextHolder.animation.Play( "BounceInOut" );

                // ExpGain = (P2 level − P1 level) × 0.05 + P1 level × 0.5. With P2 at 5 and P1 at
                // 3 that is 0.1 + 1.5 = 1.6 per counted action.
                ExpGain 		= (Game.Manager.P2.Level - Game.Manager.P1.Level) * 0.05f + Game.Manager.P1.Level * 0.5f;
                // The bars start empty, and the next Update fills them from current health because
                // the value differs.
                P1HealthBar.sliderValue = 0f;
                P2HealthBar.sliderValue = 0f;
                OnEnemyReady();
            }

            PlayerReady = true;
            CancelInvoke("WaitForPlayer");
        }

    }

    /// <summary>
    /// A multiplayer-only poll that keeps the loading panel and its text in step with the
    /// handshake. The poll ends once both flags are set.
    /// </summary>
    public void WaitForEnemy()
    {
        BluetoothPlayer.Manager.mLoadingPanel.SetActive (true);
        BluetoothPlayer.Manager.createLabel.text  = "Waiting for player and opponent.....";

        if (!EnemyReady && !PlayerReady)
        {
            if (!Game.Manager.isLoading)
            {
                BluetoothPlayer.Manager.mLoadingPanel.SetActive (true);
                BluetoothPlayer.Manager.createLabel.text  = "Waiting for player and opponent.....";
            }
            Debug.Log ("Waiting for player and opponent.....");
        }
        else if (PlayerReady && !EnemyReady)
        {
            if (!Game.Manager.isLoading)
            {
                BluetoothPlayer.Manager.mLoadingPanel.SetActive (true);
                BluetoothPlayer.Manager.createLabel.text  = "Waiting for opponent.....";
            }
            Debug.Log ("Waiting for opponent.....");

            // While only the player is ready, the ready message goes to the remote side again on
            // every poll.
            BluetoothPlayer.Manager.OnEnemyReady();
        }
        else if (PlayerReady && EnemyReady)
        {
            // Once both sides are ready, it shows the round banner, computes ExpGain as in
            // WaitForPlayer and hides the loading panel.
            BattleText.text = RoundText + " 1";
            SmallText.text = string.Empty;
            BattleTextHolder.animation.Play( "BounceInOut" );

            ExpGain 		= (Game.Manager.P2.Level - Game.Manager.P1.Level) * 0.05f + Game.Manager.P1.Level * 0.5f;
            P1HealthBar.sliderValue = 0f;
            P2HealthBar.sliderValue = 0f;

            BluetoothPlayer.Manager.mLoadingPanel.SetActive (false);
            BluetoothPlayer.Manager.createLabel.text = string.Empty;

            CancelInvoke("WaitForEnemy");
        }
    }

    /// <summary>
    /// Marks the opponent ready for both the handshake and the next round, and clears the loading
    /// panel. In single-player, WaitForPlayer calls this directly.
    /// </summary>
    public void OnEnemyReady()
    {
        EnemyReady = true;
        EnemyReadyForNextRound = true;
        BluetoothPlayer.Manager.mLoadingPanel.SetActive (false);
        BluetoothPlayer.Manager.createLabel.text = string.Empty;
    }

    #endregion

    #region UPDATES

    /// <summary>
    /// The whole frame is skipped while a cinematic is in its Start state.
    /// </summary>
    void Update()
    {
        if( Cinematic.Manager.State == CinematicState.Start )
            return;

        //PLAYER 1
        float h1 =  Mathf.InverseLerp(0f, Game.Manager.P1.Health, Game.Manager.P1Health);
        // InverseLerp gives current over maximum, clamped to 0–1. With a maximum of 200 and a
        // current value of 50, the slider gets 0.25.
        if(h1 != P1HealthBar.sliderValue){
            P1HealthBar.sliderValue = h1;
            P1HP.text = "" + Mathf.Ceil (Game.Manager.P1Health);
        }

        // The meter runs from 0 to 3. A simple sprite shows frames sp0 to sp3, while a filled
        // sprite gets 0.35 per point, so 2 points fill 0.7 and 3 points 1.05.
        if (Game.Manager.P1Special > 0)
        {
            if (P1SpecialBar.type == UISprite.Type.Simple)
            {
                P1SpecialBar.spriteName = "sp" + Game.Manager.P1Special + "";
            }
            else if (P1SpecialBar.type == UISprite.Type.Filled)
            {
                P1SpecialBar.fillAmount = Game.Manager.P1Special * 0.35f;
            }
            P1SpecialBar.enabled = true;
        }
        else
        {
            if (P1SpecialBar.type == UISprite.Type.Simple)
            {
                P1SpecialBar.spriteName = "sp" + Game.Manager.P1Special + "";
            }
            else if (P1SpecialBar.type == UISprite.Type.Filled)
            {
                P1SpecialBar.fillAmount = Game.Manager.P1Special * 0.35f;
            }
            P1SpecialBar.enabled = true;
        }

        //PLAYER 2
        float h2 =  Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health);
        if(h2 != P2HealthBar.sliderValue){
            P2HealthBar.sliderValue = h2;
            P2HP.text = "" + Mathf.Ceil (Game.Manager.P2Health);
        }

        if (Game.Manager.P2Special > 0)
        {
            if (P2SpecialBar.type == UISprite.Type.Simple)
            {
                P2SpecialBar.spriteName = "sp" + Game.Manager.P2Special + "";
            }
            else if (P2SpecialBar.type == UISprite.Type.Filled)
            {
                P2SpecialBar.fillAmount = Game.Manager.P2Special * 0.35f;
            }
            P2SpecialBar.enabled = true;
        }
        else
        {
            if (P2SpecialBar.type == UISprite.Type.Simple)
            {
                P2SpecialBar.spriteName = "sp" + Game.Manager.P2Special + "";
            }
            else if (P2SpecialBar.type == UISprite.Type.Filled)
            {
                P2SpecialBar.fillAmount = Game.Manager.P2Special * 0.35f;
            }
            P2SpecialBar.enabled = true;
        }

        // The two-digit format shows turn 7 as 07.
        if(Turns != OldTurns){
            TurnCounter.text = string.Format("{0:00}", Turns);
            OldTurns = Turns;
        }

        // Pause is offered only while selecting and never in multiplayer.
        BtnPause.enabled	= BattleState == BattleStates.Select && Game.Mode != GameModes.Multiplayer ;

        // The action menu is shown only during Select and only until the third slot is filled.
        if( BattleState != BattleStates.Select ){
            if( ActionParent.active )
                ActionParent.SetActive(false );
        }
        else{
            if( !ActionParent.active && P1Action[2] == ActionTypes.None ){
                ActionParent.SetActive(true );
            }
        }

        // After a multiplayer special the menu stays closed, because Update fills the remaining
        // slots itself.
        if (Game.Mode == GameModes.Multiplayer && P1Action [0] == ActionTypes.Special)
        {
            ActionParent.SetActive (false);
        }

        // Special is offered only with a full meter of 3 and before the first slot is chosen.
        if(SpecialButton != null)
            SpecialButton.gameObject.active = (BattleState == BattleStates.Select && Game.Manager.P1Special == 3 && ActionIndex == 0);

        if(EnemySpecial != null)
            EnemySpecial.gameObject.active = (BattleState == BattleStates.Select && Game.Manager.P2Special == 3 && ActionIndex == 0);

        // All three slots are redrawn each frame. A slot is visible only when its action is not
        // None, and its icon is chosen by action type.
        for(int i = 0; i <= 2; i++){
            P1ActionSlotBG[i].enabled 		= P1Action[i] != ActionTypes.None;
            P1ActionSlotFG[i].enabled 		= P1Action[i] != ActionTypes.None;
            P2ActionSlotBG[i].enabled 		= P2Action[i] != ActionTypes.None;
            P2ActionSlotFG[i].enabled 		= P2Action[i] != ActionTypes.None;

            switch(P1Action[i]){
            case ActionTypes.Attack:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconNormalAttack;
                break;
            case ActionTypes.FastAttack:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconFastAttack;
                break;
            case ActionTypes.ChargeAttack:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconChargeAttack;
                break;
            case ActionTypes.Defend:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconBlock;
                break;
            case ActionTypes.Taunt:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconTaunt;
                break;
            case ActionTypes.Counter:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconCounter;
                break;
            case ActionTypes.Break:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconBreak;
                break;
            case ActionTypes.DamageBreak:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconDamageBreak;
                break;
            case ActionTypes.HealthBreak:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= IconHealthBreak;
                break;
            case ActionTypes.Special:
                P1ActionSlotBG[i].spriteName 	= AttackSlotBG;
                P1ActionSlotFG[i].spriteName 	= "hexsuper00";
                break;
            }

            P1ActionSlotFG[i].MakePixelPerfect();

            // P2's icons are masked during Select when HideActions is on. Foresight n reveals the
            // first n slots, so Foresight 1 shows slot 0 and masks slots 1 and 2. Outside Select
            // every icon shows.
            bool Hide = HideActions;
            if( Hide && Game.Manager.P1.Foresight > 0 ){
                Hide = i >= Game.Manager.P1.Foresight;
            }
            // P2SelectedAction ends up with the icon, masked or not, of the highest filled P2 slot
            // whose action has a case here other than Special.
            switch(P2Action[i]){
            case ActionTypes.Attack:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconNormalAttack;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.FastAttack:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconFastAttack;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.ChargeAttack:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconChargeAttack;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.Defend:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconBlock;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.Taunt:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconTaunt;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.Counter:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconCounter;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.Break:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconBreak;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.DamageBreak:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconDamageBreak;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.HealthBreak:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : IconHealthBreak;
                P2SelectedAction.spriteName		= P2ActionSlotFG[i].spriteName ;
                break;
            case ActionTypes.Special:
                P2ActionSlotBG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotBG : AttackSlotBG;
                P2ActionSlotFG[i].spriteName 	= Hide && BattleState == BattleStates.Select ? HiddenSlotFG : "hexsuper00";
                break;
            }

            P2ActionSlotFG[i].MakePixelPerfect();
            P2SelectedAction.MakePixelPerfect();
        }

        // In multiplayer, no state processing happens until the opponent is ready.
        if (Game.Mode == GameModes.Multiplayer && !EnemyReady)
            return;

        // Starts a fresh one-step pass of the state machine each frame. CheckStates is started by
        // name so that it can also be stopped by name.
        StartCoroutine("CheckStates");

        if (Game.Mode == GameModes.Multiplayer)
        {
            if (Game.isConnected)
            {
                // After a multiplayer special, this fills one more slot with Special after a
                // random pause and mirrors it to the opponent. It repeats while the current slot
                // is empty and the enemy index is within the three slots.
                if (P1Action [0] == ActionTypes.Special && EnemyIndex <= 2 && P1Action [ActionIndex] == ActionTypes.None)
                {
                    if (specialCounter > specialTiming)
                    {
                        StartCoroutine ("AddAction", ActionTypes.Special);

                        BluetoothPlayer.Manager.OnEnemySpecial ();

                        // specialTiming becomes now plus 1 to 3 s, and specialCounter becomes now.
                        // The else branch then advances specialCounter by frame time until it
                        // passes specialTiming.
                        specialTiming = Time.time + (1f + UnityEngine.Random.value * 2f);
                        specialCounter = Time.time;
                    }
                    else
                    {
                        specialCounter += Time.deltaTime;
                    }
                }
            }
            else
            {
                // A lost connection ends the fight. CheckStates then treats End as a draw unless a
                // side is at zero health.
                Debug.Log ("we got disconnected");
                BattleState = BattleStates.End;
            }
        }
    }

    #endregion

    #region CORE

    /// <summary>
    /// Starts a new round with fresh empty slot and resolution arrays, reset animators, all slot
    /// indices and the advantage sum at zero, no bonus, the special roll allowed again, and a full
    /// countdown.
    /// </summary>
    public void Reset(){
        P1Action				= new ActionTypes[3];
        P2Action				= new ActionTypes[3];
        Game.ActionState		= new ActionStates[3];
        Game.CounterState		= new ActionStates[3];
        P1Animator.Reset();
        P2Animator.Reset();
        ActionIndex		= 0;
        EnemyIndex		= 0;
        ActionStateIndex= 0;
        P1ActionSum		= 0;
        Game.BonusState	= ActionStates.None;
        SpecialCheck	= false;
        ActionCounter	= MaxActionTime;
    }

    /// <summary>
    /// Forces End when the remote side ends the fight, and does nothing if the fight has already
    /// ended.
    /// </summary>
    public void OnRemoteEnd()
    {
        if( BattleState != BattleStates.End ){
            BattleState = BattleStates.End;
        }
    }

    /// <summary>
    /// One step of the battle state machine, started from Update every frame. Each case reads the
    /// animators and shared Game state and may move BattleState on, and the next frame's pass
    /// continues from the new state.
    /// </summary>
    public System.Collections.IEnumerator CheckStates()
    {
        switch (BattleState) {
        case BattleStates.Select:
            // The AI fills P2's current slot as soon as it is empty, so P2's choice already exists
            // when AddAction resolves the player's pick for that slot.
            if(P2Action[ActionIndex] == ActionTypes.None && AutoGenerate && Game.Mode != GameModes.Multiplayer){
                GenerateAction();
            }

            // While choosing, every slot's color tweens play forward.
            for(int i = 0; i <= 2; i++){
                if (P1ActionSlotBGColor [i] != null)
                {
                    P1ActionSlotBGColor [i].Play (true);
                }
                if (P1ActionSlotFGColor [i] != null)
                {
                    P1ActionSlotFGColor [i].Play (true);
                }
                if (P2ActionSlotBGColor [i] != null)
                {
                    P2ActionSlotBGColor [i].Play (true);
                }
                if (P2ActionSlotFGColor [i] != null)
                {
                    P2ActionSlotFGColor [i].Play (true);
                }
            }
            break;
        case BattleStates.End:
            // End with P1 at zero: once P1's animation settles, a stored revive leads to Revive;
            // otherwise P1 faints and the loss banner shows. Arcade counts a completed battle
            // either way.
            if( Game.Manager.P1Health == 0f ){
                if( !P1Animator.isAnimating ){
                    if (Game.Mode == GameModes.Arcade)
                    {
                        PlayerPrefs.SetInt ("BattlesCompleted", PlayerPrefs.GetInt ("BattlesCompleted", 0) + 1);
                    }

                    if( Game.Manager.P1.ReviveHealth > 0  )
                    {
                        P1Animator.PlayGroup(AnimGroup.Dazed);
                        BattleState = BattleStates.Revive;
                    }
                    else
                    {
                        P1Animator.PlayGroup(AnimGroup.Faint);
                        HasWon 						= false;
                        BattleText.text 				= YouLoseText;
                        SmallText.text 				= string.Empty;
                        BattleTextHolder.animation.Play( "BounceInOut" );

                        if (Game.Mode == GameModes.Story)
                        {
                            // Story mode reports the failed mission and opponent as an app event.
                            Muneris.AppEvent.AppEvents.Report ("FAILED_" + Campaign.CurrentMission.Name + Game.Manager.P2.Name);
                        }
                    }
                }
            }
            else if( Game.Manager.P2Health == 0f ){
                // The same handling for P2, ending with the win banner and HasWon set to true.
                if( !P2Animator.isAnimating ){
                    if (Game.Mode == GameModes.Arcade)
                    {
                        PlayerPrefs.SetInt ("BattlesCompleted", PlayerPrefs.GetInt ("BattlesCompleted", 0) + 1);
                    }

                    if(Game.Manager.P2.ReviveHealth > 0 )
                    {
                        P2Animator.PlayGroup(AnimGroup.Dazed);
                        BattleState = BattleStates.Revive;
                    }
                    else
                    {
                        P2Animator.PlayGroup(AnimGroup.Faint);
                        HasWon 						= true;
                        BattleText.text 				= YouWinText;
                        SmallText.text 				= string.Empty;
                        BattleTextHolder.animation.Play( "BounceInOut" );

                        if (Game.Mode == GameModes.Story)
                        {
                            Muneris.AppEvent.AppEvents.Report ("FINISH_" + Campaign.CurrentMission.Name + Game.Manager.P2.Name);
                        }
                    }
                }
            }
            else if( !P1Animator.isAnimating || !P2Animator.isAnimating ){
                // With neither side at zero, as after a disconnect or a remote end, both fighters
                // go dazed and the fight counts as not won.
                P1Animator.PlayGroup(AnimGroup.Dazed);
                P2Animator.PlayGroup(AnimGroup.Dazed);
                HasWon 						= false;
                BattleText.text 				= MatchOverText;
                SmallText.text 				= string.Empty;
                BattleTextHolder.animation.Play( "BounceInOut" );

                if (Game.Mode == GameModes.Story)
                {
                    Muneris.AppEvent.AppEvents.Report ("FAILED_" + Campaign.CurrentMission.Name + Game.Manager.P2.Name);
                }
            }
            break;
        case BattleStates.Revive:
            // Once the fallen fighter's animation ends, the revive health is restored and shown as
            // a green plus amount, the revive is spent and the state moves to EndTurn. While the
            // fighter is still animating, this waits 2 s and clears isAnimating so a later pass
            // can proceed.
            if( Game.Manager.P1Health == 0f ){
                if(!P1Animator.isAnimating)
                {
                    Manager.P1DamageType.text	= HealthText;
                    Manager.P1Damage.text		= "[00FF00]+" + Game.Manager.P1.ReviveHealth + "[-]";
                    Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");

                    Game.Manager.P1Health = Game.Manager.P1.ReviveHealth;
                    Game.Manager.P1.ReviveHealth = 0;
                    P1Animator.PlayGroup(AnimGroup.Charge);
                    BattleState = BattleStates.EndTurn;
                }
                else
                {
                    yield return new WaitForSeconds( 2.0f );
                    P1Animator.isAnimating = false;
                }
            }
            else if( Game.Manager.P2Health == 0f ){
                if(!P2Animator.isAnimating)
                {
                    Manager.P2DamageType.text	= HealthText;
                    Manager.P2Damage.text		= "[00FF00]+" + Game.Manager.P2.ReviveHealth + "[-]";
                    Manager.P2DamageIndicator.animation.Play("RightDamageInOut");

                    Game.Manager.P2Health = Game.Manager.P2.ReviveHealth;
                    Game.Manager.P2.ReviveHealth = 0;
                    P2Animator.PlayGroup(AnimGroup.Charge);
                    BattleState = BattleStates.EndTurn;
                }
                else
                {
                    yield return new WaitForSeconds( 2.0f );
                    P2Animator.isAnimating = false;
                }
            }
            break;
        case BattleStates.EndTurn:
            // Closes the turn. The life-bar tweens reverse, the camera returns to the main view,
            // the round resets, Turns advances and the next round's banner plays, then selection
            // reopens.
            p1LifeBG.Play (false);
            p2LifeBG.Play (false);
            CameraController.Manager.OpenMain();
            Reset();
            Turns++;
            BattleText.text = RoundText + " " + Turns;
            SmallText.text 				= string.Empty;

            P1currentAction.gameObject.SendMessage ("Play", false , SendMessageOptions.DontRequireReceiver);
            P2currentAction.gameObject.SendMessage ("Play", false , SendMessageOptions.DontRequireReceiver);

            BattleTextHolder.animation.Play( "BounceInOut" );

            // Tells the remote side that this device is ready for the next round.
            if (Game.Mode == GameModes.Multiplayer)
            {
                BluetoothPlayer.Manager.OnEnemyReady ();
            }

            BattleState = BattleStates.Select;
            break;
        case BattleStates.Bonus:
            // Plays the bonus exchange chosen by OnScreenTap or OnStateEnd. It uses the same
            // animations and damage settings as the Action table but adds no experience.
            if(!P1Animator.isAnimating){
                switch(Game.BonusState){
                case ActionStates.P1Attack:
                    CameraController.Manager.OnCamera( 1 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack1);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    break;
                case ActionStates.P1FastAttack:
                    CameraController.Manager.OnCamera( 2 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack2);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    break;
                case ActionStates.P1ChargeAttack:
                    CameraController.Manager.OnCamera( 3 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack3);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    break;
                case ActionStates.P2Attack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2FastAttack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2ChargeAttack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P1Defend:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Block);
                    Game.P1SpecialGained = 1;
                    break;
                case ActionStates.P2Defend:
                    CameraController.Manager.OpenMain();
                    // Against P2's sudden block, P1 plays a random one of the three attack
                    // animations. The +1 makes the integer Range include Attack3.
                    P1Animator.PlayGroup((AnimGroup)UnityEngine.Random.Range((int)AnimGroup.Attack1, (int)AnimGroup.Attack3 + 1));
                    Game.P2SpecialGained = 1;
                    break;
                }
            }

            if(!P2Animator.isAnimating){
                switch(Game.BonusState){
                case ActionStates.P1Attack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1FastAttack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1ChargeAttack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P2Attack:
                    CameraController.Manager.OnCamera( 1 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P2FastAttack:
                    CameraController.Manager.OnCamera( 2 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack2);
                    break;
                case ActionStates.P2ChargeAttack:
                    CameraController.Manager.OnCamera( 3 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack3);
                    break;
                case ActionStates.P1Defend:
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P2Defend:
                    P2Animator.PlayGroup(AnimGroup.Block);
                    break;
                }
            }

            // When both animations finish, pending special gains are applied. The fight then ends
            // if either health is zero; otherwise it goes to EndTurn.
            if( P1Animator.isDone && P2Animator.isDone){
                ApplySpecial();
                if(Game.Manager.P1Health == 0f || Game.Manager.P2Health == 0f ){
                    CameraController.Manager.OpenMain();
                    BattleState = BattleStates.End;
                }
                else{
                    BattleState = BattleStates.EndTurn;
                }

                P1Animator.Reset();
                P2Animator.Reset();
            }
            else{
                // While waiting, a fighter still in a block or fall pose is sent to its recovery
                // animation once the other fighter is done.
                if((P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.BlockFlinch || P2Animator.CurrentAnim == AnimGroup.Block))){
                    P2Animator.PlayGroup(AnimGroup.BlockToIdle);
                }
                else if((P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall))){
                    P2Animator.PlayGroup(AnimGroup.StandUp);
                }
                else if((P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.BlockFlinch || P1Animator.CurrentAnim == AnimGroup.Block))){
                    P1Animator.PlayGroup(AnimGroup.BlockToIdle);
                }
                else if((P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall))){
                    P1Animator.PlayGroup(AnimGroup.StandUp);
                }
            }
            break;
        case BattleStates.Action:
            // The life-bar tweens play forward for the whole playback.
            p1LifeBG.Play (true);
            p2LifeBG.Play (true);
            if( !P1Animator.isAnimating ){
                // A special lights the user's slots and dims the other side's, and a defended
                // special lights both rows. Otherwise only the slot being played is lit, and its
                // icons are copied to the current-action widgets and replayed.
                if(Game.ActionState[ActionStateIndex] == ActionStates.P1Special){
                    for(int i = 0; i <= 2; i++){
                        if (P1ActionSlotBGColor [i] != null)
                        {
                            P1ActionSlotBGColor [i].Play (true);
                        }
                        if (P1ActionSlotFGColor [i] != null)
                        {
                            P1ActionSlotFGColor [i].Play (true);
                        }
                        if (P2ActionSlotBGColor [i] != null)
                        {
                            P2ActionSlotBGColor [i].Play (false);
                        }
                        if (P2ActionSlotFGColor [i] != null)
                        {
                            P2ActionSlotFGColor [i].Play (false);
                        }
                    }
                }
                else if(Game.ActionState[ActionStateIndex] == ActionStates.P2Special){
                    for(int i = 0; i <= 2; i++){
                        if (P2ActionSlotBGColor [i] != null)
                        {
                            P2ActionSlotBGColor [i].Play (true);
                        }
                        if (P2ActionSlotFGColor [i] != null)
                        {
                            P2ActionSlotFGColor [i].Play (true);
                        }
                        if (P1ActionSlotBGColor [i] != null)
                        {
                            P1ActionSlotBGColor [i].Play (false);
                        }
                        if (P1ActionSlotFGColor [i] != null)
                        {
                            P1ActionSlotFGColor [i].Play (false);
                        }
                    }
                }
                else if(Game.ActionState[ActionStateIndex] == ActionStates.P1DefendSpecial || Game.ActionState[ActionStateIndex] == ActionStates.P2DefendSpecial){
                    for(int i = 0; i <= 2; i++){
                        if (P2ActionSlotBGColor [i] != null)
                        {
                            P2ActionSlotBGColor [i].Play (true);
                        }
                        if (P2ActionSlotFGColor [i] != null)
                        {
                            P2ActionSlotFGColor [i].Play (true);
                        }
                        if (P1ActionSlotBGColor [i] != null)
                        {
                            P1ActionSlotBGColor [i].Play (true);
                        }
                        if (P1ActionSlotFGColor [i] != null)
                        {
                            P1ActionSlotFGColor [i].Play (true);
                        }
                    }
                }
                else{
                    for(int i = 0; i <= 2; i++){
                        if (P1ActionSlotBGColor [i] != null)
                        {
                            P1ActionSlotBGColor [i].Play (i == ActionStateIndex);
                        }
                        if (P1ActionSlotFGColor [i] != null)
                        {
                            P1ActionSlotFGColor [i].Play (i == ActionStateIndex);
                        }
                        if (P2ActionSlotBGColor [i] != null)
                        {
                            P2ActionSlotBGColor [i].Play (i == ActionStateIndex);
                        }
                        if (P2ActionSlotFGColor [i] != null)
                        {
                            P2ActionSlotFGColor [i].Play (i == ActionStateIndex);
                        }
                        if(i == ActionStateIndex){
                            P1currentAction.spriteName 	= P1ActionSlotFG[i].spriteName;
                            P2currentAction.spriteName 	= P2ActionSlotFG[i].spriteName;
                            P1currentAction.gameObject.SendMessage ("Reset", SendMessageOptions.DontRequireReceiver);
                            P2currentAction.gameObject.SendMessage ("Reset", SendMessageOptions.DontRequireReceiver);
                            P1currentAction.gameObject.SendMessage ("Play", true, SendMessageOptions.DontRequireReceiver);
                            P2currentAction.gameObject.SendMessage ("Play", true, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }

                // Sets P1's animation and the pending damage or special gain for the resolved
                // state. Experience is added at ExpGain per P1 attack, defence or throw, and three
                // times that for a defended special.
                switch(Game.ActionState[ActionStateIndex]){
                case ActionStates.P1Attack:
                    CameraController.Manager.OnCamera( 1 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack1);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    Game.AttackExpGain += ExpGain;
                    break;
                case ActionStates.P1FastAttack:
                    CameraController.Manager.OnCamera( 2 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack2);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    Game.AttackExpGain += ExpGain;
                    break;
                case ActionStates.P1ChargeAttack:
                    CameraController.Manager.OnCamera( 3 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack3);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    Game.AttackExpGain += ExpGain;
                    break;
                case ActionStates.P1Defend:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Block);
                    Game.P1SpecialGained = 1;
                    Game.DefenseExpGain += ExpGain;
                    break;
                case ActionStates.P1Counter:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Block);
                    Game.DefenseExpGain += ExpGain;
                    break;
                case ActionStates.P1DefendSpecial:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Block);
                    Game.P1SpecialGained = 3;
                    Game.DefenseExpGain += ExpGain * 3;
                    break;
                case ActionStates.P1Throw:
                    CameraController.Manager.OnCamera( 4 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Throw);
                    Game.P2DamageTaken = Game.Manager.P1.Throw;
                    Game.BreakExpGain += ExpGain;
                    break;
                // A special deals four times the user's Defense rather than Attack, so Defense 12
                // gives 48 before modifiers.
                case ActionStates.P1Special:
                    CameraController.Manager.OnCamera( 5 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Special);
                    Game.P2DamageTaken = Game.Manager.P1.Defense * 4;
                    break;
                case ActionStates.P1Taunt:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Charge);
                    Game.P1SpecialGained = 2;
                    break;
                // When P2 acts, P1 idles and P1DamageTaken carries P2's stat. P2's own animation
                // is chosen in the second switch.
                case ActionStates.P2Attack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2FastAttack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2ChargeAttack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2Defend:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Attack1);
                    Game.P2SpecialGained = 1;
                    break;
                case ActionStates.P2Counter:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P2DefendSpecial:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Special);
                    Game.P2SpecialGained = 3;
                    break;
                case ActionStates.P2Throw:
                    CameraController.Manager.OnCamera( 4 , 2 );
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Throw;
                    break;
                case ActionStates.P2Special:
                    CameraController.Manager.OnCamera( 5 , 2 );
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Defense * 4;
                    break;
                case ActionStates.P2Taunt:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P2SpecialGained = 2;
                    break;
                case ActionStates.Skip:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    break;
                }
            }

            // P2's side of the same state. Only its animation is set here, so damage and gains are
            // counted once.
            if(!P2Animator.isAnimating){
                switch(Game.ActionState[ActionStateIndex]){
                case ActionStates.P1Attack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1FastAttack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1ChargeAttack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1Defend:
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P1Counter:
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P1DefendSpecial:
                    P2Animator.PlayGroup(AnimGroup.Special);
                    break;
                case ActionStates.P1Throw:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1Special:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1Taunt:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P2Attack:
                    CameraController.Manager.OnCamera( 1 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P2FastAttack:
                    CameraController.Manager.OnCamera( 2 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack2);
                    break;
                case ActionStates.P2ChargeAttack:
                    CameraController.Manager.OnCamera( 3 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack3);
                    break;
                case ActionStates.P2Defend:
                    P2Animator.PlayGroup(AnimGroup.Block);
                    break;
                case ActionStates.P2Counter:
                    P2Animator.PlayGroup(AnimGroup.Block);
                    break;
                case ActionStates.P2DefendSpecial:
                    P2Animator.PlayGroup(AnimGroup.Block);
                    break;
                case ActionStates.P2Throw:
                    P2Animator.PlayGroup(AnimGroup.Throw);
                    break;
                case ActionStates.P2Special:
                    P2Animator.PlayGroup(AnimGroup.Special);
                    break;
                case ActionStates.P2Taunt:
                    P2Animator.PlayGroup(AnimGroup.Charge);
                    break;
                case ActionStates.Skip:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                }
            }

            // Once both fighters are done: apply special gains, then end on zero health, play the
            // follow-up if this slot has one, end the turn after any special, or move to the next
            // slot.
            if( P1Animator.isDone && P2Animator.isDone){
                ApplySpecial();
                if(Game.Manager.P1Health <= 0f ){
                    CameraController.Manager.OpenMain();
                    BattleState = BattleStates.End;
                }
                else if(Game.Manager.P2Health <= 0f){
                    CameraController.Manager.OpenMain();
                    BattleState = BattleStates.End;
                }
                else if(Game.CounterState[ActionStateIndex] != ActionStates.None){
                    BattleState = BattleStates.Counter;
                }
                else if(Game.ActionState[ActionStateIndex] == ActionStates.P1Special || Game.ActionState[ActionStateIndex] == ActionStates.P2Special
                        || Game.ActionState[ActionStateIndex] == ActionStates.P1DefendSpecial|| Game.ActionState[ActionStateIndex] == ActionStates.P2DefendSpecial){
                    BattleState = BattleStates.EndTurn;
                }
                else if( ActionStateIndex < 2 ){
                    // Staying in Action with the next index plays the next pair on the following
                    // frame.
                    ActionStateIndex ++;
                }
                else if (Game.Mode != GameModes.Multiplayer && P1ActionSum == 3 && enableBonus){
                    // After slot 2, a sum of 3 means P1 won the exchanges. P2 is dazed, and a
                    // bonus attack waits for a screen tap.
                    BtnScreen.enabled		= true;
                    P2Animator.PlayGroup(AnimGroup.Dazed);
                    BattleText.text = BonusAttackText;
                    SmallText.text 	= TapScreenText;
                    BattleTextHolder.animation.Play( "BounceInOut" );

                    BattleState		= BattleStates.BonusChance;
                }
                else if (Game.Mode != GameModes.Multiplayer && P1ActionSum == -3 && enableBonus){
                    // A sum of -3 is the reverse case. P1 is dazed, and a sudden-block chance
                    // waits for a tap.
                    BtnScreen.enabled		= true;
                    BattleText.text = SuddenBlockText;
                    SmallText.text 	= TapScreenText;
                    BattleTextHolder.animation.Play( "BounceInOut" );

                    BattleState		= BattleStates.BonusChance;
                    P1Animator.PlayGroup(AnimGroup.Dazed);
                }
                else{
                    BattleState = BattleStates.EndTurn;
                }
                // Both animators are reset before the next step plays.
                P1Animator.Reset();
                P2Animator.Reset();
            }
            else{
                if((P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.BlockFlinch || P2Animator.CurrentAnim == AnimGroup.Block))){
                    P2Animator.PlayGroup(AnimGroup.BlockToIdle);
                }
                else if((P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.FallFlinch || P2Animator.CurrentAnim == AnimGroup.Fall))){
                    P2Animator.PlayGroup(AnimGroup.StandUp);
                }
                else if((P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.BlockFlinch || P1Animator.CurrentAnim == AnimGroup.Block))){
                    P1Animator.PlayGroup(AnimGroup.BlockToIdle);
                }
                else if((P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.FallFlinch || P1Animator.CurrentAnim == AnimGroup.Fall))){
                    P1Animator.PlayGroup(AnimGroup.StandUp);
                }
            }
            break;
        // Plays the follow-up move stored in CounterState for the current slot, using the same
        // highlight rules and animation tables as Action.
        case BattleStates.Counter:
            if( !P1Animator.isAnimating ){
                if(Game.CounterState[ActionStateIndex] == ActionStates.P1Special){
                    for(int i = 0; i <= 2; i++){
                        P1ActionSlotBGColor[i].Play (true);
                        P1ActionSlotFGColor[i].Play (true);
                        P2ActionSlotBGColor[i].Play (false);
                        P2ActionSlotFGColor[i].Play (false);
                    }
                }
                else if(Game.CounterState[ActionStateIndex] == ActionStates.P2Special){
                    for(int i = 0; i <= 2; i++){
                        P2ActionSlotBGColor[i].Play (true);
                        P2ActionSlotFGColor[i].Play (true);
                        P1ActionSlotBGColor[i].Play (false);
                        P1ActionSlotFGColor[i].Play (false);
                    }
                }
                else{
                    for(int i = 0; i <= 2; i++){
                        P1ActionSlotBGColor[i].Play (i == ActionStateIndex);
                        P1ActionSlotFGColor[i].Play (i == ActionStateIndex);
                        P2ActionSlotBGColor[i].Play (i == ActionStateIndex);
                        P2ActionSlotFGColor[i].Play (i == ActionStateIndex);
                    }
                }

                switch(Game.CounterState[ActionStateIndex]){
                case ActionStates.P1Attack:
                    CameraController.Manager.OnCamera( 1 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack1);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    Game.AttackExpGain += ExpGain;
                    break;
                case ActionStates.P1FastAttack:
                    CameraController.Manager.OnCamera( 2 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack2);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    Game.AttackExpGain += ExpGain;
                    break;
                case ActionStates.P1ChargeAttack:
                    CameraController.Manager.OnCamera( 3 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Attack3);
                    Game.P2DamageTaken = Game.Manager.P1.Attack;
                    Game.AttackExpGain += ExpGain;
                    break;
                case ActionStates.P1Defend:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Block);
                    Game.P1SpecialGained = 1;
                    Game.DefenseExpGain += ExpGain;
                    break;
                case ActionStates.P1DefendSpecial:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Block);
                    Game.P1SpecialGained = 3;
                    Game.DefenseExpGain += ExpGain * 3;
                    break;
                case ActionStates.P1Throw:
                    CameraController.Manager.OnCamera( 4 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Throw);
                    Game.P2DamageTaken = Game.Manager.P1.Throw;
                    Game.BreakExpGain += ExpGain;
                    break;
                case ActionStates.P1Special:
                    CameraController.Manager.OnCamera( 5 , 1 );
                    P1Animator.PlayGroup(AnimGroup.Special);
                    Game.P2DamageTaken = Game.Manager.P1.Defense * 4;
                    break;
                case ActionStates.P1Taunt:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Charge);
                    Game.P1SpecialGained = 2;
                    break;
                case ActionStates.P2Attack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2FastAttack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2ChargeAttack:
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Attack;
                    break;
                case ActionStates.P2Defend:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Attack1);
                    Game.P2SpecialGained = 1;
                    break;
                case ActionStates.P2DefendSpecial:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Special);
                    Game.P2SpecialGained = 3;
                    break;
                case ActionStates.P2Throw:
                    CameraController.Manager.OnCamera( 4 , 2 );
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Throw;
                    break;
                case ActionStates.P2Special:
                    CameraController.Manager.OnCamera( 5 , 2 );
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P1DamageTaken = Game.Manager.P2.Defense * 4;
                    break;
                case ActionStates.P2Taunt:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    Game.P2SpecialGained = 2;
                    break;
                case ActionStates.Skip:
                    CameraController.Manager.OpenMain();
                    P1Animator.PlayGroup(AnimGroup.Idle);
                    break;
                }
            }

            if(!P2Animator.isAnimating){
                switch(Game.CounterState[ActionStateIndex]){
                case ActionStates.P1Attack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1FastAttack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1ChargeAttack:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1Defend:
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P1DefendSpecial:
                    P2Animator.PlayGroup(AnimGroup.Special);
                    break;
                case ActionStates.P1Throw:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1Special:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P1Taunt:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                case ActionStates.P2Attack:
                    CameraController.Manager.OnCamera( 1 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack1);
                    break;
                case ActionStates.P2FastAttack:
                    CameraController.Manager.OnCamera( 2 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack2);
                    break;
                case ActionStates.P2ChargeAttack:
                    CameraController.Manager.OnCamera( 3 , 2 );
                    P2Animator.PlayGroup(AnimGroup.Attack3);
                    break;
                case ActionStates.P2Defend:
                    P2Animator.PlayGroup(AnimGroup.Block);
                    break;
                case ActionStates.P2DefendSpecial:
                    P2Animator.PlayGroup(AnimGroup.Block);
                    break;
                case ActionStates.P2Throw:
                    P2Animator.PlayGroup(AnimGroup.Throw);
                    break;
                case ActionStates.P2Special:
                    P2Animator.PlayGroup(AnimGroup.Special);
                    break;
                case ActionStates.P2Taunt:
                    P2Animator.PlayGroup(AnimGroup.Charge);
                    break;
                case ActionStates.Skip:
                    P2Animator.PlayGroup(AnimGroup.Idle);
                    break;
                }
            }

            // Unlike Action, no bonus chance follows the last slot here; after slot 2 the turn
            // simply ends.
            if( P1Animator.isDone && P2Animator.isDone){
                ApplySpecial();
                if(Game.Manager.P1Health <= 0f ){
                    BattleState = BattleStates.End;
                    CameraController.Manager.OpenMain();
                }
                else if(Game.Manager.P2Health <= 0f){
                    BattleState = BattleStates.End;
                    CameraController.Manager.OpenMain();
                }
                else if(Game.CounterState[ActionStateIndex] == ActionStates.P1Special || Game.CounterState[ActionStateIndex] == ActionStates.P2Special){
                    BattleState = BattleStates.EndTurn;
                }
                else if( ActionStateIndex < 2 ){
                    ActionStateIndex ++;
                    BattleState		= BattleStates.Action;
                }
                else{
                    BattleState = BattleStates.EndTurn;
                }
                P1Animator.Reset();
                P2Animator.Reset();
            }
            else{
                if((P1Animator.isDone && (P2Animator.CurrentAnim == AnimGroup.BlockFlinch || P2Animator.CurrentAnim == AnimGroup.Block))){
                    P2Animator.PlayGroup(AnimGroup.BlockToIdle);
                }
                else if(P1Animator.isDone && P2Animator.CurrentAnim == AnimGroup.FallFlinch){
                    P2Animator.PlayGroup(AnimGroup.StandUp);
                }
                else if((P2Animator.isDone && (P1Animator.CurrentAnim == AnimGroup.BlockFlinch || P1Animator.CurrentAnim == AnimGroup.Block))){
                    P1Animator.PlayGroup(AnimGroup.BlockToIdle);
                }
                else if((P2Animator.isDone && P1Animator.CurrentAnim == AnimGroup.FallFlinch)){
                    P1Animator.PlayGroup(AnimGroup.StandUp);
                }
            }
            break;
        }
        // Ends this pass. Update starts a new one on the next frame.
        StopCoroutine ("CheckStates");
        yield break;
    }

    /// <summary>
    /// Records one of the player's choices in the next slot. In multiplayer the pairs are resolved
    /// only once both sides have filled slot 2. In single-player each slot is resolved as soon as
    /// it is picked, against the P2 action already in place. Three picks move the battle to Action.
    /// </summary>
    public System.Collections.IEnumerator AddAction(ActionTypes iVal)
    {
        // Shows the number of the slot being filled, for example 1 while ActionIndex is 0.
        actionCounter.text = (ActionIndex + 1) + "";
        if (Game.Mode == GameModes.Multiplayer)
        {
            // A pick restarts the countdown.
            ActionCounter = MaxActionTime;
            // An already filled slot is not overwritten.
            if (P1Action [ActionIndex] == ActionTypes.None)
            {
                P1Action [ActionIndex] = iVal;
            }
            // The index stops at 2. The third pick resolves all three pairs only if the opponent
            // has also filled its third slot; otherwise EnemyAction does this when that choice
            // arrives.
            if (ActionIndex < 2)
            {
                ActionIndex++;
            }
            else
            {
                if (P1Action [2] != ActionTypes.None && P2Action [2] != ActionTypes.None)
                {
                    for (int i = 0; i <= 2; i++)
                    {
                        GenerateActionState (i);
                    }

                    // Any open choice group is closed before playback.
                    if (AttackOpen) {
                        AttackActions.Play (true);
                    }
                    if (DefenseOpen){
                        DefenseActions.Play (true);
                    }
                    if (BreakOpen){
                        BreakActions.Play (true);
                    }

                    // A short wait lets the closing tweens start before the menu resets to
                    // category 1. Certain tutorial steps skip the reset.
                    yield return new WaitForSeconds (0.1f);
                    if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                        Game.TutorialState == TutorialStates.Tutorial7 ||
                        Game.TutorialState == TutorialStates.Tutorial8 ||
                        Game.TutorialState == TutorialStates.Tutorial16 ||
                        Game.TutorialState == TutorialStates.Tutorial17 ||
                        Game.TutorialState == TutorialStates.Tutorial18))
                    {
                        actionControl.OnActionCategory (1);
                    }

                    BattleState = BattleStates.Action;
                    // Blocks OnSpecial until the opponent signals the next round.
                    EnemyReadyForNextRound = false;
                }
                if (P1Action [2] != ActionTypes.None && ActionParent.activeSelf )
                {
                    ActionParent.SetActive (false);
                }
            }
        }
        else
        {
            // A single-player special fills every remaining slot with Special, gives P2 an action
            // for each, resolves each slot at once and then starts playback.
            if (iVal == ActionTypes.Special)
            {
                while (ActionIndex <= 2)
                {
                    P1Action [ActionIndex] = iVal;
                    // Without the AI, each opponent slot gets a plain Attack through EnemyAction.
                    if (AutoGenerate)
                        GenerateAction ();
                    else
                        StartCoroutine ("EnemyAction", ActionTypes.Attack);

                    GenerateActionState (ActionIndex);
                    ActionIndex++;
                }
                if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                    Game.TutorialState == TutorialStates.Tutorial7 ||
                    Game.TutorialState == TutorialStates.Tutorial8 ||
                    Game.TutorialState == TutorialStates.Tutorial16 ||
                    Game.TutorialState == TutorialStates.Tutorial17 ||
                    Game.TutorialState == TutorialStates.Tutorial18))
                {
                    actionControl.OnActionCategory (1);
                }
                BattleState = BattleStates.Action;
            }
            else
            {
                // An ordinary single-player pick is recorded and its slot resolved at once.
                P1Action [ActionIndex] = iVal;
                GenerateActionState (ActionIndex);
                if (ActionIndex < 2)
                {
                    ActionIndex++;
                }
                else
                {
                    if (AttackOpen) {
                        AttackActions.Play (true);
                    }
                    if (DefenseOpen){
                        DefenseActions.Play (true);
                    }
                    if (BreakOpen){
                        BreakActions.Play (true);
                    }

                    yield return new WaitForSeconds (0.1f);
                    if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                        Game.TutorialState == TutorialStates.Tutorial7 ||
                        Game.TutorialState == TutorialStates.Tutorial8 ||
                        Game.TutorialState == TutorialStates.Tutorial16 ||
                        Game.TutorialState == TutorialStates.Tutorial17 ||
                        Game.TutorialState == TutorialStates.Tutorial18))
                    {
                        actionControl.OnActionCategory (1);
                    }
                    BattleState = BattleStates.Action;
                }
            }
        }

        // If playback has not started, the menu reopens after 0.1 s and the label shows the next
        // slot's number, so ActionIndex 1 shows 2. Otherwise the label resets to 1 for the next
        // round.
        if( BattleState != BattleStates.Action )
        {
            yield return new WaitForSeconds (0.1f);

            if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                Game.TutorialState == TutorialStates.Tutorial7 ||
                Game.TutorialState == TutorialStates.Tutorial8 ||
                Game.TutorialState == TutorialStates.Tutorial16 ||
                Game.TutorialState == TutorialStates.Tutorial17 ||
                Game.TutorialState == TutorialStates.Tutorial18))
            {
                actionControl.OnActionCategory (1);
            }
            actionCounter.text = (ActionIndex + 1) + "";
        }
        else{
            actionCounter.text = 1 + "";
        }

        StopCoroutine ("AddAction");
    }

    /// <summary>
    /// Fills the current slot with the given action when the countdown runs out. In multiplayer it
    /// waits a frame at a time for the opponent, mirrors the choice and resolves as AddAction does.
    /// In single-player it follows AddAction without the closing menu handling.
    /// </summary>
    public System.Collections.IEnumerator AutoAction(ActionTypes iVal)
    {
        if (Game.Mode == GameModes.Multiplayer)
        {
            while (!EnemyReady)
            {
                yield return new WaitForEndOfFrame ();
            }

            if (P1Action [ActionIndex] == ActionTypes.None)
            {
                P1Action [ActionIndex] = iVal;
            }

            // Each choice is mirrored to the opponent by its matching message; an action type
            // without a case is not sent.
            switch (iVal)
            {
            case ActionTypes.Attack:
                BluetoothPlayer.Manager.OnEnemyNormalAttack ();
                break;
            case ActionTypes.FastAttack:
                BluetoothPlayer.Manager.OnEnemyFastAttack ();
                break;
            case ActionTypes.ChargeAttack:
                BluetoothPlayer.Manager.OnEnemyChargeAttack ();
                break;
            case ActionTypes.Defend:
                BluetoothPlayer.Manager.OnEnemyBlock ();
                break;
            case ActionTypes.Taunt:
                BluetoothPlayer.Manager.OnEnemyTaunt ();
                break;
            case ActionTypes.Counter:
                BluetoothPlayer.Manager.OnEnemyCounter ();
                break;
            case ActionTypes.Break:
                BluetoothPlayer.Manager.OnEnemyNormalBreak ();
                break;
            case ActionTypes.DamageBreak:
                BluetoothPlayer.Manager.OnEnemyDamageBreak ();
                break;
            case ActionTypes.HealthBreak:
                BluetoothPlayer.Manager.OnEnemyHealthBreak ();
                break;
            }

            // As in AddAction, all three pairs are resolved only when both third slots are filled.
            if (ActionIndex < 2)
            {
                ActionIndex++;
            }
            else if (P1Action [2] != ActionTypes.None && P2Action [2] != ActionTypes.None)
            {
                for (int i = 0; i <= 2; i++)
                {
                    GenerateActionState (i);
                }

                if (AttackOpen) {
                    AttackActions.Play (true);
                }
                if (DefenseOpen){
                    DefenseActions.Play (true);
                }
                if (BreakOpen){
                    BreakActions.Play (true);
                }

                yield return new WaitForSeconds (0.1f);
                if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                    Game.TutorialState == TutorialStates.Tutorial7 ||
                    Game.TutorialState == TutorialStates.Tutorial8 ||
                    Game.TutorialState == TutorialStates.Tutorial16 ||
                    Game.TutorialState == TutorialStates.Tutorial17 ||
                    Game.TutorialState == TutorialStates.Tutorial18))
                {
                    actionControl.OnActionCategory (1);
                }
                yield return new WaitForSeconds (0.1f);
                BattleState = BattleStates.Action;
            }
        }
        else
        {
            if (iVal == ActionTypes.Special)
            {
                while (ActionIndex <= 2)
                {
                    P1Action [ActionIndex] = iVal;
                    if (AutoGenerate)
                        GenerateAction ();
                    else
                        StartCoroutine ("EnemyAction", ActionTypes.Attack);

                    GenerateActionState (ActionIndex);
                    ActionIndex++;
                }
                BattleState = BattleStates.Action;
            }
            else
            {
                P1Action [ActionIndex] = iVal;
                GenerateActionState (ActionIndex);
                if (ActionIndex < 2)
                {
                    ActionIndex++;
                }
                else
                {
                    if (AttackOpen) {
                        AttackActions.Play (true);
                    }
                    if (DefenseOpen){
                        DefenseActions.Play (true);
                    }
                    if (BreakOpen){
                        BreakActions.Play (true);
                    }

                    yield return new WaitForSeconds (0.1f);
                    if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                        Game.TutorialState == TutorialStates.Tutorial7 ||
                        Game.TutorialState == TutorialStates.Tutorial8 ||
                        Game.TutorialState == TutorialStates.Tutorial16 ||
                        Game.TutorialState == TutorialStates.Tutorial17 ||
                        Game.TutorialState == TutorialStates.Tutorial18))
                    {
                        actionControl.OnActionCategory (1);
                    }
                    yield return new WaitForSeconds (0.1f);
                    BattleState = BattleStates.Action;
                }
            }
        }

        StopCoroutine ("AutoAction");
    }

    /// <summary>
    /// Records the opponent's choice. In multiplayer it fills the opponent's own next slot and,
    /// once both third slots are filled, resolves the pairs and starts playback. In single-player
    /// it writes the slot the player is currently on and resolves nothing, leaving that to
    /// AddAction.
    /// </summary>
    public System.Collections.IEnumerator EnemyAction(ActionTypes iVal)
    {
        if (Game.Mode == GameModes.Multiplayer)
        {
            // A filled slot is kept, so a repeated message does not overwrite it.
            if (P2Action [EnemyIndex] == ActionTypes.None)
            {
                P2Action [EnemyIndex] = iVal;
            }
            if (EnemyIndex < 2)
            {
                EnemyIndex++;
            }
            else if (P1Action [2] != ActionTypes.None && P2Action [2] != ActionTypes.None)
            {
                for (int i = 0; i <= 2; i++)
                {
                    GenerateActionState (i);
                }

                if (AttackOpen) {
                    AttackActions.Play (true);
                }
                if (DefenseOpen){
                    DefenseActions.Play (true);
                }
                if (BreakOpen){
                    BreakActions.Play (true);
                }

                yield return new WaitForSeconds (0.1f);
                if (!(Game.TutorialState == TutorialStates.Tutorial6 ||
                    Game.TutorialState == TutorialStates.Tutorial7 ||
                    Game.TutorialState == TutorialStates.Tutorial8 ||
                    Game.TutorialState == TutorialStates.Tutorial16 ||
                    Game.TutorialState == TutorialStates.Tutorial17 ||
                    Game.TutorialState == TutorialStates.Tutorial18))
                {
                    actionControl.OnActionCategory (1);
                }
                yield return new WaitForSeconds (0.1f);
                BattleState = BattleStates.Action;
            }
        }
        else
        {
            P2Action [ActionIndex] = iVal;
        }
        StopCoroutine ("EnemyAction");
    }

    /// <summary>
    /// Chooses the AI's action for P2's current slot. With a full meter at slot 0 it rolls to use
    /// the special, more often at lower health, and once slot 0 holds Special later slots copy it.
    /// Otherwise it picks an action family by character type and health, and sometimes plays a tell
    /// animation hinting at that family.
    /// </summary>
    public void GenerateAction(){

        //If has special
        float diceValue;
        // The special's odds depend on the health fraction: under 0.4 it is 90%, from 0.4 up to
        // 0.8 it is 75%, and otherwise 50%. At 30 of 100 health, a roll of 85 uses it. A failed
        // roll sets SpecialCheck so the choice is not re-rolled this round.
        if(Game.Manager.P2Special == 3 && ActionIndex == 0 && !SpecialCheck){
            if(Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.4){
                diceValue = UnityEngine.Random.value * 100;
                if (diceValue <= 90f){
                    P2Action[0] = ActionTypes.Special;
                }else
                {
                    SpecialCheck = true;
                }
            }
            else if(Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health) >= 0.4 &&
                    Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health) < 0.8){
                diceValue = UnityEngine.Random.value * 100;
                if (diceValue <= 75f){
                    P2Action[0] = ActionTypes.Special;
                }else
                {
                    SpecialCheck = true;
                }
            }
            else{
                diceValue = UnityEngine.Random.value * 100;
                if (diceValue < 50f){
                    P2Action[0] = ActionTypes.Special;
                }else
                {
                    SpecialCheck = true;
                }
            }
        }
        else if(Game.Manager.P2Special == 3 && P2Action[0] == ActionTypes.Special){
            // Slot 0 already holds a special, so this slot copies it.
            P2Action[ActionIndex] = ActionTypes.Special;
        }
        else{

            // diceValue picks the action family and diceAnim decides whether to play a tell. A
            // diceValue of exactly 0 matches neither of the first two ranges and lands in the last
            // one.
            diceValue = UnityEngine.Random.value;
            float diceAnim = UnityEngine.Random.Range(0f, 1f);
            ActionTypes iVal = ActionTypes.None;

            // Above 0.3 health, the first two families get 30% each and the last 40%; at or below
            // 0.3 they get 25%, 25% and 50%. The last, favoured family is attacks for Power,
            // blocks for Defense and breaks for Speed. The integer Range excludes its maximum,
            // hence the +1 that includes the last type of each family.
            switch (Game.Manager.P2.Type) {
            case CharacterType.Power:
                if(Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3){
                    if(diceValue > 0 && diceValue <= 0.3){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Break, (int)ActionTypes.HealthBreak + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellBreak);
                        }
                    }else if(diceValue > 0.3f && diceValue <= 0.6){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Defend, (int)ActionTypes.Counter + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellBlock);
                        }
                    }else{
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Attack, (int)ActionTypes.ChargeAttack + 1);
                        // The favoured family's tell is more likely: for Power attacks it is 10%
                        // above 0.3 health and 15% at or below.
                        if(diceAnim <= 0.1f){
                            P2Animator.PlayGroup(AnimGroup.TellAttack);
                        }
                    }
                }
                else{
                    if(diceValue > 0 && diceValue <= 0.25){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Break, (int)ActionTypes.HealthBreak + 1);
                        if(diceAnim <= 0.1f){
                            P2Animator.PlayGroup(AnimGroup.TellBreak);
                        }
                    }else if(diceValue > 0.25f && diceValue <= 0.5){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Defend, (int)ActionTypes.Counter + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellBlock);
                        }
                    }else{
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Attack, (int)ActionTypes.ChargeAttack + 1);
                        if(diceAnim <= 0.15f){
                            P2Animator.PlayGroup(AnimGroup.TellAttack);
                        }
                    }
                }
                break;
            case CharacterType.Defense:
                if(Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3){
                    if(diceValue > 0 && diceValue <= 0.3){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Attack, (int)ActionTypes.ChargeAttack + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellAttack);
                        }
                    }else if(diceValue > 0.3f && diceValue <= 0.6){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Break, (int)ActionTypes.HealthBreak + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellBreak);
                        }
                    }else{
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Defend, (int)ActionTypes.Counter + 1);
                        if(diceAnim <= 0.1f){
                            P2Animator.PlayGroup(AnimGroup.TellBlock);
                        }
                    }
                }
                else{
                    if(diceValue > 0 && diceValue <= 0.25){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Attack, (int)ActionTypes.ChargeAttack + 1);
                        if(diceAnim <= 0.1f){
                            P2Animator.PlayGroup(AnimGroup.TellAttack);
                        }
                    }else if(diceValue > 0.25f && diceValue <= 0.5){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Break, (int)ActionTypes.HealthBreak + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellBreak);
                        }
                    }else{
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Defend, (int)ActionTypes.Counter + 1);
                        if(diceAnim <= 0.15f){
                            P2Animator.PlayGroup(AnimGroup.TellBlock);
                        }
                    }
                }
                break;
            case CharacterType.Speed:
                if(Mathf.InverseLerp(0f, Game.Manager.P2.Health, Game.Manager.P2Health) > 0.3){
                    if(diceValue > 0 && diceValue <= 0.3){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Attack, (int)ActionTypes.ChargeAttack + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellAttack);
                        }
                    }else if(diceValue > 0.3f && diceValue <= 0.6){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Defend, (int)ActionTypes.Counter + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellBlock);
                        }
                    }else{
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Break, (int)ActionTypes.HealthBreak + 1);
                        if(diceAnim <= 0.1f){
                            P2Animator.PlayGroup(AnimGroup.TellBreak);
                        }
                    }
                }
                else{
                    if(diceValue > 0 && diceValue <= 0.25){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Attack, (int)ActionTypes.ChargeAttack + 1);
                        if(diceAnim <= 0.05f){
                            P2Animator.PlayGroup(AnimGroup.TellAttack);
                        }
                    }else if(diceValue > 0.25f && diceValue <= 0.5){
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Defend, (int)ActionTypes.Counter + 1);
                        if(diceAnim <= 0.1f){
                            P2Animator.PlayGroup(AnimGroup.TellBlock);
                        }
                    }else{
                        iVal 		= (ActionTypes)UnityEngine.Random.Range((int)ActionTypes.Break, (int)ActionTypes.HealthBreak + 1);
                        if(diceAnim <= 0.15f){
                            P2Animator.PlayGroup(AnimGroup.TellBreak);
                        }
                    }
                }
                break;
            }

            // A character type outside the three leaves None in the slot.
            P2Action[ActionIndex] = iVal;
        }
    }

    /// <summary>
    /// Resolves the pair of actions in slot iVal into Game.ActionState, which plays first, and
    /// Game.CounterState, a follow-up played after it or None, and returns the state. Attacks beat
    /// breaks and taunts, defends and counters stop attacks, and breaks beat defends, counters and
    /// taunts. Same-kind clashes go to the faster fighter, with the slower one as the follow-up.
    /// </summary>
    public ActionStates GenerateActionState(int iVal)
    {
        // When the last slot is resolved, a special met by three defends from the other side turns
        // slot 0 into a defended special and None is returned. Playback then ends the turn after
        // slot 0.
        if(iVal == 2)
        {
            if(P1Action[0] == ActionTypes.Special && P2Action[0] == ActionTypes.Defend && P2Action[1] == ActionTypes.Defend && P2Action[2] == ActionTypes.Defend)
            {
                Game.ActionState[0] 	= ActionStates.P2DefendSpecial;
                Game.CounterState [0]	= ActionStates.None;
                return ActionStates.None;
            }
            else if(P2Action[0] == ActionTypes.Special && P1Action[0] == ActionTypes.Defend && P1Action[1] == ActionTypes.Defend && P1Action[2] == ActionTypes.Defend)
            {
                Game.ActionState[0] 	= ActionStates.P1DefendSpecial;
                Game.CounterState [0]	= ActionStates.None;
                return ActionStates.None;
            }
        }

        switch(P1Action[iVal]){
        case ActionTypes.Attack:
            if(P2Action[iVal] == ActionTypes.Attack){
                // Speed ties go to P1 through >=. In multiplayer an exact tie goes to whichever
                // side firstBlood marks.
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1Attack : ActionStates.P2Attack;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2Attack : ActionStates.P1Attack;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1Attack : ActionStates.P2Attack;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2Attack : ActionStates.P1Attack;
                }
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                // A fast attack beats a normal attack whatever the speeds, and the normal attack
                // follows as the counter move.
                Game.ActionState[iVal] 	= ActionStates.P2FastAttack;
                Game.CounterState [iVal] = ActionStates.P1Attack;
            }
            else if(P2Action[iVal]== ActionTypes.ChargeAttack){
                // Normal against charge is decided by speed, like two equal attacks.
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1Attack : ActionStates.P2ChargeAttack;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2ChargeAttack : ActionStates.P1Attack;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1Attack : ActionStates.P2ChargeAttack;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2ChargeAttack : ActionStates.P1Attack;
                }
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                // An attack into a defend is blocked and nothing follows. During playback,
                // P2Defend also earns P2 a special point.
                Game.ActionState[iVal] 	= ActionStates.P2Defend;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                // An attack into a counter meets the counter, and P2 follows with a fast attack.
                Game.ActionState[iVal] 	= ActionStates.P2Counter;
                Game.CounterState [iVal] = ActionStates.P2FastAttack;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                // Against a taunt or any break, the attack lands with no follow-up.
                Game.ActionState[iVal] 	= ActionStates.P1Attack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                Game.ActionState[iVal] 	= ActionStates.P1Attack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= ActionStates.P1Attack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= ActionStates.P1Attack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                // An opposing special plays alone.
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        case ActionTypes.FastAttack:
            if(P2Action[iVal] == ActionTypes.Attack){
                Game.ActionState[iVal] 	= ActionStates.P1FastAttack;
                Game.CounterState [iVal] = ActionStates.P2Attack;
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1FastAttack : ActionStates.P2FastAttack;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2FastAttack : ActionStates.P1FastAttack;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1FastAttack : ActionStates.P2FastAttack;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2FastAttack : ActionStates.P1FastAttack;
                }
            }
            else if(P2Action[iVal] == ActionTypes.ChargeAttack){
                // Fast beats charge, and the charge follows.
                Game.ActionState[iVal] 	= ActionStates.P1FastAttack;
                Game.CounterState [iVal] = ActionStates.P2ChargeAttack;
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                Game.ActionState[iVal] 	= ActionStates.P2Defend;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                Game.ActionState[iVal] 	= ActionStates.P2Counter;
                Game.CounterState [iVal] = ActionStates.P2FastAttack;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                Game.ActionState[iVal] 	= ActionStates.P1FastAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                Game.ActionState[iVal] 	= ActionStates.P1FastAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= ActionStates.P1FastAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= ActionStates.P1FastAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        case ActionTypes.ChargeAttack:
            if(P2Action[iVal] == ActionTypes.Attack){
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1ChargeAttack : ActionStates.P2Attack;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2Attack : ActionStates.P1ChargeAttack;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1ChargeAttack : ActionStates.P2Attack;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2Attack : ActionStates.P1ChargeAttack;
                }
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                // Here too fast beats charge, with P1's charge as the follow-up.
                Game.ActionState[iVal] 	= ActionStates.P2FastAttack;
                Game.CounterState [iVal] = ActionStates.P1ChargeAttack;
            }
            else if(P2Action[iVal] == ActionTypes.ChargeAttack){
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1ChargeAttack : ActionStates.P2ChargeAttack;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2ChargeAttack : ActionStates.P1ChargeAttack;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1ChargeAttack : ActionStates.P2ChargeAttack;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2ChargeAttack : ActionStates.P1ChargeAttack;
                }
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                Game.ActionState[iVal] 	= ActionStates.P2Defend;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                Game.ActionState[iVal] 	= ActionStates.P2Counter;
                Game.CounterState [iVal] = ActionStates.P2FastAttack;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                Game.ActionState[iVal] 	= ActionStates.P1ChargeAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                Game.ActionState[iVal] 	= ActionStates.P1ChargeAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= ActionStates.P1ChargeAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= ActionStates.P1ChargeAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        case ActionTypes.Defend:
            if(P2Action[iVal] == ActionTypes.Attack){
                Game.ActionState[iVal] 	= ActionStates.P1Defend;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                Game.ActionState[iVal] 	= ActionStates.P1Defend;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.ChargeAttack){
                Game.ActionState[iVal] 	= ActionStates.P1Defend;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                // A defend or counter against a defensive move means nothing happens in this slot.
                Game.ActionState[iVal] 	= ActionStates.Skip;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                Game.ActionState[iVal] 	= ActionStates.Skip;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                // Against a defend, the taunt plays unopposed and earns P2 special points.
                Game.ActionState[iVal] 	= ActionStates.P2Taunt;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                // Every kind of break gets through a defend as a throw.
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        case ActionTypes.Counter:
            if(P2Action[iVal] == ActionTypes.Attack){
                // A counter against any attack plays the counter and follows with P1's fast
                // attack.
                Game.ActionState[iVal] 	= ActionStates.P1Counter;
                Game.CounterState [iVal] = ActionStates.P1FastAttack;
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                Game.ActionState[iVal] 	= ActionStates.P1Counter;
                Game.CounterState [iVal] = ActionStates.P1FastAttack;
            }
            else if(P2Action[iVal] == ActionTypes.ChargeAttack){
                Game.ActionState[iVal] 	= ActionStates.P1Counter;
                Game.CounterState [iVal] = ActionStates.P1FastAttack;
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                Game.ActionState[iVal] 	= ActionStates.Skip;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                Game.ActionState[iVal] 	= ActionStates.Skip;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                Game.ActionState[iVal] 	= ActionStates.P2Taunt;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        case ActionTypes.Taunt:
            if(P2Action[iVal] == ActionTypes.Attack){
                Game.ActionState[iVal] 	= ActionStates.P2Attack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                Game.ActionState[iVal] 	= ActionStates.P2FastAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.ChargeAttack){
                Game.ActionState[iVal] 	= ActionStates.P2ChargeAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                // A taunt met by a defend or counter plays unopposed, and taunt against taunt
                // plays both.
                Game.ActionState[iVal] 	= ActionStates.P1Taunt;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                Game.ActionState[iVal] 	= ActionStates.P1Taunt;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                Game.ActionState[iVal] 	= ActionStates.P1Taunt;
                Game.CounterState [iVal] = ActionStates.P2Taunt;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= ActionStates.P2Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        // All three break kinds resolve the same way here; their differences are applied in
        // ApplyDamage.
        case ActionTypes.Break:
        case ActionTypes.DamageBreak:
        case ActionTypes.HealthBreak:
            if(P2Action[iVal] == ActionTypes.Attack){
                // An attack beats a break.
                Game.ActionState[iVal] 	= ActionStates.P2Attack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.FastAttack){
                Game.ActionState[iVal] 	= ActionStates.P2FastAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.ChargeAttack){
                Game.ActionState[iVal] 	= ActionStates.P2ChargeAttack;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Defend){
                // A break beats a defend, a counter and a taunt.
                Game.ActionState[iVal] 	= ActionStates.P1Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Counter){
                Game.ActionState[iVal] 	= ActionStates.P1Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Taunt){
                Game.ActionState[iVal] 	= ActionStates.P1Throw;
                Game.CounterState [iVal] = ActionStates.None;
            }
            else if(P2Action[iVal] == ActionTypes.Break){
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1Throw : ActionStates.P2Throw;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2Throw : ActionStates.P1Throw;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1Throw : ActionStates.P2Throw;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2Throw : ActionStates.P1Throw;
                }
            }
            else if(P2Action[iVal] == ActionTypes.DamageBreak){
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1Throw : ActionStates.P2Throw;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2Throw : ActionStates.P1Throw;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1Throw : ActionStates.P2Throw;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2Throw : ActionStates.P1Throw;
                }
            }
            else if(P2Action[iVal] == ActionTypes.HealthBreak){
                Game.ActionState[iVal] 	= Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1Throw : ActionStates.P2Throw;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2Throw : ActionStates.P1Throw;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1Throw : ActionStates.P2Throw;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2Throw : ActionStates.P1Throw;
                }
            }
            else if(P2Action[iVal] == ActionTypes.Special){
                Game.ActionState[iVal] 	= ActionStates.P2Special;
                Game.CounterState [iVal] = ActionStates.None;
            }
            break;
        case ActionTypes.Special:
            if(P2Action[iVal] == ActionTypes.Special){
                // Two specials are decided by speed, with the slower one following. A special
                // against anything else plays alone, and the CounterState entry keeps its earlier
                // value, which is None after Reset.
                Game.ActionState[iVal]      = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P1Special : ActionStates.P2Special;
                Game.CounterState [iVal] = Game.Manager.P1.Speed >= Game.Manager.P2.Speed ? ActionStates.P2Special : ActionStates.P1Special;
                if (Game.Mode == GameModes.Multiplayer && Game.Manager.P1.Speed == Game.Manager.P2.Speed)
                {
                    Game.ActionState [iVal] = firstBlood ? ActionStates.P1Special : ActionStates.P2Special;
                    Game.CounterState [iVal] = firstBlood ? ActionStates.P2Special : ActionStates.P1Special;
                }
            }
            else{
                Game.ActionState[iVal]	= ActionStates.P1Special;
            }
            break;
        }
        // Types with no case, such as None, leave the slot's state unchanged.
        return Game.ActionState[iVal];
    }

    /// <summary>
    /// In multiplayer, the special button is ignored until the opponent is ready for the next
    /// round. In multiplayer it also arms the timer that Update uses to fill the remaining slots.
    /// </summary>
    public void OnSpecial()
    {
        if (Game.Mode == GameModes.Multiplayer && !EnemyReadyForNextRound)
        {
            return;
        }
        StartCoroutine ("AddAction", ActionTypes.Special);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemySpecial ();
            specialTiming = Time.time + (1f + UnityEngine.Random.value * 2f);
            specialCounter = Time.time;
        }
    }

    public void OnEnemySpecial()
    {
        StartCoroutine("EnemyAction", ActionTypes.Special);
    }

    /// <summary>
    /// Every pick handler records the choice, hides the special button, mirrors the choice to the
    /// opponent in multiplayer, toggles its menu group and plays the button sound. The handlers
    /// below differ only in action type and group.
    /// </summary>
    public void OnNormalAttack()
    {
        StartCoroutine("AddAction", ActionTypes.Attack);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyNormalAttack();
        }

        OnAttack();

        Game.Manager.PlayButton();
    }

    /// <summary>
    /// Opponent messages feed EnemyAction with the matching type.
    /// </summary>
    public void OnEnemyNormalAttack()
    {
        StartCoroutine("EnemyAction", ActionTypes.Attack);
    }

    public void OnFastAttack()
    {
        StartCoroutine("AddAction", ActionTypes.FastAttack);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyFastAttack();
        }

        OnAttack();

        Game.Manager.PlayButton();
    }

    public void OnEnemyFastAttack()
    {
        StartCoroutine("EnemyAction", ActionTypes.FastAttack);
    }

    public void OnChargeAttack()
    {
        StartCoroutine("AddAction", ActionTypes.ChargeAttack);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyChargeAttack();
        }

        OnAttack();

        Game.Manager.PlayButton();
    }

    public void OnEnemyChargeAttack()
    {
        StartCoroutine("EnemyAction", ActionTypes.ChargeAttack);
    }

    /// <summary>
    /// Plays the defence group's tween with the flag's value before the toggle, closes any other
    /// open group, then flips the flag.
    /// </summary>
    public void OnDefend()
    {
        DefenseActions.Play (DefenseOpen);
        if(AttackOpen){
            AttackActions.Play (true);
            AttackOpen = false;
        }
        if(BreakOpen){
            BreakActions.Play (true);
            BreakOpen = false;
        }

        DefenseOpen = !DefenseOpen;
    }

    public void OnBlock()
    {
        StartCoroutine("AddAction", ActionTypes.Defend);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyBlock();
        }

        OnDefend();

        Game.Manager.PlayButton();
    }

    public void OnEnemyBlock()
    {
        StartCoroutine("EnemyAction", ActionTypes.Defend);
    }

    public void OnTaunt()
    {
        StartCoroutine("AddAction", ActionTypes.Taunt);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyTaunt();
        }

        OnDefend();

        Game.Manager.PlayButton();
    }

    public void OnEnemyTaunt()
    {
        StartCoroutine("EnemyAction", ActionTypes.Taunt);
    }

    public void OnCounter()
    {
        StartCoroutine("AddAction", ActionTypes.Counter);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyCounter();
        }

        OnDefend();

        Game.Manager.PlayButton();
    }

    public void OnEnemyCounter()
    {
        StartCoroutine("EnemyAction", ActionTypes.Counter);
    }

    /// <summary>
    /// Toggles the break group, in the same way as OnDefend.
    /// </summary>
    public void OnThrow()
    {
        BreakActions.Play (BreakOpen);
        if(AttackOpen){
            AttackActions.Play (true);
            AttackOpen = false;
        }
        if(DefenseOpen){
            DefenseActions.Play (true);
            DefenseOpen = false;
        }
        BreakOpen = !BreakOpen;
    }

    public void OnNormalBreak()
    {
        StartCoroutine("AddAction", ActionTypes.Break);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyNormalBreak();
        }

        OnThrow();

        Game.Manager.PlayButton();
    }

    public void OnEnemyNormalBreak()
    {
        StartCoroutine("EnemyAction", ActionTypes.Break);
    }

    public void OnDamageBreak()
    {
        StartCoroutine("AddAction", ActionTypes.DamageBreak);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyDamageBreak();
        }

        OnThrow();

        Game.Manager.PlayButton();
    }

    public void OnEnemyDamageBreak()
    {
        StartCoroutine("EnemyAction", ActionTypes.DamageBreak);
    }

    public void OnHealthBreak()
    {
        StartCoroutine("AddAction", ActionTypes.HealthBreak);

        if(SpecialButton != null)
            SpecialButton.gameObject.SetActive(false);

        if (Game.Mode == GameModes.Multiplayer)
        {
            BluetoothPlayer.Manager.OnEnemyHealthBreak();
        }

        OnThrow();

        Game.Manager.PlayButton();
    }

    public void OnEnemyHealthBreak()
    {
        StartCoroutine("EnemyAction", ActionTypes.HealthBreak);
    }

    /// <summary>
    /// Toggles the attack group, in the same way as OnDefend.
    /// </summary>
    public void OnAttack()
    {
        AttackActions.Play (AttackOpen);
        if(DefenseOpen){
            DefenseActions.Play (true);
            DefenseOpen = false;
        }
        if(BreakOpen){
            BreakActions.Play (true);
            BreakOpen = false;
        }
        AttackOpen = !AttackOpen;
    }

    /// <summary>
    /// Clears the three open flags without playing any tween.
    /// </summary>
    public void CloseActions()
    {
        BreakOpen = false;
        DefenseOpen = false;
        AttackOpen = false;

    }

    /// <summary>
    /// When the attack group has opened, any other open group snaps back: its tween is reset and
    /// played forward, and its flag is cleared.
    /// </summary>
    public void OnAttackActionScale(){
        if(AttackOpen){
            if(DefenseOpen){
                DefenseOpen = !DefenseOpen;
                DefenseActions.Reset();
                DefenseActions.Play (true);
            }
            if(BreakOpen){
                BreakOpen = !BreakOpen;
                BreakActions.Reset();
                BreakActions.Play (true);
            }
        }
    }

    /// <summary>
    /// The same rule, applied when the defence group has opened.
    /// </summary>
    public void OnDefenseActionScale(){
        if(DefenseOpen){
            if(AttackOpen){
                AttackOpen = !AttackOpen;
                AttackActions.Reset();
                AttackActions.Play (true);
            }
            if(BreakOpen){
                BreakOpen = !BreakOpen;
                BreakActions.Reset();
                BreakActions.Play (true);
            }
        }
    }

    /// <summary>
    /// The same rule, applied when the break group has opened.
    /// </summary>
    public void OnBreakActionScale(){
        if(BreakOpen){
            if(AttackOpen){
                AttackOpen = !AttackOpen;
                AttackActions.Reset();
                AttackActions.Play (true);
            }
            if(DefenseOpen){
                DefenseOpen = !DefenseOpen;
                DefenseActions.Reset();
                DefenseActions.Play (true);
            }
        }
    }

    /// <summary>
    /// Moves the flow on when a state's presentation finishes. It leaves Start once both sides are
    /// ready, settles an untapped bonus chance in P2's favour, refreshes the multiplayer countdown
    /// while selecting, and handles rewards and progression at End.
    /// </summary>
    public System.Collections.IEnumerator OnStateEnd()
    {
        if(BattleState == BattleStates.Start){
            // Waits a frame at a time until both sides are ready.
            while (!PlayerReady || !EnemyReady)
            {
                yield return false;
            }
            // Select begins with the AI's first slot filled and the camera marked ready. The
            // intermission camera opens after one frame.
            BattleState = BattleStates.Select;
            if(Game.Mode != GameModes.Multiplayer && AutoGenerate){
                GenerateAction();
            }
            Game.isCameraReady = true;
            yield return new WaitForEndOfFrame();
            CameraController.Manager.SendMessage("OpenIntermission" , SendMessageOptions.DontRequireReceiver);

            // In multiplayer the countdown value is shown over P1.
            if (Game.Mode == GameModes.Multiplayer && P1Action[ActionIndex] == ActionTypes.None)
            {
                Manager.P1DamageType.text	= "";
                Manager.P1Damage.text		= ActionCounter + "";
                Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
            }
        }
        else if(BattleState == BattleStates.BonusChance){
            // With no tap, the tables turn: a sum of 3 becomes P2 blocking and -3 becomes P2
            // attacking. OnScreenTap gives the P1 side instead.
            BtnScreen.enabled		= false;
            if(P1ActionSum == 3 ){
                Game.BonusState	= ActionStates.P2Defend;
            }
            else if(P1ActionSum == -3){
                Game.BonusState	= ActionStates.P2Attack;
            }

            P1ActionSum = 0;
            BattleState = BattleStates.Bonus;
        }
        else if(BattleState == BattleStates.Bonus){
        }
        else if(BattleState == BattleStates.Select){
            // An open menu holds the countdown at its maximum.
            if (Game.Mode == GameModes.Multiplayer)
            {
                if (AttackOpen || DefenseOpen || BreakOpen) {
                    ActionCounter = MaxActionTime;
                    yield return false;
                }
                if (P1Action [ActionIndex] == ActionTypes.None)
                {
                    Manager.P1DamageType.text = "";
                    Manager.P1Damage.text = ActionCounter + "";
                    Manager.P1DamageIndicator.animation.Play ("LeftDamageInOut");
                }
            }
        }
        else if(BattleState == BattleStates.End){

            // In Survival, while enemies remain in the node, progress advances (3 of 5 becomes 4)
            // and the next enemy is assigned; a win reloads the level for that enemy, and a loss
            // returns to the character panel. After the last enemy, a win awards experience and
            // processes the node's results.
            if( Game.Mode == GameModes.Survival )
            {
                if( Survival.CurrentNodeProgress < Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount )
                {
                    Survival.CurrentNodeProgress ++;
                    Survival.Manager.AssignEnemy();
                    if( HasWon ) {
                        Game.Manager.ReloadLevel();
                    }
                    else {
                        Game.Manager.FadeToObject( lifeBars , characterPanel );
                        Game.isCameraReady = false;
                    }
                }
                else
                {
                    if( HasWon )
                    {
                        AllocateExp();
                        Survival.Manager.ProcessNodeResults();
                    }
                    Game.Manager.FadeToObject( lifeBars , characterPanel );
                    Game.isCameraReady = false;
                }
            }
            else
            {
                // Other modes return to the character panel. A win awards experience unless the
                // character is pregenerated, marks the story node finished, raises the Arcade
                // opponent's level, unlocks an alien opponent and the arena, and schedules RateUs
                // after 3 s.
                Game.Manager.FadeToObject( lifeBars , characterPanel );
                Game.isCameraReady = false;

                if(HasWon){
                    if(!Game.Manager.P1.Pregen)
                    {
                        AllocateExp();
                    }
                    if(Game.Mode == GameModes.Story){
                        Campaign.CurrentNode.Finished = true;
                    }

                    if(Game.Mode == GameModes.Arcade)
                    {
                        CharacterSheet Char = Character.Manager.Characters[Game.P2Index];

                        // The arcade level rises by one only when the opponent was beaten at its
                        // current arcade level, up to 99, so beating level 4 raises it to 5. The
                        // whole sheet is saved as a 10-float array indexed by CharacterStats under
                        // the character's name plus CharacterSheet.
                        if (Game.Manager.P2.Level == Char.ArcadeLevel && Char.ArcadeLevel < 99)
                        {
                            Char.ArcadeLevel++;
                            float[] fStats 	= new float[10];
                            fStats[(int)CharacterStats.Level]		= Char.Level;
                            fStats[(int)CharacterStats.Health] 		= Char.Health;
                            fStats[(int)CharacterStats.Attack] 		= Char.Attack;
                            fStats[(int)CharacterStats.Defense] 	= Char.Defense;
                            fStats[(int)CharacterStats.Throw] 		= Char.Throw;
                            fStats[(int)CharacterStats.AttackExp] 	= Char.AttackExp;
                            fStats[(int)CharacterStats.DefenseExp] 	= Char.DefenseExp;
                            fStats[(int)CharacterStats.ThrowExp] 	= Char.ThrowExp;
                            fStats[(int)CharacterStats.Unlocked] 	= Char.Unlocked?1:0;
                            fStats[(int)CharacterStats.ArcadeLevel] 	= Char.ArcadeLevel;
                            ArrayPrefs.SetFloatArray(Char.Name + "CharacterSheet", fStats );
                        }
                    }

                    // An alien opponent not yet unlocked is saved with Unlocked set to 1 and is
                    // also marked unlocked in memory.
                    if(!Game.Manager.P2.Unlocked && Game.Manager.P2.race == Race.Alien){
                        CharacterSheet Char = Character.Manager.Characters[Game.P2Index];
                        float[] fStats 	= new float[10];
                        fStats[(int)CharacterStats.Level]		= Char.Level;
                        fStats[(int)CharacterStats.Health] 		= Char.Health;
                        fStats[(int)CharacterStats.Attack] 		= Char.Attack;
                        fStats[(int)CharacterStats.Defense] 	= Char.Defense;
                        fStats[(int)CharacterStats.Throw] 		= Char.Throw;
                        fStats[(int)CharacterStats.AttackExp] 	= Char.AttackExp;
                        fStats[(int)CharacterStats.DefenseExp] 	= Char.DefenseExp;
                        fStats[(int)CharacterStats.ThrowExp] 	= Char.ThrowExp;
                        fStats[(int)CharacterStats.Unlocked] 	= 1;
                        fStats[(int)CharacterStats.ArcadeLevel] 	= Char.ArcadeLevel;
                        ArrayPrefs.SetFloatArray(Char.Name + "CharacterSheet", fStats );
                        Character.Manager.Characters[Game.P2Index].Unlocked = true;
                    }

                    if(!Game.BattleArena.Unlocked){
                        Game.BattleArena.Unlocked = true;
                    }

                    Invoke("RateUs", 3);
                }
            }
        }
    }

    /// <summary>
    /// Asks for a rating only after the node at mission index 1, node index 2.
    /// </summary>
    public void RateUs(){
        if(Campaign.CurrentMissionIndex == 1 && Campaign.CurrentNodeIndex == 2){
            Game.Manager.RateUS(1);
        }
    }

    /// <summary>
    /// The multiplayer countdown tick while selecting. Each call while the opponent is ready lowers
    /// ActionCounter by one and shows it, so a start of 10 reaches 0 after ten ticks. At zero, or
    /// when the current slot is already filled, AutoAction gets a random type unless P1's first
    /// slot holds a special, and the counter restarts.
    /// </summary>
    public void OnDamageEnd()
    {
        if (BattleState == BattleStates.Select && Game.Mode == GameModes.Multiplayer)
        {
            // While a menu is open, the countdown is held and AutoActionCheck polls every 0.3 s
            // for the menu to close.
            if (AttackOpen || DefenseOpen || BreakOpen) {
                ActionCounter = MaxActionTime;
                InvokeRepeating ("AutoActionCheck", 0.3f, 0.3f);
                return;
            }
            if (EnemyReady)
            {
                ActionCounter--;
            }

            if( ActionCounter > 0 && P1Action[ActionIndex] == ActionTypes.None){
                Manager.P1DamageType.text	= "";
                Manager.P1Damage.text		= ActionCounter + "";
                Manager.P1DamageIndicator.animation.Stop();
                Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
            }
            else{
                if (P1Action [0] != ActionTypes.Special)
                {
                    // Random.value times 8, rounded, gives 0–8, so the cast type value is 1–9.
                    StartCoroutine ("AutoAction", (ActionTypes)(Mathf.RoundToInt (UnityEngine.Random.value * 8) + 1));
                }
                if(P1Action[ActionIndex] == ActionTypes.None){
                    Manager.P1DamageType.text	= "";
                    Manager.P1Damage.text		= MaxActionTime + "";
                    Manager.P1DamageIndicator.animation.Stop();
                    Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
                }

                ActionCounter = MaxActionTime;
            }
        }
    }

    /// <summary>
    /// Returns while a menu stays open. Once all menus are closed it redraws the countdown over P1
    /// and cancels its own repeating call.
    /// </summary>
    public void AutoActionCheck()
    {
        if (Game.Mode == GameModes.Multiplayer && !EnemyReady)
            return;

        if (AttackOpen || DefenseOpen || BreakOpen) {
            ActionCounter = MaxActionTime;
            return;
        }
        if(P1Action[ActionIndex] == ActionTypes.None){
            Manager.P1DamageType.text	= "";
            Manager.P1Damage.text		= ActionCounter + "";
            Manager.P1DamageIndicator.animation.Stop();
            Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
        }
        CancelInvoke ("AutoActionCheck");
    }

    /// <summary>
    /// Moves the fight's gained experience into P1's stats. A stat rises by one whenever its stored
    /// plus gained experience reaches the stat's current value, with the rest carried over, so each
    /// threshold grows with the stat. Each stat is capped at 50 times its base.
    /// </summary>
    public void AllocateExp()
    {
        while(Game.AttackExpGain > 0f ){
            // For example, with AttackExp 2, a gain of 10 and Attack 5: 12 ≥ 5 gives Attack 6 with
            // 7 left; 7 ≥ 6 gives Attack 7 with 1 left; 1 < 7 stores AttackExp 1 and clears the
            // gain.
            float val = Game.Manager.P1.AttackExp + Game.AttackExpGain;
            if(val >= Game.Manager.P1.Attack ){
                val -= Game.Manager.P1.Attack;
                Game.AttackExpGain = val;
                Game.Manager.P1.AttackExp = 0f;

                Game.Manager.P1.Attack =
                    Mathf.Clamp(Game.Manager.P1.Attack + 1f, 1f, Game.Manager.P1.baseAttack * 50);
            }
            else{
                Game.Manager.P1.AttackExp += Game.AttackExpGain;
                Game.AttackExpGain = 0f;
            }
        }
        while(Game.DefenseExpGain > 0f ){
            float val = Game.Manager.P1.DefenseExp + Game.DefenseExpGain;
            if(val >= Game.Manager.P1.Defense ){
                val -= Game.Manager.P1.Defense;
                Game.DefenseExpGain = val;
                Game.Manager.P1.DefenseExp = 0f;

                Game.Manager.P1.Defense =
                    Mathf.Clamp(Game.Manager.P1.Defense + 1f, 1f, Game.Manager.P1.baseDefense * 50);
            }
            else{
                Game.Manager.P1.DefenseExp += Game.DefenseExpGain;
                Game.DefenseExpGain = 0f;
            }
        }
        while(Game.BreakExpGain > 0f ){
            float val = Game.Manager.P1.ThrowExp + Game.BreakExpGain;
            if(val >= Game.Manager.P1.Throw ){
                val -= Game.Manager.P1.Throw;
                Game.BreakExpGain = val;
                Game.Manager.P1.ThrowExp = 0f;

                Game.Manager.P1.Throw =
                    Mathf.Clamp(Game.Manager.P1.Throw + 1f, 1f, Game.Manager.P1.baseThrow * 50);
            }
            else{
                Game.Manager.P1.ThrowExp += Game.BreakExpGain;
                Game.BreakExpGain = 0f;
            }
        }
        // Level is the stat total minus 6, divided by 6 with integer division, so Attack 10,
        // Defense 8 and Throw 6 give (24 − 6) / 6 = 3. The level only ever rises here, and when it
        // does, maximum health becomes base health plus level × hpModifier − 20.
        int l = (int)(Game.Manager.P1.Attack + Game.Manager.P1.Defense + Game.Manager.P1.Throw - 6) / 6;
        if(l > Game.Manager.P1.Level ){
            levelGained = true;
            Game.Manager.P1.Level = l;
            Game.Manager.P1.Health = Game.Manager.P1.baseHealth + (Game.Manager.P1.Level * Game.Manager.P1.hpModifier - 20);
        }
        // Saves the updated sheet under P1's name plus CharacterSheet, in the same 10-entry layout
        // as the arcade and unlock saves.
        float[] fStats 	= new float[10];
        fStats[(int)CharacterStats.Level]		= Game.Manager.P1.Level;
        fStats[(int)CharacterStats.Health] 		= Game.Manager.P1.Health;
        fStats[(int)CharacterStats.Attack] 		= Game.Manager.P1.Attack;
        fStats[(int)CharacterStats.Defense] 	= Game.Manager.P1.Defense;
        fStats[(int)CharacterStats.Throw] 		= Game.Manager.P1.Throw;
        fStats[(int)CharacterStats.AttackExp] 	= Game.Manager.P1.AttackExp;
        fStats[(int)CharacterStats.DefenseExp] 	= Game.Manager.P1.DefenseExp;
        fStats[(int)CharacterStats.ThrowExp] 	= Game.Manager.P1.ThrowExp;
        fStats[(int)CharacterStats.Unlocked] 	= Game.Manager.P1.Unlocked?1:0;
        fStats[(int)CharacterStats.ArcadeLevel] 	= Game.Manager.P1.ArcadeLevel;
        ArrayPrefs.SetFloatArray(Game.Manager.P1.Name + "CharacterSheet", fStats );
    }

    /// <summary>
    /// A tap during a bonus chance turns a sum of 3 into a P1 bonus attack and -3 into a P1 block,
    /// clears the sum and starts Bonus.
    /// </summary>
    public void OnScreenTap()
    {
        BtnScreen.enabled		= false;
        BattleTextHolder.animation.Play("ScaleOut");
        if(P1ActionSum == 3 ){
            Game.BonusState	= ActionStates.P1Attack;
        }
        else if(P1ActionSum == -3){
            Game.BonusState	= ActionStates.P1Defend;
        }

        P1ActionSum = 0;
        BattleState = BattleStates.Bonus;
    }

    /// <summary>
    /// Applies the pending damage in both directions for the slot at ActionStateIndex. For each
    /// side hit, the base damage is adjusted by the type matchup and by whether the move had the
    /// advantage, rounded, raised 35% on a critical outside multiplayer, then scaled by the
    /// attacker's move type. The result is subtracted from health, which is clamped between 0 and
    /// the maximum, and the pending amount is cleared.
    /// </summary>
    public void ApplyDamage(){
        float dmg 	= 0f;
        float bonus = 0f;
        bool critical 	= false;
        bool advantage	= false;
        if(Game.P1DamageTaken > 0 ){

            // This is true when P2's move beat P1's; each such hit lowers P1ActionSum.
            advantage = AttackAdvantage(P2Action[ActionStateIndex], P1Action[ActionStateIndex]);
            // Matchup bonuses: Normal gives +10% with the advantage, Bad gives −10% without it,
            // and Good gives +20% with it and +10% without. A base of 20 with a Good advantaged
            // hit gives 24.
            switch(GetAdvantage(Game.Manager.P2.Type,Game.Manager.P1.Type)){
            case Advantage.Normal:
                if(advantage){
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= GoodText;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text	= "[FF8100]";
                    bonus = Game.P1DamageTaken * 0.1f;
                    P1ActionSum --;
                }
                else{
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= string.Empty;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text	= "[FFFFFF]";
                    bonus = 0;
                }
                break;
            case Advantage.Bad:
                if(advantage){
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= string.Empty;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text	= "[FFFFFF]";
                    bonus = 0;
                    P1ActionSum --;
                }
                else{
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= BadText;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text	= "[FF0000]";
                    bonus = -(Game.P1DamageTaken * 0.1f);
                }
                break;
            case Advantage.Good:
                if(advantage){
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= GreatText;
                    bonus = Game.P1DamageTaken * 0.2f;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text	= "[FF8100]";
                    P1ActionSum --;
                }
                else{
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= GoodText;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text	= "[FFD800]";
                    bonus = Game.P1DamageTaken * 0.1f;
                }
                break;
            }
            // A roll at or under the attacker's Luck, out of 100, is a critical. The seeded
            // generator is drawn on every hit, multiplayer included.
            critical 	= battleRandom.NextDouble() * 100 <= Game.Manager.P2.Luck;
            // For example, a base of 20 with a Normal advantaged hit gets a bonus of 2, so damage
            // is 22. A critical makes it 29.7, and a fast attack then scales that to 23.76, shown
            // as 24.
            dmg 		= Mathf.Round (Game.P1DamageTaken + bonus);

            if(Game.Mode != GameModes.Multiplayer && critical){
                if(Manager.P1DamageType != null)
                    Manager.P1DamageType.text	= CriticalText;

                if(Manager.P1Damage != null)
                    Manager.P1Damage.text	= "[FF8100]";
                dmg += dmg * 0.35f;
            }

            // Move-type scaling is skipped during Bonus. A fast attack deals 80%. A charge deals
            // 50% and, with the advantage, adds a special point to the attacker, clamped to 1–3.
            // Break heals the attacker by half the damage and deals the other half, HealthBreak
            // heals by all of it and deals none, and a special empties the user's meter.
            if( Manager.BattleState != BattleStates.Bonus ){
                switch(P2Action[ActionStateIndex]){
                case ActionTypes.FastAttack:
                    dmg = dmg * 0.8f;
                    break;
                case ActionTypes.ChargeAttack:
                    if(advantage){
                        Game.Manager.P2Special = Mathf.Clamp(Game.Manager.P2Special + 1, 1, 3);
                    }
                    dmg = dmg * 0.5f;
                    break;
                case ActionTypes.Break:
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= HealthText;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[00FF00]+" + string.Format("{0:N0}", dmg * 0.5) + "[-]";

                    if( Manager.P2DamageIndicator != null)
                        Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
                    Game.Manager.P2Health = Mathf.Clamp(Game.Manager.P2Health + dmg * 0.5f , 0 , Game.Manager.P2.Health);
                    dmg = dmg * 0.5f;

                    break;
                case ActionTypes.HealthBreak:
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= HealthText;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[00FF00]+" + string.Format("{0:N0}", dmg) + "[-]";

                    if( Manager.P2DamageIndicator != null)
                        Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
                    if( Manager.P2DamageIndicator != null)
                        Game.Manager.P2Health = Mathf.Clamp(Game.Manager.P2Health + dmg  , 0 , Game.Manager.P2.Health);
                    dmg = 0;
                    break;
                case ActionTypes.Special:
                    Game.Manager.P2Special = 0;
                    break;
                }
            }

            // The number is appended to the color code set above and closed with [-].
            if(Manager.P1Damage != null)
                Manager.P1Damage.text		+= string.Format("{0:N0}", dmg) + "[-]";

            if(Manager.P1DamageIndicator != null)
                Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");

            // The clamp makes a lethal hit land on exactly 0, which the End case compares against.
            Game.Manager.P1Health = Mathf.Clamp(Game.Manager.P1Health - dmg , 0 , Game.Manager.P1.Health);
            Game.P1DamageTaken = 0;
        }
        else{
            // When P1 takes no damage, a P1 block raises P1ActionSum and earns coins, and a block
            // pose shows the Blocked readout.
            if(Manager.P1Animator.CurrentAnim == AnimGroup.Block){
                P1ActionSum ++;
                ApplyCoinGain ();
            }

            if(Manager.P1Animator.CurrentAnim == AnimGroup.Block || Manager.P1Animator.CurrentAnim == AnimGroup.BlockFlinch){
                if(Manager.P1DamageType != null)
                    Manager.P1DamageType.text	= "";

                if(Manager.P1Damage != null)
                    Manager.P1Damage.text		= "[009cff]" + BlockedText + "[-]";

                if(Manager.P1DamageIndicator != null)
                    Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
            }

            // A P2 special that dealt no damage still empties P2's meter.
            if(P2Action[ActionStateIndex] == ActionTypes.Special){
                Game.Manager.P2Special = 0;
            }
        }

        // The reverse direction, P1 hurting P2. Coins are added first, and advantaged hits raise
        // P1ActionSum.
        if(Game.P2DamageTaken > 0 ){
            ApplyCoinGain ();
            advantage = AttackAdvantage(P1Action[ActionStateIndex], P2Action[ActionStateIndex]);
            switch(GetAdvantage(Game.Manager.P1.Type,Game.Manager.P2.Type)){
            case Advantage.Normal:
                if(advantage){
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= GoodText;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[FFD800]";
                    bonus = Game.P2DamageTaken * 0.1f;
                    P1ActionSum ++;
                }
                else{
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= string.Empty;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[FFFFFF]";
                    bonus = 0f;
                }
                break;
            case Advantage.Bad:
                if(advantage){
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= string.Empty;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[FFFFFF]";
                    bonus = 0;
                    P1ActionSum ++;
                }
                else{
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= BadText;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[FF0000]";
                    bonus = -(Game.P2DamageTaken * 0.1f);
                }
                break;
            case Advantage.Good:
                if(advantage){
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= GreatText;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[FF8100]";

                    bonus = Game.P2DamageTaken * 0.2f;
                    P1ActionSum ++;
                }
                else{
                    if(Manager.P2DamageType != null)
                        Manager.P2DamageType.text	= GoodText;

                    if(Manager.P2Damage != null)
                        Manager.P2Damage.text		= "[FFD800]";

                    bonus = Game.P2DamageTaken * 0.1f;
                }
                break;
            }

            critical 	= battleRandom.NextDouble() * 100 <= Game.Manager.P1.Luck;
            dmg 		= Mathf.Round (Game.P2DamageTaken + bonus);

            if(Game.Mode != GameModes.Multiplayer && critical){
                Manager.P2DamageType.text	= CriticalText;
                Manager.P2Damage.text		= "[FF8100]";
                dmg += dmg * 0.35f;
            }

            if( Manager.BattleState != BattleStates.Bonus ){
                switch(P1Action[ActionStateIndex]){
                case ActionTypes.FastAttack:
                    dmg = dmg * 0.8f;
                    break;
                case ActionTypes.ChargeAttack:
                    if(advantage){
                        Game.Manager.P1Special = Mathf.Clamp(Game.Manager.P1Special + 1, 1, 3);
                    }
                    dmg = dmg * 0.5f;
                    break;
                case ActionTypes.Break:
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= HealthText;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text		= "[00FF00]+" + string.Format("{0:N0}", dmg * 0.5) + "[-]";

                    if(Manager.P1DamageIndicator != null)
                        Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
                    Game.Manager.P1Health = Mathf.Clamp(Game.Manager.P1Health + dmg * 0.5f , 0 , Game.Manager.P1.Health);
                    dmg = dmg * 0.5f;

                    break;
                case ActionTypes.HealthBreak:
                    if(Manager.P1DamageType != null)
                        Manager.P1DamageType.text	= HealthText;

                    if(Manager.P1Damage != null)
                        Manager.P1Damage.text		= "[00FF00]+" + string.Format("{0:N0}", dmg) + "[-]";

                    if(Manager.P1DamageIndicator != null)
                        Manager.P1DamageIndicator.animation.Play("LeftDamageInOut");
                    Game.Manager.P1Health = Mathf.Clamp(Game.Manager.P1Health + dmg , 0 , Game.Manager.P1.Health);
                    dmg = 0;
                    break;
                case ActionTypes.Special:
                    Game.Manager.P1Special = 0;
                    break;
                }
            }

            if(Manager.P2Damage != null)
                Manager.P2Damage.text		+= string.Format("{0:N0}", dmg) + "[-]";

            if(Manager.P2DamageIndicator != null)
                Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
            Game.Manager.P2Health = Mathf.Clamp(Game.Manager.P2Health - dmg , 0 , Game.Manager.P2.Health);
            Game.P2DamageTaken = 0;
        }
        else{
            // A P2 block lowers P1ActionSum and earns no coins.
            if(Manager.P2Animator.CurrentAnim == AnimGroup.Block){
                P1ActionSum --;
            }

            if(Manager.P2Animator.CurrentAnim == AnimGroup.Block || Manager.P2Animator.CurrentAnim == AnimGroup.BlockFlinch){
                if(Manager.P2DamageType != null)
                    Manager.P2DamageType.text	= "";

                if(Manager.P2Damage != null)
                    Manager.P2Damage.text		= "[009cff]" + BlockedText + "[-]";

                if(Manager.P2DamageIndicator != null)
                    Manager.P2DamageIndicator.animation.Play("RightDamageInOut");
            }

            if(P1Action[ActionStateIndex] == ActionTypes.Special){
                Game.Manager.P1Special = 0;
            }
        }
    }

    /// <summary>
    /// Adds pending special points to each meter, clamped to 1–3, and clears them, so any gain
    /// leaves at least 1. A meter of 2 plus a gain of 3 gives 3.
    /// </summary>
    public void ApplySpecial(){
        if(Game.P1SpecialGained > 0){
            Game.Manager.P1Special = Mathf.Clamp(Game.Manager.P1Special + Game.P1SpecialGained, 1, 3);
            Game.P1SpecialGained = 0;
        }
        if(Game.P2SpecialGained > 0){
            Game.Manager.P2Special = Mathf.Clamp(Game.Manager.P2Special + Game.P2SpecialGained, 1, 3);
            Game.P2SpecialGained = 0;
        }
    }

    /// <summary>
    /// Reports whether the attacker's move beats the target's. Attacks beat breaks and taunts;
    /// breaks beat defends, taunts and counters; specials beat attacks, breaks and taunts. Every
    /// other pairing returns false, including same-kind clashes and an attack into a defend.
    /// </summary>
    public static bool AttackAdvantage(ActionTypes attacker, ActionTypes target ){
        bool adv = false;
        switch(attacker){
        case ActionTypes.Attack:
        case ActionTypes.FastAttack:
        case ActionTypes.ChargeAttack:
            switch(target){
            case ActionTypes.Attack:
            case ActionTypes.FastAttack:
            case ActionTypes.ChargeAttack:
                adv = false;
                break;
            case ActionTypes.Break:
            case ActionTypes.DamageBreak:
            case ActionTypes.HealthBreak:
                adv = true;
                break;
            case ActionTypes.Taunt:
                adv = true;
                break;
            }
            break;
        case ActionTypes.Break:
        case ActionTypes.DamageBreak:
        case ActionTypes.HealthBreak:
            switch(target){
            case ActionTypes.Defend:
            case ActionTypes.Taunt:
            case ActionTypes.Counter:
                adv = true;
                break;
            case ActionTypes.Break:
            case ActionTypes.DamageBreak:
            case ActionTypes.HealthBreak:
                adv = false;
                break;
            }
            break;
        case ActionTypes.Special:
            switch(target){
            case ActionTypes.Attack:
            case ActionTypes.FastAttack:
            case ActionTypes.ChargeAttack:
                adv = true;
                break;
            case ActionTypes.Break:
            case ActionTypes.DamageBreak:
            case ActionTypes.HealthBreak:
                adv = true;
                break;
            case ActionTypes.Taunt:
                adv = true;
                break;
            }
            break;
        }
        return adv;
    }

    /// <summary>
    /// The type matchup forms a cycle: Power is Good against Speed and Bad against Defense, Defense
    /// is Good against Power, and Speed is Good against Defense. A same-type or unlisted pairing is
    /// Normal.
    /// </summary>
    public static Advantage GetAdvantage(CharacterType attacker, CharacterType target ){
        Advantage adv = Advantage.Normal;
        switch(attacker){
        case CharacterType.Power:
            switch(target){
            case CharacterType.Power:
                adv = Advantage.Normal;
                break;
            case CharacterType.Defense:
                adv = Advantage.Bad;
                break;
            case CharacterType.Speed:
                adv = Advantage.Good;
                break;
            }
            break;
        case CharacterType.Defense:
            switch(target){
            case CharacterType.Power:
                adv = Advantage.Good;
                break;
            case CharacterType.Defense:
                adv = Advantage.Normal;
                break;
            case CharacterType.Speed:
                adv = Advantage.Bad;
                break;
            }
            break;
        case CharacterType.Speed:
            switch(target){
            case CharacterType.Power:
                adv = Advantage.Bad;
                break;
            case CharacterType.Defense:
                adv = Advantage.Good;
                break;
            case CharacterType.Speed:
                adv = Advantage.Normal;
                break;
            }
            break;
        }
        return adv;
    }

    /// <summary>
    /// When the app is paused outside multiplayer, the pause menu opens unless the character panel
    /// is up, actions are playing, or a fade or load is running. In multiplayer, a pause
    /// disconnects the network session unless the game is loading.
    /// </summary>
    void OnApplicationPause( bool pauseStatus )
    {
        if( pauseStatus && Game.Mode != GameModes.Multiplayer && !characterPanel.activeInHierarchy
            && BattleState != BattleStates.Action && !Game.Manager.isFading && !Game.Manager.isLoading )
        {
            OnPause();
        }
        if(pauseStatus && Game.Mode == GameModes.Multiplayer && !Game.Manager.isLoading)
        {
            Network.Disconnect ();
        }
    }

    /// <summary>
    /// The pause menu is not offered in level 2.
    /// </summary>
    public void OnPause()
    {
        if( Application.loadedLevel == 2 )
            return;

        Game.Manager.PlayButton();
        Game.Manager.FadeToObject( lifeBars , pauseMenu );
    }

    /// <summary>
    /// Restores the normal time scale and brings back the life bars.
    /// </summary>
    public void OnResume()
    {
        Time.timeScale = 1;
        Game.Manager.FadeToObject( pauseMenu , lifeBars );
    }

    /// <summary>
    /// When coins are enabled, adds the coin modifier once per call: ApplyDamage calls this for
    /// each P1 block and each hit P1 lands.
    /// </summary>
    public void ApplyCoinGain()
    {
        if (enableCoins)
        {
            Game.CoinsGained += Game.Manager.CoinModifier;
        }
    }

    #endregion
}
