/*
 * Shared base for map cells that holds a grid position and a type tag, remembers the active sprite
 * sheet, and toggles the object's own renderer and collider. UseSpriteSheet must run before
 * SetSprite or ShadowCreate, because both look frames up by the folder and name it stores.
 * ShadowCreate spawns a separate shadow object, which PositionChanged later moves to follow the
 * cell.
 */
using UnityEngine;

public class GameStageObject : MonoBehaviour 
{
    string _typePrimary = string.Empty;
    int _col;
    int _row;
    string _spriteSheetFolder = string.Empty;
    string _spriteSheetName = string.Empty;
    /// <summary>
    /// Holds the object made by ShadowCreate; it stays null when no shadow exists, which
    /// PositionChanged checks.
    /// </summary>
    GameObject _goEnvironmentShadow;

	///////////////////////////////////////////////////////
    /// property setup
	///////////////////////////////////////////////////////
	public int col 
    {
        get { return _col; }
        set { _col = value; }
    }
	public int row
    {
        get { return _row; }
        set { _row = value; }
    }

    public string typePrimary
    {
        get { return _typePrimary; }
        set { _typePrimary = value; }
    }

    public void UseSpriteSheet(string spriteSheet)
    {
        // The first path segment is dropped: "images/environment/1Block" stores folder
        // "environment" and name "1Block", while the full path goes to AssetManager. Paths need at
        // least three segments.
        string[] pathTrim = spriteSheet.Split(new char[] { '/' });
        _spriteSheetFolder = pathTrim[1];
        _spriteSheetName = pathTrim[2];  
        AssetManager.ResourcePrepareSpriteSheet(spriteSheet);
    }

    public void ClearSprite()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();        
        spriteRenderer.sprite = null;
    }
	
	public void SetSprite(int indexID)
    {
        Sprite sprite = AssetManager.GetSprite(_spriteSheetFolder, _spriteSheetName, indexID); 
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();        
        spriteRenderer.sprite = sprite;
    }

    public void SpriteRendererEnable()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();        
        spriteRenderer.enabled = true;
    }

    public void SpriteRendererDisable()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();        
        spriteRenderer.enabled = false;
    }

    /// <summary>
    /// Only the shadow moves; it takes this object's x and y but keeps the shadow depth
    /// Config.Z_SHADOWS.
    /// </summary>
    public void PositionChanged()
    {
        if(_goEnvironmentShadow != null)
        {
            Vector3 pos = gameObject.transform.position;
            pos.z = Config.Z_SHADOWS;
            _goEnvironmentShadow.gameObject.transform.position = pos;
        }
        
    }

    public void Collider2DEnable()
    {
        BoxCollider2D box2D = gameObject.GetComponent<BoxCollider2D>();
        box2D.enabled = true;
    }

    public void Collider2DDisable()
    {
        BoxCollider2D box2D = gameObject.GetComponent<BoxCollider2D>();
        box2D.enabled = false;
    }

    protected void ShadowCreate(int indexID)
    {
        // A negative index means no shadow; EnvironmentBlock passes -1 for non-walk tiles.
        if(indexID < 0)
        {
            return;
        }
        
        Object resourceGO = Resources.Load("prefabs/components/EnvironmentObjectShadow");
        if (resourceGO == null)
        {
            Debug.Log("could not load prefab EnvironmentObjectShadow");
            return;
        }

        // The shadow is spawned at the current position, so callers that move this object later
        // must call PositionChanged to carry the shadow along.
        Vector3 pos = gameObject.transform.position;

        _goEnvironmentShadow = (GameObject)Instantiate(resourceGO, pos, Quaternion.identity);

        Sprite sprite = AssetManager.GetSprite(_spriteSheetFolder, _spriteSheetName, indexID);
        SpriteRenderer spriteRenderer = _goEnvironmentShadow.gameObject.GetComponent<SpriteRenderer>();        
        spriteRenderer.sprite = sprite;
    }

    protected void ShadowRemove()
    {

    }

    protected void ShadowUpdate()
    {

    }

	void Start () 
	{
	
	}
}
