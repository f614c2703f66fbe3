/*
 * Lays out a three-piece horizontal bar from children named left, mid and right. Mid is stretched
 * to _sizeMax on x, then mid and right are moved so each one sits edge to edge after the one
 * before it, using renderer bounds. It runs once in Start, which ExecuteInEditMode also triggers
 * in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	public float 						  _sizeMax = 100;
	public float 						  _sizeMin = 0.7f;

	private Dictionary<string, Transform>      _dictionaryTransforms = new Dictionary<string, Transform>();
	private Dictionary<string, SpriteRenderer> _dictionaryRenderers  = new Dictionary<string, SpriteRenderer>();


	void Start()
	{
		foreach( Transform t in this.transform )
		{
			this._dictionaryTransforms.Add( t.name, t );
			this._dictionaryRenderers.Add(  t.name, t.gameObject.GetComponent<SpriteRenderer>() );
		}

		this.UpdateSegmentPositions();
	}

	private void UpdateSegmentPositions()
	{
		Transform     left  = this._dictionaryTransforms[  "left" ];
		Transform     mid   = this._dictionaryTransforms[  "mid"  ];
		Transform     right = this._dictionaryTransforms[  "right"  ];

		SpriteRenderer lSprite = this._dictionaryRenderers[ "left" ];
		SpriteRenderer mSprite = this._dictionaryRenderers[ "mid" ];
		SpriteRenderer rSprite = this._dictionaryRenderers[ "right" ];

		// The scale is set before any bounds are read so that mBounds holds the stretched width.
		mid.localScale = new Vector3( this._sizeMax, 1, 0 );

		Vector3 lBounds = lSprite.bounds.size;
		Vector3 mBounds = mSprite.bounds.size;
		Vector3 rBounds = rSprite.bounds.size;

		Vector3 neededPos;
		neededPos   = new Vector3();
		// Each position is treated as a sprite's centre. With a left width of 1 and a mid width of
		// 100, mid's centre lands 50.5 right of left's, so their edges meet.
		neededPos.x = left.position.x + ( lBounds.x / 2 ) + ( mBounds.x / 2 );
		neededPos.y = mid.position.y;
		neededPos.z = mid.position.z;

		mid.position  = neededPos;

		neededPos   = new Vector3();
		// Uses mid's newly set position, so right follows the moved mid and not its old place.
		neededPos.x = mid.position.x + ( mBounds.x / 2 ) + ( rBounds.x / 2 );
		neededPos.y = right.position.y;
		neededPos.z = right.position.z;

		right.position = neededPos;
	}
}
