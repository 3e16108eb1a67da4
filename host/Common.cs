using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>The objects that every scene holds: the dialogue box, the save slots and the gestures.</summary>
	public static class Common
	{
		/// <summary>
		/// The dialogue box: parked at _DM_loc0 when closed, shown at _DM_loc1 (middle) or _DM_loc2
		/// (top); the two answer boxes under AnswerBoxes.
		/// </summary>
		public static DialogueManager Dialogue(GameObject[] alwaysHide = null, GameObject[] alwaysHidePos = null, GameObject[] toHide = null, GameObject[] hidePos = null)
		{
			GameObject root = Build.Obj("DialogueManager");
			GameObject loc0 = Build.Obj("_DM_loc0", root, 0, -2000);
			GameObject loc1 = Build.Obj("_DM_loc1", root, 0, 0);
			GameObject loc2 = Build.Obj("_DM_loc2", root, 0, 250);
			GameObject box = Build.Obj("DM", root, 0, -2000);
			GameObject portrait = Build.Obj("DM_PP", box, -300, 0).Sprite("Merchant");
			GameObject frame = Build.Obj("DM_Box", box).Tappable().Sprite("DM_Box");
			GameObject text = Build.Obj("DM_Boxtext", frame, 0, 20).Text();
			GameObject next = Build.Obj("NextDial", box, 300, -60).Sprite("NextDial");
			GameObject close = Build.Obj("DM_CloseDialBtn", box, 320, 60).Tappable().Sprite("CrossDial");
			GameObject answers = Build.Obj("AnswerBoxes", root, 0, -150);
			GameObject locA = Build.Obj("_DM_locA", answers, -200, 0);
			GameObject locB = Build.Obj("_DM_locB", answers, 200, 0);
			Build.Obj("DM_Answer1", Build.Obj("_DMbox_AnswerA", answers, -200, 0).Tappable()).Text();
			Build.Obj("DM_Answer2", Build.Obj("_DMbox_AnswerB", answers, 200, 0).Tappable()).Text();
			root.Add<LocalizationManager>();
			return root.Add<DialogueManager>(dm => {
				dm.posDM = new[] { loc0, loc1, loc2 };
				dm.DM_PP = portrait;
				dm.DM_boxtext = text;
				dm.DM_pos = box;
				dm.DM_Answer = answers;
				dm.DM_Answerpos = new[] { locA, locB };
				dm.AlwaysHide = alwaysHide ?? new GameObject[0];
				dm.AlwaysHidePos = alwaysHidePos ?? new GameObject[0];
				dm.InterfaceToHide = toHide ?? new GameObject[0];
				dm.InterfacePos = hidePos ?? new GameObject[0];
				dm.nextDialArrow = next;
				dm.CloseDialBtn = close;
			});
		}

		/// <summary>Nine save slots, each with a score for every difficulty rank.</summary>
		public static SaveManagerScript SaveManager()
		{
			return Build.Obj("SaveManager").Add<SaveManagerScript>(sm => {
				sm.playerdatas = new PlayerData[9];
				for (int i = 0; i < 9; i++) {
					sm.playerdatas[i] = new PlayerData { scores = new int[5] };
				}
				sm.save_playerscores = new int[5];
			});
		}

		public static InputManager Gestures()
		{
			return Build.Obj("Gestures").Add<InputManager>();
		}

		/// <summary>A text label that reads its line from the language file.</summary>
		public static GameObject Label(this GameObject go, string tag, string id, string node)
		{
			go.Text();
			go.Add<TextLocalizationScript>(t => {
				t.sTagName = tag;
				t.sAttribute = id;
				t.punchline = node;
			});
			return go;
		}
	}
}
