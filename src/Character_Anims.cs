/*
 * Keeps track of which lanterns the player has lit. Start restores them from the save files, and
 * SaveQuit writes them back. The trigger callbacks set flags and show tooltips when the player
 * enters a lantern or campfire zone. Pressing E in Update acts on those flags: it either lights
 * the lantern at a fuel cost or refills the torch. Fuel is held on the GameScript slider, which
 * both scripts share.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class Character_Anims : MonoBehaviour
{
    public GameObject collidedLantern;

    public bool isCollidingLantern;

    public GameObject lanternTooltip;
    public GameObject campfireTooltip;

    public GameScript gameController;

    public int lanternsLit;

    public string[] lanternsToLight;

    public bool collidingCampfire;

    public int lanternsLitLimit;

    // Start is called before the first frame update
    void Start()
    {
        string[] persistentFile = File.ReadAllLines(Application.persistentDataPath + "\\SaveData\\progress.txt");

        lanternsLit = int.Parse(persistentFile[0]);

        string[] lanternsToLightFiles = File.ReadAllLines(Application.persistentDataPath + "\\SaveData\\lit_lanterns.txt");

        foreach (string lanternName in lanternsToLightFiles)
        {
            // The name is appended even when no scene object matches it, so SaveQuit still writes
            // every saved name back.
            lanternsToLight = lanternsToLight.Append(lanternName).ToArray();

            GameObject foundLantern = GameObject.Find(lanternName);

            if (foundLantern != null)
            {
                foundLantern.GetComponent<Lantern>().isLitAlready = true;
                foundLantern.GetComponent<Lantern>().fire.SetActive(true);
            }

            else
            {
                Debug.LogWarning("Lantern not found: " + lanternName);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        HandleMovement();

        if(Input.GetKeyDown(KeyCode.E))
        {
            if (isCollidingLantern)
            {
                collidedLantern.GetComponent<Lantern>().isLitAlready = true;
                collidedLantern.GetComponent<Lantern>().fire.SetActive(true);
                lanternTooltip.SetActive(false);

                // Each lantern costs 0.3 fuel, with a floor of zero. For example, 0.5 becomes 0.2,
                // and 0.2 becomes 0. At zero, GameScript's Update loads the game-over scene.
                gameController.torchFuel.value = Mathf.Max(0f, gameController.torchFuel.value - 0.3f);
                // Clearing the flag stops a second press from relighting the same lantern and
                // charging fuel again before the player leaves its trigger.
                isCollidingLantern = false;

                lanternsToLight = lanternsToLight.Append(collidedLantern.name).ToArray();


                lanternsLit += 1;

                // The test is for equality, so the dance starts only on the press that reaches the
                // limit and not on later presses.
                if(lanternsLit == lanternsLitLimit)
                {
                    GetComponent<Animator>().Play("Character_dance", 0, 0f);
                }
            }

            if(collidingCampfire)
            {
                // A refill sets the slider to 1, the same value a new progress.txt starts with.
                gameController.torchFuel.value = 1f;
                collidingCampfire = false;
            }
        }
    }

    private void HandleMovement()
    {
        // Only W and S count as walking for the animation. A or D alone leaves Walking false, even
        // though TPMPlayerMove moves sideways on the Horizontal axis.
        bool isMoving = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S);

        GetComponent<Animator>().SetBool("Walking", isMoving);
    }

    public void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.CompareTag("Lantern"))
        {
            // The lantern is stored even when it is already lit, but E acts on it only when
            // isCollidingLantern is set, and that happens only for unlit lanterns.
            collidedLantern = coll.gameObject;

            if (collidedLantern.GetComponent<Lantern>().isLitAlready == false)
            {
                isCollidingLantern = true;

                lanternTooltip.SetActive(true);
            }
        }

        if (coll.gameObject.CompareTag("Campfire"))
        {
            collidingCampfire = true;

            campfireTooltip.SetActive(true);
        }
    }

    public void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.CompareTag("Lantern"))
        {
            lanternTooltip.SetActive(false);

            isCollidingLantern = false;
        }

        if(coll.gameObject.CompareTag("Campfire"))
        {
            campfireTooltip.SetActive(false);

            collidingCampfire = false;
        }
    }

    public void SaveQuit()
    {
        string[] persistentFile = File.ReadAllLines(Application.persistentDataPath + "\\SaveData\\progress.txt");

        // The first two lines are overwritten in place, so progress.txt needs at least two lines.
        persistentFile[0] = lanternsLit.ToString();

        persistentFile[1] = gameController.torchFuel.value.ToString();

        File.WriteAllLines(Application.persistentDataPath + "\\SaveData\\progress.txt", persistentFile);


        string[] lanternsToLightFiles = File.ReadAllLines(Application.persistentDataPath + "\\SaveData\\lit_lanterns.txt");

        // The file is emptied first and then rebuilt with one name per line, which is the layout
        // Start reads back.
        File.WriteAllText(Application.persistentDataPath + "\\SaveData\\lit_lanterns.txt", "");

        foreach(string lanternsToSave in lanternsToLight)
        {
            File.AppendAllText(Application.persistentDataPath + "\\SaveData\\lit_lanterns.txt", lanternsToSave + "\n");
        }

        SceneManager.LoadScene("MainMenu");
    }
}
