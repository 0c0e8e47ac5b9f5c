/*
 * Bindable model for one player entry. Each value lives in an EZData Property, exposed both as the
 * property object for binding and as a plain accessor that reads and writes through it. Use asks
 * PlayerController to create a player by this entry's Name.
 */
using UnityEngine;
using EZData;


public class PlayerUnit : Context {
	
	Property< string > _privateNameProperty = new Property<string>(  );
	public Property< string > NameProperty {
		get { return _privateNameProperty;}
	}
	public  string  Name
	{
		get { return NameProperty.GetValue(  ); }
		set { NameProperty.SetValue( value ); }
	}
	
	Property< int > _privateIdProperty = new Property<int>(  );
	public Property< int > IdProperty {
		get { return _privateIdProperty;}
	}
	public  int  Id
	{
		get { return IdProperty.GetValue(  ); }
		set { IdProperty.SetValue( value ); }
	}
	
	Property< GameObject > _privateGameObjProperty = new Property<GameObject>(  );
	public Property< GameObject > GameObjProperty {
		get { return _privateGameObjProperty;}
	}
	public  GameObject  GameObj
	{
		get { return GameObjProperty.GetValue(  ); }
		set { GameObjProperty.SetValue( value ); }
	}

	

	public void Use()
	{
		PlayerController.inst.InstantiatePlayer( Name );
	}

}
