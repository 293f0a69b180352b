using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 對話節點
    /// </summary>
    public class TalkNode
    {
        /// <summary>
        /// 角色名稱
        /// </summary>
        public string m_strName;

        /// <summary>
        /// 姓名對齊
        /// </summary>
        public int m_iNameAlignMent;

        /// <summary>
        /// 角色ID
        /// </summary>
        public string m_strCharacterID;

        /// <summary>
        /// 角色方向
        /// </summary>
        public int m_iDir;

        /// <summary>
        /// 動畫類型
        /// </summary>
        public string m_strAinName;

        /// <summary>
        /// 聲音ID
        /// </summary>
        public string m_strVoiceID;

        /// <summary>
        /// 對話
        /// </summary>
        public string m_strMsg;

        /// <summary>
        /// 聲音ID
        /// </summary>
        public string m_strAudioID;

        /// <summary>
        /// 對話EVENT類型
        /// </summary>
        public int m_iEventType;

        /// <summary>
        /// 對話事件參數
        /// </summary>
        public int m_iEventValue;

        /// <summary>
        /// Texture fields come in pairs of an image id and a flag; the loader and the meaning of
        /// the flag are not shown.
        /// </summary>
        public string m_strTexture1_ID;
        public int m_iTexture1_Black;

        public string m_strTexture2_ID;
        public int m_iTexture2_Black;
    }

    /// <summary>
    /// 分支劇情 - 對應分支劇情關卡
    /// </summary>
    public class TalkGroupNode
    {
        /// <summary>
        /// Lines are kept in the order they are added, which is the order they are shown in.
        /// </summary>
        public int m_iTalkID;
        public List<TalkNode> m_TalkNodeList;

        public TalkGroupNode()
        {
            m_TalkNodeList = new List<TalkNode>();
        }
    }
}
