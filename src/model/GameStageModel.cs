/*
 * Drives one character on the game stage. Arrow-key and touch-pad events set direction flags, each
 * frame moves the object by those flags with a push-out against Environment colliders, and the
 * Animator's state and facing parameters are kept in step. Every reported move goes through
 * PositionChanged, which places the shadow, re-sorts depth, records a short timed position history
 * and tells the battle controller. A follower reads the oldest of another model's three stored
 * positions and tweens toward it, setting direction flags so the walk animation plays. Input is
 * subscribed only through the protected UserInputListenersEnable, which this class never calls
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using events;
using util;
using game;

namespace model {
	/**
	 * GameStageModel is used to track all objects that appear on the main game area.
	 * 
	 * ************* FLOW *****************
	 * 
	 * Update -> ValidateAndMove -> PositionChanged -> PositionHistoryStore
	 *                                              -> GameController.BattleController.PositionChange
	 */
	public class GameStageModel : MonoBehaviour {
		
		/// <summary>
		/// Integer codes written to the Animator's animState parameter through
		/// UpdateAnimationState.
		/// </summary>
		public const int ANIMATION_STATE_STAND = 0;
		public const int ANIMATION_STATE_WALK = 1;
		public const int ANIM_STATE_BTL_WPN_REVEAL = 5;
		public const int ANIM_STATE_BTL_IDLE = 6;
		public const int ANIM_STATE_BTL_WPN_ATTACK = 7;
		
		/// <summary>
		/// Facing codes written to the facingDirection parameter and also passed to
		/// FaceExpression.UpdateDirection.
		/// </summary>
		public const int FACING_DIRECTION_DOWN = 0;
		public const int FACING_DIRECTION_RIGHT = 1;
		public const int FACING_DIRECTION_UP = 2;
		public const int FACING_DIRECTION_LEFT = 3;
		
		public const string ANIMATOR_VAR_STATE = "animState";
		public const string ANIMATOR_VAR_DIRECTION = "facingDirection";
		
		// only store new positions if the time passed is greater than this value
		private const float POSITION_HISTORY_TIME_GAP = 0.25f;
		/// <summary>
		/// The history holds at most this many entries, newest first, and GetPositionHistoryMax
		/// returns an entry only once the history is full.
		/// </summary>
		private const int POSITION_HISTORY_LENGTH_MAX = 3;
		
		/// <summary>
		/// Minimum distance in world units before WalkToPosition starts a walk. WalkToPosition also
		/// adds this value as extra seconds to each walk duration.
		/// </summary>
		private const float POSITION_MIN_TRAVEL_DISTANCE = 0.1f;
		
		// are we controlling this object with the keyboard
		public bool _controlledByUser;
		public float _agroRadiusSecondary;
		public bool _battleReady;
		
		public bool _enemy;
		
		public int ID;
		
		public float _agroRadius = 0.1f;
		
		/// <summary>
		/// Time.time of the last stored history entry and of the last accepted WalkToPosition. Each
		/// one limits its action to once per POSITION_HISTORY_TIME_GAP.
		/// </summary>
		private float _timeLastHistoryPositionStored;
		private float _timeWalkToCalled;
		
		// moveSpeed is distance we move per second
		private float _moveSpeed = 0.9f;
		
		// to identify directions active
		private bool _activeLeft;
		private bool _activeRight;
		private bool _activeUp;
		private bool _activeDown;
		
		/// <summary>
		/// Set while a tween walk from WalkToPosition runs, and cleared in Update once both tweens
		/// report completed.
		/// </summary>
		private bool _walkToPositionActive;
		/// <summary>
		/// Blocks key presses and ValidateAndMove, and stops CheckAnyDirectionsActive from forcing
		/// the stand state.
		/// </summary>
		private bool _inBattle;
		
		private UnityEngine.GameObject _goShadow;
		private UnityEngine.GameObject _goFaceExpression;
		
		// who we should following, if any
		private UnityEngine.GameObject _goTargetToFollow;
		
		private Animator _animator;
		
		// holds info of where the obejct hase been in the x,y space
		private List<PositionHistoryObject> _listPositionHistory = new List<PositionHistoryObject>();
		
		// used to walking the object to a point
		private Tween _tweenX = new Tween();
		private Tween _tweenY = new Tween();
		
		private string _spriteSheetFolder = string.Empty;
		private string _spriteSheetName = string.Empty;
		
		private FaceExpression _faceExpression;
		
		/// <summary>
		/// Index of the shadow sprite in the sheet. It stays -1 until a subclass sets it before
		/// calling ShadowCreate.
		/// </summary>
		private int _shadowSpriteSheetIndexID = -1;
		
		/// <summary>
		/// Stays -1 until Start sets it to 1 when _enemy is set, or to 0 otherwise.
		/// </summary>
		private int _teamID = -1;
		
		/// <summary>
		/// Last values sent to the Animator. Handlers change them and then call
		/// UpdateAnimationState to push both.
		/// </summary>
		private int _curAnimState;
		private int _curFacingDirection;
		
		
		// ****************** COMPUTED PROPERTIES ****************** //
		
		
		public bool activeLeft {
			
			get { return _activeLeft; }
			
			set { _activeLeft = value; }
		}
		
		public bool activeRight {
			
			get { return _activeRight; }
			
			set { _activeRight = value; }
		}
		
		public bool activeUp {
			
			get { return _activeUp; }
			
			set { _activeUp = value; }
		}
		
		public bool activeDown {
			
			get { return _activeDown; }
			
			set { _activeDown = value; }
		}
		
		public int teamID {
			
			get { return _teamID; }
		}
		
		protected int shadowSpriteSheetIndexID {
			
			get { return _shadowSpriteSheetIndexID; }
			
			set { _shadowSpriteSheetIndexID = value; }
		}
		
		protected string spriteSheetFolder {
			
			get { return _spriteSheetFolder; }
			
			set { _spriteSheetFolder = value; }
		}
		
		protected string spriteSheetName {
			
			get { return _spriteSheetName; }
			
			set { _spriteSheetName = value; }
		}
		
		public bool inBattle {
			get { return _inBattle; }
			// Nothing is reset here, so direction flags held when battle starts stay set while
			// ValidateAndMove ignores them.
			set { 
				_inBattle = value;
			}
		}
		
		
		// ****************** PUBLIC FUNCTIONS ****************** //
		
		
		
		protected void UserInputListenersEnable() {
			
			// Keyboard and touch-pad events share the same handlers, so both inputs drive the same
			// flags. Calling this twice adds every handler twice, and each copy needs its own
			// UserInputListenersDisable call to be removed.
			GameController.DelegatesAndEvents.OnKeyboardLeftArrowDown += HandleUserInputPressedLeft;
			GameController.DelegatesAndEvents.OnKeyboardRightArrowDown += HandleUserInputPressedRight;
			GameController.DelegatesAndEvents.OnKeyboardUpArrowDown += HandleUserInputPressedUp;
			GameController.DelegatesAndEvents.OnKeyboardDownArrowDown += HandleUserInputPressedDown;
			
			GameController.DelegatesAndEvents.OnKeyboardLeftArrowReleased += HandleUserInputReleasedLeft;
			GameController.DelegatesAndEvents.OnKeyboardRightArrowReleased += HandleUserInputReleasedRight;
			GameController.DelegatesAndEvents.OnKeyboardUpArrowReleased += HandleUserInputReleasedUp;
			GameController.DelegatesAndEvents.OnKeyboardDownArrowReleased += HandleUserInputReleasedDown;
			
			GameController.DelegatesAndEvents.OnTouchPadLeftArrowDown += HandleUserInputPressedLeft;
			GameController.DelegatesAndEvents.OnTouchPadRightArrowDown += HandleUserInputPressedRight;
			GameController.DelegatesAndEvents.OnTouchPadUpArrowDown += HandleUserInputPressedUp;
			GameController.DelegatesAndEvents.OnTouchPadDownArrowDown += HandleUserInputPressedDown;
			
			GameController.DelegatesAndEvents.OnTouchPadLeftArrowReleased += HandleUserInputReleasedLeft;
			GameController.DelegatesAndEvents.OnTouchPadRightArrowReleased += HandleUserInputReleasedRight;
			GameController.DelegatesAndEvents.OnTouchPadUpArrowReleased += HandleUserInputReleasedUp;
			GameController.DelegatesAndEvents.OnTouchPadDownArrowReleased += HandleUserInputReleasedDown;
		}
		
		protected void UserInputListenersDisable() {
			
			GameController.DelegatesAndEvents.OnKeyboardLeftArrowDown -= HandleUserInputPressedLeft;
			GameController.DelegatesAndEvents.OnKeyboardRightArrowDown -= HandleUserInputPressedRight;
			GameController.DelegatesAndEvents.OnKeyboardUpArrowDown -= HandleUserInputPressedUp;
			GameController.DelegatesAndEvents.OnKeyboardDownArrowDown -= HandleUserInputPressedDown;
			
			GameController.DelegatesAndEvents.OnKeyboardLeftArrowReleased -= HandleUserInputReleasedLeft;
			GameController.DelegatesAndEvents.OnKeyboardRightArrowReleased -= HandleUserInputReleasedRight;
			GameController.DelegatesAndEvents.OnKeyboardUpArrowReleased -= HandleUserInputReleasedUp;
			GameController.DelegatesAndEvents.OnKeyboardDownArrowReleased -= HandleUserInputReleasedDown;
			
			GameController.DelegatesAndEvents.OnTouchPadLeftArrowDown -= HandleUserInputPressedLeft;
			GameController.DelegatesAndEvents.OnTouchPadRightArrowDown -= HandleUserInputPressedRight;
			GameController.DelegatesAndEvents.OnTouchPadUpArrowDown -= HandleUserInputPressedUp;
			GameController.DelegatesAndEvents.OnTouchPadDownArrowDown -= HandleUserInputPressedDown;
			
			GameController.DelegatesAndEvents.OnTouchPadLeftArrowReleased -= HandleUserInputReleasedLeft;
			GameController.DelegatesAndEvents.OnTouchPadRightArrowReleased -= HandleUserInputReleasedRight;
			GameController.DelegatesAndEvents.OnTouchPadUpArrowReleased -= HandleUserInputReleasedUp;
			GameController.DelegatesAndEvents.OnTouchPadDownArrowReleased -= HandleUserInputReleasedDown;
		}
		
		// ****************** PRIVATE FUNCTIONS ****************** //
		
		private void Awake() {
			
			// Cached in Awake so that UpdateAnimationState can use it from Start and from the
			// first input event.
			_animator = gameObject.GetComponent<Animator>();
		}
		
		private void Start() { 
			
			// The team comes from the inspector flag. HandleStart runs after this, so subclasses
			// can already read teamID there.
			if ( _enemy ) {
				_teamID = 1;
			} else {
				
				_teamID = 0;
			}
			
			HandleStart();
		}
		
		protected virtual void HandleStart() {
			
		}
		
		private void Update() {
			
			// base function, subfunctions handle movement speed
			ValidateAndMove();
			
			// While a follow walk runs, the flags set by WalkingToNewPositionAnimation are also
			// active, so ValidateAndMove moves the object in the same frames the tweens update.
			CheckFollowTarget();
			
			if( _tweenX != null ) {
				_tweenX.Update();
			}
			
			if( _tweenY != null ) {
				_tweenY.Update(); 
			}
			
			// Completion is checked only for walks started by WalkToPosition. Clearing the flags
			// first lets CheckAnyDirectionsActive switch to stand before the end hook runs.
			if( _walkToPositionActive == true && _tweenX.completed == true && _tweenY.completed == true ) {
				// trun off all direction when we reach end for a smooth stand animation
				_activeLeft = false;
				_activeDown = false;
				_activeRight = false;
				_activeUp = false;
				
				// set animation state to stand 
				CheckAnyDirectionsActive();
				
				WalkingToNewPositionEnd();
				
				_walkToPositionActive = false;
			}
		}
		
		private void LateUpdate () {
			
			// This runs after the Animator has updated for the frame. Each child renderer's
			// current sprite is swapped for the sprite of the same name in the sheet given by
			// _spriteSheetFolder and _spriteSheetName, and is looked up again every frame. Names
			// not found in that sheet keep their sprite.
			Sprite[] spriteArray = AssetManager.GetSpriteArray(_spriteSheetFolder, _spriteSheetName);
			string spriteName = string.Empty;
			Sprite foundSprite;
			
			// If the sheet cannot be found, every renderer is skipped and the message is logged
			// again on every frame.
			if ( spriteArray == null ) {
				Debug.Log("no match for sprite sheet");
				return;
			}
			
			foreach (SpriteRenderer spriterenderer in gameObject.GetComponentsInChildren<SpriteRenderer>()) {
				
				// only swap sprites loaded from sprite sheet
				if ( spriterenderer.sprite == null ) {
					continue;
				}
				
				spriteName = spriterenderer.sprite.name;
				
				foundSprite = Array.Find(spriteArray, item => item.name == spriteName);
				
				if ( foundSprite != null) {
					spriterenderer.sprite = foundSprite;
				}
			}
		}
		
		// ****************** HANDLERS ****************** //
		
		
		
		private void HandleUserInputPressedLeft(GameObject gObj) {
			
			// Presses are ignored in battle but releases are not, so a key let go during battle
			// still clears its flag.
			if ( _inBattle ) {
				return;
			}
			
			_activeLeft = true;
			
			UpdateFacingDirection();
			
			_curAnimState = ANIMATION_STATE_WALK;
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputPressedRight(GameObject gObj) {
			
			if ( _inBattle ) {
				return;
			}
			
			_activeRight = true;
			
			UpdateFacingDirection();
			
			_curAnimState = ANIMATION_STATE_WALK;
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputPressedUp(GameObject gObj) {
			
			if ( _inBattle ) {
				return;
			}
			
			_activeUp = true;
			
			UpdateFacingDirection();
			
			_curAnimState = ANIMATION_STATE_WALK;
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputPressedDown(GameObject gObj) {
			
			if ( _inBattle ) {
				return;
			}
			
			_activeDown = true;
			
			UpdateFacingDirection();
			
			_curAnimState = ANIMATION_STATE_WALK;
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputReleasedLeft(GameObject gObj) {
			
			// The flag is cleared first, then facing is recomputed from the keys still held, and
			// the state falls back to stand only if nothing is held.
			_activeLeft = false;
			
			UpdateFacingDirection();
			
			CheckAnyDirectionsActive();
			
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputReleasedRight(GameObject gObj) {
			
			_activeRight = false;
			
			UpdateFacingDirection();
			
			CheckAnyDirectionsActive();
			
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputReleasedUp(GameObject gObj) {
			
			_activeUp = false;
			
			UpdateFacingDirection();
			
			CheckAnyDirectionsActive();
			
			UpdateAnimationState();
		}
		
		
		private void HandleUserInputReleasedDown(GameObject gObj) {
			
			_activeDown = false;
			
			UpdateFacingDirection();
			
			CheckAnyDirectionsActive();
			
			UpdateAnimationState();
		}
		
		
		private void UpdateAnimationState() {
			
			// Both parameters are sent every time, so callers only need to update the two fields.
			_animator.SetInteger(ANIMATOR_VAR_STATE, _curAnimState);
			_animator.SetInteger(ANIMATOR_VAR_DIRECTION, _curFacingDirection);
		}
		
		
		private void UpdateFacingDirection() {
			
			// Each later block overrides the earlier ones, so down ranks over up, up over right,
			// and right over left. For example, left plus up gives up, left plus down gives down,
			// and right alone gives right. With no flag set, the previous direction is kept, so a
			// released character keeps facing its last way.
			if ( _activeLeft == true ) {
				
				if ( _activeUp == true ) {
					_curFacingDirection = FACING_DIRECTION_UP;
				}
				
				if ( _activeDown == true ) {
					_curFacingDirection = FACING_DIRECTION_DOWN;
				} else {
					_curFacingDirection = FACING_DIRECTION_LEFT;
				}
			}
			
			if ( _activeRight == true ) {
				
				if ( _activeUp == true ) {
					_curFacingDirection = FACING_DIRECTION_UP;
				}
				
				if ( _activeDown == true ) {
					_curFacingDirection = FACING_DIRECTION_DOWN;
				} else {
					_curFacingDirection = FACING_DIRECTION_RIGHT;
				}
			}
			
			if ( _activeUp == true ) {
				
				if ( _activeLeft == true ) {
					_curFacingDirection = FACING_DIRECTION_UP;
				}
				
				if ( _activeRight == true ) {
					_curFacingDirection = FACING_DIRECTION_UP;
				} else {
					_curFacingDirection = FACING_DIRECTION_UP;
				}
			}
			
			if ( _activeDown == true ) {
				
				if ( _activeRight == true ) {
					_curFacingDirection = FACING_DIRECTION_DOWN;
				}
				
				if ( _activeLeft == true ) {
					_curFacingDirection = FACING_DIRECTION_DOWN;
				} else {
					_curFacingDirection = FACING_DIRECTION_DOWN;
				}
			}
			
			UpdateFaceExpressionDirection();
		}
		
		
		// helper to see if we have any directions 'active'
		private bool CheckAnyDirectionsActive() {
			
			bool hasAnyDirectionActive = false;
			
			// Stand is set only when no flag is held and the model is not in battle. The animator
			// is updated in every case, and the return value only reports whether a flag is held.
			if ( _activeUp == true || _activeRight == true || _activeDown == true || _activeLeft == true ) {
				hasAnyDirectionActive = true;
			} else if (_inBattle == false ) {
				
				_curAnimState = ANIMATION_STATE_STAND;
			}
			
			UpdateAnimationState();
			
			return hasAnyDirectionActive;
		}
		
		
		// handle updates for when we have a new position is
		public void PositionChanged() {
			
			// shadow position
			if ( _goShadow != null ) {
				
				// The shadow follows x and y but sits at the fixed shadow depth instead of the
				// model's sorted z.
				Vector3 posV3 = gameObject.transform.position;
				posV3.z = Config.Z_SHADOWS;
				
				_goShadow.gameObject.transform.position = posV3;
			}
			
			//udpate z depth of my game object
			UpdateSortPosition();
			
			// store history of location
			PositionHistoryStore();
			
			// The battle controller is told on every call, even when the history store skipped the
			// entry because of the time gap.
			GameController.BattleController.PositionChange(gameObject);
		}
		
		// add a shadow underneath model
		protected void ShadowCreate() {
			
			// The sprite sheet fields and the shadow index must be set first, since the shadow
			// sprite is looked up from them. The final PositionChanged call sets the shadow depth
			// and the sort, and it also records history and notifies the battle controller.
			UnityEngine.Object tObj = Resources.Load("prefabs/components/EnvironmentObjectShadow");
			
			if ( tObj == null ) {
				Debug.Log("could not load prefab EnvironmentObjectShadow");
				return;
			}
			
			Vector3 posV3 = gameObject.transform.position;
			
			_goShadow = (GameObject) Instantiate(tObj, posV3, Quaternion.identity);
			
			// set sprite sheet
			Sprite tSprite = AssetManager.GetSprite(_spriteSheetFolder, _spriteSheetName, _shadowSpriteSheetIndexID);
			SpriteRenderer tSpriteRenderer;
			
			tSpriteRenderer = _goShadow.gameObject.GetComponent<SpriteRenderer>(); 
			
			tSpriteRenderer.sprite = tSprite;
			
			// setup for stacking, ike layering
			PositionChanged();
		}
		
		protected void ShadowRemove() {
			
		}
		
		protected void ShadowUpdate() {
			
		}
		
		private void UpdateSortPosition() {
			
			// Sorting reads the model's current position, so it must run after the transform has
			// moved.
			GenericFunctions.SortZOnY(gameObject);
			
			//this will make the game object lower on the screen drawn in from of the game object that is higher up
		}
		
		
		// UTILITY FUNCTIONS -------------------------- >>
		
		private void ValidateAndMove() {
			
			// With no flags held there is no move and no PositionChanged. Battle blocks movement
			// even while flags are held.
			if ( _activeLeft == false && _activeRight == false && _activeUp == false && _activeDown == false ) {
				// no travel needs to happen
				return;
			}
			
			if ( _inBattle ) {
				return;
			}
			
			Vector3 curPos = gameObject.transform.position;
			Vector3 newPos;
			
			float newX;
			float newY;
			float newZ;
			
			float diffX = 0.0f;
			float diffY = 0.0f;
			float moveSpeedPerTimeElapsed;
			
			
			// A BoxCollider2D is required on this object. Its size is used both as the query area
			// and as this object's rect in the overlap distances.
			Vector2 boxSize = gameObject.GetComponent<BoxCollider2D>().size;
			
			// get the size of the collider we want to check against
			
			// possible directions: left, right, up, down
			// start by tranlating direction into x and y coordinates
			
			moveSpeedPerTimeElapsed = _moveSpeed * Time.deltaTime;
			
			// Distance per frame scales with frame time: at 0.9 units per second and a 0.02 s
			// frame, each held direction adds 0.018. Opposite directions cancel, so left plus
			// right gives diffX 0.
			if ( _activeLeft != false ) { 
				// move sprite to the left
				diffX += (-1 * moveSpeedPerTimeElapsed);
			}
			
			if ( _activeRight != false ) {
				// move sprite to the right
				diffX += moveSpeedPerTimeElapsed;
			}
			
			if ( _activeUp != false ) {
				// move sprite up
				diffY += moveSpeedPerTimeElapsed;
			}
			
			if ( _activeDown != false ) {
				// move sprite down
				diffY += (-1 * moveSpeedPerTimeElapsed);
			}
			
			// add (or subtract) the amount we want to move this game letter
			newX = curPos.x + diffX;
			newY = curPos.y + diffY;
			newZ = curPos.z;
			
			newPos = new Vector3();
			newPos.x = newX;
			newPos.y = newY;
			newPos.z = newZ;
			
			// MARBLE
			Vector2 boundingBoxNew;
			// The query area is the collider box at the current position, before this frame's step
			// is applied.
			boundingBoxNew = new Vector2(curPos.x - boxSize.x / 2, curPos.y - boxSize.y / 2);

			// upper right is the last coordinate needed to define area to check against
			Vector2 boundingBoxCheckNew;
			boundingBoxCheckNew = new Vector2(curPos.x + boxSize.x / 2, curPos.y + boxSize.y / 2);

			
			// check where marble would travel to
			// flag what we collides with (set up layer mask for that)
			// return that collision
			// calculate overlap
			// remove overlap
			Collider2D[] cs = new Collider2D[10];
			
			// Only colliders on the Environment layer are collected, up to ten. Unused slots of
			// the fixed array stay null and are skipped below.
			Physics2D.OverlapAreaNonAlloc(boundingBoxNew, boundingBoxCheckNew, cs, 1 << LayerMask.NameToLayer("Environment"));
			
			if ( cs.Length >0 ) {
				
				BoxCollider2D boxCollider;
				Collider2D col;
				
				// go through all the collider objects we found and perform collision resolution
				DataContainer.RectOverlapResult overlapResult = null;
				
				float xMaxForceToAdd = 0;
				float yMaxForceToAdd = 0;
				
				for ( int i = 0; i < cs.Length; i++ ) {
					
					col = cs[i];
					
					if ( col != null ) { 
						
						// perform overlap check
						boxCollider = cs[i].gameObject.GetComponent<BoxCollider2D>();
						
						// Each hit is measured from its object's position and its own
						// BoxCollider2D size.
						overlapResult = GenericFunctions.RectOverlapDistance(curPos.x, curPos.y, boxSize.x, boxSize.y, col.gameObject.transform.position.x, col.gameObject.transform.position.y, boxCollider.size.x, boxCollider.size.y);
						
						// greatestDiff decides which overlap is pushed out: for "x" only the Y
						// overlap counts, for "y" only the X overlap, and otherwise both. Across
						// colliders, the value with the largest magnitude on each axis wins, and
						// ties go to the later collider.
						if ( overlapResult.greatestDiff == "x" ) {
							
							if ( Mathf.Abs(yMaxForceToAdd) <= Mathf.Abs(overlapResult.overlapY) ) {
								yMaxForceToAdd = overlapResult.overlapY;
							}
							
						} else if ( overlapResult.greatestDiff == "y" ) {
							
							
							if ( Mathf.Abs(xMaxForceToAdd) <= Mathf.Abs(overlapResult.overlapX) ) {
								xMaxForceToAdd = overlapResult.overlapX;
							}
							
							
						} else {
							
							if ( Mathf.Abs(yMaxForceToAdd) <= Mathf.Abs(overlapResult.overlapY) ) {
								yMaxForceToAdd = overlapResult.overlapY;
							}
							
							if ( Mathf.Abs(xMaxForceToAdd) <= Mathf.Abs(overlapResult.overlapX) ) {
								xMaxForceToAdd = overlapResult.overlapX;
							}
						}
						
					}
				}
				
				// The winning overlaps are subtracted from the stepped position. For example, a
				// new y of 1.00 with yMaxForceToAdd 0.03 ends at 0.97.
				newPos.y = newPos.y - (yMaxForceToAdd);
				newPos.x = newPos.x - (xMaxForceToAdd);
			} 
			
			gameObject.transform.position = newPos;
			
			// The notification depends only on the intended step. When opposite keys are held,
			// both diffs are 0, so any push-out move is not reported.
			if ( diffX != 0.0f || diffY != 0.0f ) {
				// notify that the model has moved in some way
				PositionChanged();
			}
		}
		
		private void UpdateFaceExpressionDirection() {
			
			// find and cache head gameobject if we dont have it yet
			if ( _goFaceExpression == null ) {
				
				// The face is looked up by the child path head/FaceExpression and cached. If
				// either child is missing, nothing is cached and the search repeats on the next
				// call.
				Transform tHead = gameObject.transform.Find("head");
				
				if ( tHead != null ) {
					
					Transform tRet = tHead.transform.Find("FaceExpression");
					
					if ( tRet == null ) {
						// do nothing
						return;
					}
					
					_goFaceExpression = tRet.gameObject;
					_faceExpression = _goFaceExpression.GetComponent<FaceExpression>();
				}
			}
			
			if ( _faceExpression != null ) {
				_faceExpression.UpdateDirection(_curFacingDirection);
			}
			
		}
		
		protected void FaceExpressionChange() {
			
		}
		
		// follow a GameObject
		public void Follow(GameObject gObj) {
			
			// Passing null stops new walks, but a walk already tweening still runs until Update
			// sees both tweens completed.
			_goTargetToFollow = gObj;
		}
		
		
		private void CheckFollowTarget() {
			
			if ( _goTargetToFollow == null ) {
				return;
			}
			
			// get model of target we need to compare against
			GameStageModel tModel = _goTargetToFollow.GetComponent<GameStageModel>();
			
			// get the target's oldest stored position
			PositionHistoryObject tPosHistoryObject = tModel.GetPositionHistoryMax();
			
			// This is null until the target's history holds three entries, so the follower waits
			// in place until then.
			if ( tPosHistoryObject == null ) {
				return;
			}
			
			WalkToPosition(tPosHistoryObject);
		}
		
		public void PositionHistoryStore() {
			
			// Entries are stored at most once every 0.25 s, with the newest at index 0, and the
			// fourth insert drops the oldest. For example, moves at 1.0, 1.1, 1.3, 1.6 and 1.9 s
			// store 1.0, 1.3, 1.6 and 1.9, and the list keeps 1.9, 1.6 and 1.3.
			float curTime = Time.time;
			float timeDiff = curTime - _timeLastHistoryPositionStored;
				
			if ( timeDiff < POSITION_HISTORY_TIME_GAP ) {
				return;
			}
			
			Vector3 curPosV3 = gameObject.transform.position;
			
			_timeLastHistoryPositionStored = curTime;
			
			PositionHistoryObject tPosHistoryObject = new PositionHistoryObject();
			tPosHistoryObject.Time = curTime;
			tPosHistoryObject.Position = curPosV3;
			
			_listPositionHistory.Insert(0, tPosHistoryObject);
			
			if ( _listPositionHistory.Count > POSITION_HISTORY_LENGTH_MAX ) {
				_listPositionHistory.RemoveAt(_listPositionHistory.Count - 1);
			}	
		}
		
		public PositionHistoryObject GetPositionHistoryMax() {
			
			if ( _listPositionHistory.Count < POSITION_HISTORY_LENGTH_MAX ) {
				return null;
			}
			
			// Index 2 is the oldest of the three entries kept, so a follower trails its target by
			// at least two history gaps.
			return _listPositionHistory[2];
		}
		
		public void WalkToPosition(PositionHistoryObject posHistoryObject) {
			
			Vector3 mPosV3 = gameObject.transform.position;
			
			// check that we have traveled a certain distance
			float distanceToMove = GenericFunctions.getHypotenuse(mPosV3.x, mPosV3.y, posHistoryObject.Position.x, posHistoryObject.Position.y);
			
			if ( distanceToMove < POSITION_MIN_TRAVEL_DISTANCE ) {
				// too small of a movement, will cause a race condition
				return;
			}
			
			// only update if enough time has passed
			float curTime = Time.time;
			// This timer is separate from the history timer, so at most one new walk starts per
			// gap even though CheckFollowTarget calls this every frame.
			float timeDiff = curTime - _timeWalkToCalled;
				
			if ( timeDiff < POSITION_HISTORY_TIME_GAP ) {
				return;
			}
			
			_timeWalkToCalled = curTime;
			
			// The start hook runs before the tweens are set, and it runs even if the tweens then
			// finish at once.
			WalkingToNewPositionStart();
			
			// walk to position until reached, use animataion just like walking
			float relAngle = GenericFunctions.relativeDirectionAngle(mPosV3.x, mPosV3.y, posHistoryObject.Position.x, posHistoryObject.Position.y);
			
			float timeToWalk = distanceToMove / _moveSpeed;
			float bufferAdd = POSITION_MIN_TRAVEL_DISTANCE;
			float walkDuration = (timeToWalk + bufferAdd);
			
			_tweenX.TweenTo(gameObject, Tween.TWEEN_X, mPosV3.x, posHistoryObject.Position.x, walkDuration);
			_tweenY.TweenTo(gameObject, Tween.TWEEN_Y, mPosV3.y, posHistoryObject.Position.y, walkDuration);
			
			// If both tweens already report completed, the walk flag and the animation are left
			// unchanged.
			if (_tweenX.completed == true && _tweenY.completed == true) {
				return;
			} 
			
			_walkToPositionActive = true;
			
			WalkingToNewPositionAnimation(posHistoryObject.Position, relAngle, walkDuration);
		}
		
		protected virtual void WalkingToNewPositionStart() {
			
			// override if you want to handle specific cicumstances to this new event
			
		}
		
		
		
		protected virtual void WalkingToNewPositionEnd() {
			
			// override if you want to handle specific cicumstances to this new event
			
		}
		
		
		
		private void WalkingToNewPositionAnimation(Vector3 posV3, float relativeAngle, float duration) {
			
			int direction;
			
			// Only the four directions are handled here. Any other code leaves the direction flags
			// and animation unchanged.
			direction = GenericFunctions.GetDirection4DFromAngle(relativeAngle);
			
			switch ( direction ) {
				
			// Exactly one flag is set, so UpdateFacingDirection picks that direction. The same
			// flag also makes ValidateAndMove step the object while the tween runs.
			case GenericFunctions.DIR_LEFT:
				
				_activeLeft = true;
				_activeDown = false;
				_activeRight = false;
				_activeUp = false;
				
				UpdateFacingDirection();
				
				_curAnimState = ANIMATION_STATE_WALK;
				UpdateAnimationState();
				
				break;
				
			case GenericFunctions.DIR_UP:
				
				_activeLeft = false;
				_activeDown = false;
				_activeRight = false;
				_activeUp = true;
				
				UpdateFacingDirection();
				
				_curAnimState = ANIMATION_STATE_WALK;
				UpdateAnimationState();
				
				break;
				
			case GenericFunctions.DIR_RIGHT:
				
				_activeLeft = false;
				_activeDown = false;
				_activeRight = true;
				_activeUp = false;
				
				UpdateFacingDirection();
				
				_curAnimState = ANIMATION_STATE_WALK;
				UpdateAnimationState();
				
				break;
				
			case GenericFunctions.DIR_DOWN:
				
				_activeLeft = false;
				_activeDown = true;
				_activeRight = false;
				_activeUp = false;
				
				UpdateFacingDirection();
				
				_curAnimState = ANIMATION_STATE_WALK;
				UpdateAnimationState();
				
				break;
			}
		}
		
		public void BattleAboutToBegin() {
			
			// Starts the battle animation chain: the reveal plays now, and
			// AnimatorAnimationComplete later moves the state to battle idle.
			_curAnimState = ANIM_STATE_BTL_WPN_REVEAL;
			UpdateAnimationState();
		}
		
		public void AnimatorAnimationComplete(string param) {
			
			// Only "WeaponReveal" is acted on. Any other name leaves the state as it is.
			if ( param == "WeaponReveal" ) {
				_curAnimState = ANIM_STATE_BTL_IDLE;
				UpdateAnimationState();
				
				return;
			}
			
		}
		
		private void ClearAllActiveDirection() {
			// In battle, CheckAnyDirectionsActive does not switch to stand, so the state stays at
			// walk. Facing is kept, because UpdateFacingDirection changes nothing when no flag is
			// set.
			_activeLeft = false;
			_activeDown = false;
			_activeRight = false;
			_activeUp = false;
			
			// set sate to walk so it goes straight t stand
			_curAnimState = ANIMATION_STATE_WALK;
			
			UpdateFacingDirection();
			
			CheckAnyDirectionsActive();
			
			UpdateAnimationState();
		}
		
	}
}
