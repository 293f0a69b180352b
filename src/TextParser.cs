/*
 * Offers string helpers for tagged text. One fills "<...>" placeholders from a list. One swaps
 * everything up to the first "]" for a new prefix. One breaks text into lines of fixed visible
 * length while keeping "[...]" marks whole and leaving them out of the count. Each method stands
 * alone and works only with string indices.
 */
using System.Collections.Generic;

public static class TextParser
{
    /// <summary>
    /// 字串"<>"內的文字替換
    /// </summary>
    /// <returns>The to format.</returns>
    /// <param name="strMsg">String message.</param>
    /// <param name="strIDList">String I dlist.</param>
    public static string StringToFormat(string strMsg, List<string> strIDList)
    {
        // Copies the text between placeholders and replaces each "<...>" span, brackets included,
        // with the next list entry in order: "a<x>b<y>" with ["1","2"] gives "a1b2". The list
        // needs at least one entry per placeholder.
        string strChat = string.Empty;
        int i = 0;
        int index = 0;
        int iStart = 0;
        int iEnd = 0;

        while (i < strMsg.Length)
        {
            iStart = strMsg.IndexOf("<", i, strMsg.Length - i);

            if(iStart > -1)
            {
                iEnd = strMsg.IndexOf(">", iStart, strMsg.Length - iStart);

                strChat += strMsg.Substring(i, iStart - i);

                strChat += strIDList[index];
                index++;

                // Continues scanning just past the closing bracket.
                i = iEnd + 1;
            }
            else
            {
                // With no placeholder left, the tail is copied and the loop ends.
                strChat += strMsg.Substring(i, strMsg.Length - i);

                i = strMsg.Length;
            }
        }

        return strChat;
    }

    /// <summary>
    /// Changes the color.
    /// </summary>
    public static string ChangeColor(string strMsg, string strColor)
    {
        // Replaces everything up to and including the first "]" with strColor: "[ff0000]hi" with
        // "[00ff00]" gives "[00ff00]hi". With no "]", IndexOf gives -1 and the whole message
        // follows the prefix.
        string aMsg = strColor;
        int index = 0;
        int startIndex = 0;

        startIndex = strMsg.IndexOf("]");
        aMsg += strMsg.Substring(startIndex + 1, strMsg.Length - (startIndex + 1));

        return aMsg;
    }

    /// <summary>
    /// 依據長度直式斷行
    /// </summary>
    /// <param name="strMsg">String message.</param>
    /// <param name="iLength">Length.</param>
    public static List<string> StraightWord(string strMsg, int iLength)
    {
        // rCmd collects the lines and str builds the current one. page counts the mark characters
        // already in str, so str.Length minus page is the visible count. LabelMark holds the last
        // mark seen.
        List<string> rCmd = new List<string>();
        int pos = 0;
        string str = string.Empty;
        int LabelStart = 0;
        int LabelEnd = 0;
        string LabelMark = string.Empty;
        int page = 0;

        while (pos < strMsg.Length)
        {
            //驗證是否為剩餘字串
            if (pos + iLength > strMsg.Length)
            {
                LabelStart = strMsg.IndexOf("[", pos, strMsg.Length - (pos));
            }
            else
            {
                LabelStart = strMsg.IndexOf("[", pos, iLength);
            }


            //驗證剩餘 "[" 是否 > -1
            if (LabelStart > -1)
            {
                //------------本行長度紀錄------------
                page = str.Length;

                LabelEnd = strMsg.IndexOf("]", LabelStart, strMsg.Length - LabelStart);

                str += strMsg.Substring(pos, LabelStart - pos);

                //------------本行剩餘長度-------------
                int punmark = 0;
                punmark = str.Length - page;

                LabelMark = strMsg.Substring(LabelStart, LabelEnd - LabelStart + 1);//抓取設定標記內容標記

                str += strMsg.Substring(LabelStart, LabelEnd - LabelStart + 1);

                //-------------更新本行紀錄標示--------------
                page = str.Length - punmark;

                pos = LabelEnd + 1;

                ////本行剩餘長度
                int RestLength = iLength - punmark;

                //驗證是否剩餘字串
                if (pos + RestLength > strMsg.Length)
                {
                    RestLength = strMsg.Length - pos;
                }

                //剩餘字串長度判斷
                LabelStart = strMsg.IndexOf("[", pos, RestLength);

                // Appends text and marks until the visible count reaches iLength or the string
                // ends.
                while (punmark < iLength)
                {
                    if (LabelStart > -1)
                    {
                        LabelEnd = strMsg.IndexOf("]", LabelStart, strMsg.Length - LabelStart);

                        str += strMsg.Substring(pos, LabelStart - pos);

                        //------本行剩餘長度--------
                        punmark = str.Length - page;

                        str += strMsg.Substring(LabelStart, LabelEnd - LabelStart + 1);

                        LabelMark = strMsg.Substring(LabelStart, LabelEnd - LabelStart + 1);

                        //--------本行長度紀錄--------
                        page += LabelMark.Length;

                        pos = LabelEnd + 1;

                        //------字串驗證------
                        if (pos >= strMsg.Length)
                        {
                            break;
                        }

                        ////本行剩餘長度
                        RestLength = iLength - punmark;

                        //驗證是否剩餘字串
                        if (pos + RestLength > strMsg.Length)
                        {
                            RestLength = strMsg.Length - pos;
                        }

                        //剩餘字串長度判斷
                        LabelStart = strMsg.IndexOf("[", pos, RestLength);
                    }
                    else
                    {
                        ////本行剩餘長度
                        RestLength = iLength - punmark;

                        //驗證是否剩餘字串
                        if (pos + RestLength > strMsg.Length)
                        {
                            RestLength = strMsg.Length - pos;
                        }

                        // With no mark left in the window, this fills the line with the remaining
                        // visible characters.
                        str += strMsg.Substring(pos, RestLength);

                        pos += RestLength;

                        //--------本行長度紀錄--------
                        punmark = str.Length;

                        // Marks longer than four characters, such as an NGUI color mark, are
                        // treated as still open: the line is closed with "[-]" and the mark is
                        // reopened on the next line. The three-character "[-]" is not carried. For
                        // example, "[ff0000]abcd[-]" with iLength 3 gives "[ff0000]abc[-]" and
                        // "[ff0000]d[-]".
                        if (LabelMark.Length > 4)
                        {
                            str += "[-]";
                        }

                        if (pos >= strMsg.Length)
                        {
                            break;
                        }
                    }
                }

                //換行
                rCmd.Add(str);

                //初始行列字串
                str = string.Empty;

                ////----------下一行起始是否給予色碼
                if (LabelMark.Length > 4)
                {
                    str += LabelMark;
                }
            }
            else
            {
                //驗證是否剩餘字串
                if (pos + iLength > strMsg.Length)
                {
                    rCmd.Add(str + strMsg.Substring(pos, strMsg.Length - pos) + (str.Length > 0 ? "[-]" : string.Empty));
                }
                else
                {
                    rCmd.Add(str + strMsg.Substring(pos, iLength) + (str.Length > 0 ? "[-]" : string.Empty));
                }

                pos += iLength;
            }
        }
        return rCmd;
    }
}
