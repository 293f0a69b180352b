/*
 * Reads typed attribute values from one XML file through static state shared by every call.
 * SetName picks the file and the element name and builds the path prefix, LoadData parses the file
 * and keeps the root node and the element list, and each XmlLoad method then reads an attribute of
 * the element selected by the public count. Because all of it is static, only one file is loaded
 * at a time, and a new SetName replaces the parser without clearing the previous node, list or
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class XmlGameLoader : XmlLoader
{
    private static string fileName;
    private static string flagName;
    private static string listNode;
    /// <summary>
    /// Index of the element the XmlLoad methods read; callers set it before reading.
    /// </summary>
    public static int count;

    private static XMLParser xmlParser;
    private static XMLNode node;
    private static XMLNodeList list;

    /// <summary>
    /// Number of elements found by the last load, or 0 before any load.
    /// </summary>
    public static int ListCount
    {
        get
        {
            if (list == null) return 0;
            return list.Count;
        }
    }

    public static void SetName(string fileName, string flagName)
    {
        xmlParser = new XMLParser();

        XmlGameLoader.fileName = fileName;
        XmlGameLoader.flagName = flagName;

        string tmpDocument = "root>0>" + flagName + ">";//0 means childnode

        listNode = tmpDocument;
    }

    //класс для чтение xml фалов
    public static void LoadData(XmlDataBaseDef.ReadFrom readFrom)
    {
        switch (readFrom)
        {
            case XmlDataBaseDef.ReadFrom.RESOURCES:
                LoadDataFromResources();
                break;
            case XmlDataBaseDef.ReadFrom.ASSETDIR:
                LoadDataFromEditorDir();
                break;
        }
    }

    private static void LoadDataFromResources()
    {
        string XmlPath = "xml/" + fileName;//cut ".xml" extension        

        // Resources.Load takes a path under a Resources folder without extension and returns null
        // when nothing matches, in which case LoadDataInner throws reading textXml.text.
        TextAsset textXml = (TextAsset)Resources.Load(XmlPath, typeof(TextAsset));

        LoadDataInner(textXml);
    }

    private static void LoadDataFromEditorDir()
    {
        string XmlPath = "Assets/Resources/xml/" + fileName + ".xml";
    }

    private static void LoadDataInner(TextAsset textXml)
    {
        node = xmlParser.Parse(textXml.text);

        //childnodes
        list = node.GetNodeList("root>0>" + flagName);
    }

    private static string GetValue(string attr)
    {
        // Example: flagName "item", count 3 and attr "id" give the key "root>0>item>3>@id".
        return node.GetValue(listNode + count + ">@" + attr);
    }

    public static int XmlLoadInt(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return 0;
        }

        if (IsNumeric(returnString) == true)
        {
            return int.Parse(returnString);
        }
        else
        {
            return 0;
        }
    }

    public static string XmlLoadString(string attr)
    {
        string returnString = GetValue(attr);
        return returnString;
    }

    public static uint XmlLoadUInt(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return 0;
        }

        // Convert.ToUInt32 uses the current culture and throws FormatException on non-numeric text
        // and OverflowException out of range; the long and ulong readers below behave the same for
        // their types.
        return System.Convert.ToUInt32(returnString);

    }

    public static long XmlLoadLong(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return 0;
        }

        return System.Convert.ToInt64(returnString);

    }

    public static ulong XmlLoadULong(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return 0;
        }

        return System.Convert.ToUInt64(returnString);

    }

    public static float XmlLoadFloat(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return (float)0.0;
        }

        // Invariant culture makes "1.5" parse the same whatever decimal separator the device
        // locale uses.
        return (float)System.Convert.ToDouble(returnString, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static double XmlLoadDouble(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return (float)0.0;
        }

        return System.Convert.ToDouble(returnString, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool XmlLoadBool(string attr)
    {
        string returnString = GetValue(attr);

        if (returnString == string.Empty || returnString == null)
        {
            return false;
        }

        // Only the exact text "1" is true; "true", "yes" or "2" all give false.
        if (returnString == "1")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills listFlag, cleared first, from a comma-separated attribute, keeping pieces whose first
    /// character is a digit. Example: "3,,x,12" gives [3, 12], and "-5" is dropped because "-"
    /// alone does not parse.
    /// </summary>
    public static void XmlLoadFlag(string attr, List<int> listFlag)
    {
        listFlag.Clear();

        string org = XmlLoadString(attr);

        if (org == string.Empty || org == null)
        {
            return;
        }

        // This local count hides the static element index, which XmlLoadString has already used
        // above.
        int count = SplitArg(org, ",");

        string tmp;
        for (int i = 1; i <= count; ++i)
        {
            // GetSplitArg splits the whole string again on each call; indexes run from 1 to the
            // piece count.
            tmp = GetSplitArg(org, ",", i);
            if (tmp.Length > 0 && true == IsNumeric(tmp[0]))
            {
                listFlag.Add(Convert.ToInt32(tmp));
            }
        }
    }

    /// <summary>
    /// idx is 1-based; out of range or empty input gives an empty string.
    /// </summary>
    private static string GetSplitArg(string org, string sept, int idx)
    {
        if (org == string.Empty || org == null)
        {
            return string.Empty;
        }

        string[] arr = org.Split(new string[] { sept }, StringSplitOptions.None);

        if (idx <= 0 || idx > arr.Length)
        {
            return string.Empty;
        }

        return arr[idx - 1];
    }

    private static int SplitArg(string org, string sept)
    {
        if (org == string.Empty || org == null)
        {
            return 0;
        }

        // Empty pieces are kept, so "a,b," counts 3.
        string[] arr = org.Split(new string[] { sept }, StringSplitOptions.None);

        return arr.Length;
    }

    /// <summary>
    /// Boxed numeric types and Boolean count as numeric without parsing; anything else is numeric
    /// only if its text parses as a double in invariant culture, and a parse exception yields
    /// false.
    /// </summary>
    private static bool IsNumeric(System.Object Expression)
    {
        if (Expression == null || Expression is DateTime)
            return false;

        if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            return true;

        try
        {
            if (Expression is string)
                Double.Parse(Expression as string, System.Globalization.CultureInfo.InvariantCulture);
            else
                Double.Parse(Expression.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            return true;
        }
        catch { } // just dismiss errors but return false
        return false;
    }
}
