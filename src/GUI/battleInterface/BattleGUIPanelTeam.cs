using UnityEngine;
using System.Collections.Generic;
using GUI.GUINavButtonMaper;

namespace GUI.battleInterface {
	/// <summary>
	/// A team's panel: one item box per member in a column, navigated as the block named after the
	/// panel's GameObject ("BattleTeam" + ID). ID must be set before Construct.
	/// </summary>
	public class BattleGUIPanelTeam : MonoBehaviour
	{
		private int _ID = -1;
		private string _bgColor = string.Empty;
		private List<GameObject> _itemBoxes = new List<GameObject>();
		
		public int ID{
			get{ return _ID; }
			set{ _ID = value; }
		}
		
		/// <summary>
		/// A hex colour such as "CCF4FF" for the panel's background.
		/// </summary>
		public string BGColor{
			get{ return _bgColor; }
			set{
				_bgColor = value;
				gameObject.GetComponent<SpriteRenderer>().color = GenericFunctions.HexToColor(_bgColor);
			}
		}
		
		public void Construct(){
			// Team 0 stands left of team 1: each steps over to the other on its inner side, goes
			// down to the battle actions and wraps at its top.
			string leftBorderGoTo = string.Empty;
			string rightBorderGoTo = string.Empty;
			if (_ID == 0) {
				rightBorderGoTo = "BattleTeam1";
			}
			if (_ID == 1) {
				leftBorderGoTo = "BattleTeam0";
			}
			Vector3 pos = gameObject.transform.position;
			ButtonMapper().BlockCreate(gameObject.name, _ID, leftBorderGoTo, GUINavButtonMaperBlock.LOOP_OPPOSITE, rightBorderGoTo, "PanelBattleActions", pos.x, pos.y);
		}
		
		public void Add(GameObject gObjMember){
			UnityEngine.Object gObjPrefab = Resources.Load("prefabs/GUI/battle/ItemBoxUnit");
			if(gObjPrefab == null)
			{
				Debug.Log("could not load prefab ItemBoxUnit");
				return;
			}
			GameObject gObjBox = (GameObject) GameObject.Instantiate(gObjPrefab, gameObject.transform.position, Quaternion.identity);
			gObjBox.name = "ItemBoxUnit_" + gObjMember.name;
			gObjBox.transform.parent = gameObject.transform;
			gObjBox.GetComponent<ItemBoxUnit>()._teamID = _ID;
			
			ButtonMapper().BlockItemAdd(gameObject.name, gObjBox, _itemBoxes.Count, 0);
			_itemBoxes.Add(gObjBox);
		}
		
		public void PositionUpdate(){
			// The boxes stand in a column from the top of the background, one box height apart,
			// just in front of it.
			float top = gameObject.GetComponent<SpriteRenderer>().bounds.size.y / 2f;
			for (int i = 0; i < _itemBoxes.Count; i++) {
				float boxHeight = _itemBoxes[i].GetComponent<BoxCollider2D>().bounds.size.y;
				_itemBoxes[i].transform.localPosition = new Vector3(0f, top - boxHeight / 2f - i * boxHeight, -0.1f);
			}
			Vector3 pos = gameObject.transform.position;
			ButtonMapper().BlockPositionUpdate(gameObject.name, pos.x, pos.y);
		}
		
		private GUI.GUINavButtonMaper.GUINavButtonMaper ButtonMapper(){
			return game.GameController.BattleController.BattleGUIController.GUINavButtonMaper;
		}
	}
}
