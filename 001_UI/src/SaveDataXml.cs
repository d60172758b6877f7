/*
 * Stores Pr_Result as XML under Application.persistentDataPath and keeps the previous save as a
 * sibling file with "_bak" appended. Save moves the current file to the backup path before
 * writing, so a failed write still leaves the last good copy in the backup. Load tries the main
 * file first; if that fails or throws, it deletes the main file and loads the backup. Subclasses
 * override LoadInternal and SaveInternal to change the file format while sharing the paths and
 * backup logic.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;

public class SaveDataXml<T>
{
    const string BACKUP_FILE_END = "_bak";
    
    string vrcPath;
    /// <summary>
    /// Each instance has its own lock, and only SaveInternal takes it.
    /// </summary>
    protected readonly object vrcLocker = new object();

    public SaveDataXml(string vrpFileName)
    {
        vrcPath = Application.persistentDataPath + "/" + vrpFileName;
    }
    
    public T Pr_Result { get; set; }
    public string Pr_Path => vrcPath;

    public void DeleteFiles() 
    {
        if (CheckFileExists(false))
        {
            File.Delete(GetPath(false));
        }
        
        if (CheckFileExists(true))
        {
            File.Delete(GetPath(true));
        }
    }
    
    public void Load()
    {
        // If both attempts fail, Load still returns without throwing, so callers must check
        // Pr_Result.
        if (!TryLoadInternal(false))
        {
            if (CheckFileExists(false))
            {
                // A broken main file is removed so that the next Save's ManageBackupFile cannot
                // copy it over the good backup.
                File.Delete(GetPath(false));
            }

            TryLoadInternal(true);
        }
    }

    private bool TryLoadInternal(bool vrpBackup)
    {
        try
        {
            return LoadInternal(vrpBackup);
        } 
        catch
        {
            return false;
        }
    }

    protected virtual bool LoadInternal(bool vrpBackup)
    {
        if (!CheckFileExists(vrpBackup))
        {
            return false;
        }
        
        var serializer = new XmlSerializer(typeof(T));
        using (StreamReader streamReader = GetStreamReader(vrpBackup))
        {
            Pr_Result = (T) serializer.Deserialize(streamReader);
        }
        return Pr_Result != null;
    }

    protected bool CheckFileExists(bool vrpBackup)
    {
        return File.Exists(GetPath(vrpBackup));
    }
    
    protected string GetPath(bool vrpBackup)
    {
        // For example, "save.xml" maps to "save.xml_bak".
        return !vrpBackup ? vrcPath : vrcPath + BACKUP_FILE_END;
    }

    protected StreamReader GetStreamReader(bool vrpBackup)
    {
        return new StreamReader(GetPath(vrpBackup));
    }

    private StreamWriter GetStreamWriter()
    {
        return new StreamWriter(GetPath(false));
    }

    public void Save()
    {
        SaveInternal();
    }
    
    protected virtual void SaveInternal()
    {
        lock (vrcLocker) {
            ManageBackupFile();
            
            try {
                var serializer = new XmlSerializer(typeof(T));
                var streamWriter = GetStreamWriter();
                serializer.Serialize(streamWriter, Pr_Result);
                streamWriter.Flush();
                streamWriter.Close();
            } catch (System.Exception e) {
                Debug.Log($"Save crash {e.Message} stackTrace {e.StackTrace}");
            }
        }
    }

    protected void ManageBackupFile()
    {
        if (CheckFileExists(false)) {
            // Overwrite is true, so any older backup is replaced; the main file is then deleted so
            // the next write creates it fresh.
            File.Copy(GetPath(false), GetPath(true), true);
            File.Delete(GetPath(false));
        }
    }

    
    /// <summary>
    /// The writer is left undisposed, because disposing it would also close the MemoryStream that
    /// is returned.
    /// </summary>
    public static Stream GenerateStreamFromString(string s)
    {
        var memoryStream = new MemoryStream();
        var writer = new StreamWriter(memoryStream);
        writer.Write(s);
        writer.Flush();
        memoryStream.Position = 0;
        return memoryStream;
    }
}
