using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class GameScript : MonoBehaviour
{
    public Slider torchFuel;

    public string gameOverScene;

    // Start is called before the first frame update
    void Start()
    {
        string[] fuel = File.ReadAllLines(Application.persistentDataPath + "\\SaveData\\progress.txt");

        // Fuel is stored as text from float.ToString, so parsing depends on matching culture
        // settings.
        torchFuel.value = float.Parse(fuel[1]);
    }

    // Update is called once per frame
    void Update()
    {

        // Any fuel at or below zero ends the game, including the clamped 0 left by a lantern.
        if(torchFuel.value <= 0)
        {
            SceneManager.LoadScene(gameOverScene);
        }
    }
}
