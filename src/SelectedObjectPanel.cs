/*
 * Shows the actions available on a selected scene object and hands the object to the editor when
 * it has none. The caller sets selected, then sets Visible to true. Showing lists each idle
 * PlayerAction found on the object; hiding restores the game UI. ActionUnit entries run an action
 * and close the panel through Close.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class SelectedObjectPanel : Context
{
    /// <summary>
    /// Must be set before Visible becomes true, because OnChangeVisible reads its child components
    /// straight away.
    /// </summary>
    public GameObject selected;
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    /// <summary>
    /// OnChangeVisible runs only when the value actually changes, so repeated assignments of the
    /// same value do nothing.
    /// </summary>
    public bool Visible { get { return VisibleProperty.GetValue(); } set { if (VisibleProperty.GetValue() != value) { VisibleProperty.SetValue(value); OnChangeVisible(); } } }

    readonly Collection<ActionUnit> _privateActions = new Collection<ActionUnit>(false);
    public Collection<ActionUnit> Actions { get { return _privateActions; } }


    void OnChangeVisible()
    {

        // PlayerController.isEdit follows the panel's visibility in both directions.
        PlayerController.inst.isEdit = Visible;
        if (!Visible)
        {
            Ngui.inst.ShowGameUI();
            Actions.Clear();
            return;
        }
        Ngui.inst.HideGameUI();


        Actions.Clear();
        // Busy actions are left out of the list but still counted in actions.Length. If every
        // action is busy, the list is empty and Edit is not called.
        PlayerAction[] actions = selected.GetComponentsInChildren<PlayerAction>();
        foreach (PlayerAction action in actions)
        {
            if(!action.isBusy)
                Actions.Add(new ActionUnit { Name = action.anim, action = action});
        }
        
        // Only an object with no PlayerAction at all goes straight to editing. This happens while
        // the panel is still being shown.
        if(actions.Length == 0)
        {
            Edit();
        }
    }

    /// <summary>
    /// Does nothing if MapObjectController refuses the object. Otherwise it hides this panel, which
    /// restores the game UI, and marks the object as an existing editable. It opens EditObjectPanel
    /// with the rotation from the object's ReferenceMapObject, then drops the selection.
    /// </summary>
    public void Edit()
    {
        if (!MapObjectController.inst.CanEditObject(selected))
            return;

        Visible = false;
        var r = selected.GetComponent<ReferenceMapObject>();
        MapObjectController.inst.editable = selected;
        MapObjectController.inst.isNew = false;
        // Relies on selected carrying a ReferenceMapObject component with an mo field.
        Ngui.inst.EditObjectPanel.Rotation = r.mo.rotation;
        Ngui.inst.EditObjectPanel.Visible = true;
        
        selected = null;
    }

    /// <summary>
    /// Hides the panel before clearing selected, so OnChangeVisible runs while the object is still
    /// set.
    /// </summary>
    public void Close()
    {
        Visible = false;
        selected = null;
        
    }
}

/// <summary>
/// Binds one action entry by name. It holds the PlayerAction that SelectedObjectPanel found on the
/// selected object.
/// </summary>
[ExcludeFromCodeCoverage]
public class ActionUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public PlayerAction action;

    public void Use()
    {
        // Unity's bool check on the object skips actions that are null or destroyed. The panel
        // closes in either case.
        if (action)
            action.Apply();

        Ngui.inst.SelectedObjectPanel.Close();
    }
}
