// Stand-in for Pixel Crushers Save System's storage: SavedGameDataStorer, DiskSavedGameDataStorer, DataSerializer, JsonDataSerializer, EncryptionUtility.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace PixelCrushers {
    public abstract class DataSerializer : MonoBehaviour {
        public abstract string Serialize(object data);
        public abstract T Deserialize<T>(string s, T data = default);
    }

    public class JsonDataSerializer : DataSerializer {
        public bool prettyPrint;

        /// <summary>
        /// Json.NET does the serializing in this stub, where Pixel Crushers' JsonDataSerializer
        /// uses Unity's JsonUtility, so which members get written can differ.
        /// </summary>
        public override string Serialize(object data) =>
            JsonConvert.SerializeObject(data, prettyPrint ? Formatting.Indented : Formatting.None);

        public override T Deserialize<T>(string s, T data = default) {
            if (string.IsNullOrEmpty(s)) return data;
            if (data != null && !(data is ValueType)) { JsonConvert.PopulateObject(s, data); return data; }
            return JsonConvert.DeserializeObject<T>(s);
        }
    }

    public abstract class SavedGameDataStorer : MonoBehaviour {
        public abstract bool HasDataInSlot(int slotNumber);
        public abstract void StoreSavedGameData(int slotNumber, SavedGameData savedGameData);
        public abstract SavedGameData RetrieveSavedGameData(int slotNumber);
        public abstract void DeleteSavedGameData(int slotNumber);
    }

    // One file per slot, "save_<slot>.dat" under GetBasePath() (Application.persistentDataPath), written through the serializer.
    public class DiskSavedGameDataStorer : SavedGameDataStorer {
        public bool encrypt;
        public string encryptionPassword = "My Password";
        public bool debug;

        protected virtual string GetBasePath() => Application.persistentDataPath;

        public virtual string GetSaveGameFilename(int slotNumber) => Path.Combine(GetBasePath(), "save_" + slotNumber + ".dat");

        public override bool HasDataInSlot(int slotNumber) => File.Exists(GetSaveGameFilename(slotNumber));

        public override void StoreSavedGameData(int slotNumber, SavedGameData savedGameData) {
            var s = SaveSystem.Serialize(savedGameData);
            if (encrypt) s = EncryptionUtility.Encrypt(s, encryptionPassword);
            var filename = GetSaveGameFilename(slotNumber);
            if (debug) Debug.Log("Save System: DiskSavedGameDataStorer - Saving " + filename);
            WriteStringToFile(filename, s);
        }

        public override SavedGameData RetrieveSavedGameData(int slotNumber) {
            var filename = GetSaveGameFilename(slotNumber);
            var s = ReadStringFromFile(filename);
            if (debug) Debug.Log("Save System: DiskSavedGameDataStorer - Loading " + filename);
            if (encrypt && !string.IsNullOrEmpty(s)) {
                if (!EncryptionUtility.TryDecrypt(s, encryptionPassword, out s)) {
                    Debug.LogWarning("Save System: DiskSavedGameDataStorer - Can't decrypt " + filename);
                    return new SavedGameData();
                }
            }
            return SaveSystem.Deserialize<SavedGameData>(s) ?? new SavedGameData();
        }

        public override void DeleteSavedGameData(int slotNumber) {
            var filename = GetSaveGameFilename(slotNumber);
            if (File.Exists(filename)) File.Delete(filename);
        }

        public static void WriteStringToFile(string filename, string data) {
            var dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(filename, data);
        }

        public static string ReadStringFromFile(string filename) => File.Exists(filename) ? File.ReadAllText(filename) : string.Empty;
    }

    // AES-256-CBC with a PBKDF2 key from the password; the random IV precedes the cipher text; Base64 text.
    public static class EncryptionUtility {
        static readonly byte[] salt = Encoding.UTF8.GetBytes("PixelCrushersSalt");

        static byte[] Key(string password) =>
            Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, 1000, HashAlgorithmName.SHA256, 32);

        public static string Encrypt(string plainText, string password) {
            using (var aes = Aes.Create()) {
                aes.Key = Key(password);
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV);
                var all = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }

        public static bool TryDecrypt(string encryptedText, string password, out string plainText) {
            plainText = string.Empty;
            try {
                var all = Convert.FromBase64String(encryptedText ?? string.Empty);
                if (all.Length < 32) return false;
                using (var aes = Aes.Create()) {
                    aes.Key = Key(password);
                    var iv = new byte[16];
                    Buffer.BlockCopy(all, 0, iv, 0, 16);
                    var plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv);
                    plainText = Encoding.UTF8.GetString(plain);
                    return true;
                }
            } catch (Exception) {
                return false;
            }
        }

        public static string Decrypt(string encryptedText, string password) =>
            TryDecrypt(encryptedText, password, out var s) ? s : string.Empty;
    }
}
