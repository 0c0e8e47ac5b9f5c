/// <summary>
/// The kind of a room, Land or Room, and a struct pairing it with a name.
/// </summary>
public enum RoomType {
	Land,
	Room
}

public struct RoomData {
	public string name;
	public RoomType type;
}
