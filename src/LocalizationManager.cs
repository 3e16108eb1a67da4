// To get language.
using UnityEngine;
using System.Xml;

/// <summary>
/// Loads a Resources XML file named after the system language and returns text looked up by tag, id
/// and child element.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	public string languageFileUsed;
	public string deviceLanguage;
	string defaultLanguage;
	XmlDocument xml;

	// Get the system language.
	void Awake () {
		deviceLanguage = Application.systemLanguage.ToString();
		defaultLanguage = "English";
	}

	/// <summary>
	/// Start runs after Awake, so deviceLanguage is already set here.
	/// </summary>
	void Start () {
		LoadLanguage (deviceLanguage);
	}
	
	// If language file is exist then load
	void LoadLanguage (string languageFileName) {		
		// A SystemLanguage name such as French maps to a resource of that name; if none exists,
		// English is loaded.
		if((Resources.Load(languageFileName, typeof(TextAsset)) as TextAsset) == null) {		
			languageFileName = defaultLanguage;
		}

		TextAsset targetFile = Resources.Load(languageFileName, typeof(TextAsset)) as TextAsset;
        xml = new XmlDocument();
        xml.LoadXml(targetFile.ToString());
		languageFileUsed = languageFileName;
	}
	
	// Get a language text and pass it
	public string searchXml (string sTagName, string sAttribute, string sNode) {
		string result = null;
		
		XmlNodeList nodeList = xml.GetElementsByTagName(sTagName);
		foreach (XmlNode node in nodeList)	{
			string curId = node.Attributes["id"].Value;
					
			if (curId == sAttribute) {
				// Matching elements are found again among the children of the root Localization
				// element; the last match wins, and null is returned if none matches.
				XmlNodeList languageList = xml.SelectNodes("/Localization/*");				
		        foreach (XmlNode language in languageList) {
					XmlAttribute languageId = language.Attributes["id"];
					if (language.Name == sTagName && languageId != null && languageId.Value == sAttribute) {
						result = language[sNode].InnerText;
					}
		        }
			}
		}
		return result;
	}
}
