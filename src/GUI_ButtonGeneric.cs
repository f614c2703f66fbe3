/*
 * A sprite-swapping button that turns Unity mouse callbacks into up, over and down looks and, by
 * event category, sends hover, exit and forced presses to GameController.DelegatesAndEvents. The
 * mouse handlers only set _curSprite, and Update copies it onto the SpriteRenderer every frame, so
 * each look change shows on that frame's render. _enabled picks the starting sprite in Start and
 * gates all four mouse handlers, but ForceTrigger does not read it. An optional icon sprite is
 * added as a child object.
 */
using UnityEngine;
using game;

public class GUI_ButtonGeneric : MonoBehaviour
{
	/// <summary>
	/// Values the category switches match; the default -1 matches neither, so every event from an
	/// unset button only logs.
	/// </summary>
	public const int EVENT_CAT_GUI = 0;
	public const int EVENT_CAT_BATTLE_ACTION = 1;

	/// <summary>
	/// Seconds that must pass between two ForceTrigger calls; a second call in the same frame sees
	/// a difference of 0 and returns. Because _timeLastForceTrigger starts at 0, a call in the
	/// first 0.01 s of play is dropped too.
	/// </summary>
	private const float FORCE_TRIGGER_DELAY_MIN = 0.01f;

	public Sprite          _spriteBtnUp;
	public Sprite          _spriteBtnOver;
	public Sprite          _spriteBtnDown;
	public Sprite          _spriteBtnDisabled;
	public Sprite          _spriteIcon;
	public bool            _enabled = true;

	private float          _timeLastForceTrigger;
	private int            _eventCategory = -1;

	/// <summary>
	/// Sprite the next Update shows. A null here leaves the renderer's current sprite in place, so
	/// a missing state sprite keeps whatever look was last shown.
	/// </summary>
	private Sprite         _curSprite;
	private GameObject     _gObjIcon;
	private bool           _over;
	private bool           _down;


	public int eventCategory
	{
		get{ return this._eventCategory; }
		set{ this._eventCategory = value; }
	}



	void Start()
	{
		// Seeding from the renderer means a button with no up or disabled sprite keeps its
		// authored sprite after the state call below.
		this._curSprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;


		if(!this._enabled)
			this.stateDisabled();
		else
			this.stateEnabled();


		if( this._spriteIcon != null )
		{
			this.SpriteIconCreate();
		}

	}

	void Update()
	{
		if( this._curSprite != null )
		{
			this.gameObject.GetComponent<SpriteRenderer>().sprite = this._curSprite;
		}
	}

	/// <summary>
	/// While pressed the over branch is skipped, so the down sprite stays until release or exit.
	/// </summary>
	private void OnMouseOver()
	{
		if( !this._enabled )
			return;

		if( this._down )
			return;

		// The over event goes out once per hover; OnMouseExit clears _over.
		if( !this._over )
		{
			// EVENT_CAT_GUI has no hover event and falls through to the log.
			switch( this._eventCategory )
			{
				case EVENT_CAT_BATTLE_ACTION:
					GameController.DelegatesAndEvents.BattleActionBtnOver( this.gameObject );
					break;

				default:
					Debug.Log( "no match found for mouse over _eventCategory: " + this._eventCategory );
					break;
			}
		}

		this._curSprite = this._spriteBtnOver;
		this._over      = true;
	}

	private void OnMouseExit()
	{
		if( !this._enabled )
			return;

		switch( this._eventCategory )
		{
			case EVENT_CAT_BATTLE_ACTION:
				GameController.DelegatesAndEvents.BattleActionBtnOut( this.gameObject );
				break;

			default:
				Debug.Log( "no match found for mouse exit _eventCategory: " + this._eventCategory );
				break;
		}

		// Exit also clears _down, so a press dragged off the button is not still pressed when the
		// pointer returns.
		this._curSprite = this._spriteBtnUp;
		this._over      = false;
		this._down      = false;
	}

	/// <summary>
	/// Pressing only changes the look; no event is sent here, and listeners hear of a press only
	/// through ForceTrigger.
	/// </summary>
	private void OnMouseDown()
	{
		if( !this._enabled )
			return;

		this._curSprite = this._spriteBtnDown;
		this._down      = true;
	}

	private void OnMouseUp() 
	{
		if( !this._enabled )
			return;

		this._down      = false;
		this._curSprite = this._spriteBtnUp;
	}

	/// <summary>
	/// A null sprite is only stored and the existing icon child stays. Removal must come first
	/// because SpriteIconCreate returns early while _gObjIcon is set.
	/// </summary>
	public void SetSpriteIcon( Sprite sprite )
	{
		this._spriteIcon = sprite;

		if( this._spriteIcon != null )
		{
			this.SpriteIconRemove();
			this.SpriteIconCreate();
		}
	}

	public void ForceTrigger()
	{
		float timeDiff = Time.time - this._timeLastForceTrigger;

		if( timeDiff < FORCE_TRIGGER_DELAY_MIN )
			return;

		this._timeLastForceTrigger = Time.time;

		switch( this._eventCategory )
		{
			case EVENT_CAT_GUI:
				GameController.DelegatesAndEvents.GUIButtonPressed( this.gameObject );
				break;

			case EVENT_CAT_BATTLE_ACTION:
				GameController.DelegatesAndEvents.BattleActionBtnPressed( this.gameObject );
				break;

			default:
				Debug.Log( "no match found for _eventCategory: " + this._eventCategory );
				break;
		}
	}

	void stateDisabled()
	{
		if( this._spriteBtnDisabled != null )
		{
			this._curSprite = this._spriteBtnDisabled;
		}
	}

	void stateEnabled()
	{
		if( this._spriteBtnUp != null )
		{
			this._curSprite = this._spriteBtnUp;
		}
	}

	void SpriteIconCreate()
	{
		// Only one icon child at a time; SetSpriteIcon removes the old one before it creates the next.
		if( this._gObjIcon != null )
			return;

		this._gObjIcon = new GameObject();

		this._gObjIcon.transform.parent        = this.gameObject.transform;
		// The small negative z offset keeps the icon apart from the button's own sprite on the z
		// axis.
		this._gObjIcon.transform.localPosition = new Vector3( 0, 0, -0.0001f );

		SpriteRenderer rend = this._gObjIcon.AddComponent<SpriteRenderer>();
		rend.sprite         = this._spriteIcon;
	}

	void SpriteIconRemove()
	{
		if( this._gObjIcon != null )
		{
			GameObject.Destroy( this._gObjIcon );
			this._gObjIcon = null;
		}
	}


}
