using UnityEngine;
using GUI.GUINavButtonMaper;

namespace GUI.battleInterface {
	/// <summary>
	/// The row of battle action buttons, navigated as the block "PanelBattleActions".
	/// </summary>
	public class GUIPanelBattleActions : MonoBehaviour
	{
		public void Construct(){
			GUI.GUINavButtonMaper.GUINavButtonMaper buttonMapper = game.GameController.BattleController.BattleGUIController.GUINavButtonMaper;
			int myTeamID = game.GameController.BattleController.GetMyTeamID();
			Vector3 pos = gameObject.transform.position;
			
			// Up leads to my team's panel; left and right wrap around the row.
			buttonMapper.BlockCreate("PanelBattleActions", -1, GUINavButtonMaperBlock.LOOP_OPPOSITE, "BattleTeam" + myTeamID, GUINavButtonMaperBlock.LOOP_OPPOSITE, string.Empty, pos.x, pos.y);
			
			int col = 0;
			foreach (Transform t in gameObject.transform) {
				GUI_ButtonGeneric button = t.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.eventCategory = GUI_ButtonGeneric.EVENT_CAT_BATTLE_ACTION;
					buttonMapper.BlockItemAdd("PanelBattleActions", t.gameObject, 0, col);
					col++;
				}
			}
		}
	}
}
