/*
 * Builds, saves and culls the stadium objects of a level. Levels are read from XML under the
 * Levels/ path, and each entry becomes a prefab loaded from Resources, named and parented under
 * this manager, with its StadiumObject tracked. SaveLevelAsXml writes the children back in the
 * same form, a game Restart event refreshes every tracked object, and LateUpdate enables only
 * those near the camera's view. Awake creates the tracking list and Start caches the main camera,
 * so culling does nothing until a camera is found.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public struct Data
{
	public List<int> Score;

	/// <summary>
	/// Gives Score a new empty list; before this the field is null.
	/// </summary>
	public void Reset()
	{
		Score = new List<int>();
	}
}

public class StadiumObjectMngr : MonoManager<StadiumObjectMngr>
{
	private Camera				m_camera;
	private Transform			m_camTransform;
	List<StadiumObject>			m_stadiumObjects;
	private float				STAD_OBJ_ALLLOW = 5.0f;	// to allow some gap from camera boundaries when calcualting
														// the visibility of the objects

	public static StadiumObjectMngr GetEditorInstance()
	{
		// Returns the manager already in the scene, or creates one if none exists.
		StadiumObjectMngr instance = FindObjectOfType<StadiumObjectMngr>();
		
		if(instance == null) 
		{
			instance = Utilities.InstantiateManager <StadiumObjectMngr>("StadiumObjectMngr", null);
		}
		
		return instance;
    }

    // Events
    //---------------------------------------------------
    void OnEnable()
    {
        InGameEventListener.updateGameState += UpdateGameState;
    }

    void OnDisable()
    {
        InGameEventListener.updateGameState -= UpdateGameState;
    }

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		m_stadiumObjects = new List<StadiumObject>();
	}

	void Start()
	{
		m_camera = Camera.main;

		if(m_camera != null)
		{
			m_camTransform = m_camera.transform;
		}
	}

    void UpdateGameState(int p_gameState)
    {
        GameState gameState = (GameState)p_gameState;
        if (gameState == GameState.Restart)
        {
            Refresh();
        }
    }

	/// <summary>
	/// Only counts the objects in the level file and creates none; 0 means an empty level or a
	/// failed load.
	/// </summary>
	public int PreloadLevelFromXml(string p_strPath)
    {
		if (p_strPath == null)
		{
			Debug.LogError("Cannot load Xml from path: " + p_strPath);
			return 0;
        }

		LevelDataXml levelData = LevelDataXml.Load("Levels/" + p_strPath);
		if (levelData == null) 
		{
			Debug.LogError("Cannot load Level Data from: " + p_strPath);
			return 0;
		}

		return levelData.stadiumObjects.Length;
    }

	public void LoadLevelFromXml(string p_strPath)
    {
		if (p_strPath == null) 
		{
			Debug.LogError("Cannot load Xml from path: " + p_strPath);
			return;
		}

		LevelDataXml levelData = LevelDataXml.Load("Levels/" + p_strPath);
		if (levelData == null) 
		{
			Debug.LogError("Cannot load Level Data from: " + p_strPath);
			return;
		}

		// Only the tracking list is cleared; child objects from an earlier load stay in the scene.
		if(m_stadiumObjects != null)
		{
			m_stadiumObjects.Clear();
		}

		// create objects
		foreach (var soData in levelData.stadiumObjects) 
		{
			GameObject	obj	= Create(soData);
			var stadObj	= obj.GetComponent<StadiumObject>();
			// Objects whose prefab has no StadiumObject are placed but not tracked, so they are
			// neither refreshed nor culled.
			if(stadObj != null)
			{
				if (m_stadiumObjects != null)
				{
					m_stadiumObjects.Add(stadObj);
				}
			}
		}

		levelData	= null;
    }

    public void UnloadLevel()
    {
		// Destroying the manager's object also destroys the objects parented under it, and the
		// shared instance reference is cleared with it.
		DestroyImmediate(gameObject);
		s_instance = null;
    }

    public void SaveLevelAsXml(string p_path)
    {
		var levelData = new LevelDataXml();

		// extract objects
		var objsData = new LevelDataXml.StadiumObjectData[transform.childCount];
		var id = 0;
		foreach (Transform child in transform) 
		{
			var newObjData				= new LevelDataXml.StadiumObjectData ();
			StadiumObject	pStadObj	= child.GetComponent<StadiumObject>();
			newObjData.id				= id;
			newObjData.name				= child.name;
			newObjData.pos				= child.position;
			newObjData.rot				= child.rotation.eulerAngles.z;
			newObjData.scale			= child.localScale;
			newObjData.speedToTrigger	= pStadObj.SpeedToTrigger;
			newObjData.speedToDestroy	= pStadObj.SpeedToDestroy;
			newObjData.hasBounce		= pStadObj.HasBounce;
			newObjData.bouncePower		= pStadObj.BouncePower;
			newObjData.bounceAngle		= pStadObj.BounceAngle;
			newObjData.coinsReward		= pStadObj.RewardCoins;
			newObjData.pointsReward		= pStadObj.RewardPoints;
			newObjData.collisionWillStay	= pStadObj.CollisionWillStay;
			objsData[id]				= newObjData;
			id++;
        }
		levelData.stadiumObjects = objsData;

		// save to xml file
		LevelDataXml.Save("Levels/" + p_path, levelData);
		levelData = null;
    }

	public GameObject Create(LevelDataXml.StadiumObjectData p_data) 
	{
		var newObj									= Create (p_data.name);
		newObj.transform.position					= p_data.pos;
		newObj.transform.rotation					= Quaternion.Euler(0.0f, 0.0f, p_data.rot);
		newObj.transform.localScale					= p_data.scale;
		return newObj;
	}
	
	public GameObject Create(string p_name, Vector2 p_position, float p_rotation) 
	{
		var newObj									= Create (p_name);
		newObj.transform.position					= p_position;
		newObj.transform.rotation					= Quaternion.Euler(0.0f, 0.0f, p_rotation);	
		return newObj;
	}

	private GameObject Create(string p_name) 
	{
		var resourceLocation						= "Prefabs/GameScreen/StadiumObjects/" + p_name;
		Object newPrefab							= Resources.Load(resourceLocation);
		if (newPrefab != null) 
		{
			var newGameObj							= Instantiate(newPrefab) as GameObject;
			// Replacing the name Instantiate gives the clone keeps it equal to the prefab name, so
			// SaveLevelAsXml writes a name this method can load again.
			newGameObj.name							= p_name;
			newGameObj.transform.parent				= transform;
			return newGameObj;
		}
		else 
		{
			Debug.LogError("Cannot load object: " + resourceLocation);
		}

		return null;
	}

    public void Refresh()
    {
        foreach (StadiumObject obj in m_stadiumObjects)
        {
            obj.Refresh ();
        }
    }

	void LateUpdate()
	{
		if(m_camera == null) 
		{
			return;
		}

		// With orthographic size 10 and aspect 1.5 the view is 20 by 30; halved and widened by the
		// 5-unit margin, objects within 20 units horizontally and 15 vertically of the camera stay
		// enabled.
		float frustumHeight				= m_camera.orthographicSize * 2.0f;	// full vertical size
		float frustumWidth				= frustumHeight * m_camera.aspect;		// full horizontal size
		
		frustumWidth					*= 0.5f;								// half horizontal size
		frustumHeight					*= 0.5f;								// half vertical size

		frustumWidth					+= STAD_OBJ_ALLLOW;						// expand size with a constant 
		frustumHeight					+= STAD_OBJ_ALLLOW;						// to make sure it's not too close to the edge of cam
		
		Vector2 cameraPos				= m_camTransform.position;
		
		// Every tracked object is treated as a SceneryObject when enabling or disabling it.
		foreach(StadiumObject obj in m_stadiumObjects) 
		{
			Vector2 objPos				= obj.transform.position;
			if (objPos.x > cameraPos.x - frustumWidth && objPos.x < cameraPos.x + frustumWidth &&
				objPos.y > cameraPos.y - frustumHeight && objPos.y < cameraPos.y + frustumHeight)
			{
				(obj as SceneryObject).EnableObject(true);					// this is in camera frustum, set visible
			}
			else 
			{
				(obj as SceneryObject).EnableObject(false);					// not in sight, deactivate
			}
		}
	}
}
