/*
 * Binds one animation name to a list entry. Use plays that animation on the player through
 * PlayerController and then hides the animation panel.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class AnimUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    
    public void Use()
    {
        // The log is written first, so it still appears if PlayAnim throws.
        Debug.Log("AnimUnit.Use - " + Name);
        PlayerController.inst.PlayAnim(Name);

        // The panel closes only after PlayAnim returns, so each pick plays one animation and
        // dismisses the list.
        Ngui.inst.AnimsPanel.Visible = false;
    }
}
