using UnityEngine;

namespace Host
{
	/// <summary>
	/// The intro (started by name): the hero walks from the left edge to its mark in front of the
	/// shut door while the merchant asks its question; once the answer's follow-up is read, the
	/// door's eye turns green and the door takes taps again. Laid out like the towers, in screen
	/// pixels. No game managers: the camera's name keeps InputManager away from the hero and the
	/// fight.
	/// </summary>
	public static class Cinematique
	{
		public static void Build()
		{
			Host.Build.Obj("tk2dCamera_Cinematique", null, 640, 360, "MainCamera").Add<Camera>();

			// The dialogue box first: its Start reads the language file before the intro's Start
			// opens the question.
			Common.Dialogue().transform.localPosition = new Vector3(640, 300, -700);
			Common.Gestures();

			GameObject door = Host.Build.Obj("Decors_Porte", null, 1110, 300).Tappable().Sprite("Porte");
			Host.Build.Obj("Door_Eye", door, 0, 130).Sprite("eye_red");

			Host.Build.Obj("Loc_End_Hero", null, 500, 180);
			GameObject hero = Host.Build.Obj("Hero", null, 100, 180, "Player");
			Tower.Skeleton(hero, Tower.Clip("idle", 1.2f), Tower.Clip("walk", 0.8f), Tower.Clip("idle_combat", 1));

			Host.Build.Obj("CinematiqueManager").Add<CinematiqueManagerScript>();
		}
	}
}
