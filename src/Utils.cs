using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public static class Utils
{
    /// <summary>
    /// Reads a List of T serialized as XML from the TextAsset at path under Resources.
    /// </summary>
    public static List<T> LoadXML<T>(string path)
    {
        TextAsset asset = Resources.Load(path) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("LoadXML: missing " + path);
            return new List<T>();
        }
        XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
        using (StringReader reader = new StringReader(asset.text))
        {
            return (List<T>)serializer.Deserialize(reader);
        }
    }
}
