/// <summary>
/// Shared compile-time constants: scene names, audio resource paths, lock-screen and scroll
/// timings, a particle prefab path and purchase product ids.
/// </summary>
public class ConstDefine
{
	public const float LOADING_TIME = 5f;

	public const float mixTime = 3;

	public const string SCENE_HOME = "Home";
	public const string SCENE_LOADING = "Loading";
	public const string SCENE_TAKING_PHOTO_OF_BUILDIN_EFFECTS = "BuildInEffectScene";
	public const string SCENE_TAKING_PHOTO_OF_DIY = "DIYEffectScene";
	public const string SCENE_PHOTO_DECORATION = "PhotoDecoration";
	public const string SCENE_NEW_FACE_FILTER = "NewFaceFilterScene";
	public const string SCENE_FACE_SELECT = "FaceSelectScene";
	public const string SCENE_SUPRISE_NOTICE = "SupriseNoticeScene";
	public const string SCENE_SUPRISE = "SupriseScene";
	public const string SCENE_SUPRISE_PREVIEW = "SuprisePreviewScene";
	public const string SCENE_SUPRISE_EDIT = "SupriseEditScene";  

	//path voice
	public const string VOICE_OVER_PATH = "Music/Vo/";

	//option1
	public const string VOICE_OPTION_LEAD_IN_LINE1 = "Music/Vo/Wow! We can find so many yummy ice cream booths";
	/// <summary>
	/// Every voice constant already contains the "Music/Vo/" folder. Passing one through
	/// AudioPathManager.GetVoiceOverPath would add the folder a second time.
	/// </summary>
	public const string VOICE_OPTION_LEAD_IN_LINE2 = "Music/Vo/Which one is your favorite";

	//complete 1 dialog
	public const string VOICE_AFTER_CAMERA1 = "Music/Vo/Good job";
	/// <summary>
	/// VOICE_AFTER_CAMERA2 and VOICE_CLICK_CUP1 hold the same path.
	/// </summary>
	public const string VOICE_AFTER_CAMERA2 = "Music/Vo/Great";
	public const string VOICE_AFTER_CAMERA3 = "Music/Vo/Nice";
	public const string VOICE_AFTER_CAMERA4 = "Music/Vo/Fabulous";
	public const string VOICE_AFTER_CAMERA5 = "Music/Vo/Good";

	//enter
	public const string VOICE_ENTER_MODULE_UNICORN = "Music/Vo/Unicorn sundae ice cream";
	public const string VOICE_ENTER_MODULE_ROSE = "Music/Vo/Rose ice cream";
	public const string VOICE_ENTER_MODULE_MACARON = "Music/Vo/Macaron ice cream sandwich";
	public const string VOICE_ENTER_MODULE_CLASSIC = "Music/Vo/Classic ice cream";

	//serve
	public const string VOICE_SERVE_NPC_A_IN= "Music/Vo/Hi";
	public const string VOICE_SERVE_NPC_A_LEAVE= "Music/Vo/Thank you";
	public const string VOICE_SERVE_NPC_B_IN= "Music/Vo/Hello";
	public const string VOICE_SERVE_NPC_B_LEAVE= "Music/Vo/Creative";
	public const string VOICE_SERVE_NPC_C_IN= "Music/Vo/Hi 2";
	public const string VOICE_SERVE_NPC_C_LEAVE= "Music/Vo/Not bad";

	//playing
	public const string VOICE_UNICORN_LEAD_IN_LINE1= "Music/Vo/Unicorn sundae ice cream looks so lovely";
	public const string VOICE_UNICORN_LEAD_IN_LINE2= "Music/Vo/Let's make some with icy slushy";

	public const string VOICE_CLICK_CUP1= "Music/Vo/Great";
	/// <summary>
	/// From here on, the cup voice paths keep the ".mp3" extension, while CUP1 and the lines above
	/// do not, so this group yields paths in two forms.
	/// </summary>
	public const string VOICE_CLICK_CUP2= "Music/Vo/Good job.mp3";
	public const string VOICE_CLICK_CUP4= "Music/Vo/Nice.mp3";
	public const string VOICE_CLICK_CUP5= "Music/Vo/Fabulous.mp3";
	public const string VOICE_CLICK_CUP6= "Music/Vo/Great choice.mp3";
	public const string VOICE_CLICK_CUP7= "Music/Vo/Kids Laughing 2.mp3";
	public const string VOICE_CLICK_CUP8= "Music/Vo/Kids Laughing3.mp3"; 
	public const string VOICE_CLICK_CUP3= "Music/Vo/Good.mp3";

	public const string VOICE_SLUSHY_IN = "Music/Vo/Add different flavors of slushy to your cup.mp3";

	// path sound
	public const string SOUND_PATH = "Music/Sounds/";

	// common
	public const string SOUND_CLICK_HEAD_PLUS = "Music/Sounds/Click button";
	/// <summary>
	/// SOUND_CLICK_HEAD_PLUS and SOUND_CLICK_NORMAL hold the same path as separate constants, so
	/// changing one leaves the other as it was.
	/// </summary>
	public const string SOUND_CLICK_CAMERA = "Music/Sounds/Camera";
	public const string SOUND_CLICK_NORMAL = "Music/Sounds/Click button";
	public const string SOUND_CLICK_SHOP = "Music/Sounds/Shop door bell";
	public const string SOUND_PICKUP_COINS = "Music/Sounds/Pick up coins";
	public const string SOUND_TOSS_COINS = "Music/Sounds/Coin toss into piggy bank";

	//robot
	public const string SOUND_CUP_IN = "Music/Sounds/Slide the sight";
	public const string SOUND_CUP_CLICK = "Music/Sounds/Open glass cover";
	/// <summary>
	/// Names the same clip as SOUND_CUP_IN, but with the ".mp3" extension kept.
	/// </summary>
	public const string SOUND_SLUSHY_IN = "Music/Sounds/Slide the sight.mp3";
	public const string SOUND_PRESS_KEYBOARD = "Music/Sounds/Press keyboard.mp3";
	public const string SOUND_SLUSHY_FLOW_CUP = "Music/Sounds/Pouring juice.mp3";

	//Background 
	public const string BG_MUSIC_PATH = "Music/Sounds/BG MUSIC/";

	/// <summary>
	/// These paths repeat the folder in BG_MUSIC_PATH. That constant is separate from
	/// AudioPathManager.BG_MUSIC_PATH, so editing one does not update the other.
	/// </summary>
	public const string BG_OUT_GAME = "Music/Sounds/BG MUSIC/The happy pop";
	public const string BG_IN_GAME = "Music/Sounds/BG MUSIC/Uplifting inspiration";

	// Lock screen show and hide seconds
	public const float LOCK_SCREEN_TIME_SHOW_HIDE = 0.3f;
	// Lock screen take photo seconds
	public const float LOCK_SCREEN_TIME_TAKE_PHOTO = 6.0f;

	// scroll delay time ,unit S ( seconds )
	public const float SCROLL_DELAY_TIME = 1.0f;
	/// <summary>
	/// Zero gives the play scene no scroll delay, compared with one second elsewhere.
	/// </summary>
	public const float SCROLL_DELAY_TIME_IN_PLAY_SCENE = 0.0f;

	/// <summary>
	/// Resource path of a particle prefab, given without an extension.
	/// </summary>
	public const string PARTICLE_ITEM_CLICK = "Particles/ItemClickedParticle";

	// in-app purchase product ids
	public const string IAPID_NO_ADS_AM = "net.weltanor.candy_barfactory.noads";
	public const string IAPID_ITEMS_AM = "net.weltanor.candy_barfactory.decorations";
	public const string IAPID_FOODS_AM = "net.weltanor.candy_barfactory.food";
	public const string IAPID_ALL_AM = "net.weltanor.candy_barfactory.unlockall";
	public const string IAPID_NO_ADS_GP = "net.weltanor.candy_bar_factory.noads";
	public const string IAPID_ITEMS_GP = "net.weltanor.candy_bar_factory.decorations";
	public const string IAPID_FOODS_GP = "net.weltanor.candy_bar_factory.food";
	public const string IAPID_ALL_GP = "net.weltanor.candy_bar_factory.unlockall";
}
