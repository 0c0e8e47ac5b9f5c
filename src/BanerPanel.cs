/*
 * Bindable banner with message text, a close-button flag and a callback. Show stores all three and
 * makes the banner visible, and closing by either CloseClick or Hide hides it and runs the stored
 * callback.
 */
using System;
using EZData;
using UnityEngine;


public class BanerPanel : Context
{
    private readonly Property<bool> _privateCloseBtnProperty = new Property<bool>();
    public Property<bool> CloseBtnProperty { get { return _privateCloseBtnProperty; } }
    public bool CloseBtn { get { return CloseBtnProperty.GetValue(); } set { CloseBtnProperty.SetValue(value); } }

    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    private readonly Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty { get { return _privateTextProperty; } }
    public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }

    /// <summary>
    /// Not cleared on close, so every close after one Show runs the same callback until the next
    /// Show replaces it.
    /// </summary>
    Action _act;

    public void Show (string text, Action act = null, bool closeBtn = true)
    {
        _act = act;
        CloseBtn = closeBtn;
        Text = text;
        Visible = true;
    }

    public void Hide()
    {
        CloseClick();
    }

    public void CloseClick()
    {
        // Visible is cleared before the callback runs, so the callback can call Show for a
        // follow-up banner without it being hidden again.
        Visible = false;
        if (_act != null)
            _act();
    }
}
