/*
 * Window for creating a land room from a procedurally generated island. Showing it resets the form
 * to its defaults. The arrow buttons shift the island noise offset and Plus/Minus zoom around the
 * fixed point mouse, each one then redrawing the preview through
 * IslandGeneratorTexture.UpdatePreview. Create generates the island into Map.instance and creates
 * a Land room with the entered name, password, build flag and player limit.
 */
using System;
using UnityEngine;
using EZData;

/// <summary>
/// Модель данных и контроллер окна Modal Dialog.
/// </summary>
public class CreateRoomPanel : Context {
    /// <summary>
    /// Обязательно для асоциации виджета
    /// </summary>
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } 
        // The setter always calls OnChangeVisible, which does work only when the window becomes
        // visible.
        set
        {
            VisibleProperty.SetValue(value);
            OnChangeVisible();
        }
    }

    private readonly Property<bool> _privateCanBuildProperty = new Property<bool>();
    public Property<bool> CanBuildProperty { get { return _privateCanBuildProperty; } }
    public bool CanBuild { get { return CanBuildProperty.GetValue(); } set { CanBuildProperty.SetValue(value); } }

    public void CloseClick()
    {
        Visible = false;
    }

    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<string> _privatePasswordProperty = new Property<string>();
    public Property<string> PasswordProperty { get { return _privatePasswordProperty; } }
    public string Password { get { return PasswordProperty.GetValue(); } set { PasswordProperty.SetValue(value); } }

    private readonly Property<int> _privateMaxPlayersProperty = new Property<int>();
    public Property<int> MaxPlayersProperty { get { return _privateMaxPlayersProperty; } }
    public int MaxPlayers { get { return MaxPlayersProperty.GetValue(); } set { MaxPlayersProperty.SetValue(value); } }

    private readonly Property<Texture2D> _privateTextureProperty = new Property<Texture2D>();
    public Property<Texture2D> TextureProperty { get { return _privateTextureProperty; } }
    public Texture2D Texture { get { return TextureProperty.GetValue(); } set { TextureProperty.SetValue(value); } }

    /// <summary>
    /// Fixed point in noise-input coordinates that Plus and Minus zoom around. Nothing in this
    /// class changes it.
    /// </summary>
    Vector2 mouse = new Vector2(100, 100);

    /// <summary>
    /// Defaults on every show: a random name from 0 to 999, building allowed, null password and
    /// PhotonController.MAX_PLAYERS. The helper toggle is told the starting build flag so it
    /// matches CanBuild.
    /// </summary>
    protected void OnChangeVisible()
    {
        if (!Visible)
        {
            return;
        }

        Name = "Random room name " + UnityEngine.Random.Range(0, 1000);
        CanBuild = true;
        CreateRoomHelper.inst.OnChangeBuildToggle(CanBuild);
        Password = null;
        MaxPlayers = PhotonController.MAX_PLAYERS;        
    }


    public void Create() 
	{
        Debug.Log("Room Mame " + Name);
        CloseClick();

        // The island must be generated before CreateRoom so the map exists when the room starts.
        IslandGeneratorTexture.inst.island.Generate(Map.instance);
        PhotonController.instance.roomData.type = RoomType.Land;
        PhotonController.instance.roomData.name = Name;
        PhotonController.instance.CreateRoom(Name, Password, true, CanBuild, MaxPlayers);
        
	}

	/// <summary>
	/// Subtracting (-1,0) adds 1 to x, so offset (5,3) becomes (6,3). Left lowers x by 1, Up raises
	/// y by 1 and Down lowers y by 1. Each step is one unit of offset whatever the current scale.
	/// </summary>
	public void Right()
	{
        IslandGeneratorTexture.inst.island.noise.offset -= new Vector2(-1,0);
		IslandGeneratorTexture.inst.UpdatePreview();
	}
	public void Left()
	{
        IslandGeneratorTexture.inst.island.noise.offset -= new Vector2(1, 0);
		IslandGeneratorTexture.inst.UpdatePreview();
	}
	public void Up()
	{
		IslandGeneratorTexture.inst.island.noise.offset -= new Vector2(0,-1);
		IslandGeneratorTexture.inst.UpdatePreview();
	}
	public void Down()
	{
		IslandGeneratorTexture.inst.island.noise.offset -= new Vector2(0, 1);
		IslandGeneratorTexture.inst.UpdatePreview();
	}
	/// <summary>
	/// Zooms in by dividing scale by 1.1 while keeping offset + mouse*scale unchanged, so the noise
	/// under mouse stays put. From offset (0,0) and scale 1: offset goes to 100, scale to about
	/// 0.909, and offset to 100 − 90.91 ≈ 9.09 on each axis.
	/// </summary>
	public void Plus()
	{		
        IslandGeneratorTexture.inst.island.noise.offset += mouse * IslandGeneratorTexture.inst.island.noise.scale;
        IslandGeneratorTexture.inst.island.noise.scale /= 1.1f;
        IslandGeneratorTexture.inst.island.noise.offset -= mouse * IslandGeneratorTexture.inst.island.noise.scale;
		IslandGeneratorTexture.inst.UpdatePreview();
	}
	/// <summary>
	/// Inverse of Plus: scale is multiplied by 1.1 with the same fixed point. From offset (0,0) and
	/// scale 1 this gives scale 1.1 and offset −10 on each axis. Plus followed by Minus returns to
	/// the starting state up to float rounding.
	/// </summary>
	public void Minus()
	{
        IslandGeneratorTexture.inst.island.noise.offset += mouse * IslandGeneratorTexture.inst.island.noise.scale;
        IslandGeneratorTexture.inst.island.noise.scale *= 1.1f;
        IslandGeneratorTexture.inst.island.noise.offset -= mouse * IslandGeneratorTexture.inst.island.noise.scale;
		IslandGeneratorTexture.inst.UpdatePreview();
	}
}
