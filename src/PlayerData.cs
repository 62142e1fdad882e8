using System.Collections.Generic;

/// <summary>
/// プレイヤーデータ
/// いわゆるカード
/// </summary>
[System.Serializable]
public class PlayerData : DataBase
{
    /// <summary>
    /// プレイヤーID
    /// </summary>
    public int player_id;

    /// <summary>
    /// プレイヤー名1
    /// </summary>
    public string player_name;

    /// <summary>
    /// プレイヤー等級
    /// </summary>
    public int player_rank;

    /// <summary>
    /// 背番号
    /// </summary>
    public string back_number;

    /// <summary>
    /// 身長
    /// </summary>
    public int height;

    /// <summary>
    /// 体重
    /// </summary>
    public int weight;

    /// <summary>
    /// ポジション
    /// </summary>
    public Position position;

    /// <summary>
    /// 投手利き腕
    /// </summary>
    public Dominant dominant_arm;

    /// <summary>
    /// 右打左打
    /// </summary>
    public Dominant dominant_bat;

    /// <summary>
    /// ミートカーブ係数
    /// </summary>
    public int technique_init;

    /// <summary>
    /// パワーカーブ係数
    /// </summary>
    public int power_init;

    /// <summary>
    /// 走力カーブ係数
    /// </summary>
    public int run_init;

    /// <summary>
    /// 打球方向
    /// ballistic
    /// </summary>
    public Ballistic ballistic;

    /// <summary>
    /// スタミナ消費
    /// </summary>
    public int condition_consumption;

    /// <summary>
    /// 回復効果
    /// </summary>
    public int condition_recovery;

    /// <summary>
    /// 登場時間
    /// </summary>
    public string dt_begin;

    /// <summary>
    /// 登場時間
    /// </summary>
    public string dt_end;

    /// <summary>
    /// 画像REL
    /// </summary>
    public string player_img;

    /// <summary>
    /// エントリーチーム初期化メンバー
    /// </summary>
    public int initial_member;

    /// <summary>
    /// ステータス
    /// </summary>
    public int status;

    /// <summary>
    /// 基本Lvキャップ
    /// </summary>
    public int default_levelcap;

    /// <summary>
    /// MaxLv
    /// </summary>
    public int max_level;

    /// <summary>
    /// 成長パターンID
    /// </summary>
    public int growth_pattern;

    /// <summary>
    /// Lvキャップ成長パターンID
    /// </summary>
    public int levelcap_pattern;

    /// <summary>
    /// 登場年度
    /// </summary>
    public int year;

    /// <summary>
    /// 生年月日
    /// </summary>
    public string birthday;

    /// <summary>
    /// 年齢
    /// </summary>
    public int age;

    /// <summary>
    /// 出身地
    /// </summary>
    public string hometown;

    /// <summary>
    /// created
    /// </summary>
    public string created;

    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    /// <summary>
    /// 声援単価
    /// </summary>
    public int price_megaphone;

    /// <summary>
    /// メンバーかどうか
    /// </summary>
    public bool is_member;

    /// <summary>
    /// Values are ordinal; numbers are fixed so rows that store them as integers keep their
    /// meaning.
    /// </summary>
    public enum Position
    {
        NONE = 0,
        CATCHER = 1,
        IN_FIELDER = 2,
        OUT_FIELDER = 3,
        PITCHER = 4
    }

    // 利き腕・利き手
    public enum Dominant
    {
        /// <summary>
        /// NONE is -1 so that RIGHT, LEFT and BOTH equal 0, 1 and 2 and can index the text tables
        /// directly.
        /// </summary>
        NONE = -1,
        RIGHT = 0,
        LEFT = 1,
        BOTH = 2
    }

    // 打球傾向
    public enum Ballistic
    {
        /// <summary>
        /// NONE is -1 so that LOW, MEDIUM and HIGH equal 0, 1 and 2 and can index the text tables
        /// directly.
        /// </summary>
        NONE = -1,
        LOW = 0,
        MEDIUM = 1,
        HIGH = 2
    }

    /// <summary>
    /// Nine zones run left to right, top to bottom, starting at 1; MIDDLE_CENTER is 5.
    /// </summary>
    public enum Zone
    {
        UPPER_LEFT = 1,
        UPPER_CENTER,
        UPPER_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_CENTER,
        MIDDLE_RIGHT,
        LOWER_LEFT,
        LOWER_CENTER,
        LOWER_RIGHT
    }

    // ソート順
    public enum Order
    {
        NONE = 0,
        // 名前順
        PLAYER_NAME,
        // 背番号順
        BACK_NUMBER,
        // カードの強さ順
        PLAYER_RANK,
        TECHNIQUE,
        POWER,
        RUN
    }

    /// <summary>
    /// The card ID is the table key, so two rows with the same player_id collide.
    /// </summary>
    public override int GetPrimaryKey()
    {
        return player_id;
    }

    /// <summary>
    /// ID 0 marks an unset card, which is what GenerateDummyData produces.
    /// </summary>
    public override bool IsValid()
    {
        return (player_id != 0);
    }

    /// <summary>
    /// 左右文字列取得
    /// </summary>
    /// <param name="dominant"></param>
    /// <returns></returns>
    public static string GetDominantText( Dominant dominant )
    {
        // NONE yields an empty string, so callers appending a suffix still get the suffix alone.
        if( dominant == Dominant.NONE )
        {
            return string.Empty;
        }
        string[] names = new string[]
        {
            "右",
            "左",
            "両",
        };
        // Relies on RIGHT=0, LEFT=1, BOTH=2; any other value beyond those throws
        // IndexOutOfRangeException.
        return names[( int )dominant];
    }

    /// <summary>
    /// 打球文字列取得
    /// </summary>
    /// <param name="ballistic"></param>
    /// <returns></returns>
    public static string GetBallisticText( Ballistic ballistic )
    {
        if( ballistic == Ballistic.NONE )
        {
            return string.Empty;
        }
        string[] names = new string[]
        {
            "低",
            "中",
            "高",
        };
        // Relies on LOW=0, MEDIUM=1, HIGH=2; any other value throws IndexOutOfRangeException.
        return names[( int )ballistic];
    }

    /// <summary>
    /// 左右打文字列取得
    /// </summary>
    /// <returns></returns>
    public string GetDominantBat()
    {
        // With NONE this returns just the suffix, e.g. "打" alone.
        return GetDominantText( dominant_bat ) + "打";
    }

    /// <summary>
    /// 左右腕文字列取得
    /// </summary>
    /// <returns></returns>
    public string GetDominantArm()
    {
        return GetDominantText( dominant_arm ) + "投";
    }

    /// <summary>
    /// 打球文字取得
    /// </summary>
    /// <returns></returns>
    public string GetBallisticText()
    {
        return GetBallisticText( ballistic );
    }

    /// <summary>
    /// ソート
    /// </summary>
    /// <param name="srcPlayers"></param>
    /// <param name="sortType"></param>
    /// <returns></returns>
    public static List<PlayerData> SortPlayers( Dictionary<int, PlayerData> srcPlayers, Order sortType )
    {
        // Dictionary order carries no meaning, so the copy is always sorted before returning.
        List<PlayerData> players = new List<PlayerData>();
        foreach( KeyValuePair<int, PlayerData> pair in srcPlayers )
        {
            players.Add( pair.Value );
        }
        switch( sortType )
        {
            case Order.PLAYER_NAME:
                players.Sort( CompareByName );
                break;
            case Order.BACK_NUMBER:
                players.Sort( CompareByBackNumber );
                break;
            // PLAYER_RANK, TECHNIQUE, POWER, RUN and NONE all fall back to name order here.
            default:
                players.Sort( CompareByName );
                break;
        }
        return players;
    }

    /// <summary>
    /// プレイヤー名比較
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int CompareByName( PlayerData a, PlayerData b )
    {
        // Throws on a null player_name in a; comparison is culture-sensitive string order.
        return a.player_name.CompareTo( b.player_name );
    }

    /// <summary>
    /// プレイヤー名比較
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int CompareByNameDesc( PlayerData a, PlayerData b )
    {
        return -CompareByName( a, b );
    }

    /// <summary>
    /// 背番号比較
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int CompareByBackNumber( PlayerData a, PlayerData b )
    {
        // back_number is a string, so "10" sorts before "9".
        return a.back_number.CompareTo( b.back_number );
    }

    /// <summary>
    /// 背番号比較
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int CompareByBackNumberDesc( PlayerData a, PlayerData b )
    {
        return -CompareByBackNumber( a, b );
    }

    /// <summary>
    /// ダミーデータ作成
    /// </summary>
    /// <returns></returns>
    public static PlayerData GenerateDummyData()
    {
        // player_id 0 makes IsValid false for this object.
        PlayerData result = new PlayerData();
        result.player_id = 0;
        result.player_name = "NOTSET";
        result.back_number = "0";
        result.height = 180;
        result.weight = 80;
        result.dominant_arm = Dominant.RIGHT;
        result.dominant_bat = Dominant.RIGHT;
        result.ballistic = Ballistic.MEDIUM;
        return result;
    }

    public PlayerData Clone()
    {
        // Shallow copy: reference fields are shared with the original.
        return ( PlayerData )this.MemberwiseClone();
    }
}
