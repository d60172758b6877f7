/*
 * Reads and writes typed records under Unity's persistent data path in three formats: plain XML
 * through XmlSerializer, binary through a shared SharpSerializer, and XML encrypted with Rijndael
 * and stored as Base64 text. SaveRecord<T> pairs a file path with a value and exposes the public
 * save, load and delete calls, which forward to the private static helpers here. The XML and
 * encrypted saves first move the current file to a "_bak" copy, and every loader retries from that
 * copy when the main file fails. InitializePersistentDataPath must run before any path-based
 * record is built, because the constructor fixes the path.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Development.Logging;
using Polenter.Serialization;
using TeamsAndContenders.Single;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Saveable
{
    public static class GameSaver
    {
        /// <summary>
        /// Wraps one value of type T and the full file path it is stored at. Records built from a
        /// TextAsset have no path and can only be read.
        /// </summary>
        public class SaveRecord<T>
        {
            /// <summary>
            /// Set once at construction from _persistentDataPath and the file name. The backup path
            /// is this value plus "_bak".
            /// </summary>
            internal readonly string Path;
            internal T Value { get; private set; }

            internal void Log(string message, LogLevel level)
            {
                CoreLogger.Log(this, message, level);
            }

            /// <summary>
            /// If the persistent path was never initialized, the null field concatenates as empty
            /// and the path becomes "/" followed by the file name.
            /// </summary>
            public SaveRecord(string fileName)
            {
                Path = _persistentDataPath + "/" + fileName;
            }

            public SaveRecord(string fileName, T value)
            {
                Path = _persistentDataPath + "/" + fileName;
                Value = value;
            }
            
            /// <summary>
            /// Parses the asset text as XML of type T through a memory stream. On any failure the
            /// error is logged, Value stays default and Path stays null.
            /// </summary>
            public SaveRecord(TextAsset asset)
            {
                try
                {
                    using (var ms = new MemoryStream())
                    using (var sw = new StreamWriter(ms))
                    {
                        sw.Write(asset.text);
                        sw.Flush();
                        // Rewinds after writing so the reader starts at the first byte instead of
                        // at the end.
                        ms.Position = 0;
                        using (var sr = new StreamReader(ms))
                            Value = (T)new XmlSerializer(typeof(T)).Deserialize(sr);
                    }
                }
                catch (Exception e)
                {
                    this.Log($"Exception occur during loading SaveRecord<{typeof(T).FullName}>. \n{e}", LogLevel.Error);
                }
            }

            /// <summary>
            /// Moves the existing file to its backup, then writes XML. Write errors are only
            /// logged, so a failed save leaves just the backup on disk.
            /// </summary>
            public void Save()
            {
                if (string.IsNullOrEmpty(Path))
                    throw new Exception("Cannot save SaveRecord because its Path is null. Probably created from TextAsset.");
                if (Value == null)
                    throw new Exception("Cannot save SaveRecord because its Value is null.");
                InternalSave(this);
            }
            /// <summary>
            /// Replaces Value with obj before writing, so a later Save() writes the same object
            /// again.
            /// </summary>
            public void Save(T obj)
            {
                if (string.IsNullOrEmpty(Path))
                    throw new Exception("Cannot save SaveRecord because its Path is null. Probably created from TextAsset.");
                if (obj == null)
                    throw new Exception("Cannot save SaveRecord because its Value is null.");
                Value = obj;
                InternalSave(this);
            }
            /// <summary>
            /// Writes straight over the main file with no backup. Call BackupBinary first to keep
            /// the previous version.
            /// </summary>
            public void SaveBinary()
            {
                if (string.IsNullOrEmpty(Path))
                    throw new Exception("Cannot save SaveRecord because its Path is null. Probably created from TextAsset.");
                if (Value == null)
                    throw new Exception("Cannot save SaveRecord because its Value is null.");
                InternalSaveBinary(this);
            }

            /// <summary>
            /// Moves the main file to the backup name and writes nothing, so no main file exists
            /// until the next save. Value is only checked for null.
            /// </summary>
            public void BackupBinary()
            {
                if (string.IsNullOrEmpty(Path))
                    throw new Exception("Cannot save SaveRecord because its Path is null. Probably created from TextAsset.");
                if (Value == null)
                    throw new Exception("Cannot save SaveRecord because its Value is null.");
                ManageBackupFile(this);
            }

            /// <summary>
            /// Tries the main XML file, then the backup. If both fail, the loader logs the errors
            /// and Value keeps whatever it held before.
            /// </summary>
            public void Load()
            {
                try
                {
                    Value = InternalLoad<T>(this);
                }
                catch
                {
                    try
                    {
                        Value = InternalLoad<T>(this, true);
                    }
                    catch {}
                }
            }

            /// <summary>
            /// Unlike Save, a null Value is logged instead of thrown, and Path is not checked.
            /// </summary>
            public void SaveEncrypted()
            {
                if (Value == null)
                {
                    this.Log("Cannot save encrypted. Value is null.", LogLevel.Error);
                    return;
                }
                InternalSaveEncrypted(this);
            }

            /// <summary>
            /// Performs no null check on obj before storing and writing it.
            /// </summary>
            public void SaveEncrypted(T obj)
            {
                Value = obj;
                InternalSaveEncrypted(this);
            }

            /// <summary>
            /// Uses the path exactly as given, not as a file name under the persistent folder.
            /// Removes the file and its backup if they exist.
            /// </summary>
            public static void Delete(string path)
            {
                InternalDelete(path);
            }

            /// <summary>
            /// Here path is a file name that the constructor joins to the persistent folder. It
            /// always returns a record; when main and backup both fail, Value is default and a
            /// warning is logged.
            /// </summary>
            public static SaveRecord<T> Load(string path)
            {
                var record = new SaveRecord<T>(path);
                try
                {
                    record.Value = InternalLoad<T>(record);
                }
                catch (Exception)
                {
                    try
                    {
                        record.Value = InternalLoad<T>(record, true);
                    }
                    catch
                    {
                        record.Log("Cannot load record value. There is no save and not backup for given path " + path + ".", LogLevel.Warning);
                    }
                }
                return record;
            }
            /// <summary>
            /// Uses the same main-then-backup fallback as Load, with the SharpSerializer binary
            /// format.
            /// </summary>
            public static SaveRecord<T> LoadBinary(string path)
            {
                var record = new SaveRecord<T>(path);
                try
                {
                    record.Value = InternalLoadBinary<T>(record);
                }
                catch (Exception)
                {
                    try
                    {
                        record.Value = InternalLoadBinary<T>(record, true);
                    } catch
                    {
                        record.Log("Cannot load record value. There is no save and not backup for given path " + path + ".", LogLevel.Warning);
                    }
                }
                return record;
            }

            /// <summary>
            /// Uses the same fallback for encrypted XML. A missing main file throws inside the
            /// loader, so the backup is tried next.
            /// </summary>
            public static SaveRecord<T> LoadEncrypted(string path)
            {
                var record = new SaveRecord<T>(path);
                try
                {
                    record.Value = InternalLoadEncrypted<T>(record);
                }
                catch
                {
                    try
                    {
                        record.Value = InternalLoadEncrypted<T>(record, true);
                    } catch
                    {
                        record.Log("Cannot load record value. There is no save and not backup for given path " + path + ".", LogLevel.Warning);
                    }
                }
                return record;
            }

            /// <summary>
            /// Lets a record be used wherever T is expected. It yields default when nothing was
            /// loaded.
            /// </summary>
            public static implicit operator T(SaveRecord<T> record)
            {
                return record.Value;
            }
        }

        /// <summary>
        /// Set only by InitializePersistentDataPath. Each path-based SaveRecord reads it once, in
        /// its constructor.
        /// </summary>
        private static string _persistentDataPath;

        private const string BACKUP_FILE_POSTFIX = "_bak";
        /// <summary>
        /// Source of the encryption key bytes built in CreateRijndaelManaged.
        /// </summary>
        private static readonly char[] _command = { 'K', 'E', 'Y', '_', 'P', 'L', 'A', 'C', 'E', 'H', 'O', 'L', 'D', 'E', 'R' };
        /// <summary>
        /// Taken by the XML and encrypted save paths and by the XML and binary load paths. Binary
        /// save, encrypted load and the deletes run without it.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// Created once in binary mode and reused for every binary save and load.
        /// </summary>
        private static readonly SharpSerializer _sharpSerializer = new SharpSerializer(true);

        /// <summary>
        /// Call this before creating any SaveRecord from a file name.
        /// </summary>
        public static void InitializePersistentDataPath()
        {
            _persistentDataPath = Application.persistentDataPath;
        }

        /// <summary>
        /// Deletes the main file, and also the backup when withBackup is true. Files that do not
        /// exist are skipped.
        /// </summary>
        public static void DeleteFiles<T>(this SaveRecord<T> record, bool withBackup = false)
        {
            if (Exists(record, false))
                File.Delete(record.Path);
            if (withBackup && Exists(record, true))
                File.Delete(record.GetPath(true));
        }

        private static bool Exists<T>(SaveRecord<T> record, bool isBackup)
        {
            return File.Exists(record.GetPath(isBackup));
        }

        private static bool Exists(string path)
        {
            return File.Exists(path);
        }

        private static string GetPath<T>(this SaveRecord<T> record, bool isBackup)
        {
            return isBackup ? record.Path + BACKUP_FILE_POSTFIX : record.Path;
        }

        private static string GetPath(string path, bool isBackup)
        {
            return isBackup ? path + BACKUP_FILE_POSTFIX : path;
        }

        /// <summary>
        /// Under the lock, moves the old file to the backup and then writes the new one. Every
        /// caller passes the default Xml type, which is the branch that writes.
        /// </summary>
        private static void InternalSave<T>(this SaveRecord<T> record, SaveType saveType = SaveType.Xml)
        {
            lock (_locker)
            {
                ManageBackupFile(record);
                switch (saveType)
                {
                    case SaveType.Xml:
                        InternalXmlSave(record);
                        break;
                    case SaveType.Json:
                        break;
                    case SaveType.Binary:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(saveType), saveType, null);
                }
            }
        }

        /// <summary>
        /// Create truncates, so no bytes from a previous longer file remain. This path neither
        /// takes the lock nor makes a backup.
        /// </summary>
        private static void InternalSaveBinary<T>(this SaveRecord<T> record)
        {
            using (var file = File.Open(record.GetPath(false), FileMode.Create))
                _sharpSerializer.Serialize(record.Value, file);
        }

        /// <summary>
        /// Does the same as InternalSave under the same lock, but the written XML is encrypted.
        /// </summary>
        private static void InternalSaveEncrypted<T>(this SaveRecord<T> record, SaveType saveType = SaveType.Xml)
        {
            lock (_locker)
            {
                ManageBackupFile(record);
                switch (saveType)
                {
                    case SaveType.Xml:
                        InternalXmlSaveEncrypted(record);
                        break;
                    case SaveType.Json:
                        break;
                    case SaveType.Binary:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(saveType), saveType, null);
                }
            }
        }

        /// <summary>
        /// FileMode.Open throws on a missing file. The error is logged and rethrown so the caller
        /// can try the backup.
        /// </summary>
        private static T InternalLoadBinary<T>(this SaveRecord<T> record, bool fromBackup = false)
        {
            lock (_locker)
            {
                try
                {
                    using (var file = File.Open(record.GetPath(fromBackup), FileMode.Open))
                        return (T)_sharpSerializer.Deserialize(file);
                }
                catch (Exception e)
                {
                    record.Log($"Exception occur during loading {typeof(T).FullName} from path {record.GetPath(fromBackup)} using binary save.", LogLevel.Error);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Opens the main or backup path and deserializes XML under the lock. Failures are logged
        /// and rethrown, which triggers the backup fallback in Load.
        /// </summary>
        private static T InternalLoad<T>(this SaveRecord<T> record, bool fromBackup = false, SaveType saveType = SaveType.Xml)
        {
            lock (_locker)
            {
                try
                {
                    using (var stream = new StreamReader(record.GetPath(fromBackup)))
                    {
                        if (saveType == SaveType.Xml)
                            return InternalXmlLoad<T>(stream);
                        throw new Exception("Only xml format supported. ToDo.");
                    }
                }
                catch (Exception e)
                {
                    record.Log($"Exception occur during loading {typeof(T).FullName} from path {record.GetPath(fromBackup)} using SaveType {saveType}.", LogLevel.Error);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Checks that the file exists first, so a missing file gives a clear message. This path
        /// does not take the lock.
        /// </summary>
        private static T InternalLoadEncrypted<T>(this SaveRecord<T> record, bool fromBackup = false, SaveType saveType = SaveType.Xml)
        {
            if (!Exists(record.GetPath(fromBackup)))
                throw new Exception($"There is no file under the {record.GetPath(fromBackup)} path.");
            
            try
            {
                using (var stream = record.GetStreamReader(fromBackup))
                {
                    // The whole file is one Base64 string. The trailing newline that WriteLine
                    // added on save is whitespace, which Convert.FromBase64String ignores.
                    var contents = DecryptData(stream.ReadToEnd());
                    using (var memStream = new MemoryStream())
                    using (var writer = new StreamWriter(memStream) { AutoFlush = true })
                    {
                        // AutoFlush pushes this text into memStream at once, so after the rewind
                        // the serializer sees the full XML.
                        writer.WriteLine(contents);
                        memStream.Position = 0;
                        if (saveType == SaveType.Xml)
                            return InternalXmlLoad<T>(memStream);
                        throw new Exception("Only xml format supported. ToDo.");
                    }
                }
            }
            catch (Exception e)
            {
                record.Log($"Exception occur during loading encrypted {typeof(T).FullName} from path {record.GetPath(fromBackup)} using SaveType {saveType}.", LogLevel.Error);
                throw e;
            }
        }

        private static T InternalXmlLoad<T>(MemoryStream stream)
        {
            return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        private static T InternalXmlLoad<T>(StreamReader stream)
        {
            return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>
        /// StreamWriter creates or overwrites the main file. Exceptions are logged and swallowed,
        /// so callers of Save never see them.
        /// </summary>
        private static void InternalXmlSave<T>(SaveRecord<T> record)
        {
            try
            {
                using (var stream = GetStreamWriter(record))
                    new XmlSerializer(typeof(T)).Serialize(stream, record.Value);
            }
            catch (Exception e)
            {
                record.Log($"Exception occur during saving XML file {typeof(T).FullName} in {record.Path}. " + string.Format("\n {0}", e), LogLevel.Error);
            }
        }

        /// <summary>
        /// Applies GetPath to the raw path, so it removes exactly path and path plus "_bak".
        /// </summary>
        private static void InternalDelete(string path)
        {
            var filePath = GetPath(path, false);
            if (File.Exists(filePath))
                File.Delete(filePath);
            
            var backupFilePath = GetPath(path, true);
            if (File.Exists(backupFilePath))
                File.Delete(backupFilePath);
        }
        
        /// <summary>
        /// Serializes to memory, reads the result back as text, encrypts it and writes the Base64
        /// string over the main file. Errors are logged, not thrown.
        /// </summary>
        private static void InternalXmlSaveEncrypted<T>(SaveRecord<T> record)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    new XmlSerializer(typeof(T)).Serialize(memoryStream, record.Value);
                    memoryStream.Flush();
                    // Rewinds so ReadToEnd returns the serialized XML instead of an empty string.
                    memoryStream.Position = 0;
                    using (var sr = new StreamReader(memoryStream))
                    {
                        var contents = sr.ReadToEnd();
                        using (var file = new FileStream(record.GetPath(false), FileMode.Create))
                        using (var writer = new StreamWriter(file))
                            writer.WriteLine(EncryptData(contents));
                    }
                }
            }
            catch (Exception e)
            {
                record.Log($"Exception occur during saving encrypted XML file {typeof(T).FullName} in {record.Path}. " + string.Format("\n {0}", e), LogLevel.Error);
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes in one TransformFinalBlock call and Base64-encodes the result
        /// so the file holds plain text.
        /// </summary>
        private static string EncryptData(string data)
        {
            var bytes = Encoding.UTF8.GetBytes(data);
            using (var algorithm = CreateRijndaelManaged())
            using (var encryptor = algorithm.CreateEncryptor())
            {
                var output = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                return Convert.ToBase64String(output, 0, output.Length);
            }
        }

        /// <summary>
        /// Reverses EncryptData: Base64 to bytes, decrypt, then UTF-8. Bad Base64 or bad padding
        /// throws, and the loader then retries from the backup.
        /// </summary>
        private static string DecryptData(string data)
        {
            var bytes = Convert.FromBase64String(data);
            using (var algorithm = CreateRijndaelManaged())
            using (var decryptor = algorithm.CreateDecryptor())
            {
                var output = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                return Encoding.UTF8.GetString(output);
            }
        }

        /// <summary>
        /// Builds a 16-byte key from the UTF-8 bytes of _command.ToString(), copying at most 16
        /// bytes. It uses ECB mode and PKCS7 padding. Encrypt and decrypt each build a fresh
        /// instance with identical settings, so their transforms match.
        /// </summary>
        private static RijndaelManaged CreateRijndaelManaged()
        {
            var cmdBytes = Encoding.UTF8.GetBytes(_command.ToString());
            var algorithm = new RijndaelManaged();
            var key = new byte[16];
            Array.Copy(cmdBytes, 0, key, 0, Mathf.Min(cmdBytes.Length, 16));
            for (var i = cmdBytes.Length; i < 16; i++)
                key[i] = 0;
            algorithm.Key = key;
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.PKCS7;
            return algorithm;
        }

        private static StreamReader GetStreamReader<T>(this SaveRecord<T> record, bool backup)
        {
            return new StreamReader(record.GetPath(backup));
        }

        private static StreamWriter GetStreamWriter<T>(SaveRecord<T> record)
        {
            return new StreamWriter(record.GetPath(false));
        }

        /// <summary>
        /// Copies the main file over any older backup, then deletes the main file, so each save
        /// keeps one previous version. When there is no main file, the backup is left as it is.
        /// </summary>
        private static void ManageBackupFile<T>(this SaveRecord<T> record)
        {
            var filePath = record.GetPath(false);
            if (Exists(filePath))
            {
                var backupFilePath = record.GetPath(true);
                File.Copy(filePath, backupFilePath, true);
                File.Delete(filePath);
            }
        }
        
        /// <summary>
        /// Only the Xml value is read or written by the code shown.
        /// </summary>
        private enum SaveType { Xml, Json, Binary }
    }
}
