/*
 * Data-bound panel listing animation names, copied from PlayerController.inst.anims the first time
 * it is made visible through the Visible setter; CloseClick only hides it.
 */
using EZData;
using UnityEngine;

public class AnimsPanel : Context
{
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    /// <summary>
    /// Only this setter runs OnChangeVisible, so writing VisibleProperty directly shows the panel
    /// without filling the list.
    /// </summary>
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); OnChangeVisible(); } }
    private readonly Collection<AnimUnit> _privateAnims = new Collection<AnimUnit>(false);
    public Collection<AnimUnit> Anims { get { return _privateAnims; } }

    public void CloseClick()
    {
        Visible = false;
    }

    private void OnChangeVisible()
    {
        if (!Visible)
            return;

        // A non-empty list means it was already filled, so showing the panel again adds no
        // duplicates.
        if (Anims.Count > 0)
            return;

        var anims = PlayerController.inst.anims;

        foreach (var a in anims)
            Anims.Add(new AnimUnit {Name = a});
    }
}
