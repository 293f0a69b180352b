/*
 * Collects fixed analytics event names, labels and format templates, plus tables from building
 * ids, character codes and skill ids to display names. Event names come from getters that return
 * the same literal on each access. Labels and tables are static readonly fields, so their
 * references are fixed, but callers can still change the arrays, lists and dictionaries
 * themselves.
 */
using System.Collections.Generic;

/// <summary>
/// event 的名字請先寫在這邊，再引用，避免輸入錯誤！
/// *** 不能出現底線字元(字串中出現的底線字元會被 serve 轉成減號字元)
/// </summary>
public static class TapjoyEventNames
{
    //------------------------------------------------
    //新手教學事件
    public static string NewbieStep { get { return "新手教學"; } }
    /// <summary>
    /// Main tutorial labels in step order: entry i carries step number i + 1 in its text.
    /// </summary>
    public static readonly string[] m_arrNewbieTypeName = new string[] {
        "1.演出+進入新手關卡ST500",
        "2.桃源鄉大景預覽",
        "3.技能介面教學",
        "4.引導關卡教學ST1111",
        "5.引導玩家進入大巢棲木",
        "6.建築介面教學",
        "7.引導關卡教學ST1112",
        "8.武器介面教學",
        "9.引導關卡教學ST1113"
    };

    /// <summary>
    /// Stand-alone tutorial labels, numbered the same way but kept apart from the main sequence.
    /// </summary>
    public static readonly string[] m_arrNewbieTypeNameAlone = new string[] {
        "(獨立)1.道具介面教學",
        "(獨立)2.飾品介面教學",
        "(獨立)3.角色出戰教學",
        "(獨立)4.商店介面教學",
        "(獨立)5.販售介面教學",
        "(獨立)6.倉頡新手關卡ST501",
        "(獨立)7.后羿新手關卡ST502",
        "(獨立)8.引導玩家進入連山萬器"
    };

    //------------------------------------------------
    //建築事件

    /// <summary>建築</summary>
    public static string Building { get { return "建築"; } }

    /// <summary>建物總合等級</summary>
    public static string BuildingTotal { get { return "建物總合等級"; } }

    /// <summary>
    /// Building names keyed by building id; the indexer throws KeyNotFoundException for an unlisted
    /// id, which TryGetValue avoids.
    /// </summary>
    public static readonly Dictionary<int, string> m_dicBuildingNames = new Dictionary<int, string> {
        { 100, "廣場" },
        { 200, "大巢棲木" },
        { 300, "連山萬器" },
        { 400, "青陽金官" },
        { 500, "含識殿" },
        { 600, "碧林臺" },
        { 700, "文類閣" },
        { 800, "晨宿宮" },
        { 1000, "長生圖騰" },
        { 1100, "識海圖騰" },
        { 1200, "烈攻圖騰" },
        { 1300, "鋼固圖騰" },
        { 1400, "幻武圖騰" },
        { 1500, "玄護圖騰" },
        { 1600, "無限塔" },
        { 1700, "虛無之界" }
    };

    /// <summary>
    /// string.Format templates: TotalLevel with 25 gives "總和達到25級".
    /// </summary>
    public static readonly string TotalLevel = "總和達到{0}級";
    public static readonly string BuildingLevel = "等級{0}";

    //------------------------------------------------
    //關卡事件

    /// <summary>關卡總過關次數</summary>
    public static string StageTotalPassCount { get { return "關卡總過關次數"; } }

    /// <summary>關卡完成度</summary>
    public static string StageCompleteSchedule { get { return "關卡完成度"; } }

    /// <summary>
    /// StageName with 3 gives "關卡 3"; StageSchedule with 80 gives "完成度80%".
    /// </summary>
    public static readonly string StageName = "關卡 {0}";
    public static readonly string StageNameClear = "關卡 {0} 通關";
    public static readonly string StageNormal = "關卡難度:普通";
    public static readonly string StageDifficult = "關卡難度:修羅";
    public static readonly string StageSchedule = "完成度{0}%";
    public static readonly string StagePassCount = "總和過關 {0} 次";
    /// <summary>
    /// {0:D2} and {1:D2} pad integer minutes and seconds to two digits, so 5 and 7 give
    /// "過關時間05分07秒以內"; D is valid only for integral types, so a float argument throws
    /// FormatException.
    /// </summary>
    public static readonly string StagePassTime = "過關時間{0:D2}分{1:D2}秒以內";
    public static readonly string StagePassTimeOut = "過關時間超過20分鍾";

    /// <summary>關卡第一次過關</summary>
    public static string StageClear { get { return "關卡第一次過關"; } }

    /// <summary>
    /// Pass-count thresholds in ascending order.
    /// </summary>
    public static readonly List<int> m_arrPassCountNames = new List<int> { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1001 };

    //------------------------------------------------
    //角色事件

    public static readonly string CharacterLevel = "角色等級 {0}級";
    public static readonly string CharacterLevelAll = "<角色全部等級分布>";
    public static readonly string CharacterLv = "Lv{0}";
    /// <summary>
    /// The trailing digit of each code matches the leading digit of that character's skill ids, as
    /// C001 "軒轅" matches 10100 "軒轅普攻".
    /// </summary>
    public static readonly Dictionary<string, string> m_dicCharacterNames = new Dictionary<string, string> {
        { "C001", "軒轅" },
        { "C002", "瑤姬" },
        { "C003", "倉頡" },
        { "C004", "后羿" },
    };

    /// <summary>主角-{0} [角色]</summary>
    public static string CharacterName { get { return "主角-{0} [角色]"; } }

    /// <summary>武器</summary>
    public static readonly string Weapon = "武器";
    public static readonly string WeaponGrade = "第{0}階";
    public static readonly string WeaponLevel = "等級{0}";
    public static readonly string WeaponGradeAll = "<角色武器全部階級分布>";

    /// <summary>主角-{0} [武器]</summary>
    public static string CharacterWeapon { get { return "主角-{0} [武器]"; } }

    /// <summary>主角-{0} [招式]</summary>
    public static string CharacterSkill { get { return "主角-{0} [招式]"; } }
    public static readonly string CharacterSkillAll = "<角色全部招式等級分布>";
    public static readonly string CharacterSkillTotal = "招式總合等級達{0}級";
    public static readonly string CharacterSkillTotalAll = "<角色招式總合等級分布>";
    public static readonly string CharacterSkillTotalLevel = "總合達{0}級";
    /// <summary>
    /// Skill names keyed by skill id, stepping by 100; the next three tables repeat this with 2, 3
    /// and 4 as the leading digit.
    /// </summary>
    public static readonly Dictionary<int, string> m_dicSkillID1 = new Dictionary<int, string> {
        { 10100, "軒轅普攻" },
        { 10200, "斬天二式" },
        { 10300, "斬天三式" },
        { 10400, "斬天四式" },
        { 10500, "驚雷" },
        { 10600, "迅閃" },
        { 10700, "迅閃連擊" },
        { 10800, "玄鳳來朝" },
        { 10900, "破空斬" },
        { 11000, "萬眾歸心" },
        { 11100, "劍指蒼天" },
        { 11200, "破空二式" },
        { 11300, "破空三式" },
        { 11400, "萬眾歸心-起手" },
    };

    public static readonly Dictionary<int, string> m_dicSkillID2 = new Dictionary<int, string>{
        { 20100, "瑤姬普攻" },
        { 20200, "花噬二連" },
        { 20300, "花噬三連" },
        { 20400, "花噬四連" },
        { 20500, "落地現生機" },
        { 20600, "疾風" },
        { 20700, "疾風掠地" },
        { 20800, "搖落煙波" },
        { 20900, "葉風簾幕" },
        { 21000, "綠林風暴" },
        { 21100, "櫻樹散華" },
        { 21200, "凌空花噬" },
        { 21300, "綻放花噬" },
        { 21400, "桃李爭妍-起手" },
    };

    public static readonly Dictionary<int, string> m_dicSkillID3 = new Dictionary<int, string> {
        { 30100, "倉頡普攻" },
        { 30200, "墨繪" },
        { 30300, "狂書" },
        { 30400, "萬字痕" },
        { 30500, "鎖魂印" },
        { 30600, "驚鴻" },
        { 30700, "驚鴻逼殺" },
        { 30800, "意象長河" },
        { 30900, "封" },
        { 31000, "封文鍊字" },
        { 31100, "形之枷鎖" },
        { 31200, "百字連段" },
        { 31300, "千形萬態" },
        { 31400, "封文鍊字-起手" },
    };

    public static readonly Dictionary<int, string> m_dicSkillID4 = new Dictionary<int, string>{
        { 40100, "后羿普攻" },
        { 40200, "如虹" },
        { 40300, "殘陽" },
        { 40400, "日月擊" },
        { 40500, "星辰落" },
        { 40600, "斷影" },
        { 40700, "斷影破光" },
        { 40800, "金烏橫天" },
        { 40900, "白虹貫日" },
        { 41000, "萬箭射日" },
        { 41100, "百喙擊殺" },
        { 41200, "飛廉搥" },
        { 41300, "流星墜" },
        { 41400, "白虹貫日-起手" }
    };

    //------------------------------------------------
    public static string FreeVersion { get { return "免費版"; } }
    /// <summary>
    /// Like the other getters, each access returns the same literal.
    /// </summary>
    public static string PayVersion { get { return "付費版"; } }
}
