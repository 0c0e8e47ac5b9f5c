/*
 * Binds one inventory entry for a placeable block: name, gold and platinum prices, icon texture, a
 * numeric id and an optional Block object. Use selects the block for building, refreshes the
 * inventory icon and closes the inventory panel.
 */
using System;
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class BlockUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    readonly Property<int> _privateGoldPriceProperty = new Property<int>();
    public Property<int> GoldPriceProperty { get { return _privateGoldPriceProperty; } }
    public int GoldPrice { get { return GoldPriceProperty.GetValue(); } set { GoldPriceProperty.SetValue(value); } }

    readonly Property<int> _privatePlatinumPriceProperty = new Property<int>();
    public Property<int> PlatinumPriceProperty { get { return _privatePlatinumPriceProperty; } }
    public int PlatinumPrice { get { return PlatinumPriceProperty.GetValue(); } set { PlatinumPriceProperty.SetValue(value); } }

    readonly Property<Texture2D> _privateTextureProperty = new Property<Texture2D>();
    public Property<Texture2D> TextureProperty { get { return _privateTextureProperty; } }
    public Texture2D Texture { get { return TextureProperty.GetValue(); } set { TextureProperty.SetValue(value); } }

    /// <summary>
    /// Starts at -1 and is not part of the binding; whoever fills the entry must set it, or Use
    /// selects -1.
    /// </summary>
    public int BlockID = -1;
    
    readonly Property<Block> _privateBlockProperty = new Property<Block>();
    public Property<Block> BlockProperty { get { return _privateBlockProperty; } }
    public Block Block { get { return BlockProperty.GetValue(); } set { BlockProperty.SetValue(value); } }

    /// <summary>
    /// Sets MapObjectController.currentBlock every time, even when Block is null, so an entry with
    /// only an id still changes the selection.
    /// </summary>
    public void Use()
    {
        MapObjectController.inst.currentBlock = BlockID;
        
        // The Builder is updated only when a Block object is attached; id-only entries skip this
        // step.
        if (this.Block != null)
        {
            // FindObjectOfType searches the loaded scene on each call and takes the first active
            // Builder it finds.
            Builder builder = UnityEngine.Object.FindObjectOfType<Builder>();
            builder.SetSelectedBlock(this.Block);
        }

        // The icon is refreshed after the selection changes, so it shows the new block.
        InventoryIcon.instance.RefreshIcon();
        Ngui.inst.InventoryPanel.Visible = false;
    }
}
