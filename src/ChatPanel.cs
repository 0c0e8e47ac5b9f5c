/*
 * Chat console model: it keeps message strings in chat, the bound ChatUnit collection in Units for
 * display, and the typed InputText. Reset empties both lists together so they stay in step.
 */
using System.Collections.Generic;
using Photon;
using EZData;
using UnityEngine;

public class ChatPanel : Context {

    private List<string> chat = new List<string>();

    private readonly Collection<ChatUnit> _privateUnits = new Collection<ChatUnit>(false);
    public Collection<ChatUnit> Units { get { return _privateUnits; } }

    private readonly Property<string> _privateInputTextProperty = new Property<string>();
    public Property<string> InputTextProperty { get { return _privateInputTextProperty; } }
    public string InputText { get { return InputTextProperty.GetValue(); } set { InputTextProperty.SetValue(value); } }

    /// <summary>
    /// Очистить консоль
    /// </summary>
    public void Reset()
    {
        chat.Clear();
        Units.Clear();
        Debug.Log("ChatPanel.Reset()");
    }

    private void Rebuild()
    {
        Debug.Log("ChatPanel.Rebuild() " + chat);
    }
 
}
