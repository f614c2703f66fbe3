using UnityEngine;

namespace GUI.battleInterface {
	/// <summary>
	/// A unit's box in a team panel; a press, a tap or the navigation reaches it through
	/// ForceTrigger.
	/// </summary>
	public class ItemBoxUnit : MonoBehaviour
	{
		public int _teamID = -1;
		
		public void ForceTrigger(){
			game.GameController.DelegatesAndEvents.TeamItemBoxUnitPressed(gameObject);
		}
	}
}
