/*
 * Sets up a character stage model at start. It applies a fixed shadow sprite index and sprite
 * sheet, prepares that sheet and a face-expression sheet, creates the shadow, then follows the
 * scene object named by _followTarget.
 */
using UnityEngine;
using events;
using model;

public class CharacterModel : GameStageModel
{
	
	public string _followTarget 										= string.Empty;
	

	
	public CharacterModel ()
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
		shadowSpriteSheetIndexID 		= 23;
		
		spriteSheetFolder				= "characterModels";
		spriteSheetName					= "char_03_m_v3";

		// The path is folder then name, here images/characterModels/char_03_m_v3.
		AssetManager.ResourcePrepareSpriteSheet("images/"+spriteSheetFolder+"/"+spriteSheetName);
		
		
		
		ShadowCreate();


		AssetManager.ResourcePrepareSpriteSheet("images/characterModels/FaceExpressionsCharacter");

		FollowTargetTest ();

	}

	private void FollowTargetTest()
	{
		// GameObject.Find returns null when nothing matches, so an empty or unknown _followTarget
		// hands null to Follow.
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
