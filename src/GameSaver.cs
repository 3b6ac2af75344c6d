/*
 * Keeps three save slots in memory, one per file in Application.persistentDataPath, reading them
 * or creating empty ones when the GameSaver is constructed. GameConfig.GameSaveSlot chooses the
 * slot that every later read and write uses. A slot is a map from campaign id to a CampaignSave,
 * which in turn maps level index to an int value. PrepareLevelToSave changes only memory, and Save
 * rewrites the whole active slot file with BinaryFormatter. Loading goes through SaveBinder, which
 * limits the types that deserialization may create.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

[System.Serializable]
public class CampaignSave
{
    /// <summary>
    /// Level index to stored value; LoadLevel returns 0 for any index missing here.
    /// </summary>
    public Dictionary<int, int> levels = new Dictionary<int, int>();
}

[System.Serializable]
public class GameSave
{
    public Dictionary<int, CampaignSave> campaigns = new Dictionary<int, CampaignSave>(); //[campaign id, campaign]
}

public class GameSaver
{
    /// <summary>
    /// List position equals the slot number, because the constructor opens the files in order 00,
    /// 01, 02.
    /// </summary>
    private List<GameSave> saves = new List<GameSave>();
    /// <summary>
    /// Filled only by OpenLite.
    /// </summary>
    private List<GameSave> savesLite = new List<GameSave>();

    /// <summary>
    /// Runs for every type name found in a save stream; any type it does not accept throws
    /// SerializationException, which aborts Deserialize.
    /// </summary>
    private sealed class SaveBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type != null && IsAllowed(type))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in save file.");
        }

        private static bool IsAllowed(System.Type type)
        {
            // Arrays are judged by their element type.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type == typeof(GameSave) || type == typeof(CampaignSave) || type == typeof(int))
            {
                return true;
            }
            // Generic collections pass only when every type argument passes as well, e.g.
            // Dictionary<int, CampaignSave>.
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (System.Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    public GameSaver(bool checkLiteSaves)
    {
        OpenOrCreate(Application.persistentDataPath + "/savegame00.sav");
        OpenOrCreate(Application.persistentDataPath + "/savegame01.sav");
        OpenOrCreate(Application.persistentDataPath + "/savegame02.sav");
    }

    /// <summary>
    /// Unlike OpenOrCreate, a missing file only adds an empty GameSave in memory and nothing is
    /// written to disk.
    /// </summary>
    private void OpenLite(string path)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveBinder();
        if (File.Exists(path))
        {
            using FileStream file = File.Open(path, FileMode.Open);
            GameSave data = (GameSave)bf.Deserialize(file);
            file.Close();
            savesLite.Add(data);
        }
        else
        {
            GameSave gameData = new GameSave();
            savesLite.Add(gameData);
        }
    }

    private void OpenOrCreate(string path)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveBinder();
        if (File.Exists(path))
        {
            using FileStream file = File.Open(path, FileMode.Open);
            GameSave data = (GameSave)bf.Deserialize(file);
            file.Close();
            saves.Add(data);
        }
        else
        {
            // A missing file is written out at once as an empty save, so the file exists for later
            // runs.
            GameSave gameData = new GameSave();
            FileStream newFile = File.Create(path);
            bf.Serialize(newFile, gameData);
            newFile.Close();
            saves.Add(gameData);
        }
    }

    /// <summary>
    /// Also returns true for an out-of-range slot, after logging; a slot with no campaigns counts
    /// as empty.
    /// </summary>
    public bool IsSlotEmpty()
    {
        if (GameConfig.GameSaveSlot < 0 || GameConfig.GameSaveSlot >= saves.Count)
        {
            Debug.LogError("Game slot is out of range.");
            return true;
        }

        if (saves[GameConfig.GameSaveSlot].campaigns.Keys.Count == 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Creates the campaign entry if needed, then sets or overwrites the level value without
    /// comparing it to the old one; nothing is written to disk.
    /// </summary>
    public bool PrepareLevelToSave(int campaign, int index, int value)
    {
        if (GameConfig.GameSaveSlot < 0 || GameConfig.GameSaveSlot >= saves.Count)
        {
            Debug.LogError("Game slot is out of range.");
            return false;
        }

        if(!saves[GameConfig.GameSaveSlot].campaigns.ContainsKey(campaign))
        {
            CampaignSave save = new CampaignSave();
            saves[GameConfig.GameSaveSlot].campaigns.Add(campaign, save);
        }

        if (saves[GameConfig.GameSaveSlot].campaigns[campaign].levels.ContainsKey(index))
        {
            saves[GameConfig.GameSaveSlot].campaigns[campaign].levels[index] = value;
        }
        else
        {
            saves[GameConfig.GameSaveSlot].campaigns[campaign].levels.Add(index, value);
        }

        return true;
    }


    public void Save()
    {
        if (GameConfig.GameSaveSlot < 0 || GameConfig.GameSaveSlot >= saves.Count)
        {
            Debug.LogError("Game slot is out of range.");
            return;
        }

        // Maps the slot to its file: slot 0 to savegame00, slot 1 to savegame01, and slot 2 to
        // savegame02, the only remaining value after the range check.
        string path = GameConfig.GameSaveSlot == 0 ? Application.persistentDataPath + "/savegame00.sav" :
            GameConfig.GameSaveSlot == 1 ? Application.persistentDataPath + "/savegame01.sav" :
            Application.persistentDataPath + "/savegame02.sav";

        BinaryFormatter bf = new BinaryFormatter();
        System.IO.File.Delete(path);
        FileStream newFile = File.Create(path);
        bf.Serialize(newFile, saves[GameConfig.GameSaveSlot]);
        newFile.Close();
    }

    /// <summary>
    /// Each call rewrites the whole slot file, not only the changed level.
    /// </summary>
    public void SaveLevel(int campaign, int index, int time)
    {
        if (!PrepareLevelToSave(campaign, index, time))
        {
            return;
        }

        Save();
    }

    /// <summary>
    /// Returns 0 for an out-of-range slot, a missing campaign or a missing level, so these cases
    /// look the same to the caller as a stored 0.
    /// </summary>
    public int LoadLevel(int campaign, int index)
    {
        if (GameConfig.GameSaveSlot < 0 || GameConfig.GameSaveSlot >= saves.Count)
        {
            Debug.LogError("Game slot is out of range.");
            return 0;
        }

        if (!saves[GameConfig.GameSaveSlot].campaigns.ContainsKey(campaign))
        {
            return 0;
        }

        if (saves[GameConfig.GameSaveSlot].campaigns[campaign].levels.ContainsKey(index))
        {
            return saves[GameConfig.GameSaveSlot].campaigns[campaign].levels[index];
        }

        return 0;
    }

}
