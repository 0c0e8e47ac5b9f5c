/*
 * Bindable model for one room row, with each field stored in an EZData Property and exposed both
 * as that property and as a plain accessor. Use joins the room whose Photon name equals RoomName.
 * If that listed room carries a non-empty password property, Use opens the password panel and
 * hides the room list instead of connecting. Otherwise, including when no listed room has that
 * name, it connects directly through PhotonController.
 */
using UnityEngine;
using EZData;


public class RoomUnit : Context {
	
	Property< string > _privateUsersProperty = new Property<string>(  );
	public Property< string > UsersProperty {
		get { return _privateUsersProperty;}
	}
	public  string  Users
	{
		get { return UsersProperty.GetValue(  ); }
		set { UsersProperty.SetValue( value ); }
	}
	
	Property< string > _privateNameProperty = new Property<string>(  );
	public Property< string > NameProperty {
		get { return _privateNameProperty;}
	}
	public  string  Name
	{
		get { return NameProperty.GetValue(  ); }
		set { NameProperty.SetValue( value ); }
	}
	
	Property< string > _privateDateProperty = new Property<string>(  );
	public Property< string > DateProperty {
		get { return _privateDateProperty;}
	}
	public  string  Date
	{
		get { return DateProperty.GetValue(  ); }
		set { DateProperty.SetValue( value ); }
	}
	
	Property< bool > _privateIsPrivateProperty = new Property<bool>(  );
	public Property< bool > IsPrivateProperty {
		get { return _privateIsPrivateProperty;}
	}
	public  bool  IsPrivate
	{
		get { return IsPrivateProperty.GetValue(  ); }
		set { IsPrivateProperty.SetValue( value ); }
	}
	
	Property< bool > _privateIsEditProperty = new Property<bool>(  );
	public Property< bool > IsEditProperty {
		get { return _privateIsEditProperty;}
	}
	public  bool  IsEdit
	{
		get { return IsEditProperty.GetValue(  ); }
		set { IsEditProperty.SetValue( value ); }
	}
	
	Property< string > _privatePlayersProperty = new Property<string>(  );
	public Property< string > PlayersProperty {
		get { return _privatePlayersProperty;}
	}
	public  string  Players
	{
		get { return PlayersProperty.GetValue(  ); }
		set { PlayersProperty.SetValue( value ); }
	}
	
	Property< string > _privateMaxPlayersProperty = new Property<string>(  );
	public Property< string > MaxPlayersProperty {
		get { return _privateMaxPlayersProperty;}
	}
	/// <summary>
	/// Players and MaxPlayers are held as strings, so counts are formatted before assignment.
	/// </summary>
	public  string  MaxPlayers
	{
		get { return MaxPlayersProperty.GetValue(  ); }
		set { MaxPlayersProperty.SetValue( value ); }
	}
	
	Property< string > _privateParametersProperty = new Property<string>(  );
	public Property< string > ParametersProperty {
		get { return _privateParametersProperty;}
	}
	public  string  Parameters
	{
		get { return ParametersProperty.GetValue(  ); }
		set { ParametersProperty.SetValue( value ); }
	}
	
	Property< Texture2D > _privateLanIconProperty = new Property<Texture2D>(  );
	public Property< Texture2D > LanIconProperty {
		get { return _privateLanIconProperty;}
	}
	public  Texture2D  LanIcon
	{
		get { return LanIconProperty.GetValue(  ); }
		set { LanIconProperty.SetValue( value ); }
	}
	
	Property< string > _privateRoomNameProperty = new Property<string>(  );
	public Property< string > RoomNameProperty {
		get { return _privateRoomNameProperty;}
	}
	/// <summary>
	/// Use matches on RoomName, not Name, against the Photon room list.
	/// </summary>
	public  string  RoomName
	{
		get { return RoomNameProperty.GetValue(  ); }
		set { RoomNameProperty.SetValue( value ); }
	}

	
	public void Use()
	{
		RoomInfo[] rooms = PhotonNetwork.GetRoomList ();
		foreach(var room in rooms)
		{
			// Only the first listed room with a matching name is checked. The break ends the
			// search once it is found without a password.
			if(room.name == RoomName)
			{
				// A value that is not a string becomes null through the as cast and counts as no
				// password.
				string password = room.customProperties["password"] as string;
				if( password != null && password.Length >  0)
				{
					Debug.Log("Room is Password.");
					
					// The stored password and the room name are handed to the panel, and the
					// method returns without connecting.
					Ngui.inst.EnterPasswordPanel.CheckPassword = password;
					Ngui.inst.EnterPasswordPanel.Name = RoomName;
					Ngui.inst.EnterPasswordPanel.Visible = true;
					Ngui.inst.RoomsPanel.Visible = false;
					return;
				}
				break;
			}
			
		}


		PhotonController.instance.ConnectToRoom (RoomName);
	}

}
