/*
 * In-game menu with close, exit, save and ban actions. The ban button is shown only to the master
 * client, and saving goes either to the chamber save panel or to the lands panel depending on the
 * current room type.
 */
using EZData;
public class GameMenuPanel : Context {
    
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    private readonly Property<bool> _privateBanVisibleProperty = new Property<bool>();
    public Property<bool> BanVisibleProperty { get { return _privateBanVisibleProperty; } }
    public bool BanVisible { get { return BanVisibleProperty.GetValue(); } set { BanVisibleProperty.SetValue(value); } }

    public void OpenClick()
    {
        Visible = true;

        // Read on every open, so a change of master client shows up the next time the menu opens.
        BanVisible = PhotonNetwork.isMasterClient;
    }

    public void CloseClick()
    {
        Visible = false;
    }

    public void ExitClick()
    {
        Visible = false;
        PhotonController.instance.LeaveRoom();
    }

    public void SaveClick()
    {
        // Chambers (RoomType.Room) are saved through SaveChamberPanel; every other room type goes
        // to LandsPanel.Show(false).
        if (PhotonController.instance.roomData.type == RoomType.Room)
        {
            Visible = false;
            Ngui.inst.SaveChamberPanel.Visible = true;
        }
        else
        { 
            Visible = false;
            Ngui.inst.LandsPanel.Show(false);
        }
        
    }

    public void BanClick()
    {
        // BanPanel.OpenClick hides this menu itself.
        Ngui.inst.BanPanel.OpenClick();
    }
}
