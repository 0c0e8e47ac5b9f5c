/*
 * Tracks placed map objects and the catalogue of placeable assets. Awake indexes the
 * inspector-filled asset list by id and by group name. Placed objects live in a dictionary keyed
 * only by their position's x, so every lookup, move and removal goes through that x. Creation and
 * purchase are handed to PhotonController and ArnumServer, while editable and isNew describe the
 * object being edited, whose rotation Update copies from the edit panel each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MapObject
{
	public int type;
	public int rotation;
	public Vector3 position;
	public GameObject go;
}

public class MapObjectData
{
	public int id;
	public int group;
}

public class MapObjectController :  MonoBehaviour
{
	public const int      REMOVE_BLOCK = int.MaxValue;

	public Texture2D      removeIcon;

	public static
		MapObjectController        inst;

	public Dictionary<string, List<MapObjectAsset>>
								    groups = new Dictionary<string, List<MapObjectAsset>>();

	public Dictionary<int, MapObjectAsset>
								    mapObjectAssets = new Dictionary<int, MapObjectAsset>();

	public List<MapObjectAsset>
                                    mapObjectAssetsListTemp = new List<MapObjectAsset>();

	public int					    currentBlock = -1;

	public int                      idSpawner = -1;

	/// <summary>
	/// Two objects with the same x cannot both be stored: Add throws for the second, and a lookup
	/// by x ignores y and z.
	/// </summary>
	Dictionary<float, MapObject>
		                            objectDic;

	public Dictionary<float, MapObject>.ValueCollection objectList { get { return objectDic.Values; } }

	void Awake ()
    {
		inst = this;
		objectDic = new Dictionary<float, MapObject>();
		foreach (MapObjectAsset asset in mapObjectAssetsListTemp) {
			// A later asset with a repeated id replaces the earlier one here, yet both are still
			// added to their group's list.
			mapObjectAssets[asset.id] = asset;
			if (!groups.ContainsKey(asset.group))
				groups[asset.group] = new List<MapObjectAsset>();
			groups[asset.group].Add(asset);
		}
	}

	public void AddObject (MapObject obj)
	{
		objectDic.Add(obj.position.x, obj);
	}

    public void RemoveObject (MapObject obj)
	{
		objectDic.Remove(obj.position.x);
    }

    public void ClearObjects()
    {
        objectDic.Clear();
    }

	public void FindAndRemoveObject (Vector3 prevpos)
	{
		MapObject obj = FindObject(prevpos);
		if (obj == null)
			return;
		
        GameObject.Destroy(obj.go);

        RemoveObject(obj);
    }

    void Update()
    {
        if (inst.editable != null)
        {
            // Rounds the panel's rotation to whole degrees, e.g. 89.6 becomes 90, and turns the
            // object only about the vertical axis.
            int rot = Mathf.RoundToInt(Ngui.inst.EditObjectPanel.Rotation);
            inst.editable.transform.eulerAngles = new Vector3(0, rot, 0);
        }
    }

    /// <summary>
    /// True only while the edited object has a child PlayerAction that is busy; with nothing being
    /// edited it is false.
    /// </summary>
    public bool IsLockEditable { get { return editable == null ? false : !CanEditObject(editable); } }

    public GameObject editable;
	public bool		  isNew;

	public bool CanEditObject (GameObject go)
	{
        PlayerAction[] actions = go.GetComponentsInChildren<PlayerAction>();

        foreach (var action in actions)
        {
            if (action.isBusy)
                return false;
        }

        return true;
    }

	public GameObject[] GetObjectsByType (int type)
	{
		var result = new List<GameObject>();

		foreach (var obj in objectList)
			if (obj.type == type)
				result.Add(obj.go);

		return result.ToArray();
	}

	public void CreateObject (Vector3 pos)
	{
		Debug.Log("Pos " + pos.ToString());
		CreateObjectInst(currentBlock, pos, 0);
    }

	public void CreateObjectInst (int type, Vector3 pos, int rotation)
	{
		PhotonController.instance.CreateObjectInst(type, pos, rotation, true);
	}

	public MapObject FindObject (Vector3 pos)
	{
		MapObject obj;
		objectDic.TryGetValue(pos.x, out obj);
		if (obj != null)
			return obj;
		Debug.LogError("Object no finded");
		return null;
	}

	public void ApplyChange (Vector3 prevpos, Vector3 pos, int rot)
    {
		MapObject obj = FindObject(prevpos);
		if (obj == null)
		{
			return;
		}
		obj.position = pos;
		obj.rotation = rot;
		obj.go.transform.position = pos;
		obj.go.transform.eulerAngles = new Vector3(0, rot, 0);

		// Removing the old key and adding the new one re-files the object under its new x; if
		// another object already sits at pos.x, Add throws after the transform has already moved.
		objectDic.Remove(prevpos.x);
		objectDic.Add(pos.x, obj);
    }

	public void TryBuyObject (GameObject obj, Action onSuccess, Action onFail)
	{
		var type = obj.GetComponent<ReferenceMapObject>().mo.type;

        ArnumServer.instance.TryBuyObject(type, onSuccess, onFail);
	}
}

[Serializable]
public class MapObjectAsset
{
	public int       id;
	public string	 name;
	public string	 group;
	public bool		 active;
	public bool		 hit;
	public bool      isNew;
	public int		 silver;
	public int		 gold;
	public Texture2D image;
}
