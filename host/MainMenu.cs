/*
 * Builds the main menu scene out of plain objects: a camera that moves between a start mark at y 0
 * and an end mark at y -400, where the menu art, buttons, credits and book sit. The credits panel
 * and the book (sousmenu) are built inactive. The book holds a three-by-three map of puzzle
 * pieces, the selection panel that MapScript and the book's script both receive, a row of
 * difficulty buttons and the tutorial, reset and social buttons. CameraMenu takes the marks,
 * title, buttons, book and credits; the shared dialogue box, save slots and Gestures object are
 * added last.
 */
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The main menu: the camera's intro, the start and credits buttons, and the book (sousmenu) with
	/// the map's puzzle pieces, the difficulty buttons, the tutorial box and the social buttons.
	/// </summary>
	public static class MainMenu
	{
		/// <summary>
		/// The buttons' object names, laid out left to right in this order and each also used as
		/// its label's key.
		/// </summary>
		static readonly string[] difficulties = { "VeryEasy", "Easy", "Normal", "Hard", "VeryHard" };

		public static void Build()
		{
			GameObject start = Host.Build.Obj("CameraStart", null, 0, 0);
			GameObject end = Host.Build.Obj("CameraEnd", null, 0, -400);
			GameObject camera = Host.Build.Obj("tk2dCamera_Menu", null, 0, 0, "MainCamera");
			camera.Add<Camera>();

			// The background's collider is off, so a touch on it selects nothing.
			Host.Build.Obj("MenuPrincipal", null, 0, -400).Tappable(false).Sprite("MenuPrincipal");
			GameObject title = Host.Build.Obj("Title", null, 0, -200).Sprite("Title");
			GameObject buttons = Host.Build.Obj("Buttons", null, 0, -500);
			Host.Build.Obj("Button_StartGrimWar", buttons, 0, 0).Tappable().Label("Interface", "Menu", "Play");
			Host.Build.Obj("Credits", buttons, 0, -100).Tappable().Label("Interface", "Menu", "Credits");
			GameObject credits = Host.Build.Obj("CreditsPanel", null, 0, -400, null, false).Label("Interface", "Menu", "CreditsText");
			Host.Build.Obj("Close_credits", credits, 300, 200).Tappable().Label("Interface", "Menu", "Close");

			GameObject book = Host.Build.Obj("sousmenu", null, 0, -400, null, false);
			GameObject map = Host.Build.Obj("Map", book, -200, 0);
			GameObject select = Host.Build.Obj("SelectPanel", book, 250, 100);
			Host.Build.Obj("Level", Host.Build.Obj("LevelTower", select, 0, 0).Label("Interface", "Menu", "Level"), 100, 0).Text();
			Host.Build.Obj("Bouton_Start", select, 0, -80).Tappable().Label("Interface", "Menu", "Start");
			for (int i = 1; i <= 9; i++) {
				int number = i;
				// Pieces fill three columns 100 apart from the left and go down by rows; Piece5
				// sits at (100, -100), the middle of the grid.
				GameObject piece = Host.Build.Obj("Piece" + i, map, (i - 1) % 3 * 100, -(i - 1) / 3 * 100, "PuzzlePiece").Tappable().Sprite("Piece" + i);
				piece.Add<PieceScript>(p => p.numero = number);
				piece.Add<Animation>();
			}
			map.Add<MapScript>(m => m.selectInterface = select);
			Host.Build.Obj("Introtext", book, 250, 100).Label("Interface", "Menu", "Intro");

			GameObject difficulty = Host.Build.Obj("Difficulty", book, 250, -100).Label("Interface", "Menu", "Difficulty");
			for (int i = 0; i < difficulties.Length; i++) {
				// Buttons are spaced 60 apart around the middle one: VeryEasy at -120, Normal at
				// 0, VeryHard at 120.
				Host.Build.Obj(difficulties[i], difficulty, (i - 2) * 60, -40).Tappable().Label("Interface", "Menu", difficulties[i]);
			}
			// The cursor starts at x 0, under Normal.
			Host.Build.Obj("cursor", difficulty, 0, -40, null).Sprite("cursor");
			Host.Build.Obj("Bouton_Tutorial", book, 250, -180).Tappable().Sprite("Btn_Uncheck");
			Host.Build.Obj("TutorialText", book, 300, -180).Label("Interface", "Menu", "Tutorial");
			Host.Build.Obj("Bouton_Reset", book, 250, -230).Tappable().Label("Interface", "Menu", "Reset");
			Host.Build.Obj("GooglePlayServices", book, -300, -230).Tappable().Label("Interface", "Menu", "Achievements");
			Host.Build.Obj("GooglePlayLeaderboards", book, -200, -230).Tappable().Label("Interface", "Menu", "Leaderboards");
			Host.Build.Obj("Close_sousmenu", book, 400, 200).Tappable().Sprite("Close");
			book.Add<SousMenuMainPopUpScript>(s => s.newGameInterface = select);

			camera.Add<CameraMenu>(c => {
				c.start = start;
				c.end = end;
				c.speed = 3;
				c.speedbuttons = 1;
				c.speedtitle = 1;
				c.tempo = 1;
				c.pourcentage = 50;
				c.buttons = buttons;
				c.title = title;
				c.sousmenu = book;
				c.credits = credits;
			});

			Common.Dialogue();
			Common.SaveManager();
			// Gestures is the object that host commands send their touches to.
			Common.Gestures();
		}
	}
}
