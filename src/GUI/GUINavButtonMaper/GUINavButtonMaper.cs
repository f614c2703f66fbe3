/*
 * Moves keyboard-style focus across groups of GUI objects called blocks. GUINavButtonMaper holds
 * blocks by string ID and remembers the active one. Its Left, Right, Up and Down getters ask that
 * block to move its anchor to the nearest item in that direction, judged by world position. When a
 * block has nothing further that way and its border names another block, the maper switches the
 * active block, picks an entry item and calls ForceTrigger on that item's button or item box
 * component. Blocks must be created, filled and one of them selected before directional moves have
 * any effect.
 */
using UnityEngine;
using System.Collections.Generic;

using GUI.battleInterface;
using GUI;
namespace GUI.GUINavButtonMaper
	{
	public class GUINavButtonMaper
		{
	
	
		/// <summary>
		/// Blocks by ID; BlockCreate never replaces an existing entry.
		/// </summary>
		private Dictionary<string, GUINavButtonMaperBlock> _dBlocks = new Dictionary<string, GUINavButtonMaperBlock> ();
		/// <summary>
		/// ID of the block that the directional getters act on; it is set by the SelectBlock
		/// methods and by ChangeActiveBlockToObject.
		/// </summary>
		private string _blockIDActive = string.Empty;


		/// <summary>
		/// A duplicate ID only logs, and the earlier block keeps its borders and position. A border
		/// argument holds another block's ID, LOOP_OPPOSITE, GOTO_CLOSEST_BLOCK or an empty string
		/// for no exit.
		/// </summary>
		public void BlockCreate(string blockID, int teamID, string leftBorderGoTo, string topBorderGoTo, string rightBorderGoTo, string bottomBorderGoTo, float posX, float posY)
			{
			GUINavButtonMaperBlock b = null;

			_dBlocks.TryGetValue (blockID, out b);

			if (b == null) 
				{
				b = new GUINavButtonMaperBlock ();
				b.ID = blockID;
				b.LeftBorderGoTo = leftBorderGoTo;
				b.TopBorderGoTo = topBorderGoTo;
				b.RightBorderGoTo = rightBorderGoTo;
				b.BottomBorderGoTo = bottomBorderGoTo;
				b.X = posX;
				b.Y = posY;
				b.Active = true;
				b.TeamID = teamID;

				_dBlocks.Add (blockID, b);
				} 
			else
				{
				Debug.Log ("block already exists id: " + blockID);
				}

				

			}

		/// <summary>
		/// Items can only be added to a block that already exists. Row and col are passed on, but
		/// the block keeps only insertion order.
		/// </summary>
		public void BlockItemAdd(string blockID, GameObject gObj, int row, int col)
			{

			GUINavButtonMaperBlock b = null;

			_dBlocks.TryGetValue (blockID, out b);
						
			if(b != null)
				{
				b.Add(gObj, row, col);

				}
			else
				{
				Debug.Log ("block is null: " + blockID);
				}

			}

		public void BlockItemRemove(string blockID, GameObject gObj)
			{
			
			}

		/// <summary>
		/// Unknown IDs are ignored. RelativeBlockHorizontalDirection compares the stored X values,
		/// so they must be updated whenever a block moves.
		/// </summary>
		public void BlockPositionUpdate(string blockID, float posX, float posY)
			{
			GUINavButtonMaperBlock b = null;

			_dBlocks.TryGetValue (blockID, out b);

			if(b != null)
				{
				b.X = posX;
				b.Y = posY;
				}	

			}

		public void ClearAll()
			{
					
			}


		/// <summary>
		/// Returns the first matching block met while enumerating the dictionary, or an empty
		/// string when no block has that team ID.
		/// </summary>
		public string GetBlockIDFromTeamID(int teamID)
			{
				
			string id = string.Empty;

			GUINavButtonMaperBlock b = null;
	
			foreach(KeyValuePair<string, GUINavButtonMaperBlock> pair in _dBlocks)
				{
				b = pair.Value;

				if(b.TeamID == teamID)
					{
					id = b.ID;
					break;
					}
				}

			return id;
			}
			
			

		/// <summary>
		/// Makes the block active even when it has no items; in that case null is returned and the
		/// block's anchor is left as it was.
		/// </summary>
		public GameObject SelectBlockFirstIndex(string blockID)
			{

			GUINavButtonMaperBlock b = null;

			_dBlocks.TryGetValue (blockID, out b);

			if(b != null)
				{

				_blockIDActive = blockID;	
				return b.SelectFirstIndex();
				}
			else
				{
				Debug.Log ("no match found for: " + blockID);
				}

			return null;
			}

		public GameObject SelectBlockLastIndex(string blockID)
			{

			GUINavButtonMaperBlock b = null;

			_dBlocks.TryGetValue (blockID, out b);

			if(b != null)
				{

				_blockIDActive = blockID;	
				return b.SelectLastIndex();
				}
			else
				{
				Debug.Log ("no match found for: " + blockID);
				}

			return null;
			}

		/// <summary>
		/// Keeps navigation in step with an outside selection: the first block that contains the
		/// object takes it as anchor and becomes active. Returns false when no block holds the
		/// object, and the active block stays unchanged.
		/// </summary>
		public bool ChangeActiveBlockToObject(GameObject objAnchor)
			{

			GUINavButtonMaperBlock b = null;
			bool result =false;
			foreach(KeyValuePair<string, GUINavButtonMaperBlock> pair in _dBlocks)
				{
				b = pair.Value;
				result = b.ChangeAnchorTo(objAnchor);

				if(result == true)
					{
					_blockIDActive = b.ID;	
					break;
					}
	
				}

			return result;
			}

		public GameObject Left
			{
			get{ return LeftOfAnchor (); }
			}

		public GameObject Right
			{
			get{ return RightOfAnchor (); }
			}

		public GameObject Up
			{
			get{ return UpOfAnchor (); }
			}

		public GameObject Down
			{
			get{ return DownOfAnchor (); }
			}


		/// <summary>
		/// Returns the new anchor inside the active block, or null at an edge. When the edge's
		/// border names another block, the switch happens through ChangeActiveBlockTo, but null is
		/// still returned; focus moves through the ForceTrigger call made there.
		/// </summary>
		private GameObject LeftOfAnchor ()
			{
	
			GUINavButtonMaperBlock b = null;

			GameObject obj = null;

			_dBlocks.TryGetValue (_blockIDActive, out b);

			if(b != null)
				{
			
			
				obj = b.Left;
			
				// With LOOP_OPPOSITE the block wraps internally and returns an item, so only a
				// named target block causes a switch.
				if(obj == null && b.LeftBorderGoTo != string.Empty && b.LeftBorderGoTo != GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{
				
					ChangeActiveBlockTo(b.LeftBorderGoTo, "left");

					}
				}

			return obj;

			}

		private GameObject RightOfAnchor ()
			{
			
			GUINavButtonMaperBlock b = null;

			GameObject obj = null;

			_dBlocks.TryGetValue (_blockIDActive, out b);

			if(b != null)
				{
			
				obj = b.Right;

				if(obj == null && b.RightBorderGoTo != string.Empty && b.RightBorderGoTo != GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{
					Debug.Log ("go to: " + b.RightBorderGoTo);
					ChangeActiveBlockTo(b.RightBorderGoTo, "right");
					}

				}

			return obj;


			}

		private GameObject UpOfAnchor ()
			{

			GUINavButtonMaperBlock b = null;

			GameObject obj = null;

			_dBlocks.TryGetValue (_blockIDActive, out b);

			if(b != null)
				{
			
				obj = b.Up;

				if(obj == null)
					{
				
					if(b.TopBorderGoTo == GUINavButtonMaperBlock.GOTO_CLOSEST_BLOCK)
						{

						// Up also returns null when the block has no anchor, e.g. an empty block.
						if(b.Anchor != null)
							{
							Vector3 pos = b.Anchor.transform.position;

							Debug.Log ("not yet implemented::find closest block: " + pos);
							}
						}
					else if (b.TopBorderGoTo != string.Empty && b.TopBorderGoTo != GUINavButtonMaperBlock.LOOP_OPPOSITE)
						{
						ChangeActiveBlockTo(b.TopBorderGoTo, "up");
						}

					}

					

				}
			else
				{
				Debug.Log ("no block found: " + _blockIDActive);
				}
				

			return obj;
			}

		private GameObject DownOfAnchor ()
			{

			GUINavButtonMaperBlock b = null;

			GameObject obj = null;

			_dBlocks.TryGetValue (_blockIDActive, out b);

			if(b != null)
				{
			
				obj = b.Down;

				if(obj == null && b.BottomBorderGoTo != string.Empty && b.BottomBorderGoTo != GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{
					ChangeActiveBlockTo(b.BottomBorderGoTo, "down");

					}

				}


			return obj;
			}

		/// <summary>
		/// The direction picks the entry item: leaving the actions panel upward lands on the
		/// target's last item, and downward or sideways on its first.
		/// </summary>
		private void ChangeActiveBlockTo(string blockID, string direction)
			{

		
			GameObject indexZeroGameObj = null;


			// The branch is chosen by the block being left, because _blockIDActive is replaced
			// only inside the SelectBlock calls below.
			if(_blockIDActive == "PanelBattleActions")
				{
			
				if (direction == "up")
					{

					indexZeroGameObj = SelectBlockLastIndex (blockID);

					} 
				else
					{
					
					indexZeroGameObj = SelectBlockFirstIndex (blockID);
				
					}


				}
			else if(_blockIDActive == "BattleTeam0")
				{
			
				// For example, with BattleTeam0 at X 2 and PanelBattleActions at X 5, the result
				// is "left" and the panel's first item is selected; with the panel at X 1, the
				// result is "right" and its last item is selected.
				if (blockID == "PanelBattleActions")
					{

					//issue : the LOOP_OPPOSITE uses the distance of things to the relative position of the anchor, best way to fix this is to have an anchor to the center of the item boxes panels

					string whichDirection = RelativeBlockHorizontalDirection("BattleTeam0", "PanelBattleActions");

					// An empty result, which occurs when either block is missing, selects nothing
					// and leaves the active block as it was.
					if(whichDirection == "left")
						{
						indexZeroGameObj = SelectBlockFirstIndex (blockID);
						}
					else if(whichDirection == "right")
						{
						indexZeroGameObj = SelectBlockLastIndex (blockID);
						}
					
					}
				else
					{
					
					indexZeroGameObj = SelectBlockFirstIndex (blockID);


					}

				}
			else if(_blockIDActive == "BattleTeam1")
				{
			
				if (blockID == "PanelBattleActions")
					{

					string whichDirection = RelativeBlockHorizontalDirection("BattleTeam1", "PanelBattleActions");

					if(whichDirection == "left")
						{
						indexZeroGameObj = SelectBlockFirstIndex (blockID);
						}
					else if(whichDirection == "right")
						{
						indexZeroGameObj = SelectBlockLastIndex (blockID);
						}


					}
				else
					{
					
					indexZeroGameObj = SelectBlockFirstIndex (blockID);
					}

				}

			else if(_blockIDActive == "BattleTeam2")
				{

				indexZeroGameObj = SelectBlockFirstIndex (blockID);
				}

			else if(_blockIDActive == "BattleTeam3")
				{

				indexZeroGameObj = SelectBlockFirstIndex (blockID);
				}

			else
				{

				// A source block not listed above still switches, entering the target at its first
				// item.
				Debug.Log ("no match found for _blockIDActive: " + _blockIDActive);
				indexZeroGameObj = SelectBlockFirstIndex (blockID);
					
				}

			// The two components are checked independently, so an object that carries both gets
			// both ForceTrigger calls.
			if(indexZeroGameObj != null)
				{
				GUI_ButtonGeneric genericButton = indexZeroGameObj.GetComponent<GUI_ButtonGeneric>();

				if(genericButton != null)
					{
					genericButton.ForceTrigger();
					}

				ItemBoxUnit itemB = indexZeroGameObj.GetComponent<ItemBoxUnit>();

				if(itemB != null)
					{
					itemB.ForceTrigger();
					}

				}
			
			}

		/// <summary>
		/// Returns "left" when b0's X is smaller than b1's, "right" otherwise (equal X included),
		/// and an empty string when either ID is unknown.
		/// </summary>
		private string RelativeBlockHorizontalDirection(string b0, string b1)
			{

		
			GUINavButtonMaperBlock _b0 = null;

			_dBlocks.TryGetValue (b0, out _b0);

			if(_b0 == null)
				{
				return string.Empty; 
				}

			GUINavButtonMaperBlock _b1 = null;

			_dBlocks.TryGetValue (b1, out _b1);

			if(_b1 == null)
				{
				return string.Empty; 
				}


			if(_b0.X < _b1.X)
				{
				return "left";
				}
			else
				{
				return "right";
				}
			}

		}



	/// <summary>
	/// Holds one navigation group: an ordered list of items, the current anchor item, four border
	/// targets, and layout values the maper reads.
	/// </summary>
	public class GUINavButtonMaperBlock
		{

		/// <summary>
		/// A border with this value makes a move past the edge wrap to the farthest item on the
		/// opposite side of this same block.
		/// </summary>
		public const string LOOP_OPPOSITE = "loopOpposite";
		public const string GOTO_CLOSEST_BLOCK = "closestBlock";
					
		/// <summary>
		/// Current focus item. It stays null until a Select or ChangeAnchorTo call succeeds, and
		/// every directional move returns null while it is null.
		/// </summary>
		private GameObject _gObjAnchor;
	
		private float _x = 0;
		private float _y = 0;

		private bool _active = false;
		/// <summary>
		/// Items in insertion order; the same object can appear twice, because Add does not check
		/// Contains.
		/// </summary>
		private List<GameObject> _map = new List<GameObject> ();

		private string _ID = string.Empty;
		private string _leftBorderGoTo = string.Empty;
		private string _topBorderGoTo = string.Empty;
		private string _rightBorderGoTo = string.Empty;
		private string _bottomBorderGoTo = string.Empty;

		private int _teamID = -1;


		public string ID
			{
			get{return _ID;}
			set{_ID = value;}
			}

		public string LeftBorderGoTo
			{
			get{return _leftBorderGoTo;}
			set{_leftBorderGoTo = value;}
			}

		public string TopBorderGoTo
			{
			get{return _topBorderGoTo;}
			set{_topBorderGoTo = value;}
			}

		public string RightBorderGoTo
			{
			get{return _rightBorderGoTo;}
			set{_rightBorderGoTo = value;}
			}

		public string BottomBorderGoTo
			{
			get{return _bottomBorderGoTo;}
			set{_bottomBorderGoTo = value;}
			}

		public float X
			{
			get{return _x;}
			set{_x = value;}
			}

		public float Y
			{
			get{return _y;}
			set{_y = value;}
			}


	

		public bool Active
			{
			get{return _active;}
			set{_active = value;}
			}

		public int TeamID
			{
			get{ return _teamID; }
			set{ _teamID = value; }
			}

		public void Destroy()
			{

			}

		public void Add(GameObject gObj)
			{

			}

		/// <summary>
		/// Row and col are not stored, so the first and last index mean the first and last item
		/// added.
		/// </summary>
		public void Add(GameObject gObj, int row, int col)
			{
			_map.Add(gObj);
			}

		public GameObject SelectFirstIndex()
			{

			if(_map.Count == 0)
				{
				return null;
				}
				
			_gObjAnchor = _map[0];

			return _gObjAnchor;
			}

		public GameObject SelectLastIndex()
			{

			if(_map.Count == 0)
				{
				return null;
				}

			_gObjAnchor = _map[_map.Count -1];

			return _gObjAnchor;
			}

		//return true if object was found and anchor was changed , false if not found
		public bool ChangeAnchorTo(GameObject gObj)
			{

			bool result = _map.Contains (gObj);

			if(result == true)
				{
				_gObjAnchor = gObj;
				}

			return result;
			}


		public GameObject Anchor
			{
			get{ return _gObjAnchor; }
			}

		public GameObject Left
			{
			get{ return LeftOfAnchor(); }
			}

		public GameObject Right
			{
			get{ return RightOfAnchor (); }
			}

		public GameObject Up
			{
			get{ return UpOfAnchor (); }
			}

		public GameObject Down
			{
			get{ return DownOfAnchor (); }
			}
			

		/// <summary>
		/// Anchor and item positions are cast to Vector2, dropping Z. Candidates must lie strictly
		/// left of the anchor; the one with the smallest getHypotenuse result wins, and a tie keeps
		/// the earlier item. Example: with the anchor at (0,0) and items at (-1,0), (-3,1) and
		/// (2,0), only the first two qualify, and (-1,0), being nearer, becomes the anchor.
		/// </summary>
		private GameObject LeftOfAnchor ()
			{

		
			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;


			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1 ;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{
			
				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.x < t0.x) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist < distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}
				

			// When nothing lies further left and the border is LOOP_OPPOSITE, the anchor wraps to
			// FindFarthestRight's pick. If nothing lies to the right either, the anchor stays and
			// is returned itself. For any other border, null is returned and the anchor keeps its
			// place.
			if(gMatch == null)
				{

				if(_leftBorderGoTo == GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{

					GameObject rightMostMatch = FindFarthestRight ();

					if(rightMostMatch != null)
						{
						gMatch = rightMostMatch;
						_gObjAnchor = rightMostMatch;
						}
					else
						{
						gMatch = _gObjAnchor;	
						}
						
					}
				else
					{ 
					//nothing changes it just stays where it is
					}

				}
			else
				{
				
				_gObjAnchor = gMatch;
				}

			return gMatch;

			}

		/// <summary>
		/// Mirrors LeftOfAnchor: candidates have an x greater than the anchor's, and wrapping uses
		/// FindFarthestLeft.
		/// </summary>
		private GameObject RightOfAnchor ()
			{

			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

		
			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1 ;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.x > t0.x) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist < distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}

			if(gMatch == null)
				{

				if(_rightBorderGoTo == GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{

					GameObject leftMostMatch = FindFarthestLeft ();

					if(leftMostMatch != null)
						{
						gMatch = leftMostMatch;

						_gObjAnchor = leftMostMatch;
						}
					else
						{
						gMatch = _gObjAnchor;	
						}
					}
				else
					{ 
					//nothing changes it just stays where it is
					}
					
				}
			else
				{

				_gObjAnchor = gMatch;
				}

			return gMatch;
		
			}

		/// <summary>
		/// Up means a larger world y; a wrap at the top edge uses FindFarthestDown.
		/// </summary>
		private GameObject UpOfAnchor ()
			{

			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.y > t0.y) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist < distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}

			if(gMatch == null)
				{

				if(_topBorderGoTo == GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{

					GameObject bottomMostMatch = FindFarthestDown ();

					if(bottomMostMatch != null)
						{
						gMatch = bottomMostMatch;
						_gObjAnchor = bottomMostMatch;
						}
					else
						{
						gMatch = _gObjAnchor;	
						}
					}
				else
					{ 
					//nothing changes it just stays where it is
					}

				}
			else
				{

			
				_gObjAnchor = gMatch;
				}

			return gMatch;

			}

		/// <summary>
		/// Down means a smaller world y; a wrap at the bottom edge uses FindFarthestUp.
		/// </summary>
		private GameObject DownOfAnchor ()
			{

			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.y < t0.y) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist < distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}

			if(gMatch == null)
				{

				if(_bottomBorderGoTo == GUINavButtonMaperBlock.LOOP_OPPOSITE)
					{

					GameObject topMostMatch = FindFarthestUp ();

					if(topMostMatch != null)
						{
						gMatch = topMostMatch;
						_gObjAnchor = topMostMatch;
						}
					else
						{
						gMatch = _gObjAnchor;	
						}

					}
				else
					{ 
					//nothing changes it just stays where it is
					}

				}
			else
				{

				
				_gObjAnchor = gMatch;
				}

			return gMatch;

			}

		/// <summary>
		/// Picks the item right of the anchor with the greatest getHypotenuse result rather than
		/// the greatest x, so an item far off vertically can win over one that lies further right.
		/// Returns null when no item qualifies or the anchor is unset.
		/// </summary>
		private GameObject FindFarthestRight()
			{

		
			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.x > t0.x) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist > distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}
			
			return gMatch;

			}

		/// <summary>
		/// Mirrors FindFarthestRight for items whose x is smaller than the anchor's.
		/// </summary>
		private GameObject FindFarthestLeft()
			{

			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.x < t0.x) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist > distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}
			
			return gMatch;

			}

		/// <summary>
		/// Mirrors FindFarthestRight for items whose y is larger than the anchor's; used when a
		/// downward move wraps.
		/// </summary>
		private GameObject FindFarthestUp()
			{

		
			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.y > t0.y) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist > distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}
			
			return gMatch;

			}

		/// <summary>
		/// Mirrors FindFarthestRight for items whose y is smaller than the anchor's; used when an
		/// upward move wraps.
		/// </summary>
		private GameObject FindFarthestDown()
			{

		
			if(_gObjAnchor == null)
				{
				return null;
				}

			GameObject obj = null;

			GameObject gMatch = null;

			Vector2 t0 = _gObjAnchor.transform.position;

			Vector2 t1;

			float distMatch = 0;
			float dist = 0;

			for (int i = 0; i < _map.Count; i++) 
				{

				obj = _map [i];

				t1 = obj.transform.position;

				if (t1.y < t0.y) 
					{

					dist = GenericFunctions.getHypotenuse(t0.x, t0.y, t1.x, t1.y);

					if(gMatch == null)
						{
						gMatch = obj;
						distMatch = dist;
						}
					else if(dist > distMatch)
						{
						gMatch = obj;
						distMatch = dist;
						}

					}

				}
			
			return gMatch;

			}
		}
	}
