/*
 * Prompts for a name and saves the current map under it. The name field is pre-filled from
 * PhotonController's roomData each time the panel is shown.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class SaveChamberPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    /// <summary>
    /// The setter calls OnChangeVisible on every assignment. Each show therefore overwrites any
    /// edited Name with roomData.name.
    /// </summary>
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); OnChangeVisible(); } }

    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    void OnChangeVisible()
    {
        if (!Visible)
            return;

        Name = PhotonController.instance.roomData.name;
    }

    /// <summary>
    /// roomData.name is updated before LoadMap.SaveMap, so the room and the saved map get the same
    /// name. Hiding afterwards does not reset Name, because OnChangeVisible returns early when
    /// hidden.
    /// </summary>
    public void SaveClick()
    {
        PhotonController.instance.roomData.name = Name;
        LoadMap.SaveMap(Name);
        Visible = false;
    }
	
    public void CloseClick()
    {
        Visible = false;
    }
}
