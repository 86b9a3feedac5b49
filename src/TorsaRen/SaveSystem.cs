using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TorsaRen
{
    /// <summary>
    /// Save system
    /// </summary>
    public static class SaveSystem
    {
        /// <summary>
        /// The current slot in use
        /// </summary>
        public static int CurrentSlot
        {
            get
            {
                return currentSlot;
            }
        }

        /// <summary>
        /// Start the save system. Works like a "clean".
        /// Mandatory to use or else you will have errors.
        /// </summary>
        /// <param name="nbSlot">Number of slot available</param>
        /// <param name="encrypt">TRue to encrypt saved data</param>
        public static void Setup(uint nbSlot, bool encrypt)
        {
            // Must run before any load or write, because currentSlot stays -1 until then. Slots 0
            // to nbSlot-1 with no content are reset, and slot 0 becomes current.
            SaveSystem.encrypt = encrypt;

            for (int i = 0; i < nbSlot; i++)
            {
                if (!SlotExists(i))
                {
                    CleanSlot(i);
                }
            }

            SetCurrentSlot(0);
        }

        /// <summary>
        /// Clean/Reset a save slot
        /// </summary>
        /// <param name="slot"></param>
        public static void CleanSlot(int slot)
        {
            string initString = string.Empty;

            // Forces the next load to reread disk instead of using cached data.
            lastLoadedSlot = -1;
            File.WriteAllText(path + slot, initString);

            if (encrypt)
            {
                // When encryption is on, even the empty content is encrypted. The file then holds
                // one padding block, so SlotExists must decrypt it before seeing it is empty.
                EncryptionSystem.EncryptFile(path + slot);
            }
        }

        /// <summary>
        /// Change the current slot to use for further operations
        /// </summary>
        /// <param name="slot"></param>
        public static void SetCurrentSlot(int slot)
        {
            currentSlot = slot;
        }

        /// <summary>
        /// Check if a slot , is used for saving (== has data inside) or is empty
        /// </summary>
        /// <param name="slot">The slot you want to check</param>
        public static bool SlotExists(int slot)
        {
            // Reading rewrites the file to match the current encrypt setting: it is decrypted if
            // it looks encrypted, then re-encrypted only when encrypt is true.
            if (File.Exists(path + slot))
            {
                if (isEncrypted(slot))
                {
                    EncryptionSystem.DecryptFile(path + slot);
                }

                string jsonText = File.ReadAllText(path + slot);

                if (encrypt)
                {
                    EncryptionSystem.EncryptFile(path + slot);
                }

                if (jsonText != string.Empty)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Load data from current Save Slot
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="stateDefault">Default value if no data correspond to the id</param>
        /// <returns>Last id data save in the current slot, or stateDefault param if no data correspond to the id</returns>
        public static T Load<T>(string id, T stateDefault)
        {
            checkNotCollection<T>();
            checkLoadedSlot();

            // Single values are written under the Key tag at index 0, and read back from the same
            // place.
            if (jsonData.Keys.Contains(id))
            {
                return parseData<T>(id, 0, false, jsonData);
            }

            return stateDefault;
        }

        /// <summary>
        /// Load data from current Save Slot
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="stateDefault">Default value if no data correspond to the id</param>
        /// <returns>Last id data save in the current slot, or stateDefault param if no data correspond to the id</returns>
        public static List<T> LoadList<T>(string id, List<T> stateDefault)
        {
            checkLoadedSlot();

            // List elements sit under the Value tag, one object per element.
            if (jsonData.Keys.Contains(id))
            {
                List<T> list = new List<T>();

                for (int i = 0; i < jsonData[id].Count; i++)
                {
                    list.Add(parseData<T>(id, i, true, jsonData));
                }

                return list;
            }

            return stateDefault;
        }

        /// <summary>
        /// Load data from current Save Slot
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="stateDefault">Default value if no data correspond to the id</param>
        /// <returns>Last id data save in the current slot, or stateDefault param if no data correspond to the id</returns>
        public static Dictionary<K, V> LoadDictionary<K, V>(string id, Dictionary<K, V> stateDefault, bool hardBaseOnDefault = true)
        {
            checkLoadedSlot();

            if (jsonData.Keys.Contains(id))
            {
                Dictionary<K, V> dico = new Dictionary<K, V>();

                for (int i = 0; i < jsonData[id].Count; i++)
                {
                    // Each entry holds a Key and a Value tag. Add throws if the saved data
                    // contains the same key twice.
                    dico.Add(parseData<K>(id, i, false, jsonData), parseData<V>(id, i, true, jsonData));
                }

                Dictionary<K, V> returnDico;

                // With defaults {a:1, b:2} and saved data {b:5, c:7}, true gives {a:1, b:5}: only
                // default keys are kept, with saved values winning. False gives {b:5, c:7, a:1}:
                // everything saved, plus the default keys that are missing.
                if (hardBaseOnDefault)
                {
                    returnDico = new Dictionary<K, V>(stateDefault);

                    foreach (K key in stateDefault.Keys)
                    {
                        if (dico.ContainsKey(key))
                        {
                            returnDico[key] = dico[key];
                        }
                    }
                }
                else
                {
                    returnDico = new Dictionary<K, V>(dico);

                    foreach (K key in stateDefault.Keys)
                    {
                        if (!dico.ContainsKey(key))
                        {
                            returnDico.Add(key, stateDefault[key]);
                        }
                    }
                }

                return returnDico;
            }

            return new Dictionary<K, V>(stateDefault);
        }

        /// <summary>
        /// Directly load from a slot
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="slot">Slot number from which data are loaded</param>
        /// <returns>Last id data save in the current slot load.</returns>
        public static T LoadFromSlot<T>(string id, int slot)
        {
            // Always reads disk and leaves the cached current slot untouched.
            JsonData toQuery = getJsonData(slot);

            if (toQuery.Keys.Contains(id))
            {
                return parseData<T>(id, 0, false, toQuery);
            }

            return default(T);
        }

        /// <summary>
        /// Directly load from a slot
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="slot">Slot number from which data are loaded</param>
        /// <returns>Last id data save in the current slot load.</returns>
        public static Dictionary<K,V> LoadDictionaryFromSlot<K, V>(string id, int slot)
        {
            JsonData toQuery = getJsonData(slot);

            Dictionary<K, V> dico = new Dictionary<K, V>();

            // Unlike LoadFromSlot, there is no Keys check on id before indexing.
            for (int i = 0; i < toQuery[id].Count; i++)
            {
                dico.Add(parseData<K>(id, i, false, toQuery), parseData<V>(id, i, true, toQuery));
            }

            return dico;
        }

        /// <summary>
        /// MUST BE CALL AFTER ALL WRITE TO PUSH THE SAVE.
        /// </summary>
        /// <param name="slot">Slot number to which data are saved.
        /// If value is -1, you are saving to the "current slot"</param>
        public static void Push(int slot = -1)
        {
            // -1 means the current slot.
            int toSave = slot == -1 ? currentSlot : slot;

            // Removes the trailing comma left by the last Write. With no writes since the last
            // push it removes the opening brace instead, and the file gets only "}".
            buffer = buffer.Remove(buffer.Length - 1);

            buffer += "}";

            File.WriteAllText(path + toSave, buffer);

            if (encrypt)
            {
                EncryptionSystem.EncryptFile(path + toSave);
            }

            // The buffer is reset for the next save, and the cache is invalidated so loads reread
            // the pushed file.
            buffer = "{";
            lastLoadedSlot = -1;
        }

        /// <summary>
        /// Add the data to the save, to use SAVE.Push() must be call
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="type">Data to save</param>
        public static void Write<T>(string id, T type)
        {
            checkNotCollection<T>();
            checkSerializable<T>();

            // Nothing reaches disk until Push. For example, Write("hp", 3) appends "hp" : [{"Key"
            // : "3"}],
            buffer += "\"" + id + "\" : [{" + formatData(id, type) + "}],";
        }

        /// <summary>
        /// Add the data to the save, to use SAVE.Push() must be call
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="list">Data to save</param>
        public static void WriteList<T>(string id, List<T> list)
        {
            checkSerializable<T>();

            string jsonList = string.Empty;
            int nb = 0;

            foreach (T data in list)
            {
                // Separators go only between elements, so [1,2] becomes [{"Value":"1"},
                // {"Value":"2"}].
                jsonList += "{\"" + TagValue + "\":" + formatData(id, data, true) + "}";
                nb++;

                if (nb != list.Count)
                {
                    jsonList += ", ";
                }
            }

            buffer += "\"" + id + "\" : [" + jsonList + "],";
        }

        /// <summary>
        /// Add the data to the save, to use SAVE.Push() must be call
        /// </summary>
        /// <typeparam name="T">Type of the data to load</typeparam>
        /// <param name="id">Id of the data</param>
        /// <param name="dictionary">Data to save</param>
        public static void WriteDictionary<K, V>(string id, Dictionary<K, V> dictionary)
        {
            checkSerializable<K>();
            checkSerializable<V>();

            string jsonDictionary = string.Empty;
            int nb = 0;

            foreach (KeyValuePair<K, V> kvp in dictionary)
            {
                jsonDictionary += "{\"" + TagKey + "\":" + formatData(id, kvp.Key, true);
                jsonDictionary += ", \"" + TagValue + "\":" + formatData(id, kvp.Value, true) + "}";

                nb++;

                if (nb != dictionary.Count)
                {
                    jsonDictionary += ", ";
                }
            }

            buffer += "\"" + id + "\" : [" + jsonDictionary + "],";
        }

        static string buffer = "{";

        /// <summary>
        /// Each slot is a file named slot followed by its number, for example slot0.
        /// </summary>
        static string path = Application.persistentDataPath + "/slot";

        static int currentSlot = -1;

        static int lastLoadedSlot = -1;

        /// <summary>
        /// Primitive values are stored as quoted strings with backslashes and quotes escaped, and
        /// enums as a bare int. Anything else goes through JsonUtility with its quotes swapped for
        /// JsQuoteMark, so it can sit inside one JSON string. value must not be null, because
        /// GetType is called on it.
        /// </summary>
        static string formatData<T>(string id, T value, bool inACollection = false)
        {
            string data;

            string prefix = !inACollection ? "\"" + TagKey + "\" : " : string.Empty;

            if (value.GetType() == typeof(int) || value.GetType() == typeof(float)
                || value.GetType() == typeof(double) || value.GetType() == typeof(char)
                || value.GetType() == typeof(string) || value.GetType() == typeof(bool))
            {
                data = prefix + "\"" + value.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }
            else if (value is Enum)
            {
                data = prefix + ((int)System.Convert.ChangeType(value, typeof(int)));
            }
            else
            {
                string js = JsonUtility.ToJson(value);
                js = js.Replace(QuoteMark, JsQuoteMark);

                data = prefix + "\"" + js + "\"";
            }

            return data;
        }

        static T parseData<T>(string id, int index, bool isValue, JsonData data)
        {
            // Single writes store under Key; list elements and dictionary values store under
            // Value.
            string row = isValue ? TagValue : TagKey;

            if (typeof(T) == typeof(int))
            {
                return (T)System.Convert.ChangeType(int.Parse(data[id][index][row].ToString()), typeof(T));
            }
            else if (typeof(T) == typeof(float))
            {
                return (T)System.Convert.ChangeType(float.Parse(data[id][index][row].ToString()), typeof(T));
            }
            else if (typeof(T) == typeof(double))
            {
                return (T)System.Convert.ChangeType(double.Parse(data[id][index][row].ToString()), typeof(T));
            }
            else if (typeof(T) == typeof(char))
            {
                return (T)System.Convert.ChangeType(char.Parse(data[id][index][row].ToString()), typeof(T));
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)System.Convert.ChangeType(data[id][index][row].ToString(), typeof(T));
            }
            else if (typeof(T) == typeof(bool))
            {
                bool result = false;

                // Only the exact texts True and False are recognised, which is what bool.ToString
                // produces. Any other text yields false.
                switch (data[id][index][row].ToString())
                {
                    case "True":
                        result = true;
                        break;
                    case "False":
                        result = false;
                        break;
                }

                return (T)System.Convert.ChangeType(result, typeof(T));
            }
            else if (typeof(T).IsEnum)
            {
                // Enums were written unquoted, so the JsonData holds an int that can be cast
                // directly.
                int val = (int)data[id][index][row];
                T t = (T)Enum.ToObject(typeof(T), val);
                return t;
            }

            string json = data[id][index][row].ToString();
            // Restores the quotes that formatData swapped out before handing the text to
            // JsonUtility.
            json = json.Replace(JsQuoteMark, QuoteMark);

            return JsonUtility.FromJson<T>(json);
        }

        static JsonData getJsonData(int slot)
        {
            if (isEncrypted(slot))
            {
                EncryptionSystem.DecryptFile(path + slot);
            }

            string jsonText = File.ReadAllText(path + slot);

            if (encrypt)
            {
                EncryptionSystem.EncryptFile(path + slot);
            }

            return JsonMapper.ToObject(jsonText);
        }

        static void checkLoadedSlot()
        {
            // Parsed data is cached per slot. Push, CleanSlot and SetCurrentSlot each make the
            // next load reread the file.
            if (lastLoadedSlot != currentSlot)
            {
                jsonData = getJsonData(currentSlot);
                lastLoadedSlot = currentSlot;
            }
        }

        static void checkNotCollection<T>()
        {
            // These checks only log. The load or write still goes ahead afterwards.
            if (SGUtils.IsDictionary<T>())
            {
                Debug.LogError("To Load/Write a Dictionary, use WriteDictionary/LoadDictionary instead.");
            }

            if (SGUtils.IsList<T>())
            {
                Debug.LogError("To Load/Write a List, use WriteList/LoadList instead.");
            }
        }

        static void checkSerializable<T>()
        {
            if (!typeof(T).IsSerializable)
            {
                Debug.LogError(typeof(T).Name + " must be Serializble to be saved");
            }
        }

        /// <summary>
        /// Check if the save file is encrypted or not
        /// </summary>
        /// <param name="slot">slot to check</param>
        /// <returns>TRUE if save file is encrypted</returns>
        private static bool isEncrypted(int slot)
        {
            string strReadAllText = File.ReadAllText(path + slot);

            //If file is NOT empty but does not start with {" then, file is encrypted
            bool isEncrypted = strReadAllText != string.Empty && !strReadAllText.StartsWith("{\"");

            return isEncrypted;
        }

        private static LitJson.JsonData jsonData;

        private const string TagKey = "Key";
        private const string TagValue = "Value";

        private const string JsQuoteMark = "**";
        private const string QuoteMark = "\"";

        private const string EmptySlot = "*";

        private static bool encrypt;

    }
}
