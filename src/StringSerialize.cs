/*
 * Converts objects to indented XML text and back with XmlSerializer, and converts strings to and
 * from UTF-8 bytes. Serialize writes into a memory stream and turns the bytes into text with
 * ByteArrayToStr, so both directions use the same UTF-8 encoding.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML text of objects and UTF-8 string/byte conversions.
/// A failure never throws: it is logged, Serialize gives null and Deserialize gives null (default),
/// which is what MediaControlManager tests for.
/// </summary>
public static class StringSerialize
{
    public static string Serialize<T>(T value)
    {
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                // UTF8Encoding(false) writes no byte-order mark, so the returned text begins with
                // the XML declaration itself and has no invisible character ahead of it.
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    // The writer's using block closes before ToArray, so its buffered output is
                    // flushed into the stream first.
                    serializer.Serialize(writer, value);
                }
                return ByteArrayToStr(stream.ToArray());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("StringSerialize.Serialize<" + typeof(T).Name + ">: " + e.Message);
            return null;
        }
    }

    public static T Deserialize<T>(string xml)
    {
        // Null and "" return default(T) at once and log nothing, unlike a parse failure.
        if (string.IsNullOrEmpty(xml))
        {
            return default(T);
        }
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
        catch (Exception e)
        {
            // XmlSerializer wraps parse errors in an InvalidOperationException, so the inner
            // exception's message is logged when there is one.
            Debug.LogError("StringSerialize.Deserialize<" + typeof(T).Name + ">: " + (e.InnerException ?? e).Message);
            return default(T);
        }
    }

    public static byte[] StrToByteArray(string str)
    {
        return Encoding.UTF8.GetBytes(str);
    }

    public static string ByteArrayToStr(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }
}
