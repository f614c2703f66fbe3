/*
 * Builds and drives the battle screen GUI: one panel per team, a battle actions panel, an arrow
 * beside the selected unit, and a selection border box, all instantiated from prefabs under
 * Resources. Construct subscribes handlers to events on game.GameController.DelegatesAndEvents and
 * Destroy removes them, so the two calls must be paired. Pressing a unit box or action button
 * moves the border box onto it and makes it the button mapper's active object; a unit box press
 * also moves the arrow. Arrow key and touch pad presses, only while a battle is running,
 * force-trigger the object the mapper gives for that direction. Team panels are created on first
 * use of each team ID and cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GUI.GUINavButtonMaper;

namespace GUI.battleInterface {
	/// <summary>
	/// Not a MonoBehaviour, so it has no Unity lifecycle; callers drive it through Construct,
	/// CreateNewGUI, the team methods and Destroy.
	/// </summary>
	public class BattleGUIController
	{
		/// <summary>
		/// Last unit object passed to ItemSelectedTeamUnit.
		/// </summary>
		private GameObject _gObjTeamUnitSelected;
		/// <summary>
		/// Current arrow instance; it is destroyed and recreated when the selected unit's team
		/// differs from the one it was made for.
		/// </summary>
		private GameObject _teamSelectionIndicator;
		/// <summary>
		/// Non-null once the actions panel exists, which makes PanelBattleActionsCreate a no-op on
		/// later calls.
		/// </summary>
		private GameObject _gObjPanelBattleActions;
		/// <summary>
		/// Created on first use by SelectionBorderBoxShow and then reused for every later move.
		/// </summary>
		private GameObject _gObjSelectionBorderBox;
		
		/// <summary>
		/// Maps team ID to its panel object; AddTeamMember creates an entry only when the ID is
		/// missing, so each ID has at most one panel.
		/// </summary>
		Dictionary<int, GameObject> _panelTeams =  new Dictionary<int, GameObject>();
		/// <summary>
		/// -1 while no arrow exists; otherwise the team ID the arrow was created for, which decided
		/// its green or red prefab.
		/// </summary>
		private int _arrowIndicatorTeamID = -1;
		
		/// <summary>
		/// The single mapper read by SelectBattleActionAuto, SetActiveSelectedGUIObject and the
		/// four arrow handlers, and exposed through the GUINavButtonMaper property.
		/// </summary>
		private GUI.GUINavButtonMaper.GUINavButtonMaper _buttonMapper = new GUI.GUINavButtonMaper.GUINavButtonMaper();
		
		public GUI.GUINavButtonMaper.GUINavButtonMaper GUINavButtonMaper{
			get{
				return _buttonMapper;
			}
		}
		
		
		/// <summary>
		/// Call once per Destroy: C# events keep duplicate subscriptions, so a second Construct
		/// would make every handler run twice per event.
		/// </summary>
		public void Construct(){
			AddListeners();
		}
		
		/// <summary>
		/// Only unsubscribes; the panels, arrow and border box stay in the scene.
		/// </summary>
		public void Destroy(){
			RemoveListeners();
		}
		
		
		/// <summary>
		/// Creates only the actions panel; team panels come from AddTeam or AddTeamMember.
		/// </summary>
		public void CreateNewGUI(){
			PanelBattleActionsCreate();
		}

		/// <summary>
		/// Each member goes through AddTeamMember, so the team's panel is created with the first
		/// member and reused for the rest.
		/// </summary>
		public void AddTeam(battle.Team team){
			GameObject[] arrGobj = team.GetAllMembers();
			for (int i=0; i <arrGobj.Length; i++) {
				AddTeamMember(team.ID, arrGobj[i]);
			}
		}
		
		public void RemoveTeam(battle.Team team){
		}
		
		/// <summary>
		/// Looks up or creates the team's panel, adds the object to it, then sets colour and
		/// layout. Team 0 is placed at (-1.43, -0.91) and team 1 at (3, 1); any other ID keeps the
		/// (0, 0) position PanelTeamCreate gives it and gets no colour.
		/// </summary>
		public void AddTeamMember(int teamID, GameObject gameObject){
			GameObject gObjPanelTeam = null;
			// TryGetValue leaves gObjPanelTeam null when the ID has no panel yet, which the next
			// check relies on.
			_panelTeams.TryGetValue(teamID, out gObjPanelTeam);
			if (gObjPanelTeam == null) {
				gObjPanelTeam = PanelTeamCreate(teamID);
				if (teamID == 0) {
					Vector3 pos = new Vector3(-1.43f, -0.91f, -5f);
					gObjPanelTeam.transform.position = pos	;
				}
				if (teamID == 1) {
					Vector3 pos = new Vector3(3f, 1f, -5f);
					gObjPanelTeam.transform.position = pos	;
				}
				// Stored only after positioning, so later members of the same team skip creation
				// and placement.
				_panelTeams.Add(teamID,gObjPanelTeam);
			} 
			
			BattleGUIPanelTeam panel = gObjPanelTeam.GetComponent<BattleGUIPanelTeam>();
			panel.Add(gameObject);
			// The colour is reassigned on every added member, not just when the panel is created.
			if (teamID == 0) {
				panel.BGColor = "CCF4FF";
			}
			if (teamID == 1) {
				panel.BGColor = "FFC4C4";
			}
			panel.PositionUpdate();
		}
		
		public void RemoveTeamMember(int teamID, GameObject gameObject){
			
		}
		
		
		public void TransitionIn(){
			
		}
		
		public void TransitionOut(){
			
		}
		
		/// <summary>
		/// Called by HandleOnTeamItemBoxUnitPressed with the team ID read from the unit box.
		/// </summary>
		public void ItemSelectedTeamUnit(int teamID, GameObject gObj){
			_gObjTeamUnitSelected = gObj;
			MoveTeamSelectionIndicatorTo(teamID,gObj);
		}
		
		/// <summary>
		/// Asks the mapper for the first object of the block named "PanelBattleActions" and
		/// force-triggers it; both the button and the unit box component are tried because a mapped
		/// object may carry either.
		/// </summary>
		public void SelectBattleActionAuto(){
			GameObject gObj = _buttonMapper.SelectBlockFirstIndex("PanelBattleActions");
			if (gObj != null) {
				GUI_ButtonGeneric button = gObj.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.ForceTrigger();
				}
				ItemBoxUnit box = gObj.GetComponent<ItemBoxUnit>();
				if (box != null) {
					box.ForceTrigger();
				}
			}
		}
		
		/// <summary>
		/// Loads and instantiates the team panel prefab at (0, 0, -5), names it "BattleTeam" plus
		/// the ID, and returns null after logging if the prefab is not found.
		/// </summary>
		private GameObject PanelTeamCreate(int teamID){
			UnityEngine.Object gObjPrefab = Resources.Load("prefabs/GUI/battle/BattleGUIPanelTeam");
			if(gObjPrefab == null)
			{
				Debug.Log("could not load prefab BattleGUIPanelTeam");
				return null;
			}
			Vector3 pos = new Vector3(0f,0f,-5f);
			GameObject gObj = (GameObject) GameObject.Instantiate(gObjPrefab, pos, Quaternion.identity); 
			gObj.name = "BattleTeam"+teamID;
			
			
			BattleGUIPanelTeam panel = gObj.GetComponent<BattleGUIPanelTeam>();
			// The ID is assigned before Construct so the panel is constructed with its team
			// already known.
			panel.ID = teamID;
			panel.Construct();
			
			return gObj;
		}
		
		private void PanelTeamRemove(){
		}
		
		/// <summary>
		/// Places the arrow beside the given unit box, on the side facing x = 0. The arrow is green
		/// when teamID equals the local player's team from BattleController.GetMyTeamID, red
		/// otherwise.
		/// </summary>
		private void MoveTeamSelectionIndicatorTo(int teamID, GameObject gObj){
			int myTeamId = game.GameController.BattleController.GetMyTeamID();
			
			
			// A different team needs the other arrow colour, so the old arrow is destroyed; for
			// the same team the existing arrow is only moved.
			if (_teamSelectionIndicator != null) {
				if (teamID != _arrowIndicatorTeamID) {
					GameObject.Destroy(_teamSelectionIndicator);
					_teamSelectionIndicator = null;
					_arrowIndicatorTeamID = -1;
				}
			}
			
			if (_teamSelectionIndicator == null){
				UnityEngine.Object gObjPrefab = null;
				if (myTeamId == teamID) {
					gObjPrefab = Resources.Load("prefabs/GUI/battle/GUIArrowGreen");
				} else {
					gObjPrefab = Resources.Load("prefabs/GUI/battle/GUIArrowRed");
				}
					
				if(gObjPrefab == null)
				{
					Debug.Log("could not load prefab GUIArrowRed");
					return;
				}
				_teamSelectionIndicator = (GameObject) GameObject.Instantiate(gObjPrefab, new Vector3(), Quaternion.identity); 
				// Recorded so the next call can tell whether the colour still fits.
				_arrowIndicatorTeamID = teamID;
			}
			Vector3 newPos;
			newPos = new Vector3();
			
			// Needs a BoxCollider2D on the unit object; its world width sets how far the arrow
			// sits from the box centre.
			float boxSize = gObj.GetComponent<BoxCollider2D>().bounds.size.x;
			float arrowOffset = 0f;
			float xPadding = 0.1f;
			
			// Example: box width 1.0 at x = 2 gives offset -0.5 - 0.1 = -0.6, arrow at x = 1.4,
			// left of the box; at x = -2 the offset is +0.6 and the arrow sits at -1.4, right of
			// the box. x exactly 0 takes the else branch.
			if (gObj.transform.position.x > 0f ) {
				arrowOffset = boxSize/-2f-xPadding;
				newPos.x = gObj.transform.position.x + arrowOffset;
			}else{
				arrowOffset = boxSize/2f+xPadding;
				newPos.x = gObj.transform.position.x + arrowOffset;
			}
			// y and z are copied unchanged so the arrow lines up with the box and shares its
			// depth.
			newPos.y = gObj.transform.position.y;
			newPos.z = gObj.transform.position.z;
			_teamSelectionIndicator.transform.position = newPos;
			
		}
		
		/// <summary>
		/// Creates the actions panel once at a fixed position and calls its Construct; a missing
		/// prefab only logs and leaves the field null, so a later call tries again.
		/// </summary>
		private void PanelBattleActionsCreate(){
			if (_gObjPanelBattleActions != null)
				return;
			UnityEngine.Object gObjPrefab = Resources.Load("prefabs/GUI/battle/GUIBattlePanelActions");
			if(gObjPrefab == null)
			{
				Debug.Log("could not load prefab GUIBattlePanelActions");
				return;
			}
			Vector3 pos = new Vector3(0.4f,-1.959f,-5f);
			_gObjPanelBattleActions = (GameObject) GameObject.Instantiate(gObjPrefab, pos, Quaternion.identity); 
			GUIPanelBattleActions panelBattleActions =  _gObjPanelBattleActions.GetComponent<GUIPanelBattleActions>();
			panelBattleActions.Construct();
			
			
		}
		
		private void PanelBattleActionsRemove(){
			
		}
		
		
		/// <summary>
		/// Runs for OnBattleActionBtnPressed.
		/// </summary>
		private void HandleOnBattleActionBtnPressed(GameObject gObj){
			SetActiveSelectedGUIObject(gObj);
		}
		/// <summary>
		/// Runs for OnTeamItemBoxUnitPressed; the object must carry an ItemBoxUnit. The arrow is
		/// moved before the border box and mapper change.
		/// </summary>
		private void HandleOnTeamItemBoxUnitPressed(GameObject gObj){
			// set active unit based on data in gameobject	
			ItemBoxUnit boxUnit = gObj.GetComponent<ItemBoxUnit>();
			int teamId = boxUnit._teamID;
			ItemSelectedTeamUnit(teamId, gObj);
			SetActiveSelectedGUIObject(gObj);
		}
		
		/// <summary>
		/// Creates the border box on first call at z -5.5, against z -5 for the panels; later calls
		/// do nothing.
		/// </summary>
		private void SelectionBorderBoxShow(){
			if (_gObjSelectionBorderBox == null) {
				UnityEngine.Object gObjPrefab = Resources.Load("prefabs/GUI/SelectionBorderBox");
				if(gObjPrefab == null)
				{
					Debug.Log("could not load prefab SelectionBorderBox");
					return;
				}
				Vector3 pos = new Vector3(0.0f,0.0f,-5.5f);
				_gObjSelectionBorderBox = (GameObject) GameObject.Instantiate(gObjPrefab, pos, Quaternion.identity); 
			}
		}
		
		private void SelectionBorderBoxHide(){
			
		}
		
		private void SelectionBorderBoxRemove(){
			
		}
		
		/// <summary>
		/// Show runs first so the border box exists before its SelectionBorderBox component is
		/// read.
		/// </summary>
		private void SelectionBorderBoxMoveTo(GameObject gObj){
			SelectionBorderBoxShow();
			SelectionBorderBox sbb = _gObjSelectionBorderBox.GetComponent<SelectionBorderBox>();
			sbb.MoveToObject(gObj);
			
		}
		
		/// <summary>
		/// Touch pad events are bound to the same handlers as the keyboard ones, so both inputs
		/// navigate the same way.
		/// </summary>
		private void AddListeners(){
			game.GameController.DelegatesAndEvents.OnBattleActionBtnPressed += HandleOnBattleActionBtnPressed;
			game.GameController.DelegatesAndEvents.OnTeamItemBoxUnitPressed += HandleOnTeamItemBoxUnitPressed;
			
			game.GameController.DelegatesAndEvents.OnKeyboardLeftArrowDown += HandleOnKeyboardLeftArrowDown;
			game.GameController.DelegatesAndEvents.OnKeyboardRightArrowDown += HandleOnKeyboardRightArrowDown;
			game.GameController.DelegatesAndEvents.OnKeyboardUpArrowDown += HandleOnKeyboardUpArrowDown;
			game.GameController.DelegatesAndEvents.OnKeyboardDownArrowDown += HandleOnKeyboardDownArrowDown;
			
			game.GameController.DelegatesAndEvents.OnKeyboardLeftArrowReleased += HandleOnKeyboardLeftArrowReleased;
			game.GameController.DelegatesAndEvents.OnKeyboardRightArrowReleased += HandleOnKeyboardRightArrowReleased;
			game.GameController.DelegatesAndEvents.OnKeyboardUpArrowReleased += HandleOnKeyboardUpArrowReleased;
			game.GameController.DelegatesAndEvents.OnKeyboardDownArrowReleased += HandleOnKeyboardDownArrowReleased;
			
			game.GameController.DelegatesAndEvents.OnTouchPadLeftArrowDown += HandleOnKeyboardLeftArrowDown;
			game.GameController.DelegatesAndEvents.OnTouchPadRightArrowDown += HandleOnKeyboardRightArrowDown;
			game.GameController.DelegatesAndEvents.OnTouchPadUpArrowDown += HandleOnKeyboardUpArrowDown;
			game.GameController.DelegatesAndEvents.OnTouchPadDownArrowDown += HandleOnKeyboardDownArrowDown;
			
			game.GameController.DelegatesAndEvents.OnTouchPadLeftArrowReleased += HandleOnKeyboardLeftArrowReleased;
			game.GameController.DelegatesAndEvents.OnTouchPadRightArrowReleased += HandleOnKeyboardRightArrowReleased;
			game.GameController.DelegatesAndEvents.OnTouchPadUpArrowReleased += HandleOnKeyboardUpArrowReleased;
			game.GameController.DelegatesAndEvents.OnTouchPadDownArrowReleased += HandleOnKeyboardDownArrowReleased;
			
			
		}
		
		
		/// <summary>
		/// Mirrors AddListeners entry for entry; a subscription added there must also be removed
		/// here or it outlives Destroy.
		/// </summary>
		private void RemoveListeners(){
			game.GameController.DelegatesAndEvents.OnBattleActionBtnPressed -= HandleOnBattleActionBtnPressed;
			game.GameController.DelegatesAndEvents.OnTeamItemBoxUnitPressed -= HandleOnTeamItemBoxUnitPressed;
			
			game.GameController.DelegatesAndEvents.OnKeyboardLeftArrowDown -= HandleOnKeyboardLeftArrowDown;
			game.GameController.DelegatesAndEvents.OnKeyboardRightArrowDown -= HandleOnKeyboardRightArrowDown;
			game.GameController.DelegatesAndEvents.OnKeyboardUpArrowDown -= HandleOnKeyboardUpArrowDown;
			game.GameController.DelegatesAndEvents.OnKeyboardDownArrowDown -= HandleOnKeyboardDownArrowDown;
			
			game.GameController.DelegatesAndEvents.OnKeyboardLeftArrowReleased -= HandleOnKeyboardLeftArrowReleased;
			game.GameController.DelegatesAndEvents.OnKeyboardRightArrowReleased -= HandleOnKeyboardRightArrowReleased;
			game.GameController.DelegatesAndEvents.OnKeyboardUpArrowReleased -= HandleOnKeyboardUpArrowReleased;
			game.GameController.DelegatesAndEvents.OnKeyboardDownArrowReleased -= HandleOnKeyboardDownArrowReleased;
			
			game.GameController.DelegatesAndEvents.OnTouchPadLeftArrowDown -= HandleOnKeyboardLeftArrowDown;
			game.GameController.DelegatesAndEvents.OnTouchPadRightArrowDown -= HandleOnKeyboardRightArrowDown;
			game.GameController.DelegatesAndEvents.OnTouchPadUpArrowDown -= HandleOnKeyboardUpArrowDown;
			game.GameController.DelegatesAndEvents.OnTouchPadDownArrowDown -= HandleOnKeyboardDownArrowDown;
			
			game.GameController.DelegatesAndEvents.OnTouchPadLeftArrowReleased -= HandleOnKeyboardLeftArrowReleased;
			game.GameController.DelegatesAndEvents.OnTouchPadRightArrowReleased -= HandleOnKeyboardRightArrowReleased;
			game.GameController.DelegatesAndEvents.OnTouchPadUpArrowReleased -= HandleOnKeyboardUpArrowReleased;
			game.GameController.DelegatesAndEvents.OnTouchPadDownArrowReleased -= HandleOnKeyboardDownArrowReleased;
			
		}
		
		/// <summary>
		/// The argument is ignored; TouchScreenControls passes null for keyboard presses. Outside a
		/// battle nothing happens; otherwise the mapper's Left object, if any, is force-triggered
		/// as a button and as a unit box.
		/// </summary>
		private void HandleOnKeyboardLeftArrowDown(GameObject gObj){
			if (!game.GameController.BattleController.inBattle)
				return;
			
			GameObject gObjTmp = _buttonMapper.Left;
			if (gObjTmp != null) {
				GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.ForceTrigger();
				}
				ItemBoxUnit box = gObjTmp.GetComponent<ItemBoxUnit>();
				if (box != null) {
					box.ForceTrigger();
				}
			}
		}
		
		/// <summary>
		/// Same as the left handler, using the mapper's Right object.
		/// </summary>
		private void HandleOnKeyboardRightArrowDown(GameObject gObj){
			if (!game.GameController.BattleController.inBattle)
				return;
			
			GameObject gObjTmp = _buttonMapper.Right;
			if (gObjTmp != null) {
				GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.ForceTrigger();
				}
				ItemBoxUnit box = gObjTmp.GetComponent<ItemBoxUnit>();
				if (box != null) {
					box.ForceTrigger();
				}
			}
		}
		
		/// <summary>
		/// Same as the left handler, using the mapper's Up object.
		/// </summary>
		private void HandleOnKeyboardUpArrowDown(GameObject gObj){
			if (!game.GameController.BattleController.inBattle)
				return;
			
			GameObject gObjTmp = _buttonMapper.Up;
			if (gObjTmp != null) {
				GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.ForceTrigger();
				}
				ItemBoxUnit box = gObjTmp.GetComponent<ItemBoxUnit>();
				if (box != null) {
					box.ForceTrigger();
				}
			}
		}
		
		/// <summary>
		/// Same as the left handler, using the mapper's Down object.
		/// </summary>
		private void HandleOnKeyboardDownArrowDown(GameObject gObj){
			if (!game.GameController.BattleController.inBattle)
				return;
			
			GameObject gObjTmp = _buttonMapper.Down;
			if (gObjTmp != null) {
				GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.ForceTrigger();
				}
				ItemBoxUnit box = gObjTmp.GetComponent<ItemBoxUnit>();
				if (box != null) {
					box.ForceTrigger();
				}
			}
		}
		
		private void HandleOnKeyboardLeftArrowReleased(GameObject gObj){
		}
		
		private void HandleOnKeyboardRightArrowReleased(GameObject gObj){
		}
		
		private void HandleOnKeyboardUpArrowReleased(GameObject gObj){
		}
		
		private void HandleOnKeyboardDownArrowReleased(GameObject gObj){
		}
		
		
		/// <summary>
		/// The border box moves to the object before the mapper's active block is changed to it.
		/// </summary>
		private void SetActiveSelectedGUIObject(GameObject gObj){
			SelectionBorderBoxMoveTo(gObj);
			if (_buttonMapper.ChangeActiveBlockToObject(gObj)) {
			}else {
			}
		}
	}
}
