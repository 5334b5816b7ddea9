using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared helpers: coroutines, money and name formatting, loading views, sprites and textures.
/// </summary>
public static class Util
{
    private static System.Random random = new System.Random();

    /// <summary>
    /// A plain stand-in for the system clipboard: CopyToClipBoard keeps the text here.
    /// </summary>
    public static string clipboard = "";

    #region COROUTINE
    public static IEnumerator Delay(ICallback.CallFunc callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    /// <summary>
    /// Gives null to the callback when the download fails.
    /// </summary>
    public static IEnumerator LoadTexture2DFromUrl(string url, ICallback.CallFunc2<Texture2D> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            Texture2D tex = null;
            if (!www.isNetworkError && !www.isHttpError)
            {
                tex = new Texture2D(2, 2);
                tex.LoadImage(www.downloadHandler.data);
            }
            callback(tex);
        }
    }
    #endregion

    #region FORMAT
    /// <summary>
    /// Thousands grouped with commas, e.g. 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatKoinK(long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string FormatKoinK(double value)
    {
        return value.ToString("#,0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Below roundUnit the amount is written in full; from roundUnit on it is shortened to K, M or
    /// B, rounded up to two decimals, e.g. 1234567 with a unit of 1000 gives "1.24M".
    /// </summary>
    public static string FormatKoinAndRoundUp(long value, long roundUnit = 1000)
    {
        long abs = System.Math.Abs(value);
        if (abs < roundUnit || abs < 1000)
            return FormatKoinK(value);
        string suffix = "K";
        double unit = 1000;
        if (abs >= 1000000000)
        {
            suffix = "B";
            unit = 1000000000;
        }
        else if (abs >= 1000000)
        {
            suffix = "M";
            unit = 1000000;
        }
        double shortened = System.Math.Ceiling(value * 100 / unit) / 100;
        return shortened.ToString("0.##", CultureInfo.InvariantCulture) + suffix;
    }

    /// <summary>
    /// The display name of a game; a child code (e.g. minipoker1) is named like its parent.
    /// Upper case by default, as the titles show it.
    /// </summary>
    public static string GetNameFromCode(string gamecode, bool upperCase = true)
    {
        string name = gamecode;
        if (gamecode.StartsWith(Constants.CODE_MINIPOKER))
            name = "Mini Poker";
        else if (gamecode.StartsWith(Constants.CODE_MINISLOT33))
            name = "Club 33";
        else if (gamecode.StartsWith(Constants.CODE_TAIXIUSV))
            name = "Tai Xiu";
        else if (gamecode.StartsWith(Constants.CODE_SLOTMACHINE) && gamecode.Length > Constants.CODE_SLOTMACHINE.Length)
            name = "Slot " + gamecode[Constants.CODE_SLOTMACHINE.Length];
        return upperCase ? name.ToUpper() : name;
    }

    /// <summary>
    /// Cuts a text longer than maxLen and appends the suffix, e.g. ("abcdefghij", 8, "...") gives
    /// "abcdefgh...".
    /// </summary>
    public static string SplitString(string s, int maxLen, string suffix)
    {
        if (s.Length <= maxLen)
            return s;
        return s.Substring(0, maxLen) + suffix;
    }
    #endregion

    #region RANDOM
    /// <summary>
    /// A value from min up to, not including, max; min when the range is empty.
    /// </summary>
    public static long RandomLong(long min, long max)
    {
        if (max <= min)
            return min;
        return min + (long)(random.NextDouble() * (max - min));
    }

    /// <summary>
    /// The values from, from + step, ... below to, in random order.
    /// </summary>
    public static List<int> Shuffle(int from, int to, int step)
    {
        List<int> list = new List<int>();
        for (int v = from; v < to; v += step)
            list.Add(v);
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
        return list;
    }
    #endregion

    #region SCENE, VIEWS
    public static bool IsActiveSceneSameAs(string sceneName)
    {
        return SceneManager.GetActiveScene().name == sceneName;
    }

    public static GameObject LoadPrefabWithParent(string resourcePath, Transform parent)
    {
        GameObject go = Object.Instantiate(Resources.Load(resourcePath)) as GameObject;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        return go;
    }
    #endregion

    #region SPRITE
    /// <summary>
    /// Sprites live in Resources/Sprites/&lt;kind&gt;/&lt;name&gt;; missing art is a blank sprite with that name.
    /// </summary>
    private static Sprite LoadSprite(string kind, string name)
    {
        Sprite sprite = Resources.Load("Sprites/" + kind + "/" + name) as Sprite;
        if (sprite == null)
        {
            sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(.5f, .5f));
            sprite.name = name;
        }
        return sprite;
    }

    public static Sprite LoadSpriteAvatar(string name)
    {
        return LoadSprite("Avatar", name);
    }

    public static Sprite LoadSpriteCard(string name)
    {
        return LoadSprite("Cards", name);
    }

    public static Sprite LoadSpriteCommon(string name)
    {
        return LoadSprite("Common", name);
    }

    public static Sprite LoadSpriteHighLow(string name)
    {
        return LoadSprite("HighLow", name);
    }

    public static Sprite LoadSpriteHome(string name)
    {
        return LoadSprite("Home", name);
    }

    public static Sprite LoadSpriteShop(string name)
    {
        return LoadSprite("Shop", name);
    }

    public static Sprite LoadSpriteSlot(string bundle, string name)
    {
        return LoadSprite(bundle, name);
    }

    /// <summary>
    /// The frames of a sheet, named &lt;sheet&gt;_0, &lt;sheet&gt;_1, ...
    /// </summary>
    public static Sprite[] LoadSpriteFrames(string sheet)
    {
        Sprite[] frames = new Sprite[10];
        for (int i = 0; i < frames.Length; i++)
            frames[i] = LoadSprite("Sheet", sheet + "_" + i);
        return frames;
    }
    #endregion

    #region OTHER
    public static void CopyToClipBoard(string text)
    {
        clipboard = text;
    }

    /// <summary>
    /// Each UTF-8 byte i of pwd XOR byte i % 16 of the MD5 of the seed's digits, in Base64.
    /// </summary>
    public static string EncryptNew(string pwd, int seedCode)
    {
        byte[] key = MD5CryptoServiceProvider.GetMd5Bytes(seedCode.ToString());
        byte[] bytes = Encoding.UTF8.GetBytes(pwd);
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= key[i % key.Length];
        return System.Convert.ToBase64String(bytes);
    }
    #endregion
}
