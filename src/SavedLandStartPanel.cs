/*
 * Starts a room from one of LandsPanel's three saved slots, using an optional password. LandsPanel
 * sets loadedMap and shows this panel; StartRoom reads that slot's stored map and name, loads the
 * map and creates a Land room.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class SavedLandStartPanel : Context
{
    /// <summary>
    /// Each value maps to the PlayerPrefs key suffix 1, 2 or 3 used by LandsPanel.
    /// </summary>
    public enum Map
    {
        map1,
        map2,
        map3
    }
	
    /// <summary>
    /// Defaults to map1 (value 0) until LandsPanel assigns a slot.
    /// </summary>
    public Map loadedMap;
	
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); OnChangeVisible(); } }

    readonly Property<string> _privatePasswordProperty = new Property<string>();
    public Property<string> PasswordProperty { get { return _privatePasswordProperty; } }
    public string Password { get { return PasswordProperty.GetValue(); } set { PasswordProperty.SetValue(value); } }

    public void CloseClick()
    {
        Visible = false;
    }

    protected void OnChangeVisible()
    {
        if (!Visible)
            return;
    }

    /// <summary>
    /// Picks the keys for the chosen slot. If the slot's "map" key is empty (never saved), no map
    /// is loaded and no room is created; the panel just closes.
    /// </summary>
    public void StartRoom()
    {
        string map = string.Empty;
        string mapname = string.Empty;

        // The three checks are separate ifs. Only the one that matches loadedMap fills map and
        // mapname; any other value leaves both empty.
        if (loadedMap == Map.map1)
        {
            map = PlayerPrefs.GetString("map1");
            mapname = PlayerPrefs.GetString("name1");
        }
        if (loadedMap == Map.map2)
        {
            map = PlayerPrefs.GetString("map2");
            mapname = PlayerPrefs.GetString("name2");
        }
        if (loadedMap == Map.map3)
        {
            map = PlayerPrefs.GetString("map3");
            mapname = PlayerPrefs.GetString("name3");
        }

        if (map.Length > 0)
        {
            LoadMap.Load(map);
            // roomData type and name are set before CreateRoom, matching the order ChamberUnit
            // uses for Room-type rooms.
            PhotonController.instance.roomData.type = RoomType.Land;
            PhotonController.instance.roomData.name = mapname;
            // The room uses the slot's saved name and the same player limit as the other room entry
            // points.
            PhotonController.instance.CreateRoom(mapname, Password, true, true, PhotonController.MAX_PLAYERS);
        }
        CloseClick();
    }
}
