/*
 * Gathers fixed settings used across the program: build flags, store link strings, app and in-app
 * product identifiers, save-file names, the data password, dialog and render layer names, UI
 * colors and a unit size. The strings and flags are const, so the compiler copies their text into
 * each caller, and callers built separately keep the old text until they are rebuilt. Color and
 * Vector2 values are public static fields instead, because C# allows no struct constants, so any
 * code can reassign them at run time. Color components run from 0 to 1. BaseValue.GetTitleString
 * uses CLR_TITLE, and GenericAmountData passes DATA_PASS to InitData.
 */
using UnityEngine;

/**
 * 
 * 定数定義クラスです。
 * 
 */
public class Constants : MonoBehaviour {
	////////////////////////////////////////////////////////
	// セット項目
	////////////////////////////////////////////////////////
	// テスト用
	public const bool	IS_TEST		= false;
	public const bool	IS_PUBLISH_CHINESE = true;

	// デベロッパーURL
	public const string URL_DEV_IOS		= "itms-apps://itunes.apple.com/us/developer/sample-studio/id000000000";
	public const string URL_DEV_AND		= "http://play.google.com/store/apps/developer?id=fenmerio";
	// 公式URL
	public const string URL_OFFICIAL	= "https://weibo.com/pujiahh";
	// ユーティリティURL
	public const string URL_UTILS		= "http://php.welletec8.example/MyMuseum/";

	// アプリID
	public const string APP_ID_IOS		= "YOUR_IOS_APP_ID";
	public const string APP_ID_AND		= "YOUR_ANDROID_APP_ID";

	////////////////////////////////////////////////////////
	// ポータル
	////////////////////////////////////////////////////////
	public const string IAP_STARTER = "jp.fenmerio.museum.starter";
	public const string IAP_TRIALPACK = "jp.fenmerio.museum.trialpack";
	public const string IAP_VALUEPACK = "jp.fenmerio.museum.valuepack";
	public const string URL_STORE_IOS = "https://itunes.apple.com/app/id{0}";
	/// <summary>
	/// The {0} placeholder receives an app identifier through string.Format, so the braces must
	/// stay in the text.
	/// </summary>
	public const string URL_STORE_AND = "https://play.google.com/store/apps/details?id={0}";

	////////////////////////////////////////////////////////
	// データファイル（ES2/PlayerPrefsに対応）
	////////////////////////////////////////////////////////
	public const string DATA_FILE			= "data";
	public const string DATA_FILE_ADS		= "ads";
	public const string DATA_FILE_PLAYER	= "player";
	public const string DATA_FILE_SECURITY	= "y41rTg5Hul81";
	// パスワード
	public const string DATA_PASS			= "YOUR_DATA_PASSWORD";

	////////////////////////////////////////////////////////
	// モーダルレイヤー
	////////////////////////////////////////////////////////
	public const string LYR_DISPLAY_STATUS_DIALOG	= "DisplayStatusDialog";
	public const string LYR_MAP_DIALOG				= "MapDialog";
	public const string LYR_RESEARCH_DIALOG			= "ResearchDialog";
	public const string LYR_RESULT_DIALOG			= "ResultDialog";
	public const string LYR_OVERLAY					= "Overlay";

	////////////////////////////////////////////////////////
	// レイヤー
	////////////////////////////////////////////////////////
	public const string LAYER_DEFAULT				= "Default";
	public const string LAYER_MASK					= "Mask";

	////////////////////////////////////////////////////////
	// カラー
	////////////////////////////////////////////////////////
	// タイトル
	public static Color CLR_TITLE			= new Color( 0.65f, 0.65f, 0.65f );
	// 新規
	public static Color CLR_NEW				= new Color( 1f, 0.92f, 0.6f );
	// 装備不可
	public static Color CLR_EQUIP			= new Color( 0.6f, 0.6f, 0.6f );
	// 装備中
	public static Color CLR_EQUIP_CURRENT	= new Color( 0.6117647f, 0.84705883f, 1f );
	// 符号+
	public static Color CLR_SIGN_PLUS		= new Color( 0.47843137f, 0.8901961f, 0.41568628f );
	// 符号-
	public static Color CLR_SIGN_MINUS		= new Color( 0.92156863f, 0.41960785f, 0.38431373f );
	// 分母
	public static Color CLR_DENOMITATOR		= new Color( 0.8f, 0.8f, 0.8f );
	// 武器カラー
	public static Color CLR_WEAPON_TYPE		= Color.white;
	// ノーマル
	public static Color CLR_NORMAL			= Color.white;
	// 警告
	public static Color CLR_WARNING			= new Color( 1f, 0.9019608f, 0.039215688f );
	// エラー
	public static Color CLR_ERROR			= new Color( 0.98039216f, 0.45490196f, 0.34901962f );
	// 更新
	public static Color CLR_UPDATE			= Color.yellow;
	// 機密
	public static Color CLR_NAME_SECRET		= new Color(0.7252f, 0.7499f, 0.804f);

	// ステータス0
	public static Color CLR_STATUS_0 = new Color( 0.5294118f, 0.5686275f, 0.6156863f );
	// ステータス1
	public static Color CLR_STATUS_1 = new Color( 0.37254903f, 0.7490196f, 0.38431373f );
	// ステータス2
	public static Color CLR_STATUS_2 = new Color( 1f, 0.7372549f, 0.20392157f );

	// ライフ1
	public static Color CLR_LIFE_1 = new Color( 0.37254903f, 0.7490196f, 0.38431373f );
	// ライフ0
	public static Color CLR_LIFE_0 = new Color( 0.98039216f, 0.45490196f, 0.34901962f );

	////////////////////////////////////////////////////////
	// 定数
	////////////////////////////////////////////////////////
	public static Vector2 SIZE_UNIT = new Vector2( 24f, 24f );
}
