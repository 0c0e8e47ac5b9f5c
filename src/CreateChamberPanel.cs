/*
 * Window for creating a chamber, a room of type RoomType.Room. Whenever it is shown it proposes a
 * random name and lists saved *.mapsave files from IOUtils.GetSavesNames as ChamberUnit rows.
 * Create generates the island into Map.instance, then asks PhotonController for a room with an
 * empty password, false as the third argument, building allowed and the default player limit.
 */
using System;
using System.IO;
using UnityEngine;
using EZData;

public class CreateChamberPanel : Context
{
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible
    {
        get { return VisibleProperty.GetValue(); }
        // The setter always runs OnChangeVisible, even when the value is unchanged, so setting
        // true again rebuilds the save list.
        set
        {
            VisibleProperty.SetValue(value);
            OnChangeVisible();
        }
    }

    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Collection<ChamberUnit> _privateRooms = new Collection<ChamberUnit>(false);
    public Collection<ChamberUnit> Rooms { get { return _privateRooms; } }

    void OnChangeVisible()
    {
        if (!Visible)
        {
            return;
        }

        Name = "chamber " + UnityEngine.Random.Range(0, 1000);
                
        Rooms.Clear();
        var paths = IOUtils.GetSavesNames("*.mapsave");

        foreach (var path in paths)
        {
            // Only the file name is kept, without its directory. Name drops everything from the
            // last ".mapsave" on, so "home.mapsave" gives "home", while Path keeps "home.mapsave".
            var fname = new FileInfo(path).Name;

            Rooms.Add(new ChamberUnit { Name = fname.Substring(0, fname.LastIndexOf(".mapsave")), Path = fname });
        }
    }

    public void Create()
    {
        Debug.Log("Room Chamber " + Name);
        CloseClick();

        // The island is generated before the room is created, so Map.instance is filled by the
        // time CreateRoom runs.
        IslandGeneratorTexture.inst.island.Generate(Map.instance);
        PhotonController.instance.roomData.type = RoomType.Room;
        PhotonController.instance.roomData.name = Name;
        PhotonController.instance.CreateRoom(Name, string.Empty, false, true, PhotonController.MAX_PLAYERS);
	}

    public void CloseClick()
    {
        Visible = false;
    }
}
