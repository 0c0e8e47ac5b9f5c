// The host's part of the game, which Unity would play: the placeholder prefabs and the scenes,
// made of the game's own classes with only the fields the code reads set.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    public static readonly string[] Characters = { "Archer Girl v1.6", "Knight v1.2", "Robot v2.0" };
    public static readonly string[] Anims = { "Wave", "Dance", "Sit" };
    static readonly string[] Objects = { "Bed", "Chair", "Tree", "Spawner" };
    /// <summary>
    /// The index of "Spawner" in Objects, since each asset's id is its position in that array.
    /// </summary>
    const int SpawnerId = 3;

    /// <summary>Starts the game on a data folder: the prefabs, then scene 0, then a second of frames.</summary>
    public static void Boot(string dataPath)
    {
        Application.persistentDataPath = dataPath;
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Game;
        // Prefabs must run inside Engine.Build. There Awake is deferred until the build ends, and
        // by then Register has marked every prefab object, so no prefab ever gets Awake.
        Engine.Build(Prefabs);
        // The scene builders are registered first, because LoadLevel looks its level up in
        // Engine.scenes.
        Engine.LoadLevel(0, false);
        Engine.Run(1);
    }

    static Texture2D Blank(string name)
    {
        return new Texture2D(16, 16) { name = name };
    }

    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static void Prefabs()
    {
        var label = Make("Name label");
        label.AddComponent<TextMesh>();
        label.AddComponent<NameRotator>();
        Resources.Register(label.name, label);
        foreach (string name in Characters)
        {
            var character = Make(name);
            character.AddComponent<PhotonView>();
            character.AddComponent<Animator>();
            character.AddComponent<Rigidbody>();
            var collider = character.AddComponent<Collider>();
            // The box is 1.8 tall and centred 0.9 up, so its bottom sits at the character's
            // origin.
            collider.center = new Vector3(0, 0.9f, 0);
            collider.size = new Vector3(0.6f, 1.8f, 0.6f);
            character.AddComponent<FPSInputController>();
            character.AddComponent<CharacterMotor>();
            character.AddComponent<BotControlScript>();
            character.AddComponent<NetworkCharacter>().namePrefab = label.transform;
            Resources.Register(name, character);
            // The prefab is registered under both paths because Resources.Load matches the exact
            // string.
            Resources.Register("Resources/" + name, character);
        }
        foreach (string name in Objects)
        {
            var item = Make(name);
            item.AddComponent<Collider>().center = new Vector3(0, 0.5f, 0);
            if (name == "Bed")
            {
                // The child is made before Register, which marks the whole hierarchy, so Bed place
                // becomes part of the Bed prefab.
                var place = Make("Bed place", item.transform);
                place.transform.localPosition = new Vector3(0, 0.6f, 0);
                var action = place.AddComponent<PlayerActionData>();
                action.anim = "Sleep";
                action.time = 5;
            }
            Resources.Register(name, item);
        }
    }

    static void Menu()
    {
        var root = Make("NGUI Root");
        root.AddComponent<Persistent>();
        root.AddComponent<Ngui>().View = root.AddComponent<NguiRootContext>();

        var core = Make("Core");
        core.transform.position = new Vector3(0, -1000, 0);
        core.AddComponent<PersistentCore>();
        core.AddComponent<PhotonController>();
        var players = core.AddComponent<PlayerController>();
        players.anims = Anims;
        players.characters = Characters;
        // The pivot's parent is set before its world position. With Core at y -1000, localPosition
        // becomes (0, 1000, 5) and the pivot sits at (0, 0, 5) in the world.
        players.instPivot = Make("Pivot", core.transform).transform;
        players.instPivot.position = new Vector3(0, 0, 5);
        core.AddComponent<RoomsFilter>();
        foreach (string language in new[] { "All", "English", "Russian" })
        {
            var button = Make(language, core.transform);
            button.AddComponent<UIButton>();
            button.AddComponent<Collider>();
        }
        var icons = core.AddComponent<LanguageIcons>();
        icons.languages = new[] { "English", "Russian" };
        // The icons are built from languages, so the two arrays match by index.
        icons.icons = icons.languages.Select(l => Blank(l + " icon")).ToArray();
        core.AddComponent<ChatHelper>();
        core.AddComponent<Map>();
        // MapLoader subtracts one from each stored block index, so a stored 1 gives Grass and a
        // stored 0 gives no block.
        core.AddComponent<BlockSet>().blocks = new[] { "Grass", "Dirt", "Sand", "Stone", "Wood" }.Select(n => new Block { name = n }).ToArray();
        core.AddComponent<SunLightmap>();

        Make("Menu Camera").AddComponent<Camera>();
        Make("Create room").AddComponent<CreateRoomHelper>();
        Make("Island generator").AddComponent<IslandGeneratorTexture>();
    }

    static void Game()
    {
        var camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseOrbit>();

        var controller = Make("Map objects").AddComponent<MapObjectController>();
        controller.removeIcon = Blank("Remove icon");
        controller.idSpawner = SpawnerId;
        // Ids follow Objects. Bed and Chair (ids 0 and 1) are Furniture and the rest Outdoor;
        // Tree, id 2, costs 30 silver and 2 gold.
        controller.mapObjectAssetsListTemp = Objects.Select((name, id) => new MapObjectAsset {
            id = id, name = name, group = id < 2 ? "Furniture" : "Outdoor", active = true,
            silver = 10 * (id + 1), gold = id, image = Blank(name + " image") }).ToList();

        var builder = Make("Builder");
        builder.AddComponent<PhotonView>();
        builder.AddComponent<Builder>();
        var inventory = Make("Inventory icon");
        inventory.AddComponent<InventoryIcon>().scrollView = inventory.AddComponent<UIScrollView>();
        Make("Game initializer").AddComponent<GameInitializer>();
        // ConsoleView.Press sends its taps to this NguiFonInput.
        Make("Background").AddComponent<NguiFonInput>();
    }
}
