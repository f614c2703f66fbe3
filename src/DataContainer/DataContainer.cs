/*
 * Declares two plain data holders: a timestamped world position sample, and a rectangle overlap
 * result that carries X and Y overlap amounts and a label string.
 */
using UnityEngine;

public class PositionHistoryObject 
	{

	public float Time{get;set;}
	public Vector3 Position{get;set;}

	}

namespace DataContainer
	{
	public class RectOverlapResult
			{

			private float _overlapX = 0;
			private float _overlapY = 0;
			private string _greatestDiff = string.Empty;

			public float overlapX
				{
				get{return _overlapX;}
				set{_overlapX = value;}
				}

			public float overlapY
				{
				get{return _overlapY;}
				set{_overlapY = value;}
				}

			public string greatestDiff
				{
				get{return _greatestDiff;}
				set{_greatestDiff = value;}
				}
			}
	}
