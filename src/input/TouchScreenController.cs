/*
 * Shows a zoomed view while the screen is touched. On each frame with a touch, it finds the
 * GUIButton-layer collider under the touch. It sizes a zoom camera viewport, a picture-in-picture
 * plane, its bordered container and a cone sprite from that collider's box, then centres the
 * camera on the button. When touches drop to zero it hides them all once, until a touch clears
 * that guard. Each object is found by name or instantiated from Resources on first show, then
 * cached and only toggled.
 */
using System;
using UnityEngine;
using events;
using model;
using game;
using UnityEngine.UI;


namespace input
{
	public class TouchScreenController : MonoBehaviour {

		private const string POSITION_SOURCE_TOUCH = "touch";
		private const string POSITION_SOURCE_MOUSE = "mouse";
		/// <summary>
		/// Added to both container dimensions in world units, so a 0.4 by 0.2 button at scale 2
		/// gives a 0.9 by 0.5 container.
		/// </summary>
		private const float CONTAINER_BORDER_SIZE = 0.1f;


		private int _touchCount;
		/// <summary>
		/// Keeps the hide work to one run per release and is cleared by any frame with a touch.
		/// </summary>
		private bool _touchCountZeroCalled;

		private Camera _zoomCamera;
		private GameObject _pictureInPicture;
		private float _pictureInPictureScale = 2f;
		private GameObject _pictureInPictureContainer;
		private GameObject _gObjGUIButton;
		private GameObject _guiCone;
		/// <summary>
		/// Only a zoom camera created from the prefab gets this orthographic size; one found in the
		/// scene keeps its own.
		/// </summary>
		private float _cameraViewportSize = 0.2f;
		/// <summary>
		/// False here, so UpdateZoomCam takes the button-over branch.
		/// </summary>
		private bool _showZoomCamAlways;
		private bool _showCamOnGUIButtonOver = true;
		/// <summary>
		/// When false the cone is never looked up or created.
		/// </summary>
		private bool _showGUICone = true; 

		public TouchScreenController ()
		{
		}

		private void Start()
		{
			// Removed again in OnDestroy so the events stop reaching this controller once it is
			// destroyed.
			GameController.DelegatesAndEvents.OnBattleActionBtnOver += HandleOnBattleActionBtnOver;
			GameController.DelegatesAndEvents.OnBattleActionBtnOut += HandleOnBattleActionBtnOut;
		}

		private void OnDestroy()
		{
			GameController.DelegatesAndEvents.OnBattleActionBtnOver -= HandleOnBattleActionBtnOver;
			GameController.DelegatesAndEvents.OnBattleActionBtnOut -= HandleOnBattleActionBtnOut;
		}

		private void Update()
		{
			_touchCount = Input.touchCount;

			if (Input.touchCount < 1) {

				// Called on every touchless frame, but it returns early after the first.
				TouchCountZero();

			} else {
				_touchCountZeroCalled = false;

				//Move Zoom Camera & the picture in picture to correct position (overlay)
				UpdateZoomCam();

			}

		}


		private void TouchCountZero()
		{
			if (_touchCountZeroCalled) {
				return;
			}

			_touchCountZeroCalled = true;

			// The next touch starts with no button until GetGUIButtonUnderTouch finds one.
			_gObjGUIButton = null;
			ZoomCameraHide ();
			PictureInPictureHide ();

		}

		private void ZoomCameraShow(Vector2 scaleOffset)
		{

			// Lookup order is the cached camera, then a scene object named ZoomCam, then the
			// prefab placed at z -10. Only the cached branch re-enables a camera that
			// ZoomCameraHide turned off.
			if (_zoomCamera == null) {

				GameObject zoomCam = GameObject.Find ("ZoomCam");

				if(zoomCam != null){
					_zoomCamera = zoomCam.GetComponent<Camera> ();
				}

				if (_zoomCamera == null) {
					UnityEngine.Object zoomCamPrefab = Resources.Load ("prefabs/camera/ZoomCam");

					if (zoomCamPrefab == null) {
						Debug.Log ("could not load prefab ZoomCam");
						return;
					}
					
					Vector3 startingPosition	= new Vector3 (0, 0, -10);
					
					var gameObjectZoomCam = (GameObject)Instantiate (zoomCamPrefab, startingPosition, Quaternion.identity);

					_zoomCamera = gameObjectZoomCam.GetComponent<Camera> ();

					_zoomCamera.orthographicSize = _cameraViewportSize;
				}

			} else {
				if(!_zoomCamera.enabled){
					_zoomCamera.enabled = true;
				}
			}

			if (_zoomCamera != null) {
				Camera cam = _zoomCamera.GetComponent<Camera> ();
				if(cam != null){
					// The viewport rect is anchored at the lower-left and takes the collider size
					// as screen fractions, so a 0.4 by 0.2 collider gives a view 40% wide and 20%
					// tall.
					cam.rect = new Rect(0f,0f,scaleOffset.x,scaleOffset.y);
				}
			}

		}

		private void ZoomCameraHide()
		{
			if (_zoomCamera != null) {
				if(_zoomCamera.enabled){
					_zoomCamera.enabled = false;
				}
			}
		}

		private void ZoomCameraRemove()
		{

		}

		private void PictureInPictureShow(Vector2 scaleOffset)
		{

			//picture in picture

			if (_pictureInPicture == null) {
				// The plane and the container each come from the cache, else by name, else from a
				// prefab. A cached or found object has its renderer re-enabled instead.
				_pictureInPicture = GameObject.Find ("PicturePlane");
				if (_pictureInPicture == null) {
					UnityEngine.Object pipPrefab = Resources.Load ("prefabs/GUI/PictureInPicture");

					if (pipPrefab == null) {
						Debug.Log ("could not load prefab PictureInPicture");
						// A missing prefab returns at once, skipping the later objects and all
						// sizing for this frame.
						return;
					}
			
					// Sits 0.0005 lower in z than the container at -6, so the two are not
					// coplanar.
					Vector3 pipPos	= new Vector3 (0, 0, -6.0005f);
					_pictureInPicture = (GameObject)Instantiate (pipPrefab, pipPos, Quaternion.identity);
				} else {
					MeshRenderer mr = _pictureInPicture.GetComponent<MeshRenderer>();
					if(mr != null){
						if(!mr.enabled){
							mr.enabled = true;
						}
					}
				}
			} else {
				MeshRenderer mr = _pictureInPicture.GetComponent<MeshRenderer>();
				if(mr != null){
					if(!mr.enabled){
						mr.enabled = true;
					}
				}
			}

			//picture in picture container

			if (_pictureInPictureContainer == null) {
				_pictureInPictureContainer = GameObject.Find ("PicturePlaneContainer");
				if (_pictureInPictureContainer == null) {
					UnityEngine.Object pipPrefab = Resources.Load ("prefabs/GUI/PictureInPictureContainer");
					
					if (pipPrefab == null) {
						Debug.Log ("could not load prefab PictureInPictureContainer");
						return;
					}
					
					Vector3 pipPos	= new Vector3 (0, 0, -6f);
					_pictureInPictureContainer = (GameObject)Instantiate (pipPrefab, pipPos, Quaternion.identity);
				} else {
					Image image = _pictureInPictureContainer.GetComponentInChildren<Image>();
					if(image != null){
						if(!image.enabled){
							image.enabled = true;
						}
					}
				}
			} else {
				Image image = _pictureInPictureContainer.GetComponentInChildren<Image>();
				if(image != null){
					if(!image.enabled){
						image.enabled = true;
					}
				}
			}

			if (_guiCone == null && _showGUICone) {
				_guiCone = GameObject.Find ("GUICone");
				if (_guiCone == null) {
					UnityEngine.Object guiConePrefab = Resources.Load ("prefabs/GUI/GUICone");
					
					if (guiConePrefab == null) {
						Debug.Log ("could not load prefab GUICone");
						return;
					}
					
					Vector3 conePos	= new Vector3 (0, 0, -6f);
					_guiCone = (GameObject)Instantiate (guiConePrefab, conePos, Quaternion.identity);
				}
			} else {
				SpriteRenderer spriteRenderer = _guiCone.GetComponentInChildren<SpriteRenderer>();
				if(spriteRenderer != null){
					if(!spriteRenderer.enabled){
						spriteRenderer.enabled = true;
					}
				}
			}


			if (_pictureInPicture != null) {

				_pictureInPicture.transform.localScale = new Vector3(scaleOffset.x*_pictureInPictureScale,scaleOffset.y*_pictureInPictureScale,0f);
				MeshRenderer mr = _pictureInPicture.GetComponent<MeshRenderer>();
				if(mr != null){
					// Only the longer side is cropped to 1. A 0.2 by 0.4 button gives
					// mainTextureScale 0.2 by 1, 0.4 by 0.2 gives 1 by 0.2, and a square 0.3 gives
					// 0.3 by 0.3.
					if(scaleOffset.x < scaleOffset.y){
						//x smaller
						mr.material.mainTextureScale = new Vector2(scaleOffset.x,1f);
					} else if(scaleOffset.x == scaleOffset.y) {
						//equal
						mr.material.mainTextureScale = new Vector2(scaleOffset.x,scaleOffset.y);
					} else {
						//x bigger
						mr.material.mainTextureScale = new Vector2(1f,scaleOffset.y);
					}
				}
			}

			if (_pictureInPictureContainer != null) {
				Image image = _pictureInPictureContainer.GetComponentInChildren<Image>();
				if(image != null){
					RectTransform rt = image.GetComponent<RectTransform>();

					if(rt != null){
						rt.sizeDelta = new Vector2(scaleOffset.x*_pictureInPictureScale + CONTAINER_BORDER_SIZE,scaleOffset.y*_pictureInPictureScale + CONTAINER_BORDER_SIZE);
					}
				}
			}

			if (_guiCone != null) {

				var guiButtonHitPos	= _gObjGUIButton.transform.position;
				var zoomCamPos		= Camera.main.transform.position;
				// Angle and distance are measured between the button's x,y and the main camera's
				// x,y, not the zoom camera's.
				float angle			= GenericFunctions.relativeDirectionAngle(guiButtonHitPos.x,guiButtonHitPos.y,zoomCamPos.x,zoomCamPos.y);
				float distance		= GenericFunctions.getHypotenuse(guiButtonHitPos.x,guiButtonHitPos.y,zoomCamPos.x,zoomCamPos.y);

				_guiCone.transform.position = guiButtonHitPos;
				SpriteRenderer spriteRenderer = _guiCone.GetComponentInChildren<SpriteRenderer>();
				if(spriteRenderer != null){
					// A distance of 0.64 stretches the sprite to x scale 2.
					float xScale = (distance/0.32f);
					spriteRenderer.transform.localScale = new Vector3(xScale,1f,0f);
				}
				// Quaternion.AngleAxis reads the angle in degrees and turns the cone about the z
				// axis.
				Quaternion rotation   			= Quaternion.AngleAxis(angle, Vector3.forward);
				_guiCone.transform.rotation 	= rotation;
			}
		}

		private void PictureInPictureHide()
		{
			// Only renderers and the Image are disabled, so the cached objects are re-enabled on
			// the next show.
			if (_pictureInPicture != null) {
				MeshRenderer mr = _pictureInPicture.GetComponent<MeshRenderer>();
				if(mr != null){
					if(mr.enabled){
						mr.enabled = false;
					}
				}
			}
			if (_pictureInPictureContainer != null) {
				Image image = _pictureInPictureContainer.GetComponentInChildren<Image>();
				if(image != null){
					if(image.enabled){
						image.enabled = false;
					}
				}
			}

			if(_guiCone != null){
				SpriteRenderer spriteRenderer = _guiCone.GetComponentInChildren<SpriteRenderer>();
				if(spriteRenderer != null){
					if(spriteRenderer.enabled){
						spriteRenderer.enabled = false;
					}
				}
			}
		}

		private void PictureInPictureRemove()
		{

		}

		void HandleOnBattleActionBtnOver(GameObject gObj)
		{
		}

		void HandleOnBattleActionBtnOut(GameObject gObj)
		{
		}

		private void UpdateZoomCamPosition(string source)
		{
			if(_zoomCamera == null){
				return;
			}

			Vector3 posV3 = new Vector3 ();
			if (source == TouchScreenController.POSITION_SOURCE_TOUCH) {

				Vector3 voMouse = new Vector3 ();
				for (int _i = 0; _i < Input.touchCount; _i++) {
					voMouse = Camera.main.ScreenToWorldPoint (Input.GetTouch(_i).position);
				}

				posV3 = voMouse;
			}

			_zoomCamera.transform.position		= posV3;
		}


		private void UpdateZoomCam()
		{

			if (_showZoomCamAlways) {

				// This branch uses whatever button is cached and follows the last touch. With none
				// cached, ScaleToOffset gives 0,0.
				Vector2 scaleOffset		= this.ScaleToOffset(_gObjGUIButton);
				ZoomCameraShow(scaleOffset);
				PictureInPictureShow(scaleOffset);

				Vector3 posV3 			= GetTouchPosition();

				UpdateZoomCamPosition(posV3);

			} else if (_showCamOnGUIButtonOver) {

				// The button is looked up fresh on each touched frame, so sliding off it hides the
				// views on that same frame.
				_gObjGUIButton = GetGUIButtonUnderTouch();

				if(_gObjGUIButton != null){

					Vector2 scaleOffset		= this.ScaleToOffset(_gObjGUIButton);

					ZoomCameraShow(scaleOffset);
					PictureInPictureShow(scaleOffset);
					
					UpdateZoomCamPosition(_gObjGUIButton.transform.position);

				}else{
					ZoomCameraHide ();
					PictureInPictureHide ();
				}

			}
		}

		private void UpdateZoomCamPosition(Vector3 posV3)
		{
			if(_zoomCamera != null){
				// z is forced to -10, the depth a created zoom camera starts at, whatever z the
				// input had.
				posV3.z = -10f;
				_zoomCamera.transform.position		= posV3;
			}
		}

		private Vector3 GetTouchPosition()
		{
			Vector3 voMouse = new Vector3 ();
			// Each pass overwrites the result, so the last touch wins; with no touches the zero
			// vector is returned.
			for (int _i = 0; _i < Input.touchCount; _i++) {
				voMouse = Camera.main.ScreenToWorldPoint (Input.GetTouch(_i).position);
			}

			return voMouse;
		}

		private GameObject GetGUIButtonUnderTouch()
		{
			Vector3 voMouse = new Vector3 ();

			GameObject obj = null;

			// Each touch is tested only against the GUIButton layer. A later touch with a hit
			// replaces the earlier result, but a touch with no hit keeps it.
			for (int _i = 0; _i < Input.touchCount; _i++) {
				voMouse = Camera.main.ScreenToWorldPoint (Input.GetTouch(_i).position);
				//check what comes up for touch on the GUIButton layer
				Collider2D[] coll = Physics2D.OverlapPointAll (voMouse,1<<LayerMask.NameToLayer("GUIButton"));
				if(coll.Length > 0){

					foreach(Collider2D item in coll){
						obj = item.gameObject;
						break;
					}
				}
			}

			return obj;
		}

		private Vector2 ScaleToOffset(GameObject gObj)
		{
			Vector2 scaleOffset 		= new Vector2(0f,0f); //will be 0,0 if no button under touch
			// Null or collider-less objects give 0,0, which makes the viewport, plane and
			// cone-free sizing zero.
			if (gObj == null) {
				return scaleOffset;
			}

			BoxCollider2D boxCollider2D = gObj.GetComponent<BoxCollider2D>();

			if(boxCollider2D == null){
				Debug.Log("obj: "+gObj.name+" does not have a box BoxCollider2D");
				return scaleOffset;
			}

			float behaviorWidth 	= GenericFunctions.RoundToDecimal(boxCollider2D.bounds.size.x,100);
			float behaviorHeight  	= GenericFunctions.RoundToDecimal(boxCollider2D.bounds.size.y,100);
			scaleOffset.x  			= behaviorWidth;
			scaleOffset.y 			= behaviorHeight;

			return scaleOffset;
		}

	}

}
