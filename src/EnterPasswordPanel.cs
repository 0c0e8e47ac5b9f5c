/*
 * Password prompt for joining a protected room. Before showing it, the caller sets Name to the
 * room and CheckPassword to that room's password. Showing the prompt clears the typed Password.
 * Connect compares the two strings exactly and either hides the prompt and joins the room, or
 * shows a localized banner and stays open.
 */
using UnityEngine;
using EZData;
/// <summary>
/// Модель данных и контроллер окна Modal Dialog.
/// </summary>
public class EnterPasswordPanel : Context {
    /// <summary>
    /// Обязательно для асоциации виджета
    /// </summary>
    public string CheckPassword = null;

    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } 
        set
        {
            VisibleProperty.SetValue(value);
            OnChangeVisible(value);
        }
    }

    private readonly Property<string> _privatePasswordProperty = new Property<string>();
    public Property<string> PasswordProperty { get { return _privatePasswordProperty; } }
    public string Password { get { return PasswordProperty.GetValue(); } set { PasswordProperty.SetValue(value); } }

    /// <summary>
    /// A case-sensitive string comparison. On a mismatch the prompt stays open, so the user can try
    /// again.
    /// </summary>
    public void Connect()
    { 
        if (CheckPassword == Password)
        {
            Visible = false;
            PhotonController.instance.ConnectToRoom(Name);
        }
        else
        {
            Ngui.inst.BanerPanel.Show(Localization.Get("PasswordIncorrect"));
        }
    }

    /// <summary>
    /// Runs on every Visible assignment but acts only when the prompt is shown, clearing any
    /// earlier entry.
    /// </summary>
    void OnChangeVisible(bool value)
    {
        if (!value)
            return;

        Password = "";
    }

    public void CloseClick()
    {
        // The rooms list is reopened before this prompt hides, so the user goes back to where they
        // came from.
        Ngui.inst.RoomsPanel.Visible = true;
        Visible = false;
    }
}
