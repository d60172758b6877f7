/*
 * Saves and loads one object of type T with BinaryFormatter in a file under
 * Application.persistentDataPath, with no backup copy.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveData<T>
{
    string vrcPath;
    
    public SaveData(string vrpPath)
    {
        vrcPath = vrpPath;
    }

    public void Save(T vrpObjectToSave)
    {
        BinaryFormatter vrlBinaryFormatter = new BinaryFormatter();
        using (FileStream vrlFile = File.Create(Application.persistentDataPath + "/" + vrcPath))
        {
            vrlBinaryFormatter.Serialize(vrlFile, vrpObjectToSave);
        }
    }

    /// <summary>
    /// vrpEmpty is returned when the file is missing or deserializes to null; a corrupt file makes
    /// Deserialize throw out of this method.
    /// </summary>
    public T Load(T vrpEmpty)
    {
        string vrlPath = Application.persistentDataPath + "/" + vrcPath;

        if (!File.Exists(vrlPath))
        {
            return vrpEmpty;
        }

        var vrlBinaryFormatter = new BinaryFormatter();
        using (FileStream vrlFile = File.OpenRead(vrlPath))
        {
            T vrlObjectToSave = (T)vrlBinaryFormatter.Deserialize(vrlFile);

            if (vrlObjectToSave == null)
            {
                return vrpEmpty;
            }

            return vrlObjectToSave;
        }
    }
}
