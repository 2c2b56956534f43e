/*
 * Holds the player's money, level, rods, worms and three tables of baits in one serializable
 * container, saved to and loaded from Inventory.json under Application.persistentDataPath with
 * JsonUtility. Each bait table keeps two parallel lists: the Bait objects, and their indices in a
 * BaitInfo catalog. Rods likewise keep indices into RodsInfo.rods, and the Refresh methods rebuild
 * those indices by name. Load falls back to Init on failure, so a missing or unreadable file
 * yields a fresh, empty inventory.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Inventory", menuName = "Fishing/Inventory")]
public class Inventory : ScriptableObject
{
    [System.Serializable]
    public class InventoryContainer
    {
        /// <summary>
        /// Three tables after Init; availableBaits[t] and baitsIds[t] line up entry by entry.
        /// </summary>
        public BaitsArray[] availableBaits;
        public List<Rod> availableRods;
        public BaitsIdArray[] baitsIds;
        public List<int> rodsIds;
        public List<Worm> worms;

        public int goldAmount;
        public int silverAmount = 100;

        public int level, exp;
    }

    public InventoryContainer inventoryContainer;


    /// <summary>
    /// Wrapper so a list of ids can sit inside an array and still serialize, since JsonUtility does
    /// not handle nested lists directly.
    /// </summary>
    [System.Serializable]
    public class BaitsIdArray
    {
        public List<int> id;

        public BaitsIdArray()
        {
            id = new List<int>();
        }

        public void Add(int id)
        {
            this.id.Add(id);
        }

        public int this[int key]
        {
            set
            {
                id[key] = value;
            }

            get
            {
                return id[key];
            }
        }

        public void Clear()
        {
            id.Clear();
        }

        public int Count
        {
            get
            {
                return id.Count;
            }
        }
        public int IndexOf(int id)
        {

            return this.id.IndexOf(id);
        }
        public bool Contains(int id)
        {
            return this.id.Contains(id);
        }
    }

    /// <summary>
    /// The same kind of wrapper, holding Bait objects.
    /// </summary>
    [System.Serializable]
    public class BaitsArray
    {
        public List<Bait> baits;
        public BaitsArray()
        {
            baits = new List<Bait>();
        }

        public void Add(Bait bait)
        {
            baits.Add(bait);
        }

        public Bait this[int key]
        {
            set
            {
                baits[key] = value;
            }

            get
            {
                return baits[key];
            }
        }

        public void Clear()
        {
            baits.Clear();
        }

        public int Count
        {
            get
            {
                return baits.Count;
            }
        }
    }

    /// <summary>
    /// The setter notifies before storing, so a listener receives the new value as its argument but
    /// still sees the old amount through the property.
    /// </summary>
    public System.Action<int> onGoldChange;
    public int Gold
    {
        set
        {
            if (onGoldChange != null)
                onGoldChange.Invoke(value);

            inventoryContainer.goldAmount = value;
        }

        get
        {
            return inventoryContainer.goldAmount;
        }
    }

    public System.Action<int> onSilverChange;
    public int Silver
    {
        set
        {
            if (onSilverChange != null)
                onSilverChange.Invoke(value);
            inventoryContainer.silverAmount = value;
        }

        get
        {
            return inventoryContainer.silverAmount;
        }
    }

    /// <summary>
    /// Adds only the object, so baitsIds[tableId] falls out of step until RefreshBaitsId runs.
    /// </summary>
    public void AddBait(int tableId, Bait bait)
    {
        inventoryContainer.availableBaits[tableId].Add(bait);
    }
    public void AddBait(int id, int tableId, Bait bait)
    {
        inventoryContainer.availableBaits[tableId].Add(bait);
        inventoryContainer.baitsIds[tableId].Add(id);
    }

    /// <summary>
    /// Adds only the rod, so rodsIds falls out of step until RefreshRodId runs.
    /// </summary>
    public void AddRod(Rod rod)
    {
        inventoryContainer.availableRods.Add(rod);
    }
    public void AddRod(int id, Rod rod)
    {
        inventoryContainer.availableRods.Add(rod);
        inventoryContainer.rodsIds.Add(id);
    }

    /// <summary>
    /// Builds an empty inventory with three bait tables. silverAmount keeps its field default of
    /// 100, while gold, level and exp start at 0.
    /// </summary>
    public void Init()
    {
        inventoryContainer = new InventoryContainer();
        inventoryContainer.availableBaits = new BaitsArray[3];
        inventoryContainer.worms = new List<Worm>();

        inventoryContainer.baitsIds = new BaitsIdArray[3];
        for (int i = 0; i < inventoryContainer.baitsIds.Length; i++)
        {
            inventoryContainer.baitsIds[i] = new BaitsIdArray();
            inventoryContainer.availableBaits[i] = new BaitsArray();
        }

        inventoryContainer.availableRods = new List<Rod>();

        inventoryContainer.rodsIds = new List<int>();
    }

    public bool isWormsAreEmpty()
    {
        return inventoryContainer.worms.Count < 1;
    }

    /// <summary>
    /// Appends copies, so calling it twice doubles the list, and changing a count does not touch
    /// the WormInfo asset.
    /// </summary>
    public void LoadWorms(WormInfo wormsInfo)
    {
        for (int i = 0; i < wormsInfo.worms.Length; i++)
        {
            inventoryContainer.worms.Add(wormsInfo.worms[i].Clone() as Worm);
        }
    }

    /// <summary>
    /// id is a list index; an index out of range throws.
    /// </summary>
    public Worm GetWorm(int id)
    {
        return inventoryContainer.worms[id];
    }

    /// <summary>
    /// Rebuilds the id list by matching names against the catalog. A bait with no match adds
    /// nothing, and a name listed twice in the catalog adds both indices; either case breaks the
    /// one-to-one alignment with availableBaits.
    /// </summary>
    public void RefreshBaitsId(int tableId, BaitInfo baitInfo)
    {
        inventoryContainer.baitsIds[tableId].Clear();
        if (inventoryContainer.availableBaits != null)
        {
            for (int i = 0; i < inventoryContainer.availableBaits[tableId].Count; i++)
            {
                for (int j = 0; j < baitInfo.baits.Length; j++)
                {
                    if (baitInfo.baits[j].name == inventoryContainer.availableBaits[tableId][i].name)
                        inventoryContainer.baitsIds[tableId].Add(j);
                }
            }
        }
    }
    /// <summary>
    /// Same name matching for rods, against RodsInfo.rods.
    /// </summary>
    public void RefreshRodId(RodsInfo rodInfo)
    {
        inventoryContainer.rodsIds.Clear();
        for (int i = 0; i < inventoryContainer.availableRods.Count; i++)
        {
            for (int j = 0; j < rodInfo.rods.Length; j++)
            {
                if (rodInfo.rods[j].name == inventoryContainer.availableRods[i].name)
                    inventoryContainer.rodsIds.Add(j);
            }
        }
    }

    /// <summary>
    /// Any exception, such as a missing file or bad JSON, falls back to Init. Lines are joined
    /// without separators, which suits the single-line JSON that Save writes.
    /// </summary>
    public static Inventory Load()
    {
        Inventory instance = CreateInstance<Inventory>();
        try
        {
            Debug.Log(Application.persistentDataPath);
            using (System.IO.StreamReader sr = new System.IO.StreamReader(Application.persistentDataPath + "/Inventory.json"))
            {
                string json = string.Empty;
                while (!sr.EndOfStream)
                {
                    json += sr.ReadLine();
                }
                instance.inventoryContainer = JsonUtility.FromJson<InventoryContainer>(json);

                return instance;
            }
        }
        catch (System.Exception)
        {
            instance.Init();
            Debug.Log("Init ");
            return instance;
        }        
    }
    public static InventoryContainer LoadInventoryContainer(string json)
    {
        return JsonUtility.FromJson<InventoryContainer>(json);
    }

    /// <summary>
    /// Overwrites the file with the whole container as one JSON line.
    /// </summary>
    public void Save()
    {
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(Application.persistentDataPath + "/Inventory.json"))
        {
            var jsonString = JsonUtility.ToJson(inventoryContainer);
            sw.WriteLine(jsonString);
        }
    }
}
