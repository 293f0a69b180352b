/*
 * Base class for movie event commands: subclasses fill fields from constructor arguments or an XML
 * node and override Execute, and Next forwards to Game.MovieEventCommand.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;

public class MECommand {
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommand()
	{
		
	}

	/// <summary>
	/// 執行 MovieEvent 命令.
	/// </summary>
	public virtual void Execute()
	{
	
	}

	/// <summary>
	/// 執行 MovieEvent 下段命令.
	/// </summary>
	public void Next()
	{
		Game.MovieEventCommand.Next();
	}

	protected virtual string GetInnerText(XmlNode xmlNode, string xPath, string sDefault)
	{
		XmlNode tempNode = xmlNode.SelectSingleNode(xPath);

		string tempString = string.Empty;
		if(tempNode != null)
		{
			tempString = tempNode.InnerText;
		}
		// A missing child node and an empty element both yield sDefault, so an empty Time element
		// gives "0"; whitespace-only text is returned as it is.
		if(string.IsNullOrEmpty(tempString) || tempString == string.Empty)
		{
			return sDefault;
		}
		return tempString;
	}

	/// <summary>
	/// 將字元轉成Vector3 (格式: "float, float, float") 如 (32.36745, 46.60621, 29.63536)
	/// </summary>
	public static Vector3 StringToVector3(string sVector) {
		if (sVector.StartsWith("(") && sVector.EndsWith(")"))
		{
			sVector = sVector.Substring(1, sVector.Length - 2);
		}

		// Parts keep their spaces, which float.Parse accepts; fewer than three parts give
		// Vector3.zero and parts past the third are ignored.
		string[] sArray = sVector.Split(',');

		if (sArray.Length < 3)
		{
			return Vector3.zero;
		}
		Vector3 v3 = new Vector3(float.Parse(sArray[0], CultureInfo.InvariantCulture), float.Parse(sArray[1], CultureInfo.InvariantCulture), float.Parse(sArray[2], CultureInfo.InvariantCulture));

		return v3;
	}
}
