/*
 * Root data context holding one instance of each UI panel, created in the constructor and exposed
 * through read-only properties, plus two helpers that show or hide the four in-game panels
 * together. Ngui creates one Ui and binds it to its view as the data source.
 */
using EZData;


public class Ui : Context
{
    /// <summary>
    /// Every panel is created here, so bindings and callers never see a null panel property.
    /// </summary>
    public Ui()
    {
        MenuPanel = new MenuPanel();
        PlayerPanel = new PlayerPanel();
        RoomsPanel = new RoomsPanel();
        JoysticPanel = new JoysticPanel();
        JumpPanel = new JumpPanel();
        LandsPanel = new LandsPanel();
        GamePanel = new GamePanel();
        GameMenuPanel = new GameMenuPanel();
        CreateRoomPanel = new CreateRoomPanel();
        ChatPanel = new ChatPanel();
        InventoryPanel = new InventoryPanel();
        NamePanel = new NamePanel();
        BanPanel = new BanPanel();
        CreateChamberPanel = new CreateChamberPanel();
        SaveChamberPanel = new SaveChamberPanel();
        EditObjectPanel = new EditObjectPanel();
        BanerPanel = new BanerPanel();
        SelectPlayerPanel = new SelectPlayerPanel();
        EnterPasswordPanel = new EnterPasswordPanel();
        // Constructing AnimsPanel leaves its list empty; it is filled on its first Visible = true.
        AnimsPanel = new AnimsPanel();
        SelectedObjectPanel = new SelectedObjectPanel();
        PlayersNamePanel = new PlayersNamePanel();
        MsgSaveLandPanel = new MsgSaveLandPanel();
        MoneyPanel = new MoneyPanel();
        CardsPanel = new CardsPanel();
        SavedLandStartPanel = new SavedLandStartPanel();
    }

    /// <summary>
    /// Private setters keep each panel fixed for the life of the Ui, so references taken from it
    /// stay current.
    /// </summary>
    public MenuPanel MenuPanel { get; private set; }
    public PlayerPanel PlayerPanel { get; private set; }
    public RoomsPanel RoomsPanel { get; private set; }
    public JoysticPanel JoysticPanel { get; private set; }
    public JumpPanel JumpPanel { get; private set; }
    public LandsPanel LandsPanel { get; private set; }
    public GamePanel GamePanel { get; private set; }
    public GameMenuPanel GameMenuPanel { get; private set; }
    public CreateRoomPanel CreateRoomPanel { get; private set; }
    public ChatPanel ChatPanel { get; private set; }
    public InventoryPanel InventoryPanel { get; private set; }
    public NamePanel NamePanel { get; private set; }
    public BanPanel BanPanel { get; private set; }
    public CreateChamberPanel CreateChamberPanel { get; private set; }
    public SaveChamberPanel SaveChamberPanel { get; private set; }
    public SavedLandStartPanel SavedLandStartPanel { get; private set; }
    public EditObjectPanel EditObjectPanel { get; private set; }
    public BanerPanel BanerPanel { get; private set; }
    public SelectPlayerPanel SelectPlayerPanel { get; private set; }
    public EnterPasswordPanel EnterPasswordPanel { get; private set; }
    public AnimsPanel AnimsPanel { get; private set; }
    public SelectedObjectPanel SelectedObjectPanel { get; private set; }
    public PlayersNamePanel PlayersNamePanel { get; private set; }
    public MsgSaveLandPanel MsgSaveLandPanel { get; private set; }
    public MoneyPanel MoneyPanel { get; private set; }
    public CardsPanel CardsPanel { get; private set; }

    /// <summary>
    /// Hides joystick, jump, game and money panels as a set; ShowGameUI reverses exactly these
    /// four, and every other panel keeps its state.
    /// </summary>
    public void HideGameUI()
    {
        JoysticPanel.Visible = false;
        JumpPanel.Visible = false;
        GamePanel.Visible = false;
        MoneyPanel.Visible = false;
    }

    public void ShowGameUI()
    {
        JoysticPanel.Visible = true;
        JumpPanel.Visible = true;
        GamePanel.Visible = true;
        MoneyPanel.Visible = true;
    }
}
