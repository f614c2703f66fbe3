/*
 * Polls Unity input every frame and turns it into GUI actions. Update checks touches, the left
 * mouse release, device keys and arrow keys in that order, then handles a left mouse press on its
 * own. Touches that end or are cancelled, and left mouse releases, force-trigger every collider on
 * the GUIButton layer under the point; a left mouse press instead sends the first enabled non-tile
 * object hit to login events on EventManager, by object name. Arrow keys are forwarded to
 * DelegatesAndEvents, whose events BattleGUIController handles, and Escape or Home quits after
 * half a second.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GUI;

public class TouchScreenControls : MonoBehaviour {
	/// <summary>
	/// Touch count stored by the latest CheckScreenTouch.
	/// </summary>
	private int _touchCount;
	/// <summary>
	/// Set by the first frame with no touches and cleared by any touch, so TouchCountZero's work
	/// runs once per touch-free stretch.
	/// </summary>
	private bool _touchCountZeroCalled;
	
	/// <summary>
	/// Unity mouse button indices: 0 left, 1 right, 2 middle.
	/// </summary>
	private const int MOUSE_CLICK_LEFT = 0;
	private const int MOUSE_CLICK_RIGHT = 1;
	private const int MOUSE_CLICK_MIDDLE = 2;
	
	void  Start (){
	}
	
	void  Update (){
		CheckScreenTouch();
		CheckMouseInputs();
		CheckDeviceSpecificInput();
		CheckKeyboardInputs();
	
		
		// The press path, separate from the release path in CheckMouseInputs; one click reaches
		// both, in the frames it goes down and up.
		if (Input.GetMouseButtonDown(MOUSE_CLICK_LEFT)) {
			mouseClickLeft();
		}
		
	}
	
	/// <summary>
	/// Objects carrying a TerrainTile are ignored; any other object hit goes to the name-based
	/// dispatch.
	/// </summary>
	private void  mouseClickLeft (){
		GameObject gObj = objectAtMousePosition();
		if (gObj == null) {
			return;
		} else {
			TerrainTile tile = gObj.GetComponent<TerrainTile>();
			if (tile != null) {
			} else {
				dispatchEventGUIButtonPressed(gObj);
			}
		}
	}
	
	
	private void  moveToMousePosition (){
	}
	
	/// <summary>
	/// z = 5 is the distance from the camera used for the screen-to-world conversion. No layer mask
	/// is used, so any collider counts; disabled buttons are skipped and the first remaining hit in
	/// the array is returned.
	/// </summary>
	private GameObject objectAtMousePosition(){
		Vector3 wp = Input.mousePosition;
		wp.z = 5f;
		Vector2 pos = Camera.main.ScreenToWorldPoint(wp);
		Collider2D[] clickedObjects = Physics2D.OverlapPointAll(pos);
		if (clickedObjects.Length > 0) {
			foreach (Collider2D gObjTmp  in clickedObjects) {
				GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
				if (button != null){
					if (button._enabled == false)
						continue;	
				}
				return gObjTmp.gameObject;
			}
			return null;
		}
		return null;
	}
	
	/// <summary>
	/// Only the three listed names raise an event; any other object is ignored.
	/// </summary>
	private void dispatchEventGUIButtonPressed(GameObject gObj){
		if (gObj.name == "btnLogin") {
			EventManager.TriggerEvent( EventManager.PANEL_LOGIN_OPEN, gObj);
		}else if (gObj.name == "PanelLoginBtnCancel") {
			EventManager.TriggerEvent( EventManager.PANEL_LOGIN_CLOSE, gObj);
		}else if (gObj.name == "PanelLoginBtnOk") {
			EventManager.TriggerEvent( EventManager.PANEL_LOGIN_OK, gObj);
			Debug.Log("submit login");
		} else {
		}
	}
	
	/// <summary>
	/// Waits half a second of game time before quitting.
	/// </summary>
	private IEnumerator Quit () {
		yield return new WaitForSeconds (0.5f);
		Application.Quit();
		
	}
	
	
	////////////////////////////
	// Screen Touch
	
	void  CheckScreenTouch () {
		_touchCount = Input.touchCount;
		
		switch (Input.touchCount) {
		        case 0:
			        TouchCountZero ();
			        break;
				
			    default:
			        HandleScreenTouch ();
			        break;
		    }
		
	}
	
	void  TouchCountZero () {
		if (_touchCountZeroCalled == true)
			return;
			
		_touchCountZeroCalled = true;
	}
	
	/// <summary>
	/// Every touch is examined each frame; a touch has one phase per frame, so it reaches at most
	/// one handler, and Stationary touches reach none.
	/// </summary>
	void  HandleScreenTouch () {
		_touchCountZeroCalled = false;
		
		int i = 0;
		for( i = 0; i < Input.touchCount; i++ ){
			
			if( Input.GetTouch (i).phase == TouchPhase.Began ){		
				TouchBegan (Input.GetTouch(i).fingerId, Input.GetTouch (i).position);
			}
			
			if( Input.GetTouch(i).phase == TouchPhase.Canceled || Input.GetTouch (i).phase == TouchPhase.Ended ) {		
				TouchEnded (Input.GetTouch( i ).fingerId, Input.GetTouch (i).position);
			}
			
			if( Input.GetTouch (i).phase == TouchPhase.Moved ) {
				TouchMoved (Input.GetTouch(i).fingerId, Input.GetTouch (i).position);
			}
		}
		
	}
	
	void  TouchBegan (int fingerID, Vector2 touchPosition) {
	}
	
	void  TouchMoved (int fingerID, Vector2 touchPosition) {
		
	}
	
	/// <summary>
	/// Converts the touch point to world space and triggers every GUIButton-layer collider under
	/// it, so overlapping buttons all fire; a cancelled touch triggers just like an ended one.
	/// </summary>
	void  TouchEnded (int fingerID, Vector2 touchPosition) {
			
		Vector3 wp = Camera.main.ScreenToWorldPoint(touchPosition);
		Vector2 vec = new Vector2(wp.x, wp.y);
		
		// 1 << layer turns the layer index into the bit mask Physics2D expects.
		Collider2D[] gObjArr = Physics2D.OverlapPointAll(vec, 1 << LayerMask.NameToLayer("GUIButton"));
		if (gObjArr.Length > 0) {
			foreach (Collider2D gObjTmp  in gObjArr) {
				GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
				if (button != null) {
					button.ForceTrigger();
				}
				GUI.battleInterface.ItemBoxUnit box = gObjTmp.GetComponent<GUI.battleInterface.ItemBoxUnit>();
				if (box != null) {
					box.ForceTrigger();
				}
			
			}
		} else {
		}
		
	}
	
	// CheckMouseInputs()
	// check for mouse up event
	void  CheckMouseInputs () {
		// Buttons react on mouse release, matching the touch path that acts on TouchPhase.Ended.
		// While fingers are down the release is the device's copy of a touch, which TouchEnded
		// has pressed already.
		if (!Input.GetMouseButtonUp(MOUSE_CLICK_LEFT) || Input.touchCount > 0) {
			return;
		} else {
			Vector3 wp = Input.mousePosition;
			// Same z = 5 camera distance as objectAtMousePosition.
			wp.z = 5f;
			Vector2 t = Camera.main.ScreenToWorldPoint(wp);
			Collider2D[] clickedObjects = Physics2D.OverlapPointAll(t, 1 << LayerMask.NameToLayer("GUIButton"));
			if (clickedObjects.Length > 0) {
				foreach (Collider2D gObjTmp  in clickedObjects) {
					GUI_ButtonGeneric button = gObjTmp.GetComponent<GUI_ButtonGeneric>();
					if (button != null) {
						button.ForceTrigger();
					}
					GUI.battleInterface.ItemBoxUnit box = gObjTmp.GetComponent<GUI.battleInterface.ItemBoxUnit>();
					if (box != null) {
						box.ForceTrigger();
					}
				}
			} else {
			}
		
		}
			
	}
	
	/// <summary>
	/// GetKey is true on every frame the key is held, so a Quit coroutine starts on each such
	/// frame.
	/// </summary>
	void  CheckDeviceSpecificInput () {
		// Back Key on Android or Escape on iOS
		if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Home)) {
			StartCoroutine( Quit() );
		}
		if (Input.GetKey(KeyCode.Menu)) {
		}
	}
	
	
	/// <summary>
	/// GetKeyDown and GetKeyUp are true only in the frame the key changes state, so each press and
	/// release is forwarded once; null is passed because no GUI object is involved.
	/// </summary>
	private void CheckKeyboardInputs(){
		if (Input.GetKeyDown(KeyCode.LeftArrow)){
			game.GameController.DelegatesAndEvents.KeyboardLeftArrowDown(null);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)){
			game.GameController.DelegatesAndEvents.KeyboardRightArrowDown(null);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow)){
			game.GameController.DelegatesAndEvents.KeyboardUpArrowDown(null);
		}
		if (Input.GetKeyDown(KeyCode.DownArrow)){
			game.GameController.DelegatesAndEvents.KeyboardDownArrowDown(null);
		}
		
		if (Input.GetKeyUp(KeyCode.LeftArrow)){
			game.GameController.DelegatesAndEvents.KeyboardLeftArrowReleased(null);
		}
		if (Input.GetKeyUp(KeyCode.RightArrow)){
			game.GameController.DelegatesAndEvents.KeyboardRightArrowReleased(null);
		}
		if (Input.GetKeyUp(KeyCode.UpArrow)){
			game.GameController.DelegatesAndEvents.KeyboardUpArrowReleased(null);
		}
		if (Input.GetKeyUp(KeyCode.DownArrow)){
			game.GameController.DelegatesAndEvents.KeyboardDownArrowReleased(null);
		}
	}
	
}
