/*
 * Passes a facing direction to the Animator's facingDirection integer only when the direction
 * changes.
 */
using UnityEngine;
using events;

public class FaceExpression : MonoBehaviour
{

	private Animator 		_animator;
	private int				_curFacingDirection;

	public FaceExpression ()
	{
	}

	private void Start()
	{
		_animator			= gameObject.GetComponent<Animator>();
	}

	public void UpdateDirection(int direction)
	{

		// _curFacingDirection starts at 0, so a first call with 0 never reaches the Animator.
		if (direction == _curFacingDirection) {
				return;
		}
		
		_curFacingDirection			= direction;
		

		_animator.SetInteger("facingDirection", _curFacingDirection); 
	}

}
