/*
 * Holds one timed fishing session: a random temperature and wind, the player and four bots placed
 * at children of the Respawn-tagged object, and a countdown. It is not a MonoBehaviour, so
 * StartTimer borrows one to run the Timer coroutine. When the countdown ends it shows the results
 * dialog, whose confirm button credits earnings to the inventory and loads the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SessionManager
{
    public float time;

    public System.Action<float> onTimeChanged;
    public System.Action onTimeOut;

    public Player player;

    bool timerStarted = false;

    int temperature;
    GameInformation gi;

    const int numberOfBots = 4;
    float wind;

    public List<Player> bots = new List<Player>();

    public SessionManager(float time, Player player = null)
    {
        // The integer Range excludes its upper bound, so temperature is -30 to 4; wind is a float
        // from 0 to 10.
        temperature = Random.Range(-30, 5);
        wind = Random.Range(0f, 10f);
        this.time = time;

        var respawn = GameObject.FindGameObjectWithTag("Respawn");

        if (respawn != null)
        {
            var respawnTransform = respawn.transform;

            // Child 0 is the player spawn and children 1 to 4 are the bots, so the Respawn object
            // needs at least five children. A player passed in is kept as is.
            this.player = player ?? new Player(respawnTransform.GetChild(0).position);

            for (int i = 0; i < numberOfBots; i++)
            {
                bots.Add(new Player(respawnTransform.GetChild(i + 1).position, "Bot" + (i + 1)));
            }
        }
        else
        {
            this.player = player ?? new Player(Vector3.zero);
        }
    }

    public int Temperature
    {
        get
        {
            return temperature;
        }
    }

    public bool TimerStarted
    {
        get
        {
            return timerStarted;
        }
    }

    public float Wind
    {
        get
        {
            return wind;
        }
    }

    public Vector3 Position
    {
        set
        {
            player.position = value;
        }
        get
        {
            return player.position;
        }
    }

    public void StartTimer(MonoBehaviour monoBehaviour)
    {
        timerStarted = true;
        monoBehaviour.StartCoroutine(Timer());
    }

    public IEnumerator Timer()
    {
        while (time > 0f)
        {
            // One unit per second: starting from 10, listeners get 9, 8, and so on down to 0, and
            // warning clip 5 plays from 6 down to 1.
            time--;

            if (onTimeChanged != null)
                onTimeChanged.Invoke(time);

            if (gi == null)
            {
                gi = GameInformation.Instance;
            }

            if (time < 7 && time > 0)
            {
                gi.soundManager.PlaySound(5);               
            }

            yield return new WaitForSeconds(1f);
        }
        if (onTimeOut != null)
            onTimeOut.Invoke();

        gi.soundManager.PlaySound(7);

        var resultMessage = MessageDialog.Instantiate("UI/Results") as ResultsDialog;

        gi.soundManager.PlaySound(10);
        resultMessage.FillTheLines();

        resultMessage.OnPositiveClick(new UnityAction(EndGameSession));

        yield return null;
    }

    void EndGameSession()
    {
        // Goes through the Gold and Silver setters, so their change callbacks fire;
        // gi.sessionManager is cleared before the menu loads.
        gi.inventory.Gold += gi.sessionManager.player.GoldEarned;
        gi.inventory.Silver += gi.sessionManager.player.SilverEarned;
        gi.sessionManager = null;
        gi.soundManager.StopPlaying();
        SceneManager.LoadSceneAsync("menu");
    }
}
