/*
 * Window for picking one of three standard maps and creating a land room from it. RefreshLand
 * loads the maps through LoadMap and fills each slot's screenshot texture and name. Use1–Use3 mark
 * one slot as chosen, keep its map data in map and derive the room name from the slot name. Create
 * loads that data and asks PhotonController to create a Land room with the name, password, build
 * flag and player limit. Show calls RefreshLand before OnChangeVisible because the preselection in
 * OnChangeVisible reads Name1.
 */
using System;

using UnityEngine;
using EZData;

public class CardsPanel : Context
{
    /// <summary>
    /// Обязательно для асоциации виджета
    /// </summary>
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    /// <summary>
    /// The three VisibleChosen flags drive the selection highlight of each slot. VisibleChosenMap
    /// keeps exactly one of them true, and CleanData clears all three.
    /// </summary>
    private readonly Property<bool> _privateVisibleChosen1 = new Property<bool>();
    public Property<bool> VisibleChosen1Property { get { return _privateVisibleChosen1; } }
    public bool VisibleChosen1 { get { return VisibleChosen1Property.GetValue(); } set { VisibleChosen1Property.SetValue(value); } }
    private readonly Property<bool> _privateVisibleChosen2 = new Property<bool>();
    public Property<bool> VisibleChosen2Property { get { return _privateVisibleChosen2; } }
    public bool VisibleChosen2 { get { return VisibleChosen2Property.GetValue(); } set { VisibleChosen2Property.SetValue(value); } }
    private readonly Property<bool> _privateVisibleChosen3 = new Property<bool>();
    public Property<bool> VisibleChosen3Property { get { return _privateVisibleChosen3; } }
    public bool VisibleChosen3 { get { return VisibleChosen3Property.GetValue(); } set { VisibleChosen3Property.SetValue(value); } }

    private readonly Property<int> _privateChangedMapProperty = new Property<int>();
    public Property<int> ChangedMapProperty { get { return _privateChangedMapProperty; } }
    public int ChangedMap { get { return ChangedMapProperty.GetValue(); } set { ChangedMapProperty.SetValue(value); } }

    /// <summary>
    /// Raw map data of the chosen slot, copied from LoadMap.mapData by Use1–Use3 and handed to
    /// LoadMap.Load in Create. It stays empty until a slot is picked.
    /// </summary>
    string map = string.Empty;

    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<string> _privatePasswordProperty = new Property<string>();
    public Property<string> PasswordProperty { get { return _privatePasswordProperty; } }
    public string Password { get { return PasswordProperty.GetValue(); } set { PasswordProperty.SetValue(value); } }

    private readonly Property<bool> _privateCanBuildProperty = new Property<bool>();
    public Property<bool> CanBuildProperty { get { return _privateCanBuildProperty; } }
    public bool CanBuild { get { return CanBuildProperty.GetValue(); } set { CanBuildProperty.SetValue(value); } }

    private readonly Property<int> _privateMaxPlayersProperty = new Property<int>();
    public Property<int> MaxPlayersProperty { get { return _privateMaxPlayersProperty; } }
    public int MaxPlayers { get { return MaxPlayersProperty.GetValue(); } set { MaxPlayersProperty.SetValue(value); } }

    /// <summary>
    /// Name1–Name3 and Texture1–Texture3 are the per-slot labels and screenshots written by
    /// RefreshLand for slots 0–2 of LoadMap.
    /// </summary>
    private readonly Property<string> _privateName1Property = new Property<string>();
    public Property<string> Name1Property { get { return _privateName1Property; } }
    public string Name1 { get { return Name1Property.GetValue(); } set { Name1Property.SetValue(value); } }
    private readonly Property<string> _privateName2Property = new Property<string>();
    public Property<string> Name2Property { get { return _privateName2Property; } }
    public string Name2 { get { return Name2Property.GetValue(); } set { Name2Property.SetValue(value); } }
    private readonly Property<string> _privateName3Property = new Property<string>();
    public Property<string> Name3Property { get { return _privateName3Property; } }
    public string Name3 { get { return Name3Property.GetValue(); } set { Name3Property.SetValue(value); } }

    private readonly Property<Texture2D> _privateTexture1Property = new Property<Texture2D>();
    public Property<Texture2D> Texture1Property { get { return _privateTexture1Property; } }
    public Texture2D Texture1 { get { return Texture1Property.GetValue(); } set { Texture1Property.SetValue(value); } }
    private readonly Property<Texture2D> _privateTexture2Property = new Property<Texture2D>();
    public Property<Texture2D> Texture2Property { get { return _privateTexture2Property; } }
    public Texture2D Texture2 { get { return Texture2Property.GetValue(); } set { Texture2Property.SetValue(value); } }
    private readonly Property<Texture2D> _privateTexture3Property = new Property<Texture2D>();
    public Property<Texture2D> Texture3Property { get { return _privateTexture3Property; } }
    public Texture2D Texture3 { get { return Texture3Property.GetValue(); } set { Texture3Property.SetValue(value); } }


    /// <summary>
    /// RefreshLand must come first: OnChangeVisible ends with Use1, which builds the room name from
    /// Name1.
    /// </summary>
    public void Show()
    {
        Visible = true;
        RefreshLand();
        OnChangeVisible();
    }
    
    /// <summary>
    /// Resets the form every time it runs: a random name with a number from 0 to 999, building
    /// allowed, no password, and the player limit from PhotonController.MAX_PLAYERS. The closing
    /// Use1 then replaces the random name with the slot-1 name.
    /// </summary>
    public void OnChangeVisible()
    {
        Visible = true;

        Name = "Random room name " + UnityEngine.Random.Range(0, 1000);
        CanBuild = true;
        // Passes the starting build flag to CreateRoomHelper so its toggle starts in step with
        // CanBuild.
        CreateRoomHelper.inst.OnChangeBuildToggle(CanBuild);
        Password = null;
        MaxPlayers = PhotonController.MAX_PLAYERS;

        Use1();
    }

    public void CloseClick()
    {
        Visible = false;
    }

    /// <summary>
    /// Fills the three slots from LoadMap after GetStandartMapsLoad has loaded them. A slot with
    /// non-empty map data gets its screenshot and map name; a slot without data gets the localized
    /// "Empty" label as its name.
    /// </summary>
    public void RefreshLand()
    {
        LoadMap.GetStandartMapsLoad();

        if (LoadMap.mapData[0] != null && LoadMap.mapData[0].Length > 0)
        {
            // The screenshot is stored as a base64 string. It is decoded to bytes and turned into
            // a texture, and Convert.FromBase64String throws if the string is not valid base64.
            Texture1 = ScreenShot.GetScreen(Convert.FromBase64String(LoadMap.mapScreenShot[0]));
            Name1 = LoadMap.mapName[0];
        }
        else
        {
            Name1 = Localization.Get("Empty");
        }

        if (LoadMap.mapData[1] != null && LoadMap.mapData[1].Length > 0)
        {
            Texture2 = ScreenShot.GetScreen(Convert.FromBase64String(LoadMap.mapScreenShot[1]));
            Name2 = LoadMap.mapName[1];
        }
        else
        {
            Name2 = Localization.Get("Empty");
        }

        if (LoadMap.mapData[2] != null && LoadMap.mapData[2].Length > 0)
        {
            Texture3 = ScreenShot.GetScreen(Convert.FromBase64String(LoadMap.mapScreenShot[2]));
            Name3 = LoadMap.mapName[2];
        }
        else
        {
            Name3 = Localization.Get("Empty");
        }
    }

    /// <summary>
    /// Selects slot 1, keeps its map data and names the room after it. For example, Name1 "Forest"
    /// with a random value of 417 gives "Forest 417". Random.Range with integer bounds excludes the
    /// upper bound, so the number is 0–999.
    /// </summary>
    public void Use1()
    {
        VisibleChosenMap(1);

        map = LoadMap.mapData[0];
        Name = Name1 + " " + UnityEngine.Random.Range(0, 1000);
        UnityEngine.Debug.Log(Name);
    }

    /// <summary>
    /// Same as Use1 for slot 2, reading index 1 of LoadMap.
    /// </summary>
    public void Use2()
    {
        VisibleChosenMap(2);

        map = LoadMap.mapData[1];
        Name = Name2 + " " + UnityEngine.Random.Range(0, 1000);
        UnityEngine.Debug.Log(Name);
    }

    /// <summary>
    /// Same as Use1 for slot 3, reading index 2 of LoadMap.
    /// </summary>
    public void Use3()
    {
        VisibleChosenMap(3);

        map = LoadMap.mapData[2];
        Name = Name3 + " " + UnityEngine.Random.Range(0, 1000);
        UnityEngine.Debug.Log(Name);
    }

    /// <summary>
    /// Leaves this window for CreateRoomPanel, the generated-island way of creating a room.
    /// </summary>
    public void Use4()
    {
        CloseClick();

        Ngui.inst.CreateRoomPanel.Visible = true;
    }

    /// <summary>
    /// The window is closed first. The chosen map data is then loaded before the room is created.
    /// The room type and name are set on roomData before CreateRoom, so they are in place when the
    /// room is made.
    /// </summary>
    public void Create()
    {
        UnityEngine.Debug.Log("Room Mame " + Name);
        CloseClick();

        LoadMap.Load(map);
        PhotonController.instance.roomData.type = RoomType.Land;
        PhotonController.instance.roomData.name = Name;
        PhotonController.instance.CreateRoom(Name, Password, true, CanBuild, MaxPlayers);
    }

    /// <summary>
    /// Clears the name and removes the highlight from all three slots.
    /// </summary>
    public void CleanData()
    {
        Name = string.Empty;

        VisibleChosen1 = false;
        VisibleChosen2 = false;
        VisibleChosen3 = false;
    }

    /// <summary>
    /// Maps a slot number from 1 to 3 to its highlight flag. Any other number falls back to slot 1.
    /// </summary>
    void VisibleChosenMap(int a)
    {
        switch (a)
        {
            case 1:
                VisibleChosen1 = true;
                VisibleChosen2 = false;
                VisibleChosen3 = false;
                break;

            case 2:
                VisibleChosen1 = false;
                VisibleChosen2 = true;
                VisibleChosen3 = false;
                break;

            case 3:
                VisibleChosen1 = false;
                VisibleChosen2 = false;
                VisibleChosen3 = true;
                break;

            default:
                VisibleChosen1 = true;
                VisibleChosen2 = false;
                VisibleChosen3 = false;
                break;
        }
    }
}
