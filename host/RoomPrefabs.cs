using UnityEngine;

namespace Host
{
	/// <summary>
	/// The event rooms of a tower floor, one prefab each, in the event manager's lists (bonus, malus,
	/// choice, riddle), and the nothing room's decorations. Each holds the objects, names, components
	/// and values that its script and InputManager's tap branches look up. A room whose own script
	/// never finishes the floor has a chest script beside it that does: CoffreEventScript skips its
	/// rarity roll for "Coffre Verouille", "EnigmeTorcheEvent(Clone)" and "FeeEvent(Clone)", and
	/// rolls it over the three chest models elsewhere. The manager copies a prefab where it stands:
	/// rooms stand at the screen's centre (the tower's layout: 1280 by 720, the hero at 300, 180 on
	/// the left, the door on the right), their objects between the hero and the door.
	/// </summary>
	public static class RoomPrefabs
	{
		static readonly Vector3 centre = new Vector3(640, 250, 0);

		/// <summary>The puff in which the thief and the witch vanish.</summary>
		static GameObject poof;

		public static void Fill(EventManagerScript em)
		{
			poof = Build.Prefab("PS_Poof").Particles();
			em.bonusEventList = new[] { ChestRoom(), FountainRoom(), TreasurePileRoom(), IceRoom(), FairyRoom() };
			em.malusEventList = new[] { FireRoom(), BombRoom(), AssassinRoom(), ThiefRoom(), WitchRoom() };
			em.choiceEventList = new[] { SurpriseChestRoom(), TombRoom(), StatueRoom(), PotionShelfRoom(), MultiDoorRoom() };
			em.enigmeEventList = new[] { LockedChestRoom(), TorchRiddleRoom(), PedestalRoom() };
			NothingRoom(em);
		}

		/// <summary>A room prefab standing at the screen's centre.</summary>
		static GameObject Room(string name)
		{
			GameObject room = Build.Prefab(name);
			room.transform.position = centre;
			return room;
		}

		// ---- bonus ----

		/// <summary>Three chest models on one spot; the chest script keeps one by rarity and scales the rewards.</summary>
		static GameObject ChestRoom()
		{
			GameObject room = Room("CoffreEvent");
			room.Add<CoffreEventScript>(c => c.rewards = new[] { Tower.Gold(5, 10), Tower.Potion(0, 1) });
			ChestModels(room);
			return room;
		}

		/// <summary>A fountain that heals fully and cures poison, once; drinking finishes the floor.</summary>
		static GameObject FountainRoom()
		{
			GameObject room = Room("FontaineEvent");
			GameObject fountain = Build.Obj("Fontaine", room, 200, -20).Tappable().Sprite("Fontaine");
			// Below 50 the fountain is unused; InputManager sets 50 once it is drunk.
			Build.Obj("PS_Fountain", fountain, 0, 80).Add<ParticleSystem>(p => p.emissionRate = 10);
			Build.Obj("PS_Hearts", fountain, 0, 120).Particles();
			return room;
		}

		/// <summary>Three treasure piles that pay on every tap until they break, while six torches burn.</summary>
		static GameObject TreasurePileRoom()
		{
			GameObject room = Room("TasDosEvent");
			room.Add<TasDosEventScript>(t => t.time = 6);
			for (int i = 0; i < 3; i++) {
				GameObject pile = Build.Obj("TasDos", room, 60 + 140 * i, -80, "TasDos").Tappable().Sprite("TasDos");
				pile.Add<DestructObjectScript>(d => {
					d.life = 3;
					d.rewards = new[] { Tower.Gold(1, 3) };
				});
				Build.Obj("ShinyEffect", pile, 0, 40, "ShinyEffect").Particles();
			}
			Torches(room, 6);
			return room;
		}

		/// <summary>A chest frozen in a block of ice that taps and a sliding finger break.</summary>
		static GameObject IceRoom()
		{
			GameObject room = Room("IceEvent");
			room.Add<CoffreEventScript>(c => c.rewards = new[] { Tower.Gold(5, 10), Tower.Potion(0, 1) });
			ChestModels(room);
			GameObject ice = Build.Obj("Ice", room, 200, -50).Tappable().Sprite("Ice");
			ice.Add<MeshRenderer>();
			Build.Obj("crack", ice).Sprite("crack_0");
			ice.Add<IceBlocScript>();
			return room;
		}

		/// <summary>A fairy that dances one of her three clips beside her chest, the room's chest script.</summary>
		static GameObject FairyRoom()
		{
			GameObject room = Room("FeeEvent");
			room.Add<CoffreEventScript>(c => c.rewards = new[] { Tower.Gold(5, 15), Tower.Potion(1, 1) });
			GameObject chest = Build.Obj("Coffre Magic", room, 250, -70).Tappable().Sprite("Coffre Magic");
			chest.Add<tk2dSpriteAnimator>();
			GameObject fairy = Build.Obj("Fee", room, 150, 80).Tappable().Sprite("Fee");
			fairy.Add<Animation>();
			fairy.Add<FeeScript>(f => {
				f.delay = 0.5f;
				f.animations = new[] { Clip("Fee1"), Clip("Fee2"), Clip("Fee3") };
				f.coffre = chest;
			});
			return room;
		}

		// ---- malus ----

		/// <summary>
		/// A fire, a burning crate and a burning barrel, all three counted in firenumber (a crate or
		/// barrel counts only as a child of "FireEvent"), and embers of one of two shapes. A tap takes
		/// 6 from the flames' rates and a fire is out once its rate is 0 or below: 20 takes four taps.
		/// </summary>
		static GameObject FireRoom()
		{
			GameObject room = Room("FireEvent");
			GameObject fire = Build.Obj("Fire", room, 100, -70).Tappable();
			fire.Add<ParticleSystem>(p => p.emissionRate = 20);
			Build.Obj("InnerFlame", fire).Add<ParticleSystem>(p => p.emissionRate = 20);
			Build.Obj("Small flames", fire).Add<ParticleSystem>(p => p.emissionRate = 20);
			Breakable("Caisse", room, 230, -80, Tower.Gold(1, 3));
			Breakable("Tonneau", room, 340, -80, Tower.Gold(2, 4));
			Build.Obj("FireRain", room, 0, 400).Particles();
			// Each fire put out takes 20 from the dust.
			Build.Obj("Dust 01", room, 0, -150).Add<ParticleSystem>(p => p.emissionRate = 20);
			room.Add<FireEventScript>(f => {
				f.firenumber = 3;
				f.timetoburn = 3;
				f.hitbrulure = 0.5f;
				f.objects = new[] { Embers("Braises1", -200), Embers("Braises2", 0) };
			});
			return room;
		}

		/// <summary>Glowing embers on the floor, a shape the fire room draws.</summary>
		static GameObject Embers(string name, float x)
		{
			GameObject embers = Build.Prefab(name).Sprite(name).Particles();
			embers.transform.position = centre + new Vector3(x, -120, 0);
			return embers;
		}

		/// <summary>Five bombs dropped at three generators; each explodes for one life unless tapped away.</summary>
		static GameObject BombRoom()
		{
			GameObject room = Room("BombEvent");
			for (int i = 1; i <= 3; i++) {
				Build.Obj("BombGenerator" + i, room, 150 * i - 150, -80);
			}
			GameObject explosion = Build.Prefab("PS_BombExplosion").Particles();
			GameObject bomb = Build.Prefab("Bomb").Tappable().Sprite("Bomb");
			bomb.Add<BombScript>(b => {
				b.timetoexplodeMin = 3;
				b.timetoexplodeMax = 5;
				b.timetoturnred = 0.5f;
				b.particleExplosion = explosion;
			});
			room.Add<BombEventScript>(b => {
				b.howmanybombs = 5;
				b.howmanygenerator = 3;
				b.bomb = bomb;
			});
			return room;
		}

		/// <summary>An assassin who talks, then strikes once (one event in "attaque") for one life.</summary>
		static GameObject AssassinRoom()
		{
			GameObject room = Room("AssassinEvent");
			GameObject assassin = Build.Obj("Assassin", room, 200, -70);
			Tower.Skeleton(assassin, Tower.Clip("idle", 1.5f), Tower.Clip("attaque", 1.2f, 0.8f));
			assassin.Add<MeshRenderer>();
			Build.Obj("PS_Monster_Alert", assassin, 0, 200).Particles();
			GameObject vanish = Build.Obj("PoofDisapear", room, 200, 90).Particles();
			GameObject smoke = Build.Obj("SmokeBlack", room, 200, -70).Particles();
			room.Add<AssassinEventScript>(a => {
				a.assassin = assassin;
				a.poofDisapear = vanish;
				a.smokeBlack = smoke;
				a.attack = 2;
				a.delay = 0.5f;
			});
			return room;
		}

		/// <summary>A thief whose "vol" clip steals once (one event), then vanishes in a poof.</summary>
		static GameObject ThiefRoom()
		{
			GameObject room = Room("VoleurEvent");
			GameObject thief = Build.Obj("Voleur", room, 200, -70);
			Tower.Skeleton(thief, Tower.Clip("idle", 1.5f), Tower.Clip("vol", 1.5f, 0.8f));
			thief.Add<MeshRenderer>();
			Build.Obj("PS_Monster_Alert", thief, 0, 200).Particles();
			room.Add<VoleurEventScript>(v => {
				v.voleur = thief;
				v.poofDisapear = poof;
				v.delay = 1;
			});
			return room;
		}

		/// <summary>A witch who talks, poisons the hero and vanishes in a poof.</summary>
		static GameObject WitchRoom()
		{
			GameObject room = Room("SorciereEvent");
			Tower.Skeleton(Build.Obj("SorcierePNJ", room, 200, -70), Tower.Clip("idle", 1.5f));
			room.Add<SorciereScript>(s => s.poofDisapear = poof);
			return room;
		}

		// ---- choice ----

		/// <summary>
		/// Three surprise chests, the bigger the likelier a monster (the slime or the skeleton). The
		/// door waits for a chest.
		/// </summary>
		static GameObject SurpriseChestRoom()
		{
			GameObject room = Room("CoffreChoiceEvent");
			string[] models = { "Coffre Petit Surprise", "Coffre Moyen Surprise", "Coffre Grand Surprise" };
			for (int i = 0; i < models.Length; i++) {
				Build.Obj(models[i], room, 50 + 150 * i, -70).Tappable().Sprite(models[i]).Add<tk2dSpriteAnimator>();
			}
			Build.Obj("MonstreSurpriseLoc", room, 200, -70);
			room.Add<CoffreChoiceEventScript>(c => {
				c.PS_Puff = Build.Prefab("PS_Puff").Particles();
				c.rewards = new[] { Tower.Gold(10, 20), Tower.Potion(1, 1) };
				c.enemies = new[] { Tower.Enemies[0], Tower.Enemies[1] };
				c.doorUnlocked = false;
			});
			return room;
		}

		/// <summary>A tomb that asks before opening: it pays, and mostly hurts.</summary>
		static GameObject TombRoom()
		{
			GameObject room = Room("TombeauEvent");
			GameObject tomb = Build.Obj("Tombeau", room, 200, -70).Tappable();
			Tower.Skeleton(tomb, Tower.Clip("idle", 1), Tower.Clip("open", 1));
			tomb.Add<TombeauScript>(t => t.rewards = new[] { Tower.Gold(10, 30), Tower.Potion(0, 1) });
			Build.Obj("poussiere", tomb, 0, 50).Particles();
			Build.Obj("particlebad", tomb, 0, 100).Particles();
			room.Add<TombeauEventScript>(t => t.tomb = tomb);
			return room;
		}

		/// <summary>
		/// A statue holding a ruby; waking it pays and mostly brings it to fight. The statue holds
		/// the script and the ruby, so the awakened one comes at its place and the ruby goes with it.
		/// </summary>
		static GameObject StatueRoom()
		{
			GameObject room = Room("StatueEvent");
			GameObject statue = Build.Obj("Statue", room, 200, -70).Sprite("Statue");
			Build.Obj("Rubis", statue, 0, 150).Tappable().Sprite("Rubis");
			statue.Add<StatueScript>(s => {
				s.awakestatue = AwakeStatue();
				s.rubisValueMin = 10;
				s.rubisValueMax = 30;
			});
			return room;
		}

		/// <summary>A shelf of six potions, a random number of them kept; a tap sends one to the hero.</summary>
		static GameObject PotionShelfRoom()
		{
			GameObject room = Room("ChoiceEvent");
			room.Add<ChoiceEventScript>();
			for (int i = 0; i < 6; i++) {
				GameObject place = Build.Obj("Potion" + i, room, 100 + i % 3 * 90, i < 3 ? 20 : -80);
				Build.Obj("Potion", place).Tappable().Sprite("potion");
			}
			return room;
		}

		/// <summary>Three doors that each send the hero a random number of floors up or down.</summary>
		static GameObject MultiDoorRoom()
		{
			GameObject room = Room("MultiDoorsEvent");
			room.Add<MultiDoorsEvent>();
			for (int i = 0; i < 3; i++) {
				Build.Obj("MultiDoor", room, 200 * i - 100, 50).Tappable().Sprite("MultiDoor").Add<tk2dSpriteAnimator>();
			}
			return room;
		}

		// ---- riddle ----

		/// <summary>A locked chest and its key hidden around the room; eight torches go out, one a second.</summary>
		static GameObject LockedChestRoom()
		{
			GameObject room = Room("FindKeyEvent");
			GameObject key = Build.Obj("Key", room).Tappable().Sprite("Key");
			GameObject chest = Build.Obj("Coffre Verouille", room, 200, -70).Tappable().Sprite("Coffre Verouille");
			chest.Add<tk2dSpriteAnimator>();
			chest.Add<CoffreEventScript>(c => c.rewards = new[] { Tower.Gold(15, 25), Tower.Potion(1, 1) });
			Torches(room, 8);
			room.Add<FindKeyEventScript>(f => {
				f.time = 8;
				f.key = key;
			});
			return room;
		}

		/// <summary>
		/// Four torches with codes 1 to 4 (code n on Applique n); lighting them in the drawn order
		/// brings the magic chest, whose rewards are the chest script's beside the riddle.
		/// </summary>
		static GameObject TorchRiddleRoom()
		{
			GameObject room = Room("EnigmeTorcheEvent");
			for (int i = 1; i <= 4; i++) {
				int code = i;
				GameObject torch = Build.Obj("TorcheCode", Build.Obj("Applique" + i, room, 160 * i - 400, 150)).Tappable().Sprite("TorcheCode");
				torch.Add<TorcheCodeScript>(t => t.code = code);
				Build.Obj("CFXM_DoubleFlameB", torch, 0, 40).Particles();
			}
			GameObject chest = Build.Prefab("Coffre Magic").Tappable().Sprite("Coffre Magic");
			chest.transform.position = centre + new Vector3(200, -70, 0);
			chest.Add<tk2dSpriteAnimator>();
			room.Add<EnigmeTorcheEventScript>(e => e.coffre = chest);
			room.Add<CoffreEventScript>(c => c.rewards = new[] { Tower.Gold(20, 30), Tower.Potion(1, 2) });
			return room;
		}

		/// <summary>A book on a pedestal that reads one of its three texts.</summary>
		static GameObject PedestalRoom()
		{
			GameObject room = Room("PiedestaleEvent");
			Build.Obj("Piedestale", room, 200, -40).Tappable().Sprite("Piedestale").Add<PiedestaleEvent>(p => p.HowManyDifferentText = 3);
			return room;
		}

		// ---- nothing ----

		/// <summary>
		/// The empty room's decorations, each a holder (the copy is named "...(Clone)") around the
		/// objects InputManager knows by name: the painting, a torch, or both.
		/// </summary>
		static void NothingRoom(EventManagerScript em)
		{
			GameObject painting = Build.Prefab("Deco_Tableau");
			Painting(painting);
			GameObject torch = Build.Prefab("Deco_Torche");
			Torch(torch);
			GameObject both = Build.Prefab("Deco_TableauTorche");
			Painting(both);
			Torch(both);
			em.nothingEvent.GetComponent<NothingEventScript>().objects = new[] { painting, torch, both };
		}

		/// <summary>The painting that shakes when tapped.</summary>
		static void Painting(GameObject holder)
		{
			Build.Obj("Tableau", holder, 640, 520).Tappable().Sprite("Tableau");
		}

		/// <summary>A torch whose flames a tap puts out and lights again.</summary>
		static void Torch(GameObject holder)
		{
			GameObject torch = Build.Obj("Torche", holder, 900, 470).Tappable().Sprite("Torche");
			GameObject flames = Build.Obj("CFXM_DoubleFlameB", torch, 0, 40).Particles();
			Build.Obj("Flame", flames).Particles();
			Build.Obj("Glow", flames).Particles();
		}

		// ---- parts ----

		/// <summary>Coffre Petit, Moyen and Grand on one spot, each a tappable animated sprite.</summary>
		static void ChestModels(GameObject room)
		{
			foreach (string model in new[] { "Coffre Petit", "Coffre Moyen", "Coffre Grand" }) {
				Build.Obj(model, room, 200, -70).Tappable().Sprite(model).Add<tk2dSpriteAnimator>();
			}
		}

		/// <summary>Torche1 to TorcheN along the back wall, each with its flame burning from the start.</summary>
		static void Torches(GameObject room, int count)
		{
			for (int i = 1; i <= count; i++) {
				GameObject torch = Build.Obj("Torche" + i, room, (i - (count + 1) / 2f) * 90, 220).Sprite("Torche");
				Build.Obj("CFXM_DoubleFlameB", torch, 0, 40).Add<ParticleSystem>(p => p.playOnAwake = true);
			}
		}

		/// <summary>
		/// A crate or barrel that breaks on a tap. One reward: InputManager pops them half a second
		/// apart from an object it has already destroyed.
		/// </summary>
		static void Breakable(string name, GameObject parent, float x, float y, Reward reward)
		{
			Build.Obj(name, parent, x, y).Tappable().Sprite(name).Add<DestructObjectScript>(d => {
				d.life = 1;
				d.rewards = new[] { reward };
			});
		}

		static AnimationClip Clip(string name)
		{
			return new AnimationClip { name = name };
		}

		/// <summary>The statue that wakes (its "wakeup" clip) and fights, or only jumps and runs.</summary>
		static GameObject AwakeStatue()
		{
			GameObject statue = Tower.Enemy("AwakeStatue", 50, 1, 15, 2,
				new[] { Tower.Pattern(Tower.Strike(2)), Tower.Pattern(Tower.Guard(1, 1), Tower.Strike(0.5f)) },
				new[] { Tower.Gold(3, 6) });
			statue.GetComponent<SkeletonAnimation>().skeletonDataAsset.clips.Add(Tower.Clip("wakeup", 1.5f));
			return statue;
		}
	}
}
