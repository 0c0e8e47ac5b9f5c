/*
 * Panel for placing or editing the map object held in MapObjectController.inst.editable, so
 * editable must be set before the panel is used. While the panel is visible PlayerController is in
 * edit mode and the game UI is hidden. Apply buys a new object or commits edits through
 * PhotonController. Close puts the object back where it was, and Remove deletes it. ClosePanel
 * ends every path by hiding the panel and clearing editable.
 */
using UnityEngine;
using EZData;

public class EditObjectPanel : Context 
{
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); }
        set 
        { 
            // Setting the same value does nothing, so OnChangeVisible and the UI hide/show run
            // only on a real change.
            if (VisibleProperty.GetValue() == value) 
            { 
                return; 
            } 
            VisibleProperty.SetValue(value); 
            OnChangeVisible(); 
        } 
    }

    private readonly Property<float> _privateRotationProperty = new Property<float>();
    public Property<float> RotationProperty { get { return _privateRotationProperty; } }
    public float Rotation 
    { 
        get { return RotationProperty.GetValue(); }
        set
        {
            // The object is turned around Y before the value is stored, and editable must be
            // non-null at that point.
            MapObjectController.inst.editable.transform.eulerAngles = new Vector3(0, value, 0);
            RotationProperty.SetValue(value);
        }
    }

    private readonly Property<int> _privateMaxProperty = new Property<int>();
    public Property<int> MaxProperty { get { return _privateMaxProperty; } }
    public int Max { get { return MaxProperty.GetValue(); } set { MaxProperty.SetValue(value); } }

    private readonly Property<int> _privateMinProperty = new Property<int>();
    public Property<int> MinProperty { get { return _privateMinProperty; } }
    public int Min { get { return MinProperty.GetValue(); } set { MinProperty.SetValue(value); } }

    void OnChangeVisible()
    {
        PlayerController.inst.isEdit = Visible;
        if (Visible)        
            Ngui.inst.HideGameUI();
        else        
            Ngui.inst.ShowGameUI();
    }

    /// <summary>
    /// Does nothing while the editable is locked. A new object first goes through TryBuyObject,
    /// which continues in OnBuySuccess or OnBuyFail. An existing object is committed straight away.
    /// </summary>
    public void Apply()
    {
        if (MapObjectController.inst.IsLockEditable)
            return;

        if (MapObjectController.inst.isNew)
            MapObjectController.inst.TryBuyObject(MapObjectController.inst.editable, OnBuySuccess, OnBuyFail);
        else
            ApplyChanges();
        
    }

    private void ApplyChanges()
    {
        PhotonController.instance.EditObjectMethod();
        ClosePanel();
    }

    void ClosePanel()
    {
        Visible = false;

        MapObjectController.inst.editable = null;
    }

    void OnBuySuccess()
    {
        // mo is read before ApplyChanges because ClosePanel sets editable to null.
        var mo = MapObjectController.inst.editable.GetComponent<ReferenceMapObject>().mo;
        ApplyChanges();
        // After a purchase, the other clients are told to create the object with its type,
        // position and rotation. PhotonTargets.Others leaves out this client, which already has
        // the object.
        PhotonController.instance.photonView.RPC("CreateObjectInst", PhotonTargets.Others, mo.type, mo.position, mo.rotation, false);
    }

    void OnBuyFail()
    {
        // The shown banner uses the localized key as written. Remove then discards the unpaid
        // object, unless the editable is locked.
        Ngui.inst.BanerPanel.Show(Localization.Get("NoManey"));
        Remove();
    }
    
    /// <summary>
    /// Undoes unapplied moves and turns by restoring the position and rotation stored in mo. A new
    /// object is also removed. In that case Remove has already closed the panel, and the second
    /// ClosePanel only sets editable to null again, since Visible ignores the same value.
    /// </summary>
    public void Close()
    {
        var mo = MapObjectController.inst.editable.GetComponent<ReferenceMapObject>().mo;
        MapObjectController.inst.editable.transform.position = mo.position;
        MapObjectController.inst.editable.transform.eulerAngles = new Vector3(0, mo.rotation, 0);

        if (MapObjectController.inst.isNew)         
            Remove();

        ClosePanel();
    }

    /// <summary>
    /// Ignored while locked. Otherwise the removal goes through PhotonController and the panel
    /// closes.
    /// </summary>
    public void Remove()
    {
        if (MapObjectController.inst.IsLockEditable)
            return;

        PhotonController.instance.RemoveObjectMethod();
        ClosePanel();
    }
}
