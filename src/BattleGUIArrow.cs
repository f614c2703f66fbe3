/*
 * A MonoBehaviour with only an empty constructor, holding no state.
 */
using UnityEngine;

public class BattleGUIArrow : MonoBehaviour {
	
	public BattleGUIArrow () {
	}
}
