/*
 * Keeps an XML-serialized object of type T on disk as Base64 text of Rijndael-encrypted bytes, and
 * reuses the base class's file paths, backup rotation and load fallback. Saving serializes
 * Pr_Result to memory, encrypts the text and writes it to the main file after the previous file
 * has been moved to the backup path. Loading reads the whole file, decrypts it and deserializes
 * the text. Both directions rebuild the cipher from the same key string, so a file only loads with
 * the key it was saved with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public class EncryptedSaveDataXml<T> : SaveDataXml<T>
{
    public EncryptedSaveDataXml(string vrpFileName, string vrpKey):base(vrpFileName)
    {
        Pr_EncryptKey = vrpKey;
    }

    public string Pr_EncryptKey { get; internal set; }

    protected override bool LoadInternal(bool vrpBackup)
    {
        if (!CheckFileExists(vrpBackup))
        {
            return false;
        }
        
        string decryptedText;
        using(StreamReader streamReader = GetStreamReader(vrpBackup)) {
            // The trailing newline written by SaveInternal is harmless because
            // Convert.FromBase64String skips whitespace; bad Base64 or a wrong key throws here,
            // and the base class's TryLoadInternal turns that into a failed load.
            decryptedText = DecryptData(streamReader.ReadToEnd(), Pr_EncryptKey);
        }
        
        using(MemoryStream memoryStream = new MemoryStream())
        using(StreamWriter streamWriter = new StreamWriter(memoryStream){AutoFlush = true})
        {
            // AutoFlush pushes the text into memoryStream right away, so rewinding the stream next
            // gives the serializer the complete XML.
            streamWriter.WriteLine(decryptedText);
            memoryStream.Position = 0;
            
            var serializer = new XmlSerializer(typeof(T));
            Pr_Result = (T) serializer.Deserialize(memoryStream);
        }

        return Pr_Result != null;
    }

    protected override void SaveInternal()
    {
        lock (vrcLocker) {
            ManageBackupFile();
            
            try {
                var serializer = new XmlSerializer(typeof(T));
                using (var memoryStream = new MemoryStream()) {
                    serializer.Serialize(memoryStream, Pr_Result); // Serialize the object to a MemoryStream
                    memoryStream.Flush();
                    memoryStream.Position = 0;
                    // The serializer wrote UTF-8 bytes, and StreamReader decodes them back into
                    // the string that gets encrypted.
                    var objString = new StreamReader(memoryStream).ReadToEnd();      // Read the serialized object as string
                    var fileStream = new FileStream(GetPath(false), FileMode.Create);
                    var streamWriter = new StreamWriter(fileStream);
                    streamWriter.WriteLine(EncryptData(objString, Pr_EncryptKey));
                    streamWriter.Close();
                    fileStream.Close();
                }
            } catch (Exception e) {
                Debug.Log($"Save crash {e.Message} stackTrace {e.StackTrace}");
            }
        }
    }
    
    private static string EncryptData(string toEncrypt, string vrpKey)
    {
        var toEncryptBytes = Encoding.UTF8.GetBytes(toEncrypt);
        var rDel = CreateRijndaelManaged(vrpKey);
        var cTransform = rDel.CreateEncryptor();
        var resultBytes = cTransform.TransformFinalBlock(toEncryptBytes, 0, toEncryptBytes.Length);
        return Convert.ToBase64String(resultBytes, 0, resultBytes.Length);
    }

    private static string DecryptData(string toDecrypt, string vrpKey)
    {
        var toEncryptBytes = Convert.FromBase64String(toDecrypt);
        var rDel = CreateRijndaelManaged(vrpKey);
        var cTransform = rDel.CreateDecryptor();
        var resultBytes = cTransform.TransformFinalBlock(toEncryptBytes, 0, toEncryptBytes.Length);
        return Encoding.UTF8.GetString(resultBytes);
    }

    private static RijndaelManaged CreateRijndaelManaged(string vrpKey)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes (vrpKey);
        var rDel = new RijndaelManaged();
        byte[] newKeyArray = new byte[16];
        // The key is fixed at 16 bytes: a 5-byte key is copied and then zero-filled up to 16,
        // while a 20-byte key keeps only its first 16 bytes and the loop below never runs.
        Array.Copy (keyArray, 0, newKeyArray, 0, Mathf.Min(keyArray.Length, 16));
        for (int i = keyArray.Length; i < 16; i++)
        {
            newKeyArray [i] = 0x0;
        }
		
        rDel.Key = newKeyArray;
        // ECB uses no IV, so each new RijndaelManaged can decrypt what another one encrypted
        // without any IV being stored in the file.
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        return rDel;
    }
}
