/*
 * Keeps one persistent object that holds the game's data assets, the player's inventory and friend
 * list, the chosen bait and rod, and the fishing session. Instance loads the object from Resources
 * on first access, and Awake claims it, loads saved data, refreshes ids and hooks scene loading. A
 * session starts on map or catching scenes and ends on the menu. Fish ids are split by bait type
 * for random picks, and data is saved on quit or pause only when saveLocally is set.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Lean.Localization;

public class GameInformation : MonoBehaviour        //Синглтон - объект, содержащий всю необходимую информацию.
{
    private static GameInformation instance_;
    public static GameInformation Instance          //Все скрипты запрашивают объект через это свойство
    {
        get
        {
            // Any script can trigger this first load; instantiating the prefab runs its Awake,
            // which also assigns instance_.
            if (instance_ == null)
                instance_ = ((GameObject)Instantiate(Resources.Load("Singletons/GameInformation"))).GetComponent<GameInformation>();
            return instance_;
        }
    }

    public bool saveLocally;

    public RodsInfo rodInfo;
    public BaitInfo[] baitInfo;
    public FishInfo fishInfo;
    public WormInfo wormsInfo;

    /// <summary>
    /// -1 until a bait is chosen, so GetCurrentBait finds no match at first unless that id is
    /// stored.
    /// </summary>
    public int currentBaitId = -1;
    public int currentRodId;

    /// <summary>
    /// Selects which row of the inventory's per-table bait lists GetCurrentBait searches; it
    /// matches the index i passed with baitInfo[i] to RefreshBaitsId.
    /// </summary>
    public int baitTableId;

    public Inventory inventory;
    public FriendList friendList = new FriendList();

    public string GetInventoryJSON()
    {
        return JsonUtility.ToJson(inventory.inventoryContainer);
    }

    public string GetFriendListJSON()
    {
        return JsonUtility.ToJson(friendList);
    }

    public float currentDepth;

    public bool isWormAdded;

    public void Awake()
    {
        // Set before the session's timer starts below, which asks for Instance at once.
        instance_ = this;
        DontDestroyOnLoad(this.gameObject);
        
        // Asks for a name only on the first run. The dialog label shows the localized enter_name
        // phrase, and InputNameDialogClick stores the answer.
        if (!PlayerPrefs.HasKey("name"))
        {
            InputStringDialog inputDialog = MessageDialog.Instantiate("UI/InputStringDialog") as InputStringDialog;
            LeanLocalizedText localizedText = inputDialog.textLabel.gameObject.AddComponent<LeanLocalizedText>();
            localizedText.PhraseName = "enter_name";
            localizedText.UpdateLocalization();
            inputDialog.SetInputText(" ");
            inputDialog.OnPositiveClick(() => InputNameDialogClick(inputDialog));
        }

        soundManager = GetComponent<SoundController>();
        
        // The refresh calls below work on the inventory, so it is loaded first.
        inventory = Inventory.Load();
        friendList = FriendList.Load();
        InitFishIds();
        for (int i=0; i<baitInfo.Length; i++)
            inventory.RefreshBaitsId(i, baitInfo[i]);
        inventory.RefreshRodId(rodInfo);
        
        SceneManager.sceneLoaded += SceneLoaded;
        // Runs the handler for the scene already open too, so starting directly in a map scene
        // also starts a session.
        SceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        Application.runInBackground = true;
    }

    private void InputNameDialogClick(InputStringDialog inputDialog)
    {
        String enteredText = inputDialog.GetInputText();
        PlayerPrefs.SetString("name", enteredText);
        // Shows the new name in the nickname label found in the scene.
        GameObject.FindObjectOfType<NickNameText>().SetText(enteredText);
        Destroy(inputDialog.gameObject);
    }

    public float sessionLength = 480f;
    public SessionManager sessionManager;
    public SoundController soundManager;
    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A session is made on entering a map or catching scene and kept if one exists, so moving
        // between those scenes does not restart its timer. The menu drops it and stops its timer.
        if (scene.name.Contains("map") || scene.name.Equals("catching_mode"))
        {
            if (sessionManager == null)
            {
                sessionManager = new SessionManager(sessionLength);
                sessionManager.StartTimer(this);
            }
        }
        if (scene.name.Equals("menu"))
        {
            sessionManager = null;
            StopAllCoroutines();
        }
    }

    /*
      Разделяем рыб на хищников и травоядных по их типу.
      Всеядные попадают в список любого типа.
      Это нужно для того, чтобы при ловле рыбы можно было брать рыбок в зависимости от типа используемой наживки.
     */
    private List<int> predatorFishIds, herbivoreFishIds;
    /// <summary>
    /// Each fish's index in fishInfo.fishes is its id, and omnivores appear in both lists.
    /// </summary>
    public void InitFishIds()
    {
        predatorFishIds = new List<int>();
        herbivoreFishIds = new List<int>();
        for (int i = 0; i < fishInfo.fishes.Length; i++)
        {
            switch (fishInfo.fishes[i].fishType)
            {
                case Fish.FishType.Predator:
                    predatorFishIds.Add(i);
                    break;
                case Fish.FishType.Herbivore:
                    herbivoreFishIds.Add(i);
                    break;
                case Fish.FishType.Omnivorous:
                    predatorFishIds.Add(i);
                    herbivoreFishIds.Add(i);
                    break;
            }

            // Sits inside the outer loop, so every depth is redrawn once per fish and the last
            // pass's values remain.
            foreach (var f in fishInfo.fishes)
                f.GenerateNewHabitableDepth();
        }
    }

    /// <summary>
    /// Finds where currentBaitId sits in the current table's id list and returns the bait at the
    /// same position in the parallel availableBaits list; returns null when the id is absent.
    /// </summary>
    public Bait GetCurrentBait()
    {
        for (int i = 0; i < inventory.inventoryContainer.baitsIds[baitTableId].Count; i++)
        {
            if (inventory.inventoryContainer.baitsIds[baitTableId][i] == currentBaitId)
            {
                return inventory.inventoryContainer.availableBaits[baitTableId][i];
            }
        }
        return null;
    }

    public int GetRandomPredatorId()
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can come
        // out; an empty list makes the lookup throw.
        return predatorFishIds[UnityEngine.Random.Range(0, predatorFishIds.Count)];
    }

    public int GetRandomHerbivoreId()
    {
        return herbivoreFishIds[UnityEngine.Random.Range(0, herbivoreFishIds.Count)];
    }

    private void OnApplicationQuit()
    {
        SaveInventory();
        SaveFriendList();
    }

    private void OnApplicationPause()
    {
        SaveInventory();        //Вызывается при ухода с приложения на андроиде
        SaveFriendList();
    }

    /// <summary>
    /// Writes only when saveLocally is set; otherwise quitting or pausing saves nothing.
    /// </summary>
    public void SaveInventory()
    {
        if (saveLocally)
            inventory.Save();
    }

    public void SaveFriendList()
    {
        if (saveLocally)
            friendList.Save();
    }

    internal Rod getCurrentRod()
    {
        // currentRodId must be a valid index into rodInfo.rods.
        return rodInfo.rods[currentRodId];
    }
}
