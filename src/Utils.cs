/*
 * Static helpers for the game. Most are stateless. The random helpers reseed Unity's generator on
 * each call from the clock plus a shared counter. The dot-unit conversions share one scale, which
 * SetDotPerUnit changes for every later caller, and IsSensorHousing computes its flag once, on
 * first read.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Utils
{

    #region コンストラクタ　Constructor

    private Utils() { }

    #endregion
    #region 変数　Variable

    protected static bool _isInit = false;
    protected static bool _isSensorHousing = false;

    private static int _randomSeed = 0;

    protected static float _dotPerUnit = 16;
    /// <summary>
    /// Kept as the reciprocal of _dotPerUnit. The default of 16 dots per unit gives 0.0625, so 4
    /// dots is 0.25 units.
    /// </summary>
    protected static float _unitPerDot = 1 / _dotPerUnit;
    #endregion
    #region 初期化　Initialize

    protected static void Init()
    {
        if (_isInit)
        {
            return;
        }
        _isSensorHousing = false;
        // The flag is set only in an iPhone player whose screen is exactly 1125 by 2436, and it is
        // computed once and then cached.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Screen.width == 1125 && Screen.height == 2436)
            {
                _isSensorHousing = true;
            }
        }
        _isInit = true;
    }
    #endregion
    #region ゲームオブジェクト　GameObject

    public static bool IsDestroiedObject(GameObject obj)
    {
        // A null reference throws NullReferenceException and gives false. A destroyed Unity object
        // either compares equal to null or throws MissingReferenceException, and both give true.
        try
        {
            // ローカル変数経由させないと、
            // MissingReferenceException がキャッチされない
            var ret = (obj.gameObject == null);
            return ret;
        }
        catch (NullReferenceException)
        {
            return false;
        }
        catch (MissingReferenceException)
        {
            return true;
        }
    }
    #endregion
    #region プロパティ　Property

    public static bool IsSensorHousing
    {
        get
        {
            Init(); return _isSensorHousing;
        }
    }
    #endregion
    #region 言語　Language

    public static string Localize(string key)
    {
        var ret = I2.Loc.LocalizationManager.GetTranslation(key);
        // A missing translation comes back as an empty string rather than null.
        if (ret == null)
        {
            ret = string.Empty;
        }
        return ret;
    }
    #endregion
    #region 時間　Time

    public static long GetTimeNow()
    {
        var now = DateTime.Now;
        return GetTime(now);
    }
    public static long GetUtcTimeNow()
    {
        var now = DateTime.UtcNow;
        return GetTime(now);
    }
    public static long GetTime(DateTime tm)
    {
        // Returns 100-nanosecond intervals since the start of 1601, the Windows file time scale.
        return tm.ToFileTimeUtc();
    }
    public static long GetNsecToSec(long nsec)
    {
        // Multiplies by 0.0000001 and floors, which turns a count of 100-nanosecond units into
        // whole seconds: 25,000,000 gives 2.
        return (long)System.Math.Floor(nsec * 0.0000001m);
    }
    #endregion
    #region 乱数　RandomNumber

    public static int GetRandom(int min, int max)
    {
        UpdateRandomSeed();
        // Unity's integer Range excludes its max, so the +1 makes both bounds inclusive:
        // GetRandom(1, 6) yields 1 to 6.
        var ans = UnityEngine.Random.Range(min, max + 1);
        return ans;
    }
    public static int GetRandom(int max)
    {
        return GetRandom(0, max);
    }
    public static int GetRandom01()
    {
        return GetRandom(1);
    }
    public static bool GetRandomBool()
    {
        // Half of 1..100 is even, so true and false are equally likely.
        return GetRandom(1, 100) % 2 == 0;
    }
    public static void UpdateRandomSeed()
    {
        _randomSeed++;
        if (1000 < _randomSeed)
        {
            _randomSeed = 0;
        }
        // The seed is the clock's ticks modulo 10000 plus a counter that cycles from 0 to 1000, so
        // two calls in the same tick get different seeds.
        var x = (int)(System.DateTime.UtcNow.Ticks % 10000) + _randomSeed;
        UnityEngine.Random.InitState(x);
    }
    /// <summary>
    /// Picks an index at random, weighted by its value. With [10, 30, 60] the sum is 100 and rnd is
    /// 1 to 100; rnd 25 passes 10 and stops at 40, returning 1. An empty list returns 0.
    /// </summary>
    public static int GetRandomIdx(int[] percentList)
    {
        UpdateRandomSeed();
        var sum = 0;
        for (var i = 0; i < percentList.Length; i++)
        {
            sum += percentList[i];
        }
        var rnd = UnityEngine.Random.Range(1, sum + 1);
        var ans = 0;
        var curNum = 0;
        for (var i = 0; i < percentList.Length; i++)
        {
            curNum += percentList[i];
            ans = i;
            if (rnd <= curNum)
            {
                break;
            }
        }
        return ans;
    }
    public static float GetValueByLevel(float valMin, float valMax, int lvMin, int lvMax, int lv)
    {
        // Interpolates linearly, with the level fraction clamped to 0..1. Values 10 to 20 over
        // levels 1 to 5 give 15 at level 3, and 20 at any level above 5.
        var per = Mathf.Clamp(((float)(lv - lvMin)) / (float)(lvMax - lvMin), 0F, 1F);
        var diff = valMax - valMin;
        var ans = diff * per + valMin;
        return ans;
    }
    public static float GetValueByRoundLevel(float valMin, float valMax, int lvMin, int lvMax, int roundLv, int lv)
    {
        var calLv = Mathf.FloorToInt(((float)lv) / ((float)roundLv)) * roundLv;
        Debug.LogFormat("LV.{0}_{1}", lv, calLv);
        return 0f;
    }
    #endregion
    #region 文字列操作　StringOperation

    public static string GetShaHash(byte[] byteArr)
    {
        using (var sha = System.Security.Cryptography.SHA1.Create())
        {
            // Returns the SHA-1 digest as 40 lowercase hex characters without separators.
            var hash = sha.ComputeHash(byteArr);
            var ans = BitConverter.ToString(hash).Replace("-", String.Empty).ToLower();
            return ans;
        }
    }
    public static string GetShaHash(string str)
    {
        var byteArr = System.Text.Encoding.UTF8.GetBytes(str);
        return GetShaHash(byteArr);
    }
    public static string GetColorCode(Color clr)
    {
        // Channels are floored after scaling to 255, and alpha is ignored: (1, 0.5, 0) becomes
        // #FF7F00.
        var intR = Mathf.FloorToInt(255f * clr.r);
        var intG = Mathf.FloorToInt(255f * clr.g);
        var intB = Mathf.FloorToInt(255f * clr.b);
        var ans = string.Format("#{0}{1}{2}", intR.ToString("X2"), intG.ToString("X2"), intB.ToString("X2"));
        return ans;
    }
    public static string GetColorString(string str, Color clr)
    {
        var colorCode = GetColorCode(clr);
        return string.Format("<color={0}>{1}</color>", colorCode, str);
    }
    public static string GetSizeString(string str, int size)
    {
        return string.Format("<size={0}>{1}</size>", size, str);
    }
    public static string GetFormatString(string str, int size, Color clr)
    {
        // The size tag is nested inside the color tag.
        return GetColorString(GetSizeString(str, size), clr);
    }
    /* 大きい*/
    public static string GetScoreString(double score, int shiftLimit = 5, bool isLimit = true)
    {
        // Divides by 1000 until the value is below 1000 or shiftLimit divisions are done. With
        // isLimit, it then picks the number of decimals from the integer digits and subtracts half
        // of the last shown digit, so the rounding in string.Format truncates instead. Example:
        // 12345 becomes 12.345 with shift 1, two digits select one decimal, and 12.295 formats as
        // 12.3K.
        decimal Kb = 1000;
        var doubleSc = Convert.ToDecimal(score);
        var shift = 0;
        while (Kb <= doubleSc && shift < shiftLimit)
        {
            doubleSc /= Kb;
            shift++;
        }
        var formatString = "{0:0.00}{1}";
        if (isLimit)
        {
            var length = Mathf.FloorToInt((float)doubleSc).ToString().Length;
            // Unscaled values show no decimals, so 999.7 becomes 999.
            if (shift <= 0)
            {
                length = 3;
            }
            switch (length)
            {
                case 1:// 小数点第2位まで表示
                    formatString = "{0:0.00}{1}";
                    doubleSc -= 0.005m;
                    break;
                case 2:// 小数点第1位まで表示
                    formatString = "{0:0.0}{1}";
                    doubleSc -= 0.05m;
                    break;
                default:// 小数点ｘ位まで表示しない
                    formatString = "{0:0}{1}";
                    doubleSc -= 0.5m;
                    break;
            }
            // Without this, a small non-negative score such as 0 would drop below zero after the
            // subtraction.
            if (doubleSc < 0m && score >= 0)
            {
                doubleSc = 0m;
            }
        }
        return string.Format(formatString, doubleSc, GetShiftString(shift));
    }
    /// <summary>
    /// Suffixes run K, M, G, T, P for 1 to 5 divisions. Larger shifts, possible only with
    /// shiftLimit above 5, print E+ and the power of ten, such as E+18 for 6.
    /// </summary>
    protected static string GetShiftString(int shift)
    {
        switch (shift)
        {
            case 0:
                return string.Empty;
            case 1:
                return "K";
            case 2:
                return "M";
            case 3:
                return "G";
            case 4:
                return "T";
            case 5:
                return "P";
            default:
                return string.Format("E+{0}", shift * 3);
        }
    }
    #endregion
    #region ドットユニット値　DotUnitValue

    public static float GetDotPerUnit()
    {
        return _dotPerUnit;
    }
    public static void SetDotPerUnit(float val)
    {
        // Updates the reciprocal together, so every DotToUnit and UnitToDot call after this uses
        // the new scale.
        _dotPerUnit = val;
        _unitPerDot = 1 / _dotPerUnit;
    }
    public static float GetUnitPerDot()
    {
        return _unitPerDot;
    }
    public static float DotToUnit(float val)
    {
        return val * GetUnitPerDot();
    }
    public static Vector2 DotToUnit(Vector2 vec)
    {
        return vec * GetUnitPerDot();
    }
    public static Vector2 DotToUnit(float x, float y)
    {
        return DotToUnit(new Vector2(x, y));
    }
    public static Rect DotToUnit(Rect rect)
    {
        // Position and size are all scaled. Rect is a struct, so the caller's value is not
        // changed.
        rect.x *= GetUnitPerDot();
        rect.y *= GetUnitPerDot();
        rect.width *= GetUnitPerDot();
        rect.height *= GetUnitPerDot();
        return rect;
    }
    public static Rect DotToUnit(float x, float y, float w, float h)
    {
        return DotToUnit(new Rect(x, y, w, h));
    }
    public static float UnitToDot(float val)
    {
        return val / GetUnitPerDot();
    }
    public static Vector2 UnitToDot(Vector2 vec)
    {
        return vec / GetUnitPerDot();
    }
    public static Rect UnitToDot(Rect rect)
    {
        rect.x /= GetUnitPerDot();
        rect.y /= GetUnitPerDot();
        rect.width /= GetUnitPerDot();
        rect.height /= GetUnitPerDot();
        return rect;
    }
    #endregion
    #region ユーザインタフェース　UI

    public class UI
    {
        public static void LoadDotImage(Image img, Texture2D tex, Vector2 pivot)
        {
            // Point filtering keeps dot art sharp. The sprite uses 200 pixels per unit and a
            // centred sprite pivot, while the given pivot goes on the RectTransform, whose scale
            // is reset to 1 and rotation to zero.
            tex.filterMode = FilterMode.Point;
            var sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 200.0f);
            img.DestroySprite();
            img.sprite = sp;
            var recTra = img.rectTransform;
            recTra.transform.localScale = new Vector3(1f, 1f, 1f);
            recTra.pivot = pivot;
            img.rectTransform.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        public static void LoadImage(Image img, Texture2D tex, Rect bounds)
        {
            var texSize = new Vector2(tex.width, tex.height);
            // The pivot is the bounds centre divided by the texture's pixel size, so bounds here
            // are in pixels.
            var pivot = new Vector2(bounds.center.x / texSize.x, bounds.center.y / texSize.y);
            LoadImage(img, tex, pivot);
        }
        public static void LoadDotImage(Image img, Texture2D tex, Rect bounds)
        {
            // Unlike LoadImage, this converts the texture size to units first, so bounds here are
            // expected in units.
            var texSize = DotToUnit(tex.width, tex.height);
            var pivot = new Vector2(bounds.center.x / texSize.x, bounds.center.y / texSize.y);
            LoadDotImage(img, tex, pivot);
        }
        public static void LoadImage(Image img, Texture2D tex, Vector2 pivot)
        {
            tex.filterMode = FilterMode.Bilinear;
            var sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 200.0f);
            img.DestroySprite();
            img.sprite = sp;
            var recTra = img.rectTransform;
            recTra.transform.localScale = new Vector3(1f, 1f, 1f);
            recTra.pivot = pivot;
            img.rectTransform.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        public static void LoadAsyncDotImage(Image img, string path, Rect bounds, Action onComplete = null)
        {
            var clr = img.color;
            clr.a = 0f;
            img.color = clr;
        }
        public static void LoadAsyncImage(Image img, string path, Rect bounds, Action onComplete = null)
        {
            var clr = img.color;
            clr.a = 0f;
            img.color = clr;
        }
    }
    #endregion
}
