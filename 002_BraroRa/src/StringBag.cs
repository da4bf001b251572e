/*
 * Looks up localized text by key in the "stringBag" XML resource. It chooses the cn, jp or kr
 * attribute for Chinese, Japanese or Korean system languages and en otherwise. The dictionary is
 * rebuilt from the resource on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public static class StringBag {
    static Dictionary<string, string> key2string;

    public static string GetString(string key) {
        string lang = "en";

        if (Application.systemLanguage == SystemLanguage.Chinese) {
            lang = "cn";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese) {
            lang = "jp";
        }
        else if (Application.systemLanguage == SystemLanguage.Korean) {
            lang = "kr";
        }

        key2string = new Dictionary<string, string>();

        var xmlFile = Resources.Load("stringBag") as TextAsset;
        var xmlDocument = new XmlDocument();
        // With no resolver, external references in the XML are not fetched.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(xmlFile.text);

        var stringElements = xmlDocument.GetElementsByTagName("string");
        foreach (XmlElement stringElement in stringElements) {
            // Elements without the chosen language fall back to en; key attributes must be unique
            // or Add throws.
            var l = stringElement.HasAttribute(lang) ? lang : "en";
            key2string.Add(stringElement.GetAttribute("key"), stringElement.GetAttribute(l));
        }

        if(!key2string.ContainsKey(key))
            return string.Empty;

        return key2string[key];
    }
}
