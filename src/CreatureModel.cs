/*
 * Sets up a creature stage model at start. It picks a sprite sheet from _creatureType, prepares
 * it, creates the shadow, then follows the scene object named by _followTarget.
 */
using UnityEngine;
using events;
using model;

public class CreatureModel : GameStageModel
{

	public int						_creatureType;
	public string 			_followTarget 										= string.Empty;
	
	public CreatureModel ()
	{
	}
	
	void OnEnable()
	{
		if (_controlledByUser) {
			UserInputListenersEnable ();
		}
	}
	
	void OnDisable()
	{
	}

	protected override void HandleStart ()
	{
		shadowSpriteSheetIndexID 		= 5;
		
		spriteSheetFolder				= "creatures";
		// The number is appended after creature_00, so type 3 gives creature_003 and type 12 gives
		// creature_0012.
		spriteSheetName					= "creature_00"+_creatureType;


		AssetManager.ResourcePrepareSpriteSheet("images/"+spriteSheetFolder+"/"+spriteSheetName);

		ShadowCreate();

		FollowTargetTest ();
	}
	

	
	private void FollowTargetTest()
	{
		GameObject gObj = GameObject.Find (_followTarget);
		Follow (gObj);
	}


	#region walk, override on per class basis
	
	
	protected override void WalkingToNewPositionStart()
	{
	}
	
	protected override void WalkingToNewPositionEnd()
	{
	}
	
	#endregion
	
}
