/*
 * Makes sure the SaveData folder and its two files exist before gameplay scripts read them, and
 * provides a reset. A new progress.txt holds "0" lanterns lit and "1" for full fuel. A new
 * lit_lanterns.txt is empty.
 */
using System.IO;
using UnityEngine;

public class CreateSaveDataFiles : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (!Directory.Exists(Application.persistentDataPath + "\\SaveData"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "\\SaveData");
        }


        if (!File.Exists(Application.persistentDataPath + "\\SaveData" + "\\lit_lanterns.txt"))
        {
            // File.Create returns an open stream, and disposing it releases the file so it can be
            // read and written later.
            File.Create(Application.persistentDataPath + "\\SaveData" + "\\lit_lanterns.txt").Dispose();
        }

        if (!File.Exists(Application.persistentDataPath + "\\SaveData" + "\\progress.txt"))
        {

            using (StreamWriter sw = new StreamWriter(Application.persistentDataPath + "\\SaveData" + "\\progress.txt"))
            {
                sw.WriteLine("0");
                sw.WriteLine("1");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Expects progress.txt to exist with at least two lines. It writes the same starting values as
    /// Start and empties the list of lit lanterns.
    /// </summary>
    public void ResetData()
    {
        string[] lanternInfo = File.ReadAllLines(Application.persistentDataPath + "\\SaveData\\progress.txt");

        lanternInfo[0] = "0";

        lanternInfo[1] = "1";

        File.WriteAllLines(Application.persistentDataPath + "\\SaveData\\progress.txt", lanternInfo);

        File.WriteAllText(Application.persistentDataPath + "\\SaveData\\lit_lanterns.txt", "");
    }
}
