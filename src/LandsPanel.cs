/*
 * Drives a three-slot save/load screen for lands stored in PlayerPrefs. Slot n uses the keys
 * "map"+n, "name"+n, "date"+n and "texture"+n. Show chooses the mode and refreshes the slot
 * previews. In load mode a slot click hands the slot to SavedLandStartPanel. In save mode it
 * exports the current map and a screenshot into that slot. CloseClick always runs at the end of a
 * slot click and returns to scene 0 when the panel was opened with saveAndExit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EZData;
using UnityEngine;

[ExcludeFromCodeCoverage]
public class LandsPanel : Context
{
    /// <summary>
    /// Plain field, not bound; set by Show and read only by CloseClick.
    /// </summary>
    bool saveAndExit;
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }
    readonly Property<bool> _privateIsLoadProperty = new Property<bool>();
    public Property<bool> IsLoadProperty { get { return _privateIsLoadProperty; } }
    public bool IsLoad { get { return IsLoadProperty.GetValue(); } set { IsLoadProperty.SetValue(value); } }
    readonly Property<string> _privateName1Property = new Property<string>();
    public Property<string> Name1Property { get { return _privateName1Property; } }
    public string Name1 { get { return Name1Property.GetValue(); } set { Name1Property.SetValue(value); } }
    readonly Property<string> _privateName2Property = new Property<string>();
    public Property<string> Name2Property { get { return _privateName2Property; } }
    public string Name2 { get { return Name2Property.GetValue(); } set { Name2Property.SetValue(value); } }
    readonly Property<string> _privateName3Property = new Property<string>();
    public Property<string> Name3Property { get { return _privateName3Property; } }
    public string Name3 { get { return Name3Property.GetValue(); } set { Name3Property.SetValue(value); } }
    readonly Property<Texture2D> _privateTexture1Property = new Property<Texture2D>();
    public Property<Texture2D> Texture1Property { get { return _privateTexture1Property; } }
    public Texture2D Texture1 { get { return Texture1Property.GetValue(); } set { Texture1Property.SetValue(value); } }
    readonly Property<Texture2D> _privateTexture2Property = new Property<Texture2D>();
    public Property<Texture2D> Texture2Property { get { return _privateTexture2Property; } }
    public Texture2D Texture2 { get { return Texture2Property.GetValue(); } set { Texture2Property.SetValue(value); } }
    readonly Property<Texture2D> _privateTexture3Property = new Property<Texture2D>();
    public Property<Texture2D> Texture3Property { get { return _privateTexture3Property; } }
    public Texture2D Texture3 { get { return Texture3Property.GetValue(); } set { Texture3Property.SetValue(value); } }
    readonly Property<string> _privateRoomNameProperty = new Property<string>();
    public Property<string> RoomNameProperty { get { return _privateRoomNameProperty; } }
    public string RoomName { get { return RoomNameProperty.GetValue(); } set { RoomNameProperty.SetValue(value); } }
    
    /// <summary>
    /// Visible and IsLoad are set before RefreshLand, so the slot texts match the mode. MenuPanel
    /// opens it with (true); MsgSaveLandPanel opens it with (false, true).
    /// </summary>
    public void Show(bool isLoad, bool saveAndExit = false)
    {
        Visible = true;
        IsLoad = isLoad;        
        RefreshLand();
        
        this.saveAndExit = saveAndExit;
    }

    /// <summary>
    /// Asks Photon for a fresh room list, then reads each slot's keys. A slot counts as filled only
    /// when its "map" key is non-empty.
    /// </summary>
    public void RefreshLand()
    {
        PhotonController.instance.RefreshRoomList(true);

        string map = PlayerPrefs.GetString("map1");
        if(map.Length > 0)
        {
            // The stored preview is a base64 string. It is decoded to bytes and turned into a
            // texture by ScreenShot.GetScreen.
            Texture1 = ScreenShot.GetScreen(Convert.FromBase64String(PlayerPrefs.GetString("texture1")));
            Name1 = PlayerPrefs.GetString("name1");
        }
        else
        {
            // An empty slot shows the localized "Empty" text. Its Texture is left as it was, not
            // cleared.
            Name1 = Localization.Get("Empty");
        }

        map = PlayerPrefs.GetString("map2");
        if (map.Length > 0)
        {
            Texture2 = ScreenShot.GetScreen(Convert.FromBase64String(PlayerPrefs.GetString("texture2")));
            Name2 = PlayerPrefs.GetString("name2");
        }
        else
        {
            Name2 = Localization.Get("Empty");
        }

        map = PlayerPrefs.GetString("map3");
        if (map.Length > 0)
        {
            Texture3 = ScreenShot.GetScreen(Convert.FromBase64String(PlayerPrefs.GetString("texture3")));
            Name3 = PlayerPrefs.GetString("name3");
        }
        else
        {
            Name3 = Localization.Get("Empty");
        }
    }
	
    /// <summary>
    /// With saveAndExit true, closing leaves the level through Application.LoadLevel(0) even if
    /// nothing was saved.
    /// </summary>
    public void CloseClick()
    {
        Visible = false;
        if(saveAndExit)
        {
            Application.LoadLevel(0);
        }
    }
	
    /// <summary>
    /// In load mode this sets SavedLandStartPanel.loadedMap to map1 and shows that panel. In save
    /// mode it writes slot 1 and refreshes the previews. Either way CloseClick hides this panel
    /// afterwards.
    /// </summary>
    public void Use1()
    {
        if(IsLoad)
        {
            Ngui.inst.SavedLandStartPanel.Visible = true;
            Ngui.inst.SavedLandStartPanel.loadedMap = SavedLandStartPanel.Map.map1;
        }
        else
        {
            Debug.Log("Save map 1");
            // Slot 1 exports the map before writing the name, date and screenshot keys.
            SaveMap("1");
            PlayerPrefs.SetString("name1", RoomName);
            // DateTime.Now.ToString() uses the current culture's format. This panel writes the key
            // but does not read it.
            PlayerPrefs.SetString("date1", DateTime.Now.ToString());
            PlayerPrefs.SetString("texture1", Convert.ToBase64String(ScreenShot.GetScreenshot()));
            RefreshLand();
        }
        
        CloseClick();
    }
	
    /// <summary>
    /// Same flow as Use1 for slot 2, but here the metadata and screenshot are written before the
    /// map is exported.
    /// </summary>
    public void Use2()
    {
        if(IsLoad)
        {
            Ngui.inst.SavedLandStartPanel.Visible = true;
            Ngui.inst.SavedLandStartPanel.loadedMap = SavedLandStartPanel.Map.map2;
        }
        else
        {
            Debug.Log("Save map 2");
            PlayerPrefs.SetString("name2", RoomName);
            PlayerPrefs.SetString("date2", DateTime.Now.ToString());
            PlayerPrefs.SetString("texture2", Convert.ToBase64String(ScreenShot.GetScreenshot()));
            SaveMap("2");
            RefreshLand();
        }
        
        CloseClick();
    }
	
    /// <summary>
    /// Same flow as Use2 for slot 3.
    /// </summary>
    public void Use3()
    {
        if(IsLoad)
        {
            Ngui.inst.SavedLandStartPanel.Visible = true;
            Ngui.inst.SavedLandStartPanel.loadedMap = SavedLandStartPanel.Map.map3;
        }
        else
        {
            Debug.Log("Save map 3");
            PlayerPrefs.SetString("name3", RoomName);
            PlayerPrefs.SetString("date3", DateTime.Now.ToString());
            PlayerPrefs.SetString("texture3", Convert.ToBase64String(ScreenShot.GetScreenshot()));
            SaveMap("3");
            RefreshLand();
        }
        
        CloseClick();
    }
	
    /// <summary>
    /// Exports the current BlockSet and Map to bytes with MapSaver.Export and stores them
    /// base64-encoded under "map"+mapid. That is the key RefreshLand and SavedLandStartPanel check.
    /// </summary>
    void SaveMap(string mapid)
    {
        float time0 = Time.realtimeSinceStartup;
        byte[] bytes = MapSaver.Export(BlockSet.instance, Map.instance);
        float time1 = Time.realtimeSinceStartup;
        Debug.Log("Time1 " + (time1 - time0));
        // Base64 grows the data to 4*ceil(n/3) characters; for example, 3000 bytes become a
        // 4000-character PlayerPrefs string.
        string str = Convert.ToBase64String(bytes);
        Debug.Log("Base64 string length " + str.Length);
        PlayerPrefs.SetString("map" + mapid, str);
        time1 = Time.realtimeSinceStartup;

        // Logs the size in MiB: 2097152 bytes logs as 2. The second time covers export, encoding
        // and the PlayerPrefs write.
        Debug.Log("Size " + bytes.Length / (1024f * 1024f));
        Debug.Log("Time " + (time1 - time0) );
    }
}
