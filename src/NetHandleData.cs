/*
 * Result record for one network operation: the kind of data, the stage, whether it failed, any
 * text content and the affected file.
 */
using System;

public class NetHandleData
{
    /// <summary>
    /// Inside this class, Type names the nested enum, not System.Type.
    /// </summary>
    public Type type;
    public Stage stage;
    public bool isFail;
    public string content;
    public MediaFileInfo fileInfo;

    public NetHandleData()
    {
       
    }

    public NetHandleData(bool failed, Type _type, Stage _stage, string _content = "", MediaFileInfo _fileInfo = null)
    {
        isFail = failed;
        type = _type;
        stage = _stage;
        content = _content;
        fileInfo = _fileInfo;
    }

    public enum Type
    {
        MediaList,File,Playlist
    }

    public enum Stage
    {
        Upload,
        Download,
        Remove
    }
}
