/*
 * Two-level inventory browser. At the top level, Folders lists "Blocks" followed by every group
 * key from MapObjectController. Opening a folder clears Folders and fills Units with that folder's
 * entries. An empty _currentFolder marks the top level, so CloseClick first steps back out of a
 * folder and only closes the panel from the top level. Hiding the panel clears both collections.
 */
using System.Collections.Generic;
using UnityEngine;
using EZData;

/// <summary>
/// Модель данных и контроллер окна Choose Block.
/// </summary>
public class InventoryPanel : Context {
    /// <summary>
    /// Обязательно для асоциации виджета
    /// </summary>
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); }
        set 
        { 
            VisibleProperty.SetValue(value); 
            OnChangeVisible(); 
        } 
    }

    private readonly Collection<BlockUnit> _privateUnits = new Collection<BlockUnit>(false);
    public Collection<BlockUnit> Units { get { return _privateUnits; } }
    private readonly Collection<FolderUnit> _privateFolders = new Collection<FolderUnit>(false);
    public Collection<FolderUnit> Folders { get { return _privateFolders; } }
    /// <summary>
    /// Empty string means the top level. "Blocks" is the block folder, and any other value is a key
    /// of MapObjectController.inst.groups.
    /// </summary>
    string _currentFolder = string.Empty;

    public void CloseClick()
    {
        if (_currentFolder != string.Empty)
            CloseFolder();
        else
            Visible = false;        
    }

    /// <summary>
    /// Adds entries without clearing Folders first, so Folders must already be empty; OpenFolder
    /// and hiding both clear it.
    /// </summary>
    void CloseFolder()
    {
        _currentFolder = string.Empty;
        Units.Clear();
        Folders.Add(new FolderUnit { Name = "Blocks" });

        foreach (string key in MapObjectController.inst.groups.Keys)
            Folders.Add(new FolderUnit { Name = key });

        if(InventoryIcon.instance != null && InventoryIcon.instance.scrollView != null)
            InventoryIcon.instance.scrollView.ResetPosition();
    }

    /// <summary>
    /// "Blocks" lists block types. Any other name must be a key of groups, or the dictionary lookup
    /// throws. The scroll view is reset before filling and again after, so the new list starts at
    /// the top.
    /// </summary>
    public void OpenFolder(string nameFolder)
    {
        Folders.Clear();
        _currentFolder = nameFolder;

        Units.Clear();
        ResetPositionByScroll();

        if (nameFolder == "Blocks")
        {
            FillBlocks();
        }
        else
        {
            FillObjects(MapObjectController.inst.groups[nameFolder]);            
        }
        ResetPositionByScroll();
    }

    void ResetPositionByScroll()
    {
        if (InventoryIcon.instance != null && InventoryIcon.instance.scrollView != null)
            InventoryIcon.instance.scrollView.ResetPosition();
    }

    private void OnChangeVisible()
    {
        if (!Visible)
        {
            Folders.Clear();
            Units.Clear();

            return;
        }

        CloseFolder();
    }

    /// <summary>
    /// The first unit is always the Remove entry, which carries REMOVE_BLOCK and the remove icon.
    /// Then comes one unit per block in BlockSet order, with its icon built by BlockSetHelper.
    /// </summary>
    void FillBlocks()
    {
        Units.Add(new BlockUnit { Name = "Remove", BlockID = MapObjectController.REMOVE_BLOCK, Texture = MapObjectController.inst.removeIcon });

        BlockSet blockSet = BlockSet.instance;

        for (int i = 0; i < blockSet.Count; ++i)
        {
            Block b = blockSet.GetBlock(i);
            Units.Add(new BlockUnit { Name = b.name, Texture = BlockSetHelper.GetBlockIcon(b), Block = b });
        }
    }

    /// <summary>
    /// Only assets marked active are listed. GoldPrice is taken from silver and PlatinumPrice from
    /// gold.
    /// </summary>
    void FillObjects(List<MapObjectAsset> list)
    {
        for (int i = 0; i < list.Count; ++i )
        {
            var mapObject = list[i];

            if (mapObject.active)
            {
                Units.Add(new BlockUnit { Name = mapObject.name, BlockID = mapObject.id, Texture = mapObject.image, GoldPrice = mapObject.silver, PlatinumPrice = mapObject.gold });
            }  
        }
    }
}
