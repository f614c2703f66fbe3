/*
 * Caches sprite sheets loaded from Resources, grouped into five category dictionaries and keyed by
 * sheet name. A scene-wide singleton is found lazily through instance, which also creates the
 * dictionaries the first time it finds the component. ResourcePrepareSpriteSheet must run for a
 * sheet before GetSprite or GetSpriteArray can return anything from it. It picks the dictionary
 * from the path's second segment and loads each sheet once. Lookups pick the dictionary from a
 * folder string and return one sprite by index, or the whole array.
 */
using UnityEngine;
using System.Collections.Generic;


public class AssetManager : MonoBehaviour {


		/// <summary>
		/// Each dictionary maps a sheet name (the last path segment) to the sprite array
		/// Resources.LoadAll returned for that sheet.
		/// </summary>
		private Dictionary<string,Sprite[]> _dTerrain;
		private Dictionary<string,Sprite[]> _dEnvironment;
		private Dictionary<string,Sprite[]> _dCharacterModel;
		private Dictionary<string,Sprite[]> _dCreatures;
		private Dictionary<string,Sprite[]> _dGUI;

		private static AssetManager assetManager ;

		public static AssetManager instance
			{
			get
				{
				// Unity's overloaded bool test treats a destroyed component as missing, so the
				// scene is searched again once the old instance is gone.
				if(!assetManager)
					{
					assetManager = FindObjectOfType(typeof(AssetManager)) as AssetManager;

					// When no AssetManager exists, the getter logs and returns null, and init does
					// not run.
					if(!assetManager)
						{
						Debug.Log ("There needs to be one active AssetManager script on a GameObject in your scene.");
						}
					else
						{
						assetManager.init();
						}

					}

				return assetManager;  
				}
			}


		/// <summary>
		/// Creates only the dictionaries that are still null, so running it again keeps sheets
		/// already loaded.
		/// </summary>
		private void init ()
			{

			if(_dTerrain == null)
				{
				_dTerrain = new Dictionary<string, Sprite[] >();

				}

			if(_dEnvironment == null)
				{
				_dEnvironment = new Dictionary<string, Sprite[] >();

				}

			if(_dCharacterModel == null)
				{
				_dCharacterModel = new Dictionary<string, Sprite[] >();

				}

			if(_dCreatures == null)
				{
				_dCreatures = new Dictionary<string, Sprite[] >();

				}

			if(_dGUI == null)
				{
				_dGUI = new Dictionary<string, Sprite[] >();

				}

			}

		// Use this for initialization
		void Start () {
	
			}

		/// <summary>
		/// Expects a path of at least three segments, as in the example below; with fewer,
		/// pathParts[1] or pathParts[2] throws IndexOutOfRangeException. Any segments after the
		/// third are left out of the key.
		/// </summary>
		public static void ResourcePrepareSpriteSheet(string spriteSheet)
			{

			// For "a/Terrain/grass" the parts are "a", "Terrain", "grass".
			string [] pathParts = spriteSheet.Split('/');

			// The category match is case-sensitive and must equal the folder strings GetSprite
			// uses, for example "Terrain" but "environment".
			if(pathParts[1] == "Terrain")
				{

				// Keys hold only the sheet name, so a second path with the same name in the same
				// category returns here and the first sheet stays cached.
				if(instance._dTerrain.ContainsKey(pathParts[2]) == true)
					{
					return;
					}

				Sprite[] sprites = Resources.LoadAll<Sprite> (spriteSheet);

				instance._dTerrain.Add(pathParts[2], sprites);

				}
			else if(pathParts[1] == "environment")
				{

				if(instance._dEnvironment.ContainsKey(pathParts[2]) == true)
					{
					return;
					}

				Sprite[] sprites = Resources.LoadAll<Sprite> (spriteSheet);

				instance._dEnvironment.Add(pathParts[2], sprites);

				}
			else if(pathParts[1] == "characterModels")
				{

				if(instance._dCharacterModel.ContainsKey(pathParts[2]) == true)
					{
					return;
					}

				Sprite[] sprites = Resources.LoadAll<Sprite> (spriteSheet);

				instance._dCharacterModel.Add(pathParts[2], sprites);

				}
			else if(pathParts[1] == "creatures")
				{

				if(instance._dCreatures.ContainsKey(pathParts[2]) == true)
					{
					return;
					}

				Sprite[] sprites = Resources.LoadAll<Sprite> (spriteSheet);

				instance._dCreatures.Add(pathParts[2], sprites);

				}
			else if(pathParts[1] == "GUI")
				{

				if(instance._dGUI.ContainsKey(pathParts[2]) == true)
					{
					return;
					}

				Sprite[] sprites = Resources.LoadAll<Sprite> (spriteSheet);

				instance._dGUI.Add(pathParts[2], sprites);

				}
			else
				{

				// Unknown categories load nothing, so later lookups for that sheet log and return
				// null.
				Debug.Log("no conditions implemented for directory: " + pathParts[1]);
				}

			}


		/// <summary>
		/// Routes to ValidateAndGetSprite by folder; an unmatched folder logs all three arguments
		/// and returns null.
		/// </summary>
		public static Sprite GetSprite(string spriteSheetFolder, string spriteSheetName, int spriteIndex)
			{

			if(spriteSheetFolder == "Terrain")
				{
				return instance.ValidateAndGetSprite(instance._dTerrain, spriteSheetName, spriteIndex);
				}
			else if(spriteSheetFolder == "environment")
				{
				return instance.ValidateAndGetSprite(instance._dEnvironment, spriteSheetName, spriteIndex);
				}
			else if(spriteSheetFolder == "characterModels")
				{
				return instance.ValidateAndGetSprite(instance._dCharacterModel, spriteSheetName, spriteIndex);
				}
			else if(spriteSheetFolder == "creatures")
				{
				return instance.ValidateAndGetSprite(instance._dCreatures, spriteSheetName, spriteIndex);
				}
			else if(spriteSheetFolder == "GUI")
				{
				return instance.ValidateAndGetSprite(instance._dGUI, spriteSheetName, spriteIndex);
				}

			Debug.Log("no match found for spriteSheetFolder: " + spriteSheetFolder + " spriteSheetName: " + spriteSheetName + " spriteIndex: " + spriteIndex);
			return null;
			}


	/// <summary>
	/// Uses the dictionary indexer, so a sheet that was never prepared throws KeyNotFoundException
	/// rather than returning null. A folder other than the four matched here logs and returns null.
	/// </summary>
	public static Sprite[] GetSpriteArray(string spriteSheetFolder, string spriteSheetName)
		{
			
		if(spriteSheetFolder == "Terrain")
			{
				
			return instance._dTerrain[spriteSheetName];
			}
		else if(spriteSheetFolder == "environment")
			{

			return instance._dEnvironment[spriteSheetName];
			}
		else if(spriteSheetFolder == "characterModels")
			{
			return instance._dCharacterModel[spriteSheetName];
			}
		else if(spriteSheetFolder == "creatures")
			{
			return instance._dCreatures[spriteSheetName];
			}
			
		Debug.Log("no match found for spriteSheetFolder: " + spriteSheetFolder + " spriteSheetName: " + spriteSheetName);
		return null;
		}

	/// <summary>
	/// TryGetValue leaves arr null on a miss. Valid indexes run from 0 to Length - 1: for a sheet
	/// of 4 sprites, index 3 returns the last sprite, while index 4 logs "4/4" and returns null.
	/// </summary>
	private Sprite ValidateAndGetSprite(Dictionary <string, Sprite[]> dic, string spriteSheetName, int spriteIndex)
		{

		Sprite[] arr ;
	
		dic.TryGetValue(spriteSheetName, out arr);

		if(arr == null)
			{
				
			Debug.Log("could not find spriteSheetName: " + spriteSheetName);
			return null;
			}

		if(spriteIndex < 0 || spriteIndex >= arr.Length)
			{
			Debug.Log("index out of range spriteIndex: " + spriteIndex + "/" + arr.Length);
		
			return null;
			}


		return arr[spriteIndex];

		}
}
