/*
 * Helpers that build random names and escaped strings. LetterGeneration draws uppercase letters
 * from UnityEngine.Random. NewName uses those letters to give a file name an eight-letter suffix,
 * so repeated picks of one file get different names.
 */
using System;
using System.Text;
using System.IO;

public class StringUtils
{

    /// <summary>
    /// Each pass maps Random.value onto character codes from 65 up. For example, 0.5 gives floor(13
    /// + 65) = 78, which is 'N'. A size of zero or less returns an empty string.
    /// </summary>
    public static string LetterGeneration(int size)
    {
        var builder = new StringBuilder();
        char ch;
        for (int i = 0; i < size; i++)
        {
            ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * UnityEngine.Random.value + 65)));
            builder.Append(ch);
        }
        return builder.ToString();
    }

    public static string inUtfSequence(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            StringBuilder sb = new StringBuilder(value.Length * 6);
            foreach (char a in value)
            {
                sb.Append("\\u");
                sb.AppendFormat("{0:X4}", (int)a);
            }
            return sb.ToString();
        }
        else return value;
    }

    /// <summary>
    /// The directory is dropped and the suffix goes before the extension, for example
    /// "docs/report.pdf" becomes "report-QWERTYUI.pdf". A null or empty name gives null.
    /// </summary>
    public static string NewName(string name)
    {
        if(!string.IsNullOrEmpty(name))
        {
            string name_non_ext = Path.GetFileNameWithoutExtension(name);
            string ext = Path.GetExtension(name);

            return name_non_ext + "-" + StringUtils.LetterGeneration(8) + ext;
        }
        return null;
    }
}
