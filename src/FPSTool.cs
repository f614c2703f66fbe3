/*
 * Pins this object's RectTransform to one of nine anchor spots in the main camera's orthographic
 * view. Start applies the stored position name and padding once, and changePosition stores new
 * values and applies them again. Both paths go through updatePosition, which measures the view and
 * the rect, picks a centre point for the chosen spot and moves the transform there.
 */
using UnityEngine;
using UnityEngine.UI;


using events;

/**
 * Position values
 * "tl": 			--top left
 * "tm": 			--top middle
 * "tr": 			--top right
 * "ml": 			--middle left
 * "mm": 			--middle middle
 * "mr": 			--middle right
 * "bl": 			--bottom left
 * "bm": 			--bottom middle
 * "br": 			--bottom right
 */

public class FPSTool : MonoBehaviour {

	/// <summary>
	/// Offsets applied after the anchor is chosen. X is added and Y is subtracted for every
	/// position, so positive values move the rect right and down.
	/// </summary>
	private float _paddingX = 0;
	private float _paddingY = 0;
	
	/// <summary>
	/// Compared against the POS_ constants. Any other value, including the initial one, takes the
	/// default case in updatePosition, which places the rect top right.
	/// </summary>
	private string _positionName = string.Empty;
	
	public const string POS_TOP_LEFT = "tl";
	public const string POS_TOP_MIDDLE = "tm";
	public const string POS_TOP_RIGHT = "tr";
	public const string POS_MIDDLE_LEFT = "ml";
	public const string POS_MIDDLE_MIDDLE = "mm";
	public const string POS_MIDDLE_RIGHT = "mr";
	public const string POS_BOTTOM_LEFT = "bl";
	public const string POS_BOTTOM_MIDDLE = "bm";
	public const string POS_BOTTOM_RIGHT = "br";
	
	
	private void Start() {
		
		// instantiate here instead of calling a changePosition
		updatePosition(_positionName, _paddingX, _paddingY);
	}
	
	
	// ****************** PUBLIC ********************** //
	
	
	public void changePosition(string positionName, float offsetX, float offsetY) {
		
		_positionName = positionName;
		_paddingX = offsetX;
		_paddingY = offsetY;
		
		updatePosition(_positionName, _paddingX, _paddingY);
	}
	
	
	// ****************** PRIVATE ********************** //
	
	
	private void updatePosition(string positionName, float offsetX, float offsetY) {
		
		Camera mainCam = Camera.main;
		
		// View size in world units for an orthographic camera. For example, orthographicSize 5 and
		// aspect 1.6 give a view 10 high and 16 wide.
		float camViewVolHeight = 2.0f * mainCam.orthographicSize;
		float camViewVolWidth = camViewVolHeight * mainCam.aspect;
		
		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		
		float textMeshWidth = rectTransform.rect.width;
		float textMeshHeight = rectTransform.rect.height;
		
		// Despite the names, these hold the rect's target centre, measured from the world origin
		// rather than from the camera's position. Half the rect size is added or subtracted so the
		// rect's edge, not its centre, meets the view edge: with a 16-wide view and a 2-wide rect,
		// left positions get x = -8 + 1 = -7.
		float curViewLeftXCoord = 0.0f;
		float curViewTopYCoord = 0.0f;
		
		// get top left corner of camera
		switch ( positionName ) {
				
		case POS_TOP_LEFT:
			
			curViewLeftXCoord = (camViewVolWidth / -2) + (textMeshWidth / 2);
			curViewTopYCoord = (camViewVolHeight / 2) - (textMeshHeight / 2);
			
			break;
			
		case POS_TOP_MIDDLE:
			
			curViewLeftXCoord = 0;
			curViewTopYCoord = (camViewVolHeight / 2) - (textMeshHeight / 2);
			
			break;
			
		case POS_TOP_RIGHT:
			
			curViewLeftXCoord = (camViewVolWidth / 2) - (textMeshWidth / 2);
			curViewTopYCoord = (camViewVolHeight / 2) - (textMeshHeight / 2);
			
			break;
			
		case POS_MIDDLE_LEFT:
			
			curViewLeftXCoord = (camViewVolWidth / -2) + (textMeshWidth / 2);
			curViewTopYCoord = 0;
			
			break;
			
		case POS_MIDDLE_MIDDLE:
			
			curViewLeftXCoord = 0;
			curViewTopYCoord = 0;
			
			break;
			
		case POS_MIDDLE_RIGHT:
			
			curViewLeftXCoord = (camViewVolWidth / 2) - (textMeshWidth / 2);
			curViewTopYCoord = 0;
			
			break;
			
		case POS_BOTTOM_LEFT:
			
			curViewLeftXCoord = (camViewVolWidth / -2) + (textMeshWidth / 2);
			curViewTopYCoord = ((camViewVolHeight / -2) + (textMeshHeight / 2));	
			
			break;
			
		case POS_BOTTOM_MIDDLE:
			
			curViewLeftXCoord = 0;
			curViewTopYCoord = ((camViewVolHeight / -2) + (textMeshHeight / 2));	
			
			break;
			
		case POS_BOTTOM_RIGHT:
			
			curViewLeftXCoord = (camViewVolWidth / 2) - (textMeshWidth / 2);
			curViewTopYCoord = ((camViewVolHeight / -2) + (textMeshHeight / 2));	
			
			break;
			
		default:
			curViewLeftXCoord = (camViewVolWidth / 2) - (textMeshWidth / 2);
			curViewTopYCoord = (camViewVolHeight / 2) - (textMeshHeight / 2);
			break;
			
		}
		
		float newPositionX = curViewLeftXCoord + _paddingX;
		float newPositionY = curViewTopYCoord - _paddingY;
		// Every position uses this same fixed depth, and the camera's z is not read.
		float newPositionZ = -5;
		
		Vector3 newPosition = new Vector3(newPositionX, newPositionY, newPositionZ);
		
		gameObject.transform.position = newPosition;
	}
}
