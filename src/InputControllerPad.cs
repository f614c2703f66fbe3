/*
 * An on-screen touch pad that turns finger drags into arrow down and release events on
 * GameController.DelegatesAndEvents and swaps sprites on its child objects to show which arrows
 * are held. Each frame Update routes touches over the pad's BoxCollider2D to TouchBegan,
 * TouchMoved or TouchEnded, then UpdateVisualState redraws only the parts flagged as changed. Each
 * finger has an anchor in screen pixels; once a touch is past the dead zone from it, the angle
 * goes to TriggerDirections, which fires down events for a sector and has ClearOpposingDirections
 * release the other arrows and set the _dirActive flags. Start fixes the 4-direction mode.
 */
using UnityEngine;
using System.Collections.Generic;
using game;

public class InputControllerPad : MonoBehaviour
{
	/// <summary>
	/// Sector codes returned by TriggerDirections; -1 stands for no sector.
	/// </summary>
	private const int    DIR_UP = 0;
	private const int    DIR_UP_RIGHT = 1;
	private const int    DIR_UP_LEFT = 2;
	private const int    DIR_RIGHT = 3;
	private const int    DIR_LEFT = 4;
	private const int    DIR_DOWN = 5;
	private const int    DIR_DOWN_LEFT = 6;
	private const int    DIR_DOWN_RIGHT = 7;

	/// <summary>
	/// Compared against a distance between screen-pixel positions, since both anchors and
	/// Touch.position are in screen pixels.
	/// </summary>
	private const float  DEAD_ZONE_RADIUS = 20;

	private const int    PAD_MODE_STANDARD_8D = 0;
	private const int    PAD_MODE_DYNAMIC     = 1;
	private const int    PAD_MODE_STANDARD_4D = 2;
	
	/// <summary>
	/// Lets TouchCountZero run once per stretch of frames with no touches; Update clears it as soon
	/// as any touch is present.
	/// </summary>
	private bool                               _touchCountZeroCalled;
	/// <summary>
	/// Last sector passed to CheckDirectionChange. TouchEnded and TouchCountZero do not reset it.
	/// </summary>
	private int                                _curDirection = -1;

	/// <summary>
	/// UpdateVisualState indexes this by position: 0 and 1 for the sphere with no touch and with a
	/// touch, 2 and 3 for an inactive and an active arrow.
	/// </summary>
	private Sprite[]                           _sprites;

	/// <summary>
	/// Screen-wide touch count from this frame, not only touches on the pad, read by
	/// UpdateVisualState for the sphere sprite.
	/// </summary>
	private int                                _touchCount;
	private int                                _padMode;

	private bool                               _sphereRequiresVisualUpdate;
	private bool                               _arrowsRequireVisualUpdate;

	/// <summary>
	/// Children keyed by name; Add throws on two children with the same name. UpdateVisualState
	/// needs children named Sphere, ArrowLeft, ArrowUp, ArrowRight and ArrowDown, each with a
	/// SpriteRenderer.
	/// </summary>
	private Dictionary<string, Transform>      _dictionaryTransforms = new Dictionary<string, Transform>();
	private Dictionary<string, SpriteRenderer> _dictionaryRenderers  = new Dictionary<string, SpriteRenderer>();

	/// <summary>
	/// Anchor per fingerId in screen pixels. In the standard modes it is the pad centre; in dynamic
	/// mode it is where the finger started or last changed direction.
	/// </summary>
	private Dictionary<int, Vector2>           _allTouchesAnchorPoint = new Dictionary<int, Vector2>();

	/// <summary>
	/// One set of arrow flags for the whole pad, shared by all fingers, and rewritten by
	/// ClearOpposingDirections, TouchEnded and TouchCountZero.
	/// </summary>
	private bool                               _dirActiveLeft;
	private bool                               _dirActiveUp;
	private bool                               _dirActiveRight;
	private bool                               _dirActiveDown;


	void Start()
	{
		this._sprites = Resources.LoadAll<Sprite>( "images/gui/controllerPadSphere" );

		foreach( Transform t in this.transform )
		{
			this._dictionaryTransforms.Add( t.name, t );
			this._dictionaryRenderers.Add(  t.name, t.gameObject.GetComponent<SpriteRenderer>() );
		}

		// Set after the child lookup; the 8-direction and dynamic paths are reached only if this
		// value is changed.
		this._padMode = PAD_MODE_STANDARD_4D;
	}

	void Update()
	{
		// Stored before the early return so the redraw in TouchCountZero sees a count of zero.
		this._touchCount = Input.touchCount;

		if( Input.touchCount < 1 )
		{
			this.TouchCountZero();
			return;
		}

		this._touchCountZeroCalled = false;

		BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();

		for( int i=0; i < Input.touchCount; i++ )
		{
			Vector3 touchPosv3 = Camera.main.ScreenToWorldPoint( Input.GetTouch( i ).position );

			// Only touches over this pad's own collider are handled; a touch dragged off the pad
			// gets no moved call here, only its end, since that finger holds an anchor.
			if( collider == Physics2D.OverlapPoint( touchPosv3 ))
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began) 
					this.TouchBegan( Input.GetTouch( i ).fingerId, Input.GetTouch( i ).position );

				if( Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled ) 
					this.TouchEnded( Input.GetTouch( i ).fingerId );

				if( Input.GetTouch(i).phase == TouchPhase.Moved ) 
					this.TouchMoved( Input.GetTouch( i ).fingerId, Input.GetTouch( i ).position );
			}
			else if( this._allTouchesAnchorPoint.ContainsKey( Input.GetTouch( i ).fingerId ) && ( Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled ) )
			{
				this.TouchEnded( Input.GetTouch( i ).fingerId );
			}
		}

		// One redraw after all touches, so several fingers changing state in a frame cost a single
		// sprite update.
		this.UpdateVisualState();
	}

	/// <summary>
	/// Maps an angle in degrees, 0 pointing right, positive up and -180 to 180, to a sector and
	/// fires its down events. Boundaries overlap, so the first branch wins: 22.5 is right, not
	/// up-right. For example, 50 gives up and right in 8-direction mode but only up in 4-direction
	/// mode. Down events go out on every call, so each move past the dead zone repeats them. An
	/// angle outside the range, or an unknown mode, fires nothing and returns -1.
	/// </summary>
	private int TriggerDirections( int fingerID, float angle )
	{
		int dir = -1;

		if( this._padMode == PAD_MODE_DYNAMIC  || this._padMode == PAD_MODE_STANDARD_8D )
		{

			if( angle >= -22.5f && angle <= 22.5f )
			{
				GameController.DelegatesAndEvents.TouchPadRightArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_RIGHT );
				dir = DIR_RIGHT;
			}
			else if( angle >= 22.5f && angle <= 67.5f )
			{
				GameController.DelegatesAndEvents.TouchPadUpArrowDown( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadRightArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_UP_RIGHT );
				dir = DIR_UP_RIGHT;
			}
			else if( angle >= 67.5f && angle <= 112.5f )
			{
				GameController.DelegatesAndEvents.TouchPadUpArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_UP );
				dir = DIR_UP;
			}
			else if( angle >= 112.5f && angle <= 157.5f )
			{
				GameController.DelegatesAndEvents.TouchPadUpArrowDown( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadLeftArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_UP_LEFT );
				dir = DIR_UP_LEFT;
			}
			else if( ( angle >= 157.5f && angle <= 180 ) || ( angle <= -157.5f && angle >= -180 ) )
			{
				GameController.DelegatesAndEvents.TouchPadLeftArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_LEFT );
				dir = DIR_LEFT;
			}
			else if( angle >= -157.5f && angle <= -112.5f )
			{
				GameController.DelegatesAndEvents.TouchPadDownArrowDown( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadLeftArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_DOWN_LEFT );
				dir = DIR_DOWN_LEFT;
			}
			else if( angle >= -112.5f && angle <= -67.5f )
			{
				GameController.DelegatesAndEvents.TouchPadDownArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_DOWN );
				dir = DIR_DOWN;
			}
			else if( angle >= -67.5f && angle <= -22.5f )
			{
				GameController.DelegatesAndEvents.TouchPadDownArrowDown( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadRightArrowDown( this.gameObject );
				this.ClearOpposingDirections( DIR_DOWN_RIGHT );
				dir = DIR_DOWN_RIGHT;
			}
		}
		else if( this._padMode == PAD_MODE_STANDARD_4D )
		{
			if( angle >= -45 && angle <= 45 )
			{
				this.ClearOpposingDirections( DIR_RIGHT );
				GameController.DelegatesAndEvents.TouchPadRightArrowDown( this.gameObject );
				dir = DIR_RIGHT;
			}
			else if( angle >= 45 && angle <= 135 )
			{
				this.ClearOpposingDirections( DIR_UP );
				GameController.DelegatesAndEvents.TouchPadUpArrowDown( this.gameObject );
				dir = DIR_UP;
			}
			else if( ( angle >= 135 && angle <= 180 ) || ( angle <= -135 && angle >= -180 ) )
			{
				this.ClearOpposingDirections( DIR_LEFT );
				GameController.DelegatesAndEvents.TouchPadLeftArrowDown( this.gameObject );
				dir = DIR_LEFT;
			}
			else if( angle >= -135 && angle <= -45 )
			{
				this.ClearOpposingDirections( DIR_DOWN );
				GameController.DelegatesAndEvents.TouchPadDownArrowDown( this.gameObject );
				dir = DIR_DOWN;
			}
		}

		return dir;
	}

	/// <summary>
	/// Sends a release for every arrow not part of the given sector and sets all four flags to
	/// match, so diagonals keep two arrows active. Releases are sent even for arrows that were not
	/// down. An unknown code only logs and leaves the flags unchanged.
	/// </summary>
	private void ClearOpposingDirections( int primaryDirection )
	{
		switch( primaryDirection )
		{
			case DIR_UP:
				GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

				this._dirActiveLeft  = false;
				this._dirActiveUp    = true;
				this._dirActiveRight = false;
				this._dirActiveDown  = false;
				break;

			case DIR_UP_RIGHT:
				GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

				this._dirActiveLeft  = false;
				this._dirActiveUp    = true;
				this._dirActiveRight = true;
				this._dirActiveDown  = false;
				break;

			case DIR_RIGHT:
				GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

				this._dirActiveLeft  = false;
				this._dirActiveUp    = false;
				this._dirActiveRight = true;
				this._dirActiveDown  = false;
				break;

			case DIR_DOWN_RIGHT:
				GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );

				this._dirActiveLeft  = false;
				this._dirActiveUp    = false;
				this._dirActiveRight = true;
				this._dirActiveDown  = true;
				break;

			case DIR_DOWN:
				GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );

				this._dirActiveLeft  = false;
				this._dirActiveUp    = false;
				this._dirActiveRight = false;
				this._dirActiveDown  = true;
				break;

			case DIR_DOWN_LEFT:
				GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );

				this._dirActiveLeft  = true;
				this._dirActiveUp    = false;
				this._dirActiveRight = false;
				this._dirActiveDown  = true;
				break;

			case DIR_LEFT:
				GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

				this._dirActiveLeft  = true;
				this._dirActiveUp    = false;
				this._dirActiveRight = false;
				this._dirActiveDown  = false;
				break;

			case DIR_UP_LEFT:
				GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
				GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

				this._dirActiveLeft  = true;
				this._dirActiveUp    = true;
				this._dirActiveRight = false;
				this._dirActiveDown  = false;
				break;

			default:
				Debug.Log( "no match found for direction: " + primaryDirection );
				break;
		}

	}

	/// <summary>
	/// Releases all arrows and drops every anchor the first frame no touches remain. It calls
	/// UpdateVisualState itself because Update returns before its own redraw.
	/// </summary>
	private void TouchCountZero()
	{
		if( this._touchCountZeroCalled )
			return;

		this._touchCountZeroCalled = true;

		GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
		GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );
		GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
		GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

		this._allTouchesAnchorPoint.Clear();

		this._dirActiveLeft  = false;
		this._dirActiveUp    = false;
		this._dirActiveRight = false;
		this._dirActiveDown  = false;

		this._arrowsRequireVisualUpdate = true;
		this._sphereRequiresVisualUpdate = true;
		this.UpdateVisualState();
	}

	/// <summary>
	/// One finger ending releases every arrow and clears all flags, even if another finger is still
	/// holding a direction; only that finger's anchor is removed, and a missing one is ignored.
	/// </summary>
	private void TouchEnded( int fingerID )
	{
		GameController.DelegatesAndEvents.TouchPadRightArrowReleased( this.gameObject );
		GameController.DelegatesAndEvents.TouchPadUpArrowReleased( this.gameObject );
		GameController.DelegatesAndEvents.TouchPadLeftArrowReleased( this.gameObject );
		GameController.DelegatesAndEvents.TouchPadDownArrowReleased( this.gameObject );

		this._allTouchesAnchorPoint.Remove( fingerID );

		this._dirActiveLeft  = false;
		this._dirActiveUp    = false;
		this._dirActiveRight = false;
		this._dirActiveDown  = false;

		this._sphereRequiresVisualUpdate = true;
		this._arrowsRequireVisualUpdate  = true;
	}

	/// <summary>
	/// In the standard modes the press is judged at once against the pad centre, so a touch landing
	/// past the dead zone fires a direction with no drag. In dynamic mode the anchor is the touch
	/// point itself, so nothing fires until it moves.
	/// </summary>
	private void TouchBegan( int fingerID, Vector2 touchPosition )
	{
		this.SetFingerAnchorPosition( fingerID, touchPosition );

		if(this._padMode == PAD_MODE_STANDARD_8D || this._padMode == PAD_MODE_STANDARD_4D )
		{
			this.InputActive( fingerID, touchPosition );
		}

		this._sphereRequiresVisualUpdate = true;
		this._arrowsRequireVisualUpdate  = true;
	}

	private void TouchMoved( int fingerID, Vector2 touchPosition )
	{
		Vector2 anchorPoint = new Vector2();

		bool anchorSet = false;

		// No anchor means the finger began off the pad and slid onto it. In dynamic mode that
		// first move only records the anchor and returns; in the standard modes it is judged
		// against the centre straight away.
		if( !this._allTouchesAnchorPoint.ContainsKey( fingerID ) )
		{
			this.SetFingerAnchorPosition( fingerID, touchPosition );
		
			if(this._padMode == PAD_MODE_STANDARD_8D ||  this._padMode == PAD_MODE_STANDARD_4D)
			{
				anchorPoint = this._allTouchesAnchorPoint[ fingerID ];
				anchorSet   = true;
			}
			else if( this._padMode == PAD_MODE_DYNAMIC )
			{
				anchorPoint = touchPosition;
				anchorSet   = true;
				return;
			}
		}
		else
		{
			anchorPoint = this._allTouchesAnchorPoint[ fingerID ];
			anchorSet   = true;
		}

		// Reached only when _padMode is none of the three modes, since SetFingerAnchorPosition
		// stored nothing in that case.
		if( !anchorSet )
		{
			Debug.Log( "anchor set null" );
			return;
		}

		float hypo = GenericFunctions.getHypotenuse( anchorPoint.x, anchorPoint.y, touchPosition.x, touchPosition.y );

		if( hypo < DEAD_ZONE_RADIUS )
			return;

		float angle         = GenericFunctions.relativeDirectionAngle( anchorPoint.x, anchorPoint.y, touchPosition.x, touchPosition.y );
		int angleDirection  = this.TriggerDirections( fingerID, angle );

		this.CheckDirectionChange( fingerID, touchPosition, angle, angleDirection );
	}


	/// <summary>
	/// Same dead-zone and sector step as the end of TouchMoved. The anchor lookup needs an entry
	/// for fingerID; TouchBegan stores one just before in the standard modes.
	/// </summary>
	private void InputActive( int fingerID, Vector2 touchPosition )
	{
		Vector2 anchorPoint = this._allTouchesAnchorPoint[ fingerID ];

		float hypo = GenericFunctions.getHypotenuse( anchorPoint.x, anchorPoint.y, touchPosition.x, touchPosition.y );

		if( hypo < DEAD_ZONE_RADIUS )
			return;

		float angle         = GenericFunctions.relativeDirectionAngle( anchorPoint.x, anchorPoint.y, touchPosition.x, touchPosition.y );
		int angleDirection  = this.TriggerDirections( fingerID, angle );
		
		this.CheckDirectionChange( fingerID, touchPosition, angle, angleDirection );
	}

	/// <summary>
	/// Acts only when the sector differs from the last one, including a change to or from -1. In
	/// dynamic mode the anchor jumps to the current point, so later angles are measured from where
	/// the turn happened. The arrow flags were already rewritten by TriggerDirections; this only
	/// marks the arrows for redraw.
	/// </summary>
	private void CheckDirectionChange( int fingerID, Vector2 touchPosition, float angle, int angleDirection )
	{
		if( this._curDirection == angleDirection )
			return;

		if(this._padMode == PAD_MODE_STANDARD_8D ||  this._padMode == PAD_MODE_STANDARD_4D)
		{
			//do nothing - anchor point should be centered
		}
		else if( this._padMode == PAD_MODE_DYNAMIC )
		{
			this._allTouchesAnchorPoint[ fingerID ] = touchPosition;
		}

		this._curDirection = angleDirection;

		this._arrowsRequireVisualUpdate = true;
	}

	private void UpdateVisualState()
	{
		if( this._sphereRequiresVisualUpdate )
		{
			if( this._touchCount <= 0 )
			{
				this._dictionaryRenderers[ "Sphere" ].sprite = this._sprites[ 0 ];
			}
			else
			{
				this._dictionaryRenderers[ "Sphere" ].sprite = this._sprites[ 1 ];
			}
			this._sphereRequiresVisualUpdate = false;
		}

		if( this._arrowsRequireVisualUpdate )
		{
			if( !this._dirActiveLeft )
			{
				this._dictionaryRenderers[ "ArrowLeft" ].sprite = this._sprites[ 2 ];
			}
			else
			{
				this._dictionaryRenderers[ "ArrowLeft" ].sprite = this._sprites[ 3 ];
			}

			if( !this._dirActiveUp )
			{
				this._dictionaryRenderers[ "ArrowUp" ].sprite = this._sprites[ 2 ];
			}
			else
			{
				this._dictionaryRenderers[ "ArrowUp" ].sprite = this._sprites[ 3 ];
			}

			if( !this._dirActiveRight )
			{
				this._dictionaryRenderers[ "ArrowRight" ].sprite = this._sprites[ 2 ];
			}
			else
			{
				this._dictionaryRenderers[ "ArrowRight" ].sprite = this._sprites[ 3 ];
			}

			if( !this._dirActiveDown )
			{
				this._dictionaryRenderers[ "ArrowDown" ].sprite = this._sprites[ 2 ];
			}
			else
			{
				this._dictionaryRenderers[ "ArrowDown" ].sprite = this._sprites[ 3 ];
			}

			this._arrowsRequireVisualUpdate = false;
		}
	}

	/// <summary>
	/// A finger that already has an anchor gets the new one in its place.
	/// </summary>
	private void SetFingerAnchorPosition( int fingerID, Vector2 anchor )
	{
		if( this._padMode == PAD_MODE_DYNAMIC )
		{
			this._allTouchesAnchorPoint[ fingerID ] = anchor;
		}
		else if( this._padMode == PAD_MODE_STANDARD_8D ||  this._padMode == PAD_MODE_STANDARD_4D)
		{
			this.DefaultFingerPositionCentered( fingerID );
		}
		else
		{
			Debug.Log( "pad mode: " + this._padMode + " is not valid" );
		}
	}

	private void DefaultFingerPositionCentered( int fingerID )
	{
		// WorldToScreenPoint returns a Vector3, and storing it in the Vector2 dictionary drops its
		// z.
		Vector3 pos = Camera.main.WorldToScreenPoint( this.gameObject.transform.position );
		this._allTouchesAnchorPoint[ fingerID ] = pos;
	}

}
