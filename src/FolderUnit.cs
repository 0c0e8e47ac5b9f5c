/*
 * Binds one folder entry in the inventory by name and icon texture. Use asks the inventory panel
 * to open the folder under this Name.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class FolderUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    readonly Property<Texture2D> _privateTextureProperty = new Property<Texture2D>();
    public Property<Texture2D> TextureProperty { get { return _privateTextureProperty; } }
    public Texture2D Texture { get { return TextureProperty.GetValue(); } set { TextureProperty.SetValue(value); } }


    public void Use()
    {
        // The Name string is the only key passed, so two folders with the same name open the same
        // way.
        Ngui.inst.InventoryPanel.OpenFolder(Name);
    }
}
