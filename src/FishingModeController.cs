/*
 * Runs the fishing round as a state machine ticked by Update. ButtonClicked starts a cast from
 * PickTackle, after which PutRod and OutputRod move the rod into LineDown and LineUp. Update
 * lowers the line to gi.currentDepth, rolls a wait for a bite, and watches for the player's pull
 * during WaitForPunch. It then alternates LineUp and Tug until height rises above zero. SpawnFish
 * decides the catch on a strike and stores it in catchResult, which DropFish turns into a dialog;
 * landed fish are released by CloseFishDialog and aged out by the FishChecker coroutine. One
 * shared timer drives every timed step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Localization;
using UnityEngine.Events;


public class FishingModeController : MonoBehaviour
{
    /// <summary>
    /// fishingState holds the live phase; catchResult reuses the same values only to record the
    /// outcome SpawnFish chose.
    /// </summary>
    public enum FishingStates
    {
        PickTackle,
        PutRod,
        OutputRod,
        Fishing,
        FishCatched,
        FishNotCatched,
        WaitForPunch,
        LineUp,
        LineDown,
        Tug,
        RodBroken,
        FishLost,
        BaitLost

    }

    [HideInInspector]
    public Transform rodMover;
    [HideInInspector]
    public RodInitiator rodInitiator;

    public Animator rodAnimator;
    /// <summary>
    /// timer only counts down while positive, so a value below -20 stays put and tells the Fishing
    /// state to roll a fresh wait. Values between -20 and 0 mean a countdown has just run out.
    /// </summary>
    float timer = -21f;

    public float startSpeed = 4f;
    public float currentSpeed = 10f;

    public FishingStates fishingState;
    DepthController depthController;

    FishingStates catchResult;

    float bendingAmplitude = 0.1f;

    public Transform bottom;
    GameObject lastBait;

    GameInformation gi;

    Inventory.InventoryContainer inventoryContainer;

    [Header("Время между поклёвками")]
    public float minFishingTime = 3f;
    public float maxFishingTime = 10f;

    [Header("Снижение времени червём")]
    public float wormFishingTimeReduction = 3f;

    /// <summary>
    /// time is when the bite began, for the rod wobble; lastValue and totalValue track the pull.
    /// height is the line depth, falling while lowering and rising while reeling.
    /// </summary>
    float time;
    float lastValue;
    float totalValue;
    float height;

    int tugCount;
    /// <summary>
    /// Length of each reeling stretch between tugs, set by SpawnFish.
    /// </summary>
    float timeToTug;

    CameraFPosController camFPC;

    public AnimationCurve fishSizeCurve;

    Fish catchedFish;
    float currMass;

    /// <summary>
    /// Released fish that are still ageing; FishChecker walks this list once per second.
    /// </summary>
    List<FishLifeTime> fishLifeTime = new List<FishLifeTime>();
    /// <summary>
    /// Below -1000 means no delay has been rolled yet.
    /// </summary>
    float randomSound = -1001f;

    private bool blocked;

    void Start()
    {
        // FishChecker loops for the controller's whole life, so it is started once here.
        StartCoroutine(FishChecker());
        fishingState = FishingStates.PickTackle;
        // bottom must be assigned in the Inspector; its parent is the rod's moving part.
        rodMover = bottom.parent;
        rodInitiator = FindObjectOfType<RodInitiator>();
        rodInitiator.rodBender = FindObjectOfType<RodBender>();
        depthController = DepthController.Instance;
        gi = GameInformation.Instance;

        inventoryContainer = gi.inventory.inventoryContainer;

        camFPC = Camera.main.GetComponent<CameraFPosController>();
    }

    void Update()
    {
        // The rod may not exist yet; until one is found, the rest of Update, including the ambient
        // sound, is skipped.
        if (rodInitiator == null)
        {
            rodInitiator = FindObjectOfType<RodInitiator>();

            if (rodInitiator == null)
                return;
        }

        RandomSound();

        if (rodInitiator.rodBender == null)
        {
            rodInitiator.rodBender = FindObjectOfType<RodBender>();
        }

        // Pushed every frame, so DepthController always mirrors the current line height.
        depthController.Depth = height;
        // Counting stops at the first frame below zero, which leaves -21 and other negative
        // markers untouched.
        if (timer > 0f)
        {
            timer -= Time.deltaTime;
        }
        switch (fishingState)
        {
            case FishingStates.PutRod:
                break;
            case FishingStates.Fishing:

                // With the defaults 3, 10 and 3 the wait is 3 to 10 seconds, or 0 to 7 with a
                // worm; a negative roll starts the bite on the next frame.
                if (timer < -20f)
                {
                    if (gi.isWormAdded)
                    {
                        timer = UnityEngine.Random.Range(minFishingTime - wormFishingTimeReduction, maxFishingTime - wormFishingTimeReduction);
                    }
                    else
                    {
                        timer = UnityEngine.Random.Range(minFishingTime, maxFishingTime);
                    }
                }
                else if (timer < 0f)
                {
                    // The bite window is 3 seconds. The rod wobbles with a random amplitude of 0.1
                    // to 0.4, and the current offset becomes the baseline for pull detection.
                    fishingState = FishingStates.WaitForPunch;

                    bendingAmplitude = UnityEngine.Random.Range(0.1f, 0.4f);

                    rodInitiator.rodBender.isBending = true;
                    time = Time.time;

                    lastValue = rodInitiator.ado.GetOffset.y;
                    totalValue = 0f;

                    timer = 3f;
                }
                break;
            case FishingStates.OutputRod:
                break;
            case FishingStates.WaitForPunch:
                // Swings the rod tip sideways at 6 radians per second, one cycle in about 1.05 s.
                rodInitiator.rodBender.offset.x = Mathf.Cos((Time.time - time) * 6f) * bendingAmplitude;

                // Only frames where GetOffset.y shrinks add to the total, so moving back does not
                // cancel a pull. For example, offsets of 0.05, 0 and then -0.08 add 0.05 plus
                // 0.08; that gives 0.13, which passes the 0.12 threshold.
                totalValue += Mathf.Clamp(lastValue - rodInitiator.ado.GetOffset.y, 0f, 100f);
                lastValue = rodInitiator.ado.GetOffset.y;
                if ( totalValue > 0.12f)
                {
                    if (Random.Range(0,1) == 1)
                    {
                        fishingState = FishingStates.FishNotCatched;
                    }
                    else
                    {
                        // The strike. Dragging is locked and the rod springs back through the
                        // coroutine, which keeps running while the component is disabled, and
                        // SpawnFish picks the outcome. The 1 to 2 second timer keeps counting
                        // through OutputRod and ends the first LineUp stretch.
                        rodInitiator.ado.enabled = false;
                        rodInitiator.ado.ReturnToPos();
                        fishingState = FishingStates.OutputRod;
                        rodAnimator.SetTrigger("Up");
                        rodAnimator.enabled = true;
                        rodInitiator.rodBender.isBending = false;
                        rodInitiator.rodBender.Reset();

                        SpawnFish();

                        timer = UnityEngine.Random.Range(1f, 2f);
                    }
                }
                else if (timer < 0f)
                {
                    // No pull within the 3 seconds means the bite is missed.
                    fishingState = FishingStates.FishNotCatched;
                }

                break;
            case FishingStates.PickTackle:
                break;
            case FishingStates.FishCatched:
                // Both outcome states reset the rod and go straight back to waiting, with a fresh
                // roll.
                fishingState = FishingStates.Fishing;
                timer = -21f;

                rodInitiator.rodBender.isBending = false;
                rodInitiator.rodBender.Reset();
                break;
            case FishingStates.FishNotCatched:
                fishingState = FishingStates.Fishing;
                timer = -21f;

                rodInitiator.rodBender.isBending = false;
                rodInitiator.rodBender.Reset();
                break;
            case FishingStates.LineUp:
                // Reeling in: height rises at currentSpeed and the reel spins 100 degrees per unit
                // of height.
                height += currentSpeed * Time.deltaTime;
                rodInitiator.wheel.Rotate(0f, 0f, 100f * currentSpeed * Time.deltaTime);

                // When the stretch ends, a Tug of 0.1 to 0.5 s pulls the line back.
                if (timer < 0f)
                {
                    fishingState = FishingStates.Tug;
                    timer = UnityEngine.Random.Range(0.1f, 0.5f);
                }

                // Height above zero means the line is out of the water, so the rod, bending,
                // sounds and camera are reset and the state returns to PickTackle.
                if (height > 0f)
                {
                    rodInitiator.ado.enabled = false;
                    fishingState = FishingStates.PickTackle;
                    gi.soundManager.StopPlaying();

                    rodAnimator.SetTrigger("LineUp");
                    gi.soundManager.PlaySound(0);

                    timer = -21f;
                    rodInitiator.rodBender.isBending = false;
                    rodInitiator.rodBender.Reset();
                    rodInitiator.rodBender.offset = Vector3.zero;

                    camFPC.ToPickingR();
                }
                break;
            case FishingStates.Tug:
                // The fish pulls back at half the reeling speed; afterwards LineUp runs again for
                // timeToTug seconds.
                height -= 0.5f * currentSpeed * Time.deltaTime;
                rodInitiator.wheel.Rotate(0f, 0f, -100f * currentSpeed * Time.deltaTime);

                if (timer < 0f)
                {
                    timer = timeToTug;
                    fishingState = FishingStates.LineUp;
                }
                break;
            case FishingStates.LineDown:
                height -= currentSpeed * Time.deltaTime;
                rodInitiator.wheel.Rotate(0f, 0f, -100f * currentSpeed * Time.deltaTime);

                // Lowering stops once gi.currentDepth is passed, and height is snapped to it to
                // remove that frame's overshoot.
                if (height < gi.currentDepth)
                {
                    fishingState = FishingStates.Fishing;
                    gi.soundManager.StopPlaying();
                    height = gi.currentDepth;
                }
                break;
        }
    }

    void RandomSound()
    {
        // Plays ambient clip 9 at random intervals of 10 to 60 seconds; the first call rolls the
        // initial delay.
        if (randomSound < -1000f)
        {
            randomSound = UnityEngine.Random.Range(10f, 60f);
        }

        randomSound -= Time.deltaTime;

        if(randomSound < 0f)
        {
            gi.soundManager.PlaySound(9);
            randomSound = UnityEngine.Random.Range(10f, 60f);
        }
    }

    /// <summary>
    /// Shows the dialog for the outcome SpawnFish stored in catchResult; any other value shows
    /// nothing.
    /// </summary>
    public void DropFish()
    {
        switch (catchResult)
        {
            case FishingStates.FishCatched:
                // The landed fish is looked for at child index 1 of bottom, the same index
                // CloseFishDialog takes.
                if (bottom.childCount > 1)
                {
                    var messageDialog = MessageDialog.Instantiate("UI/FishCatchedDialog") as FishCatchedDialog;
                    string message = LeanLocalization.GetTranslationText("catched_fish_phrase");
                    string name;
                    // Only the Russian language uses name; every other language uses engName.
                    if(LeanLocalization.CurrentLanguage.Equals("Russian")) {
                        name = catchedFish.name;
                    } else {
                        name = catchedFish.engName;
                    }

                    // The fish's name in the current language, and its grams.
                    messageDialog.SetText(string.Format(message, name, Player.Grams(catchedFish)));
                    messageDialog.SetVisibility(true);
                    messageDialog.SetLootAmount(catchedFish);
                    // Both buttons release the fish, so dismissing the dialog still records the
                    // catch.
                    messageDialog.OnNegativeClick(delegate { CloseFishDialog(messageDialog); });

                    messageDialog.OnPositiveClick(delegate { CloseFishDialog(messageDialog); });
                }
                break;
            case FishingStates.BaitLost:
                { 
                    var messageDialog = MessageDialog.Instantiate("UI/MessageDialog2");
                    string message = LeanLocalization.GetTranslationText("lost_bait");
                    messageDialog.SetText(message);
                    messageDialog.SetVisibility(true);
                    messageDialog.OnPositiveClick(delegate { CloseDialog(messageDialog); });
                }
                break;
            case FishingStates.FishLost:
                { 
                    var messageDialog = MessageDialog.Instantiate("UI/MessageDialog2");
                    string message = LeanLocalization.GetTranslationText("lost_fish");
                    messageDialog.SetText(message);
                    messageDialog.SetVisibility(true);
                    messageDialog.OnPositiveClick(delegate { CloseDialog(messageDialog); });
                }
                break;
            case FishingStates.RodBroken:
                {
                    var messageDialog = MessageDialog.Instantiate("UI/MessageDialog2");
                    string message = LeanLocalization.GetTranslationText("rod_broken");
                    messageDialog.SetText(message);
                    messageDialog.SetVisibility(true);
                    messageDialog.OnPositiveClick(delegate { CloseDialog(messageDialog); });
                }
                break;
        }
    }

    /// <summary>
    /// Releases the fish. It is unparented so it no longer follows the rod, given a Rigidbody so it
    /// falls under physics, and registered for ageing. The bait is shown again and the catch is
    /// credited to the player.
    /// </summary>
    public void CloseFishDialog(FishCatchedDialog messageDialog)
    {
        if (lastBait != null)
        {
            lastBait.SetActive(true);
        }
        var fish = bottom.GetChild(1).gameObject;
        fish.transform.parent = null;
        fish.AddComponent<Rigidbody>();
        fishLifeTime.Add(fish.AddComponent<FishLifeTime>());

        Destroy(messageDialog.gameObject);
        gi.sessionManager.player.AddFish(catchedFish);
    }

    public System.Collections.IEnumerator FishChecker()
    {
        while (true)
        {
            // Walks backwards so that removing the current entry does not skip the next one. With
            // lifeTime 30, a fish is turned off on the 31st tick, when the value first drops to
            // -1.
            for (int i = fishLifeTime.Count - 1; i >= 0; i--)
            {
                var fish = fishLifeTime[i];

                fish.lifeTime--;

                if (fish.lifeTime < 0f)
                {
                    fishLifeTime.Remove(fish);
                    fish.TurnOff();
                }
            }

            yield return new WaitForSeconds(1f);
        }

            
    }

    public void CloseDialog(MessageDialog messageDialog)
    {
        messageDialog.SetVisibility(false);

        Destroy(messageDialog.gameObject);
    }

    /// <summary>
    /// Chooses the fish, its mass and the outcome of the strike. The bait's first fishProbability
    /// entry wins with its chance; otherwise a random predator or herbivore is taken, according to
    /// the bait's fishType.
    /// </summary>
    public void SpawnFish()
    {
        var fishInfo = GameInformation.Instance.fishInfo;
        var currentRod = gi.getCurrentRod();
        var currentBait = gi.GetCurrentBait();

        // A rod lands fish up to six times its maxMass. Masses are rolled up to 10% beyond that,
        // and anything above rodRange fails.
        float rodRange = currentRod.maxMass * 6f;
        float maxRodMassRange = 1.1f * rodRange;

        int fishId = currentBait.fishProbability[0].fishId;
        float chance = currentBait.fishProbability[0].chance;

        if (UnityEngine.Random.Range(0f, 1f) > chance)
        {
            if (currentBait.fishType == Fish.FishType.Predator)
            {
                fishId = gi.GetRandomPredatorId();
            }
            else
            {
                fishId = gi.GetRandomHerbivoreId();
            }
        }

        // The catalog entry is cloned before its maxMass is overwritten below with the rolled
        // mass.
        catchedFish = fishInfo.fishes[fishId].Clone() as Fish;
        currMass = getRandomMassFromDepth(rodRange, maxRodMassRange, gi.currentDepth, catchedFish);
        // Heavier fish reel slower. With startSpeed 4 and rod maxMass 2, a fish of mass 4 gives 2,
        // and one of mass 1 gives 8, capped at 4.
        currentSpeed = Mathf.Clamp(startSpeed * currentRod.maxMass / currMass, 2f, startSpeed);

        float scale = fishSizeCurve.Evaluate(currMass);
        catchedFish.maxMass = currMass;

        if (currMass > rodRange)
        {
            // The integer range excludes 3, so each of the three failures is equally likely; all
            // of them use 10-second reeling stretches.
            int result = Random.Range(0, 3);

            timeToTug = 10f;
            switch (result)
            {
                case 0:
                    catchResult = FishingStates.FishLost;
                    break;
                case 1:
                    catchResult = FishingStates.RodBroken;

                    // A broken rod is frozen: dragging is off, its return coroutine is stopped,
                    // and the rod is moved to a fixed local position.
                    rodInitiator.rodBender.Broken();
                    rodInitiator.ado.enabled = false;
                    rodInitiator.ado.StopAllCoroutines();
                    rodInitiator.transform.localPosition = new Vector3(0.03f, 0f, 0f);
                    break;
                case 2:
                    catchResult = FishingStates.BaitLost;

                    Destroy(lastBait);
                    break;
            }

        }
        else
        {
            catchResult = FishingStates.FishCatched;

            var fishGameObject = Instantiate(catchedFish.prefab, bottom);
            fishGameObject.AddComponent<FishBounce>();

            if (lastBait != null)
            {
                lastBait.SetActive(false);
            }
            // Placed at bottom's origin and scaled by fishSizeCurve at the rolled mass.
            fishGameObject.transform.localPosition = Vector3.zero;
            fishGameObject.transform.rotation = Quaternion.identity;
            fishGameObject.transform.localScale = Vector3.one * scale;
            // Heavier fish and faster reeling give shorter stretches. At depth -5, rod maxMass 2,
            // mass 1 and speed 4 this is -3 × -5 × 2 / 4 = 7.5 s.
            timeToTug = -3 * gi.currentDepth * currentRod.maxMass / (catchedFish.maxMass * currentSpeed);
        }
    }

    /// <summary>
    /// The peak mass is the smaller of the roll ceiling and the species' maxMass, reached at the
    /// species' habitable depth. It falls linearly to 0.05 toward the surface and toward depth -20.
    /// For ceiling 2.05 and habitable depth 4, depth -2 gives 1.05, and depth -12 gives 2.05 + (-8
    /// × 2 / 16) = 1.05.
    /// </summary>
    public float getRandomMassFromDepth(float maxAccRodMass, float maxRodMass,float currentDepth,Fish fish)
    {
        float minMass = 0.05f;
        float habitableDepth = fish.HabitableDepth;
        float result = Mathf.Min(maxRodMass, fish.maxMass);
        
        if (currentDepth > -habitableDepth)
        {
            float step = (result - minMass) / habitableDepth;
            result = minMass - currentDepth * step;
        }
        else
        {
            var maxDepth = 20f - habitableDepth;
            var diffY = (result - minMass) / maxDepth;
            result += (currentDepth + habitableDepth) * diffY;
        }

        Debug.Log(result);

        // One roll in ten returns the peak; otherwise the mass is uniform between 0.05 and the
        // peak.
        if (UnityEngine.Random.Range(0f, 1f) <= 0.1f)
        {
            return result;
        }
        return UnityEngine.Random.Range(minMass, result);
    }

    public void SetLastBait(GameObject lastBait)
    {
        this.lastBait = lastBait;
    }

    /// <summary>
    /// Ends the cast. The line starts dropping, the camera switches to the fishing view, dragging
    /// is unlocked, and the Animator is turned off while the player holds the rod.
    /// </summary>
    public void PutRod()
    {
        fishingState = FishingStates.LineDown;
        camFPC.ToFishingR();
        rodAnimator.ResetTrigger("Down");
        rodInitiator.ado.enabled = true;
        rodAnimator.enabled = false;
    }

    /// <summary>
    /// Timed to the cast: clip 0 after 0.6 s, then clip 4 half a second later.
    /// </summary>
    public System.Collections.IEnumerator PutRodSounds()
    {
        yield return new WaitForSeconds(0.6f);
        gi.soundManager.PlaySound(0);
        yield return new WaitForSeconds(0.5f);
        gi.soundManager.PlaySound(4);
    }

    /// <summary>
    /// Starts reeling in; a timer of -21 left by ButtonClicked sends it to Tug on the first frame.
    /// </summary>
    public void OutputRod()
    {
        fishingState = FishingStates.LineUp;
        gi.soundManager.PlaySound(4);
        rodAnimator.ResetTrigger("Up");
    }

    public bool Blocked
    {
        get
        {
            return blocked;
        }
        set
        {
            blocked = value;
        }
    }

    /// <summary>
    /// The single action button, ignored while Blocked. While waiting or during a bite it reels in
    /// empty, without calling SpawnFish. From PickTackle it casts only when a bait is chosen,
    /// bottom holds a child and the rod is not broken. Other states ignore it.
    /// </summary>
    public void ButtonClicked()
    {
        if (blocked)
            return;
        switch (fishingState)
        {
            case FishingStates.Fishing:
                {
                    rodInitiator.ado.enabled = false;
                    rodInitiator.ado.ReturnToPos();
                    fishingState = FishingStates.OutputRod;
                    rodAnimator.SetTrigger("Up");
                    timer = -21f;
                    rodAnimator.enabled = true;
                    rodInitiator.rodBender.isBending = false;
                    rodInitiator.rodBender.Reset();
                    break;
                }
            case FishingStates.WaitForPunch:
                {
                    rodInitiator.ado.enabled = false;
                    rodInitiator.ado.ReturnToPos();
                    fishingState = FishingStates.OutputRod;
                    rodAnimator.SetTrigger("Up");
                    timer = -21f;
                    rodAnimator.enabled = true;
                    rodInitiator.rodBender.isBending = false;
                    rodInitiator.rodBender.Reset();
                    break;
                }
            case FishingStates.PickTackle:
                {
                    if (gi.currentBaitId != -1 && bottom.childCount > 0 && !rodInitiator.rodBender.isBroken)
                    {
                        fishingState = FishingStates.PutRod;
                        // Reel speed resets to startSpeed, since SpawnFish lowers it for heavy
                        // fish.
                        currentSpeed = startSpeed;
                        rodAnimator.SetTrigger("Down");
                        StartCoroutine(PutRodSounds());

                        timer = -21f;
                        rodAnimator.enabled = true;
                    }
                    break;
                }
        }
    
    }
}
