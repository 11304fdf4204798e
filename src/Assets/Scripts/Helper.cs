using System.IO;
using System.Xml.Serialization;

// Turns saved data (PlayerData) into a string for PlayerPrefs and back.
public static class Helper
{
    /// <summary>
    /// XmlSerializer writes only public fields and properties, and T needs a public parameterless
    /// constructor.
    /// </summary>
    public static string Serialize<T>(T toSerialize)
    {
        XmlSerializer Serializer = new XmlSerializer(typeof(T));
        using (StringWriter Writer = new StringWriter())
        {
            Serializer.Serialize(Writer, toSerialize);
            return Writer.ToString();
        }
    }

    /// <summary>
    /// Malformed XML throws InvalidOperationException.
    /// </summary>
    public static T Deserialize<T>(string toDeserialize)
    {
        XmlSerializer Serializer = new XmlSerializer(typeof(T));
        using (StringReader Reader = new StringReader(toDeserialize))
        {
            return (T)Serializer.Deserialize(Reader);
        }
    }
}
