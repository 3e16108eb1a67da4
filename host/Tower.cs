using System.Xml;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The towers tower1 .. tower9: the merchant floor at stage 0, then floors of random rooms up to
	/// the tower's height, and the victory past it. The world is laid out in screen pixels (the
	/// camera's ScreenToWorldPoint gives the point back), 1280 by 720 with the origin bottom left.
	/// The tower's number gives only its height and its scripted floors (Bosses.Fill); the random
	/// rooms come from RoomPrefabs.Fill.
	/// </summary>
	public static class Tower
	{
		// ---- what the other builders reuse; set anew by each build ----

		/// <summary>The reward feedbacks: a prefab that rises and vanishes with its amount in "Value".</summary>
		public static GameObject GoldFeedback, PotionFeedback, HeartFeedback;
		/// <summary>The ordinary enemies of the bestiary, in the order Slime, Skeleton, Orc.</summary>
		public static GameObject[] Enemies;
		/// <summary>The room prefabs the event manager draws: a fight and an empty room.</summary>
		public static GameObject CombatRoom, NothingRoom;

		public static int Floors(int tower)
		{
			return 8 + 2 * tower;
		}

		public static void Build(int tower)
		{
			EventManagerScript em = BuildTowerObjects(Floors(tower));
			RoomPrefabs.Fill(em);
			Bosses.Fill(em, tower);
		}

		/// <summary>
		/// Every object of a tower of that height, with the event lists and stories empty. Components
		/// are added in the order their Awake and Start need: the global manager and the dialogue box
		/// (with the language file) before the scripts that read them.
		/// </summary>
		public static EventManagerScript BuildTowerObjects(int floors)
		{
			Host.Build.Obj("tk2dCamera_Game", null, 640, 360, "MainCamera").Add<Camera>();
			GlobalManagerScript gm = Host.Build.Obj("GlobalManager").Add<GlobalManagerScript>();
			DialogueManager dm = Common.Dialogue();
			dm.transform.localPosition = new Vector3(640, 300, -700);
			Common.SaveManager();

			Particles();
			RewardManager rm = Rewards();
			GameObject hero = Hero();
			Interface();
			Decors();
			Bestiary();
			EventManagerScript em = Events(gm, floors);

			gm.hero = hero;
			gm.eManager = em;
			gm.rManager = rm;
			gm.gameOverPopUp = GameOver();
			gm.victoryPopUp = Victory();
			gm.pauseOverPopUp = Pause();

			Gestures();
			return em;
		}

		// ---- helpers for every character and room ----

		public static SkeletonDataAsset.Clip Clip(string name, float duration, params float[] events)
		{
			return new SkeletonDataAsset.Clip { name = name, duration = duration, eventTimes = events };
		}

		/// <summary>A Spine skeleton with these clips, starting on the first one, looping.</summary>
		public static SkeletonAnimation Skeleton(GameObject go, params SkeletonDataAsset.Clip[] clips)
		{
			SkeletonDataAsset data = new SkeletonDataAsset();
			data.clips.AddRange(clips);
			return go.Add<SkeletonAnimation>(s => {
				s.skeletonDataAsset = data;
				s._animationName = clips[0].name;
				s.loop = true;
			});
		}

		/// <summary>The clips EnemyScript plays: the idles, one hit per attack, defense, stun, death.</summary>
		public static SkeletonDataAsset.Clip[] EnemyClips()
		{
			return new[] {
				Clip("idle_combat", 1),
				Clip("idle_combat_lowhp", 1),
				Clip("attaque", 1.2f, 0.6f),
				Clip("defense", 1),
				Clip("stun", 1),
				Clip("death", 1),
			};
		}

		/// <summary>A child holding one particle system per name, e.g. PE_Monster_Loc/PS_Hit.</summary>
		public static GameObject Effects(GameObject go, string holder, params string[] names)
		{
			GameObject loc = Host.Build.Obj(holder, go, 0, 100, null);
			foreach (string name in names) {
				Host.Build.Obj(name, loc).Particles();
			}
			return loc;
		}

		public static Sequence Pattern(params ActionMob[] actions)
		{
			return new Sequence { actions = actions };
		}

		public static ActionMob Strike(float delay)
		{
			return new ActionMob { name = Actions.Attaque, delay = delay };
		}

		public static ActionMob Guard(float delay, float howlong)
		{
			return new ActionMob { name = Actions.Defense, delay = delay, howlong = howlong };
		}

		public static Reward Gold(int min, int max)
		{
			return Reward(GoldFeedback, RewardType.Gold, min, max);
		}

		public static Reward Potion(int min, int max)
		{
			return Reward(PotionFeedback, RewardType.Potion, min, max);
		}

		public static Reward Heart(int min, int max)
		{
			return Reward(HeartFeedback, RewardType.Heart, min, max);
		}

		static Reward Reward(GameObject feedback, RewardType type, int min, int max)
		{
			return new Reward { feedback = new FeedbackReward { gb = feedback, type = type }, minValue = min, maxValue = max };
		}

		/// <summary>
		/// An enemy prefab (tag Enemy, tappable): its skeleton with EnemyClips, PE_Monster_Loc effects
		/// and EnemyScript; one that fades out on death gets DisappearingEffect.
		/// </summary>
		public static GameObject Enemy(string name, float life, float attack, float shieldDamage, float stun, Sequence[] patterns, Reward[] rewards, bool solo = false, bool fades = false)
		{
			GameObject go = Host.Build.Prefab(name, "Enemy").Tappable();
			Skeleton(go, EnemyClips());
			Effects(go, "PE_Monster_Loc", "PS_Monster_DefenseMode", "PS_Monster_Stun", "PS_Monster_Alert", "PS_Monster_Death", "PS_Hit");
			go.Add<EnemyScript>(e => {
				e.life = life;
				e.attack = attack;
				e.attackShieldDamage = shieldDamage;
				e.stunDuration = stun;
				e.patterns = patterns;
				e.rewards = rewards;
				e.onlySoloBattle = solo;
			});
			if (fades) {
				go.Add<DisappearingEffect>(d => d.activateDisEffect = true);
			}
			return go;
		}

		/// <summary>A button: a tappable sprite with its label in a child "Text".</summary>
		public static GameObject Button(string name, GameObject parent, float x, float y, string sprite, string tag = null, string id = null, string node = null)
		{
			GameObject button = Host.Build.Obj(name, parent, x, y).Tappable().Sprite(sprite);
			if (node != null) {
				Host.Build.Obj("Text", button, 0, 0).Label(tag, id, node);
			}
			return button;
		}

		/// <summary>A fixed label with the script's text in its child "Value"; returns the value's mesh.</summary>
		static tk2dTextMesh Row(string name, GameObject parent, float y, string id, string node)
		{
			GameObject label = Host.Build.Obj(name, parent, -150, y).Label("Interface", id, node);
			return Host.Build.Obj("Value", label, 250, 0).Text().GetComponent<tk2dTextMesh>();
		}

		/// <summary>A line of the English language file, as a scene author types it into a label.</summary>
		static string Typed(string tag, string id, string node)
		{
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(((TextAsset)Resources.Load("English", typeof(TextAsset))).text);
			return xml.SelectSingleNode("/Localization/" + tag + "[@id='" + id + "']/" + node).InnerText;
		}

		// ---- the scene's parts ----

		/// <summary>The effects the scripts instantiate, as prefabs on ParticlesManager.</summary>
		static void Particles()
		{
			Host.Build.Obj("ParticlesManager").Add<ParticlesManagerScript>(p => {
				p.PS_Monster_Attack = Effect("PS_Monster_Attack");
				p.PS_Monster_AttackMissed = Effect("PS_Monster_AttackMissed");
				p.PS_NoHit = Effect("PS_NoHit");
				p.PS_Hit = Effect("PS_Hit");
				p.PS_Crit = Effect("PS_Crit");
				p.PS_DestroyBox = Effect("PS_DestroyBox");
				p.PS_DestroyTasDos = Effect("PS_DestroyTasDos");
				p.PS_TouchTasDos = Effect("PS_TouchTasDos");
				p.PS_HitIce = Effect("PS_HitIce");
				p.PS_SlimeAddAppears = Effect("PS_SlimeAddAppears");
			});
		}

		static GameObject Effect(string name)
		{
			return Host.Build.Prefab(name).Particles();
		}

		/// <summary>The reward kinds, each with its feedback prefab that rises 60 a second for 1.5 s.</summary>
		static RewardManager Rewards()
		{
			GoldFeedback = Feedback("Feedback_Gold", "Coin");
			PotionFeedback = Feedback("Feedback_Potion", "Potion");
			HeartFeedback = Feedback("Feedback_Heart", "Heart");
			return Host.Build.Obj("RewardManager").Add<RewardManager>(r => {
				r.gold = Gold(1, 5);
				r.potion = Potion(1, 1);
				r.heart = Heart(1, 1);
			});
		}

		static GameObject Feedback(string name, string sprite)
		{
			GameObject go = Host.Build.Prefab(name).Sprite(sprite);
			Host.Build.Obj("Value", go, 40, 0).Text();
			go.Add<FeedbackScript>(f => {
				f.speed = 60;
				f.time = 1.5f;
			});
			return go;
		}

		/// <summary>
		/// The hero: tag Player, tappable (the shield), its clips (one hit per attack, two per swipe)
		/// and PE_Hero_Loc effects. Stats before any equipment.
		/// </summary>
		static GameObject Hero()
		{
			GameObject hero = Host.Build.Obj("Hero", null, 300, 180, "Player").Tappable();
			Skeleton(hero,
				Clip("idle", 1),
				Clip("idle_combat", 1),
				Clip("attack0", 0.6f, 0.3f),
				Clip("attack1", 0.6f, 0.3f),
				Clip("attack2", 0.7f, 0.35f),
				Clip("chargeAtk", 0.8f, 0.4f),
				Clip("swipe", 0.9f, 0.3f, 0.6f),
				Clip("charge", 1),
				Clip("defense", 1),
				Clip("hit", 0.5f),
				Clip("death", 1.5f),
				Clip("walk", 1));
			Effects(hero, "PE_Hero_Loc", "PS_Hero_DefenseMode", "PS_PerfectBlock", "PS_GreatBlock", "PS_GoodBlock", "PS_ChargeAtk", "PS_BoostAtk");
			hero.Add<HeroScript>(h => {
				h.heart = 3;
				h.heartMax = 6;
				h.heartMaxHero = 3;
				h.Attack = 10;
				h.speedLoadShield = 0.25f;
				h.speedUnloadShield = 0.2f;
				h.shieldBrokenTime = 3;
				h.perfectBlockTime = 0.15f;
				h.greatBlockTime = 0.2f;
				h.goodBlockTime = 0.3f;
				h.Potion = 1;
				h.delayChargedBoost = 0.5f;
				h.chargedMultiplier = 1;
				h.multiplierDmgSwype = 0.5f;
			});
			Host.Build.Obj("HeroPosEvents", null, 300, 180);
			return hero;
		}

		/// <summary>
		/// The hearts and shield (top left) and the coins, stage, potion and pause (top right), each
		/// side anchored to its screen corner by PlacementUIScript; the block texts and the poison.
		/// </summary>
		static void Interface()
		{
			GameObject player = Host.Build.Obj("PlayerInterface", null, 0, 720);
			player.transform.localPosition = new Vector3(0, 720, -500);
			player.Add<PlacementUIScript>(p => p.screenHeight = true);
			GameObject hearts = Host.Build.Obj("Player_Heart", player, 60, -50);
			GameObject fonds = Host.Build.Obj("_Fonds", hearts);
			GameObject full = Host.Build.Obj("_Hearts", hearts);
			for (int i = 1; i <= 6; i++) {
				Host.Build.Obj("fond" + i, fonds, (i - 1) * 50, 0).Sprite("Heart_Empty");
				Host.Build.Obj("heart" + i, full, (i - 1) * 50, 0).Sprite("Heart");
			}
			Host.Build.Obj("Empoisonnement", hearts, 125, 0).Particles();
			GameObject shield = Host.Build.Obj("Player_Shield", player, 60, -110).Sprite("Shield");
			Host.Build.Obj("ShieldBar", shield, 60, 0).Sprite("ShieldBar");
			Host.Build.Obj("PerfectText", player, 300, -200).Particles();
			Host.Build.Obj("GreatText", player, 300, -200).Particles();
			Host.Build.Obj("GoodText", player, 300, -200).Particles();

			GameObject info = Host.Build.Obj("InfoInterface", null, 1280, 720);
			info.transform.localPosition = new Vector3(1280, 720, -500);
			info.Add<PlacementUIScript>(p => {
				p.screenWidth = true;
				p.screenHeight = true;
			});
			GameObject coin = Host.Build.Obj("Player_Coin", info, -250, -50).Sprite("Coin");
			Host.Build.Obj("CoinNumber", coin, 40, 0).Text("0");
			Host.Build.Obj("Stage_Number", info, -250, -110).Text("0");
			GameObject potion = Host.Build.Obj("Player_Potion", info, -250, -170).Tappable().Sprite("Potion");
			Host.Build.Obj("potiontext", potion, 40, 0).Text("1");
			Host.Build.Obj("Player_Pause", info, -60, -50).Tappable().Sprite("Pause");
		}

		/// <summary>
		/// The room: the wall and floor (textures drawn by DecorsScript, or named after the event),
		/// the door with its eye and effect, the gargoyle, the ambiance particles and the place of
		/// the room's objects, whose prefabs hold crates and barrels.
		/// </summary>
		static void Decors()
		{
			GameObject decors = Host.Build.Obj("DecorsManager", null, 640, 360);
			decors.transform.localPosition = new Vector3(640, 360, 100);
			Host.Build.Obj("Decors_Background", decors).Tappable().Sprite("Fond_Pierre_1").Add<DecorsScript>(d => {
				d.textureName = "Fond_Pierre_";
				d.howManyTexture = 3;
			});
			Host.Build.Obj("Decors_Floor", decors, 0, -260).Sprite("Sol_Pierre_1").Add<DecorsScript>(d => {
				d.textureName = "Sol_Pierre_";
				d.howManyTexture = 3;
			});
			GameObject door = Host.Build.Obj("Decors_Porte", decors, 470, -60).Tappable().Sprite("Porte");
			door.Add<tk2dSpriteAnimator>(a => a.clipName = "Porte_Open");
			Host.Build.Obj("Door_Eye", door, 0, 130).Sprite("eye_red");
			Host.Build.Obj("PS_OpenDoor", door).Particles();
			Host.Build.Obj("Gargouille", decors, -450, 200).Tappable().Sprite("Gargouille");
			GameObject ambiance = Host.Build.Obj("Decors_Ambiance", decors);
			Host.Build.Obj("PS_Poussiere", ambiance).Particles();
			Host.Build.Obj("PS_Brume", ambiance, 0, -250).Particles();
			Host.Build.Obj("Decors_Objects", decors, -200, -200);

			decors.Add<DecorsManagerScript>(d => d.objetsPrefabs = new[] {
				Objects("Objets_CaisseTonneau", "Caisse", "Tonneau"),
				Objects("Objets_Caisse", "Caisse"),
				Objects("Objets_Tonneau", "Tonneau"),
			});
		}

		/// <summary>A room's objects: crates pay 1 to 3 gold, barrels 2 to 4.</summary>
		static GameObject Objects(string name, params string[] things)
		{
			GameObject set = Host.Build.Prefab(name);
			for (int i = 0; i < things.Length; i++) {
				Reward reward = things[i] == "Caisse" ? Gold(1, 3) : Gold(2, 4);
				Host.Build.Obj(things[i], set, i * 150, 0).Tappable().Sprite(things[i]).Add<DestructObjectScript>(d => {
					d.life = 1;
					d.rewards = new[] { reward };
				});
			}
			return set;
		}

		/// <summary>
		/// Three ordinary enemies: the slime (floors 1 to 7) attacks slowly, the skeleton (every floor
		/// below the top) strikes twice or guards, the orc (floor 5 up, alone) hits hard and fades out.
		/// Two enemies after three meetings, three after six, at normal difficulty.
		/// </summary>
		static void Bestiary()
		{
			GameObject slime = Enemy("Monster_Slime", 30, 1, 10, 2,
				new[] { Pattern(Strike(2)) },
				new[] { Gold(1, 3) });
			GameObject skeleton = Enemy("Monster_Skeleton", 40, 1, 15, 2,
				new[] { Pattern(Strike(1.5f), Strike(0.5f)), Pattern(Guard(1, 1.5f)) },
				new[] { Gold(2, 5) });
			GameObject orc = Enemy("Monster_Orc", 80, 2, 25, 1.5f,
				new[] { Pattern(Strike(2.5f)), Pattern(Guard(0.5f, 1), Strike(1)) },
				new[] { Gold(5, 10), Potion(0, 1) }, true, true);
			Enemies = new[] { slime, skeleton, orc };

			Host.Build.Obj("CombatManager").Add<CombatManager>(c => {
				c.BestiaryByLvl = new[] {
					new Bestiary { StageMiniToMeet = 1, StageMaxToMeet = 8, enemyList = new[] { slime } },
					new Bestiary { StageMiniToMeet = 1, StageMaxToMeet = 0, enemyList = new[] { skeleton } },
					new Bestiary { StageMiniToMeet = 5, StageMaxToMeet = 0, enemyList = new[] { orc } },
				};
				c.maxEnemies = 1;
				c.minToMultibattlex2 = 3;
				c.minToMultibattlex3 = 6;
				c.rdmPalier2 = 50;
				c.rdmPalier3a = 30;
				c.rdmPalier3b = 70;
			});
		}

		/// <summary>
		/// The event manager with EventLoc (holding the merchant floor at stage 0), the fight and
		/// empty rooms, the hidden coin, and empty event lists and stories for Rooms and Bosses.
		/// </summary>
		static EventManagerScript Events(GlobalManagerScript gm, int floors)
		{
			GameObject root = Host.Build.Obj("EventManager");
			GameObject loc = Host.Build.Obj("EventLoc", root);
			MerchantFloor(loc);

			CombatRoom = Host.Build.Prefab("CombatEvent");
			Transform[] places = new Transform[3];
			for (int i = 0; i < 3; i++) {
				places[i] = Host.Build.Obj("EnemyLoc" + i, CombatRoom, 800 + 150 * i, 180).transform;
			}
			CombatRoom.Add<CombatEventScript>(c => c.enemyLocs = places);
			NothingRoom = Host.Build.Prefab("NothingEvent");
			NothingRoom.Add<NothingEventScript>(n => n.objects = new GameObject[0]);

			GameObject coin = Host.Build.Prefab("HideCoin").Tappable().Sprite("HideCoin");
			Host.Build.Obj("ShinyEffect", coin).Particles();
			coin.Add<HideCoinScript>(h => h.rewards = new[] { Gold(1, 3) });

			return root.Add<EventManagerScript>(e => {
				e.gm = gm;
				e.nombreEtageTour = floors;
				e.bonusEventList = new GameObject[0];
				e.malusEventList = new GameObject[0];
				e.choiceEventList = new GameObject[0];
				e.enigmeEventList = new GameObject[0];
				e.nothingEvent = NothingRoom;
				e.combatEvent = CombatRoom;
				e.EtagesScripted = new Story[0];
				e.forceEvents = new GameObject[0];
				e.gb_hidencoin = coin;
			});
		}

		/// <summary>
		/// Stage 0: the merchant (tag Merchant) with his shop (tag MerchantStore) and his door. The
		/// shop's icons (tag Icon) take the names shown (IconScript) when the shop first opens; a
		/// bought weapon or armour loses its children, the lit picture, and goes dark.
		/// </summary>
		public static MarchandEventScript MerchantFloor(GameObject parent)
		{
			GameObject floor = Host.Build.Obj("MarchandEvent", parent);
			GameObject heroPos = Host.Build.Obj("HeroPosMarchand", floor, 250, 180);
			GameObject door = Host.Build.Obj("PorteMarchand", floor, 1150, 250).Tappable().Sprite("PorteMarchand");
			door.Add<Animator>();
			Host.Build.Obj("Oeil", door, 0, 90).Sprite("Oeil").Add<tk2dSpriteAnimator>(a => a.clipName = "Oeil_Open");
			// The merchant's Start comes first and hides the shop, so the shop's labels start when it
			// first opens: a label's Start waits a moment, and hiding the shop would stop that wait.
			MarchandEventScript script = Host.Build.Obj("MerchantPNJ", floor, 900, 200, "Merchant").Tappable().Sprite("Merchant").Add<MarchandEventScript>();

			GameObject menu = Host.Build.Obj("Menu Marchand", floor, 640, 400, "MerchantStore").Tappable().Sprite("MenuMarchand");
			menu.transform.localPosition = new Vector3(640, 400, -300);
			tk2dTextMesh title = Host.Build.Obj("MenuMarchand_Title", menu, 0, 250).Text().GetComponent<tk2dTextMesh>();
			GameObject purse = Host.Build.Obj("MenuMarchand_HeroGold", menu, 300, 250).Sprite("Coin");
			tk2dTextMesh heroGold = Host.Build.Obj("Value", purse, 40, 0).Text().GetComponent<tk2dTextMesh>();

			string[] names = { "Potion", "Heart", "Sword1", "Sword2", "Sword3", "Armor1", "Armor2", "Armor3" };
			IconScript[] icons = new IconScript[names.Length];
			for (int i = 0; i < names.Length; i++) {
				string nameXml = names[i];
				TypeItem type = nameXml.StartsWith("Sword") ? TypeItem.Weapon : nameXml.StartsWith("Armor") ? TypeItem.Armor : TypeItem.Default;
				int tier = type == TypeItem.Default ? 0 : nameXml[nameXml.Length - 1] - '0';
				GameObject icon = Host.Build.Obj("Icon_" + nameXml, menu, -350 + i % 4 * 100, 120 - i / 4 * 110, "Icon").Tappable().Sprite("Icon_" + nameXml + "_Dark");
				Host.Build.Obj("Picture", icon).Sprite("Icon_" + nameXml);
				icons[i] = icon.Add<IconScript>(s => {
					s.nameXml = nameXml;
					s.type = type;
					s.tier = tier;
					// Swords add attack; armours a faster refill, a slower drain, a shorter break.
					if (type == TypeItem.Weapon) {
						s.boost_attack = 5 * tier;
					} else if (type == TypeItem.Armor) {
						s.boost_speedLoadShield = 0.05f * tier;
						s.boost_speedUnloadShield = -0.04f * tier;
						s.boost_shieldBrokenTime = -0.5f * tier;
					}
				});
			}
			Host.Build.Obj("Selecteur", menu, 0, 5000).Sprite("Selecteur").transform.localPosition = new Vector3(0, 5000, 10);

			tk2dTextMesh itemName = Host.Build.Obj("MenuMarchand_ObjectName", menu, 150, 150).Text().GetComponent<tk2dTextMesh>();
			tk2dTextMesh description = Host.Build.Obj("MenuMarchand_ObjectDescription", menu, 150, 100).Text("...").GetComponent<tk2dTextMesh>();
			GameObject stats = Host.Build.Obj("MenuMarchand_Stats", menu, 150, 0);
			string[] stat = { "Atk", "Speedload", "Speedunload", "Timerbroken" };
			string[] label = { "Attack", "ShieldLoad", "ShieldUnload", "ShieldBroken" };
			for (int i = 0; i < stat.Length; i++) {
				GameObject help = Host.Build.Obj("MenuMarchand_" + stat[i], stats, 0, -40 * i).Tappable().Label("Interface", "Stats", label[i]);
				Host.Build.Obj("Help", help, -40, 0).Sprite("Help");
				Host.Build.Obj("MenuMarchand_Stat_" + stat[i], help, 200, 0).Text();
			}
			GameObject box = Host.Build.Obj("Box_Help_Stat", menu, 150, -200).Tappable().Sprite("Box_Help");
			tk2dTextMesh helpText = Host.Build.Obj("Text", box).Text().GetComponent<tk2dTextMesh>();

			Host.Build.Obj("Acheter?", menu, -200, -200).Label("Interface", "Merchant", "BuyQuestion");
			GameObject buy = Host.Build.Obj("Buy_Button", menu, -200, -260).Tappable().Sprite("Btn_Slot_Vert");
			Host.Build.Obj("Buy_Button_Text", buy).Text();
			GameObject noBuy = Host.Build.Obj("NoBuy_Button", menu, -200, -260).Tappable().Sprite("Btn_Slot_Rouge");
			Host.Build.Obj("NoBuy_Button_Text", noBuy).Text();
			GameObject price = Host.Build.Obj("BuyCoinIcon", menu, -50, -260).Sprite("Coin");
			tk2dTextMesh cost = Host.Build.Obj("Value", price, 40, 0).Text().GetComponent<tk2dTextMesh>();

			script.menumarchand = menu;
			script.buyButton = buy;
			script.buyCoinIcon = price;
			script.nobuyButton = noBuy;
			script.itemStats = stats;
			script.menuTitle = title;
			script.heroGold = heroGold;
			script.objectGold = cost;
			script.marchandObjectName = itemName;
			script.marchandObjectDescription = description;
			script.BoxHelp = box;
			script.helpTxt = helpText;
			script.objets_weapon = new[] { icons[2], icons[3], icons[4] };
			script.objets_armor = new[] { icons[5], icons[6], icons[7] };
			script.heroPos = heroPos.transform;
			return script;
		}

		/// <summary>The pop-ups sit at the screen's centre (PositionScript) in front of the room.</summary>
		static GameObject PopUp(string name, string sprite)
		{
			GameObject go = Host.Build.Obj(name, null, 640, 360, null, false).Sprite(sprite);
			go.Add<PositionScript>(p => {
				p.width = 640;
				p.height = 360;
				p.zIndex = -600;
			});
			return go;
		}

		/// <summary>Game over: 10 gold a floor reached, gear and potions, coins, and their total.</summary>
		static GameObject GameOver()
		{
			GameObject popup = PopUp("GameOverPopUp", "PopUp_GameOver");
			Host.Build.Obj("Title", popup, 0, 250).Label("Interface", "GameOver", "Title");
			tk2dTextMesh stage = Row("Floors", popup, 150, "GameOver", "Floors");
			tk2dTextMesh gear = Row("Equipment", popup, 100, "GameOver", "Equipment");
			tk2dTextMesh gold = Row("Gold", popup, 50, "GameOver", "Gold");
			tk2dTextMesh total = Row("Total", popup, -20, "GameOver", "Total");
			Button("Restart", popup, -120, -200, "Btn_Start", "Interface", "GameOver", "Retry");
			Button("BackMenu", popup, 120, -200, "Btn_Menu", "Interface", "GameOver", "Menu");
			popup.Add<GameOverScript>(g => {
				g.stage_gold = stage.gameObject;
				g.equipment_gold = gear.gameObject;
				g.hero_gold = gold.gameObject;
				g.total_gold = total.gameObject;
				g.coststage = 10;
			});
			return popup;
		}

		/// <summary>
		/// Victory: the floor score (less for hearts, gear and deaths), kills at 100 each, gold, the
		/// total times the difficulty bonus, and the unlocked piece.
		/// </summary>
		static GameObject Victory()
		{
			GameObject popup = PopUp("VictoryPopUp", "PopUp_Victory");
			Host.Build.Obj("Title", popup, 0, 250).Label("Interface", "Victory", "Title");
			tk2dTextMesh stage = Row("Floors", popup, 150, "Victory", "Floors");
			tk2dTextMesh kills = Row("Kills", popup, 100, "Victory", "Kills");
			tk2dTextMesh gold = Row("Gold", popup, 50, "Victory", "Gold");
			tk2dTextMesh total = Row("Total", popup, -20, "Victory", "Total");
			GameObject bonus = Host.Build.Obj("DifficultyBonus", popup, 250, -20).Text();
			Host.Build.Obj("Label", bonus, 0, 40).Label("Interface", "Victory", "Bonus");
			GameObject piece = Host.Build.Obj("UnlockedPuzzle", popup, 300, 150).Tappable().Sprite("Piece");
			Host.Build.Obj("TextMesh", Host.Build.Obj("Sprite0", piece).Sprite("Banner"), 0, -60).Text();
			Button("TweetIt", popup, -120, -200, "Btn_Twitter", "Interface", "Victory", "Share");
			Button("BackMenu", popup, 120, -200, "Btn_Menu", "Interface", "Victory", "Menu");
			popup.Add<VictoryScript>(v => {
				v.herostage_score = stage.gameObject;
				v.kill_score = kills.gameObject;
				v.gold_score = gold.gameObject;
				v.total_score = total.gameObject;
				v.heroScoreMaxPalier = 10000;
				v.heroHeartScorePalier = 20000;
				v.malusPerHeroDeath = 1000;
				v.armorScorePalier = 60000;
				v.weaponScorePalier = 60000;
				v.costMobKilled = 100;
			});
			return popup;
		}

		/// <summary>
		/// Pause: the hero's stats (the four shop stats tappable for their help), resume and back,
		/// menu, sound, quit and the tweet button. Its labels carry the English text as typed in
		/// the scene: their TextLocalizationScript waits 0.005 s of scaled time, which the pause's
		/// frozen time never gives, and closing the pause stops that wait for good.
		/// </summary>
		static GameObject Pause()
		{
			GameObject popup = PopUp("PausePopUp", "PopUp_Pause");
			Host.Build.Obj("Title", popup, 0, 250).Label("Interface", "Pause", "Title");
			tk2dTextMesh stage = Row("Stage", popup, 180, "Stats", "Stage");
			tk2dTextMesh coin = Row("Gold", popup, 140, "Stats", "Gold");
			tk2dTextMesh heart = Row("Hearts", popup, 100, "Stats", "Hearts");
			tk2dTextMesh attack = Row("MenuMarchand_Atk", popup, 60, "Stats", "Attack");
			tk2dTextMesh load = Row("MenuMarchand_Speedload", popup, 20, "Stats", "ShieldLoad");
			tk2dTextMesh unload = Row("MenuMarchand_Speedunload", popup, -20, "Stats", "ShieldUnload");
			tk2dTextMesh broken = Row("MenuMarchand_Timerbroken", popup, -60, "Stats", "ShieldBroken");
			foreach (tk2dTextMesh help in new[] { attack, load, unload, broken }) {
				GameObject label = help.transform.parent.gameObject.Tappable();
				Host.Build.Obj("Help", label, -40, 0).Sprite("Help");
			}
			GameObject box = Host.Build.Obj("Box_Help_StatPause", popup, 250, 0, null, false).Sprite("Box_Help");
			tk2dTextMesh helpText = Host.Build.Obj("Text", box).Text().GetComponent<tk2dTextMesh>();
			Host.Build.Obj("CloseDialBtn_Stat_Pause", box, 120, 60).Tappable().Sprite("CrossDial");

			Button("Resume_Button", popup, -200, -150, "Btn_Start", "Interface", "Pause", "Resume");
			Button("Back_Button", popup, 300, 250, "Close");
			Button("Menu_Button", popup, 0, -150, "Btn_Menu", "Interface", "Pause", "Menu");
			Button("Sound_Button", popup, 200, -150, "Son_On", "Interface", "Pause", "Sound").Add<SoundButtonScript>();
			Button("Quit_Button", popup, 0, -220, "Btn_Quit", "Interface", "Pause", "Quit");
			Button("TweetIt", popup, 200, -220, "Btn_Twitter");
			popup.Add<PausePopUpScript>(p => {
				p.stage = stage;
				p.coin = coin;
				p.heart = heart;
				p.attack = attack;
				p.shieldload = load;
				p.shieldunload = unload;
				p.shieldbrokentimer = broken;
				p.BoxHelp = box;
				p.helpTxt = helpText;
			});
			foreach (TextLocalizationScript label in popup.GetComponentsInChildren<TextLocalizationScript>(true)) {
				label.GetComponent<tk2dTextMesh>().text = Typed(label.sTagName, label.sAttribute, label.punchline);
			}
			return popup;
		}

		/// <summary>
		/// The gestures' receiver with the wall's and the gargoyle's effects, and the floor banner
		/// shown on every fifth floor: its parchment grows in (TestTween) while its sparks play.
		/// </summary>
		static void Gestures()
		{
			GameObject rock = Host.Build.Obj("PS_HitRock").Particles();
			GameObject water = Host.Build.Obj("PS_HitWater").Particles();
			GameObject banner = Host.Build.Prefab("NewFloor");
			banner.transform.localPosition = new Vector3(640, 500, -650);
			GameObject parchment = Host.Build.Obj("Parchemin", banner).Sprite("Parchemin");
			parchment.transform.localScale = Vector3.zero;
			Host.Build.Obj("Text", parchment).Text();
			parchment.Add<TestTween>();
			Host.Build.Obj("PS_NewFloor", banner).Particles();
			InputManager input = Common.Gestures();
			input.hitrock = rock;
			input.hitwater = water;
			input.newfloor = banner;
		}
	}
}
