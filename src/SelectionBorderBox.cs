/*
 * Animates a selection frame onto a target object. MoveToObject starts tweens that move this
 * object to the target's position and resize the child Image to the target's BoxCollider2D size
 * plus a small margin. Update advances the tweens until both the position pair and the size pair
 * report completed. Callers poll AllTransitionsComplete, which only Update turns true, once both
 * pairs are done.
 */
using UnityEngine;
using UnityEngine.UI;
using util;

public class SelectionBorderBox : MonoBehaviour
{
	private         bool _allTransitionsComplete;
	private         bool _positionTransitionComplete;
	private         bool _scaleTransitionComplete;

	/// <summary>
	/// One tween per axis, reused by every MoveToObject call.
	/// </summary>
	private 		util.Tween _tweenX       = new util.Tween();
	private         util.Tween _tweenY       = new util.Tween();

	private 		util.Tween _tweenW       = new util.Tween();
	private         util.Tween _tweenH       = new util.Tween();

	/// <summary>
	/// Shared by all four tweens so position and size finish together.
	/// </summary>
	private float 	_transitionDuration      = 0.3f;

	private float 	_offsetScaleW            = 0.1f;
	private float 	_offsetScaleH            = 0.1f;

	public void MoveToObject( GameObject gObj )
	{
		Vector3 startPos = this.gameObject.transform.position;
		Vector3 neededPos;

		neededPos = gObj.transform.position;

		// Unity's Vector3 == compares approximately, so a box already in place skips the position
		// tweens.
		if( startPos == neededPos )
		{
			this._positionTransitionComplete = true;
		}
		else
		{
			this._tweenX.TweenTo( this.gameObject, Tween.TWEEN_X, startPos.x, neededPos.x, this._transitionDuration );
			this._tweenY.TweenTo( this.gameObject, Tween.TWEEN_Y, startPos.y, neededPos.y, this._transitionDuration );

			this._positionTransitionComplete = false;
			this._allTransitionsComplete     = false;
		}


		// The target must have a BoxCollider2D and this object a child Image, or the lookups below
		// fail.
		BoxCollider2D collider    = gObj.GetComponent<BoxCollider2D>();
		Vector3       neededScale = collider.bounds.size;

		Image img                  = this.gameObject.GetComponentInChildren<UnityEngine.UI.Image>();
		RectTransform imgTransform = img.GetComponent<RectTransform>();

		Vector3 startScale = imgTransform.sizeDelta;

		// Exact float comparison against the collider size without the margin added below.
		if( startScale.x == neededScale.x && startScale.y == neededScale.y )
		{
			this._scaleTransitionComplete = true;
		}
		else
		{
			this._tweenW.TweenTo( this.gameObject, Tween.TWEEN_W, startScale.x, neededScale.x + this._offsetScaleW, this._transitionDuration );
			this._tweenH.TweenTo( this.gameObject, Tween.TWEEN_H, startScale.y, neededScale.y + this._offsetScaleH, this._transitionDuration );

			this._scaleTransitionComplete = false;
			this._allTransitionsComplete  = false;
		}
	}

	public bool AllTransitionsComplete
	{
		get{ return this._allTransitionsComplete; }
	}

	void Update ()
	{
		if( !this._positionTransitionComplete )
		{
			if( this._tweenX != null ) this._tweenX.Update();
			if( this._tweenY != null ) this._tweenY.Update();

			// Both axes must finish before the position pair counts as done.
			if( this._tweenX.completed && this._tweenY.completed )
			{
				this._positionTransitionComplete = true;
			}
		}

		if( !this._scaleTransitionComplete )
		{
			if( this._tweenW != null ) this._tweenW.Update();
			if( this._tweenH != null ) this._tweenH.Update();

			if( this._tweenH.completed && this._tweenW.completed )
			{
				this._scaleTransitionComplete = true;
			}
		}

		// The only place the overall flag turns true; MoveToObject clears it whenever it starts a
		// tween.
		if( this._positionTransitionComplete && this._scaleTransitionComplete )
		{
			this._allTransitionsComplete = true;
		}
	}
}
