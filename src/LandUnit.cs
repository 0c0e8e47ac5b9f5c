/*
 * Binds one saved land entry: name, date text, preview texture and a Saves string. Use loads the
 * map from Saves and then creates a room.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class LandUnit : Context
{ 
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    readonly Property<string> _privateDateProperty = new Property<string>();
    public Property<string> DateProperty { get { return _privateDateProperty; } }
    public string Date { get { return DateProperty.GetValue(); } set { DateProperty.SetValue(value); } }

    readonly Property<Texture2D> _privateTextureProperty = new Property<Texture2D>();
    public Property<Texture2D> TextureProperty { get { return _privateTextureProperty; } }
    public Texture2D Texture { get { return TextureProperty.GetValue(); } set { TextureProperty.SetValue(value); } }

    /// <summary>
    /// Saves is passed unchanged to LoadMap.Load, the same call SavedLandStartPanel makes with a
    /// slot's stored map string.
    /// </summary>
    readonly Property<string> _privateSavesProperty = new Property<string>();
    public Property<string> SavesProperty { get { return _privateSavesProperty; } }
    public string Saves { get { return SavesProperty.GetValue(); } set { SavesProperty.SetValue(value); } }

    public void Use()
    {
        Debug.Log("LoadLand " + Saves);
        // The map is loaded before CreateRoom runs. The room name here is a fixed literal, not the
        // entry's Name.
        LoadMap.Load(Saves);
        PhotonController.instance.CreateRoom("TO DO LOAD NAME", string.Empty, true, true, PhotonController.MAX_PLAYERS);
    }
}
